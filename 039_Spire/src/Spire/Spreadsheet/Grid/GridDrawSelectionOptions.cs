/*
 * Selection drawing modes valued as bits 1, 2, 4, 8 and 16, with None at zero.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridDrawSelectionOptions
	{
		None,
		AlphaBlend,
		ReplaceTextColor,
		ReplaceBackground = 4,
		OverlapWithDarkenedAlphaBlend = 8,
		ExcelLikeSelectionMarker = 0x10
	}
}
