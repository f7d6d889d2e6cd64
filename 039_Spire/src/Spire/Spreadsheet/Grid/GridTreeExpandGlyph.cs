/*
 * Expand glyph styles for tree nodes, from Triangle to Themed.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridTreeExpandGlyph
	{
		Triangle,
		PlusMinus,
		PlusMinusLines,
		Custom,
		Themed
	}
}
