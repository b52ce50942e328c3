/*
 * The four compass directions of a grid, clockwise from North.
 */
namespace TorvoLor.Framework
{
	public enum GridDirection { North, East, South, West }
}
