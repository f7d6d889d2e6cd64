/*
 * Drop-down styles; AutoComplete is fixed at 3, not following Exclusive's 1.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridDropDownStyle
	{
		Editable,
		Exclusive,
		AutoComplete = 3
	}
}
