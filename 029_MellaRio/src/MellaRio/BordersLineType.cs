/*
 * Border line kinds run from 5 to 10, with vertical 0xFE and horizontal 0xFF.
 */
namespace MellaRio
{
	public enum BordersLineType
	{
		DiagonalDown = 5,
		DiagonalUp,
		EdgeLeft,
		EdgeTop,
		EdgeBottom,
		EdgeRight,
        vertical = 0xFE,
        horizontal = 0xFF
	}
}
