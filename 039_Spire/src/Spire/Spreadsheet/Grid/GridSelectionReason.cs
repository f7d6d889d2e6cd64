/*
 * Reasons a selection changes, from range selection to row deletion.
 */
namespace Spire.Spreadsheet.Grid
{
	public enum GridSelectionReason
	{
		SelectRange,
		SetCurrentCell,
		ArrowKey,
		MouseDown,
		MouseMove,
		MouseUp,
		CancelMode,
		Clear,
		DeleteRow
	}
}
