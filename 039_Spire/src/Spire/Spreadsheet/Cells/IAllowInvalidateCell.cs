/*
 * Read-write switch for whether a cell may be invalidated.
 */
namespace Spire.Spreadsheet.Cells
{
	internal interface IAllowInvalidateCell
	{
		bool AllowInvalidateCell { get; set; }
	}
}
