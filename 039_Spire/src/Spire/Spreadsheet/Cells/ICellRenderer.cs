/*
 * Contract for a cell renderer that draws cells into a DrawingContext, arranges them and their
 * child elements within a scroll frame, and handles each cell's UI elements through create,
 * attach, detach, unload and release calls. UnloadUIElementsWhenScrolledOutOfView is read-only and
 * tells callers whether elements are unloaded once a cell leaves view.
 */
using Spire.Spreadsheet.Scroll;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Spire.Spreadsheet.Cells
{
	internal interface ICellRenderer
	{
		bool UnloadUIElementsWhenScrolledOutOfView { get; }

		void RenderCell(DrawingContext drawingContext, RenderCellArgs args);

		void ArrangeCell(ArrangeCellArgs args);

		void ArrangeCellChildren(ArrangeCellArgs args, List<UIElement> elements, ScrollControlChildFrame frame);

		void CreateCellUIElements(VirtualizingCellsControl control, RowColumnIndex cellIndex, CellUIElements elements);

		void AttachUIElement(UIElement element);

		void DetachUIElement(UIElement element);

		void UnloadCellUIElements(VirtualizingCellsControl control, CellUIElements elements, RowColumnIndex cellIndex);

		void ReleaseUIElement(UIElement element);

		void ArrangeUIElement(UIElement element, Rect bounds, bool clipHorizontal, bool clipVertical);
	}
}
