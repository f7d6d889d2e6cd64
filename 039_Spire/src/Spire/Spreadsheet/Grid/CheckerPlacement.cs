/*
 * Checker placement relative to cell content: before or after.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum CheckerPlacement
	{
		BeforeContent,
		AfterContent
	}
}
