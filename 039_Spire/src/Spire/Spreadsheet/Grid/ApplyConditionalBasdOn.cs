/*
 * Chooses whether conditions apply to a cell's value or formula value.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum ApplyConditionalBasdOn
	{
		CellValue,
		FormulaValue
	}
}
