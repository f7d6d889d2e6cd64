/*
 * Movement directions for the current cell, with None at zero.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridDirectionType
	{
		None,
		Up,
		Left,
		Down,
		Right,
		PageDown,
		PageUp,
		Top,
		Bottom,
		MostLeft,
		MostRight,
		TopLeft,
		BottomRight,
		PageRight,
		PageLeft
	}
}
