/*
 * Print fitting: none, or fit all columns onto one page.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum FitPrintPageBehavior
	{
		None,
		FitAllColumnsToSinglePage
	}
}
