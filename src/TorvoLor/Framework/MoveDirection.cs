/*
 * Axes a movement may use: both, horizontal only or vertical only.
 */
namespace TorvoLor.Framework
{
    public enum MoveDirection { HorizontalAndVertical, Horizontal, Vertical }
}
