/*
 * Move request by direction, count and extend-selection flag, returning a bool.
 */
namespace Spire.Spreadsheet.Grid
{
	public delegate bool GridCurrentCellMoveDelegateHandler(GridDirectionType direction, int num, bool extendSelection);
}
