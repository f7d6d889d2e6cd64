/*
 * Callback surface a grid model calls on its host: queries for cell info, cell models, base
 * styles, covered ranges and span backgrounds; notices before insert, paste, copy, clear, move,
 * delete and cut; and commit, text-edit, selection, style and collection changes. UpdateViews asks
 * for a refresh and takes a flag for invalidating.
 */
using System;
using System.ComponentModel;

namespace Spire.Spreadsheet.Grid
{
	internal interface IGridModelEventsHost
	{
		void UpdateViews(bool invalidate);

		void OnQueryCellInfo(GridQueryCellInfoEventArgs e);

		void OnInserting(GridCutPasteEventArgs e);

		void OnPasting(GridCutPasteEventArgs e);

		void OnCopying(GridCutPasteEventArgs e);

		void OnClearing(GridCutPasteEventArgs e);

		void OnMoving(GridCutPasteEventArgs e);

		void OnDeleting(GridCutPasteEventArgs e);

		void OnCutting(GridCutPasteEventArgs e);

		void OnCellCommitted(GridCommitCellInfoEventArgs e);

		void OnCellCommitting(GridCommitCellInfoEventArgs e);

		void OnQueryBaseStyles(GridQueryBaseStylesEventArgs e);

		void OnRangeInserted(GridRangeInsertedEventArgs e);

		void OnRangeRemoved(GridRangeRemovedEventArgs e);

		void OnRangeMoved(GridRangeMovedEventArgs e);

		/// <summary>
		/// Range changes have both On and Raise members, and each pair takes the same argument
		/// type.
		/// </summary>
		void RaiseRangeInserted(GridRangeInsertedEventArgs e);

		void RaiseRangeRemoved(GridRangeRemovedEventArgs e);

		void RaiseRangeMoved(GridRangeMovedEventArgs e);

		void OnStylesChanged(EventArgs e);

		void OnCollectionChanged(CollectionChangeEventArgs e);

		void OnQueryCellModel(GridQueryCellModelEventArgs e);

		/// <summary>
		/// The five text stages share one argument type, SpreadCellTextEventArgs.
		/// </summary>
		void OnCellTextEditing(SpreadCellTextEventArgs e);

		void OnCellTextEdited(SpreadCellTextEventArgs e);

		void OnCellTextParsing(SpreadCellTextEventArgs e);

		void OnCellTextCommitting(SpreadCellTextEventArgs e);

		void OnCellTextCommitted(SpreadCellTextEventArgs e);

		void OnQueryCoveredRange(GridQueryCoveredRangeEventArgs e);

		void OnQueryCellSpanBackgrounds(GridQueryCellSpanBackgroundsEventArgs e);

		void OnSelectionChanged(GridSelectionChangedEventArgs e);

		void OnSelectionChanging(GridSelectionChangingEventArgs e);
	}
}
