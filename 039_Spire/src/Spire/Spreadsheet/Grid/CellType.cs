/*
 * Cell editor kinds: combo box (0) or text box (1).
 */
namespace Spire.Spreadsheet.Grid
{
	public enum CellType
	{
		ComboBox,
		TextBox
	}
}
