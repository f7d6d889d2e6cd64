/*
 * Four cell border sides, ordered Top, Left, Bottom, Right (0 to 3).
 */
namespace Spire.Spreadsheet.Cells
{
	public enum CellBorderSide
	{
		Top,
		Left,
		Bottom,
		Right
	}
}
