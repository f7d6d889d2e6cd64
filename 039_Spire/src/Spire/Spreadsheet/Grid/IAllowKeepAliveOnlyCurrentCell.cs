/*
 * Read-write switch for keeping alive only the current cell.
 */
namespace Spire.Spreadsheet.Grid
{
	internal interface IAllowKeepAliveOnlyCurrentCell
	{
		bool AllowKeepAliveOnlyCurrentCell { get; set; }
	}
}
