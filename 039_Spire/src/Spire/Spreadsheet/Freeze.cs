/*
 * Freeze choices: panes, the top row, or the first column.
 */
namespace Spire.Spreadsheet
{
	public enum Freeze
	{
		Panes,
		TopRow,
		FirstColumn
	}
}
