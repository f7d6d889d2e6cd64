/*
 * Tile flipping: None, Horizonal, Vertical or Both, numbered 0 to 3.
 */
namespace MellaRio.Core.Spreadsheet.Shapes
{
	public enum TileFlipMode
	{
		None,
		Horizonal,
		Vertical,
		Both
	}
}
