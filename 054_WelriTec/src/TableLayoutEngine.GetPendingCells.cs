// Written from its callers for the table layouter's header-row repeat (TableLayoutEngine.ApplyCellFrameLayout LayoutTableRows2,
// LayoutRowParagraphs), its row split (.4.2 LayoutTableRows) and vertical merges (.7.2 ApplyVerticalMerge): the fields the 055
// rendering TableLayout names rowsPending, firstIndex, startRow, lastRowIndex and LayoutCache (qbg, qbh, qbj are its endRow,
// allowAutoFit, heightsLocked).
internal partial class TableLayoutEngine
{
	/// <summary>
	/// Header rows of a continued table are still to be laid out again at the top of the new area (055 TableLayout.rowsPending;
	/// the continuation constructor sets it).
	/// </summary>
	private bool qaq;

	/// <summary>
	/// The index of the last header row laid out again (055 TableLayout.firstIndex, -1 before the first).
	/// </summary>
	private int qar = -1;

	/// <summary>
	/// The first row of the rows a split moves on with the current one (055 TableLayout.startRow); LayoutTableRows resets it.
	/// </summary>
	private int qbf;

	/// <summary>
	/// The row of the merge start the vertical-merge walk last stretched (055 TableLayout.lastRowIndex; ApplyVerticalMerge of .7.2
	/// sets and compares it, with qbh/qbj beside it).
	/// </summary>
	private int qbi;

	/// <summary>
	/// Merged cells stretched over the rows below them, by cell, waiting to be laid out again in their final height (055
	/// TableLayout.LayoutCache; ApplyVerticalMerge adds them, the cell layout of .7.2 takes them out, .4.2 re-lays the rest).
	/// </summary>
	private System.Collections.Generic.Dictionary<LayoutElement2, LayoutElement> pendingCells;

	private System.Collections.Generic.Dictionary<LayoutElement2, LayoutElement> GetPendingCells()
	{
		// Made on first use, as the 055 rendering's cache.
		if (pendingCells == null)
		{
			pendingCells = new System.Collections.Generic.Dictionary<LayoutElement2, LayoutElement>();
		}
		return pendingCells;
	}
}
