/*
 * Stages and triggers of a cell resize, from mouse down to resets.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridResizeCellsReason
	{
		MouseDown,
		MouseMove,
		MouseUp,
		CancelMode,
		HitTest,
		DoubleClick,
		ResetHide,
		ResetDefault
	}
}
