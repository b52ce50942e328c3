/*
 * Input schemes a player may use: none, mouse, touch, keyboard or gamepad.
 */
namespace TorvoLor.Framework {
    public enum InputScheme { None, Mouse, Touch, Keyboard, Gamepad }
}
