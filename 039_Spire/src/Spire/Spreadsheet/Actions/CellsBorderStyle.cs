/*
 * Border presets for a cell range, from single sides to thick boxes and top-bottom combinations.
 */
namespace Spire.Spreadsheet.Actions
{
	public enum CellsBorderStyle
	{
		BottomBorder,
		TopBorder,
		LeftBorder,
		RightBorder,
		NoBorder,
		AllBorder,
		OutSideBorder,
		ThickBoxBorder,
		ThickBottomBorder,
		TopAndBottomBorder,
		TopAndThickBottomBorder
	}
}
