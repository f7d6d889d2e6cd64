/*
 * Why a column header drag is queried: hit test, mouse up, or mouse move.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridQueryDragColumnHeaderReason
	{
		HitTest,
		MouseUp,
		MouseMove
	}
}
