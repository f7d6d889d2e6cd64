/*
 * Tree node action stages: expand, collapse, select, and unselect.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridTreeNodeActions
	{
		Expanding,
		Expanded,
		Collapsing,
		Collapsed,
		Selecting,
		Unselecting
	}
}
