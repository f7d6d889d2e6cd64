/*
 * Receiver of WPF drag-over and drop events, plus drag-effect updates and a drop-state reset.
 */
using System;
using System.Windows;

namespace Spire.Spreadsheet.Grid
{
	internal interface IGridOleDragDropEventsTarget
	{
		void OnDrop(DragEventArgs e);

		void OnDragOver(DragEventArgs e);

		void ResetDropState(EventArgs e);

		void UpdateDragEffect(DragEventArgs e);
	}
}
