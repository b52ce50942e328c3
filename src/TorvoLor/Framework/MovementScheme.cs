/*
 * Movement schemes: direct control or automatic movement.
 */
namespace TorvoLor.Framework
{
    public enum MovementScheme { Direct, Automatic }
}
