/*
 * Units a touch measurement can use: percent or pixels.
 */
namespace InControl
{
	public enum TouchUnitType
	{
		Percent,
		Pixels
	}
}
