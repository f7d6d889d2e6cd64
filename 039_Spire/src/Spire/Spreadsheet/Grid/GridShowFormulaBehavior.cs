/*
 * When formulas are shown: while editing, when current, always, or never.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridShowFormulaBehavior
	{
		WhenEditing,
		WhenCurrent,
		Always,
		Never
	}
}
