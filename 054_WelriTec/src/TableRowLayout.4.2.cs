/*
 * Lays out one table row: each cell's bounds are computed and processed in turn until the layout
 * state is decided. Rows are shifted for grid-before and grid-after widths, and row bounds are
 * moved or narrowed around floating objects. A horizontal cell-spacing allowance is added to each
 * rectangle before UpdateBounds or Arrange receives it. Per-column deltas come from the table's
 * column offsets, and TryMoveToNextRow resets the cell cursor and creates a fresh row item.
 */
using System;

internal partial class TableRowLayout : LayoutBase2
{
	/// <summary>
	/// Adjusts the row rectangle around one floating object, choosing among these outcomes: push
	/// the row below the object, move it to the object's right, narrow it to the object's left, or
	/// stretch it to the client's right edge. Each branch that changes the rectangle adds cell
	/// spacing and then calls UpdateBounds.
	/// </summary>
	private void ArrangeFloatingRect(System.Drawing.SizeF size, ref System.Drawing.RectangleF bounds, System.Drawing.RectangleF ownerBounds, System.Drawing.RectangleF floatingBounds, WelriTec.Documents.TextWrappingStyle wrappingStyle)
	{
		// A 16-unit margin counts as near: an owner starting at 120 beside a floating object
		// ending at 100 is skipped.
		if (ownerBounds.X > floatingBounds.Right + 16f || ownerBounds.Right < floatingBounds.X - 16f)
		{
			return;
		}
		if (FloatingObjectLayouter.FloatingObjects.Count <= 0)
		{
			return;
		}
		// Overlap means the row's top or its bottom (top plus size.Height) falls inside the
		// object's vertical span.
		bool overlaps = (bounds.Y >= floatingBounds.Y && bounds.Y < floatingBounds.Bottom) || (bounds.Y + size.Height >= floatingBounds.Y && bounds.Y + size.Height < floatingBounds.Bottom);
		// Styles without side wrapping never move the row sideways. Of these, only TopAndBottom
		// with an overlap pushes the row below the object.
		if (!overlaps || wrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline || wrappingStyle == WelriTec.Documents.TextWrappingStyle.TopAndBottom || wrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText || wrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind)
		{
			if (overlaps && wrappingStyle == WelriTec.Documents.TextWrappingStyle.TopAndBottom)
			{
				// Height shrinks by the part above the object's bottom: a row at Y 50 with height
				// 200 and an object bottom of 80 becomes Y 80, height 170.
				bounds.Height = bounds.Height - (floatingBounds.Bottom - bounds.Y);
				bounds.Y = floatingBounds.Bottom;
				ApplyCellSpacing(ref bounds);
				UpdateBounds(bounds);
			}
			return;
		}
		// The row starts inside the object's horizontal span.
		if (bounds.X >= floatingBounds.X && bounds.X < floatingBounds.Right)
		{
			if (bounds.Width - floatingBounds.Right < table.LayoutWidth)
			{
				bounds.Height = bounds.Height - (floatingBounds.Bottom - bounds.Y);
				bounds.Y = floatingBounds.Bottom;
				ApplyCellSpacing(ref bounds);
				UpdateBounds(bounds);
				return;
			}
			float remainingWidth = bounds.Width - (floatingBounds.Right - bounds.X);
			// Less than 16 units left beside the object, and too little room between the object
			// and the client's right edge, so the row drops below instead.
			if (remainingWidth < 16f && clientBounds.Right - floatingBounds.Right < bounds.Width)
			{
				bounds.Height = bounds.Height - (floatingBounds.Bottom - bounds.Y);
				bounds.Y = floatingBounds.Bottom;
				ApplyCellSpacing(ref bounds);
				UpdateBounds(bounds);
				return;
			}
			if (table.TableFormat.HorizontalAlignment == WelriTec.Documents.RowAlignment.Center)
			{
				// Centers the row in the gap: with client right 500, object right 200 and width
				// 200, offset is 50 and X becomes 250.
				float offset = (clientBounds.Right - floatingBounds.Right - bounds.Width) / 2f;
				bounds.X = floatingBounds.Right + offset;
			}
			else
			{
				bounds.X = floatingBounds.Right;
			}
			ApplyCellSpacing(ref bounds);
			UpdateBounds(bounds);
			return;
		}
		// The row's right side reaches into the object. The row moves down only if the height left
		// stays above zero within a 0.005 tolerance.
		if (bounds.Right - floatingBounds.Left > 0f && bounds.Right - floatingBounds.Right < bounds.Width && (bounds.Y >= floatingBounds.Y || bounds.Y + size.Height >= floatingBounds.Y))
		{
			float bottom = floatingBounds.Bottom;
			float height = bounds.Height - (floatingBounds.Bottom - bounds.Y);
			if (FloatComparer.Compare((double)height, 0d, 0.005) > 0)
			{
				bounds.Y = bottom;
				bounds.Height = height;
			}
			ApplyCellSpacing(ref bounds);
			UpdateBounds(bounds);
			return;
		}
		// The object starts inside the row, so the row is cut off at the object's left edge.
		if (floatingBounds.X > bounds.X && bounds.Right > floatingBounds.X)
		{
			bounds.Width = floatingBounds.X - bounds.X;
			// Under 16 units on the left, the space right of the object is tried. If that is also
			// under 16, the row goes below the object.
			if (bounds.Width < 16f)
			{
				bounds.Width = PageMetrics.GetClientBounds().Right - floatingBounds.Right;
				if (!(bounds.Width < 16f))
				{
					bounds.X = floatingBounds.Right;
				}
				else
				{
					bounds.Height = bounds.Height - (floatingBounds.Bottom - bounds.Y);
					bounds.Y = floatingBounds.Bottom;
				}
			}
			ApplyCellSpacing(ref bounds);
			UpdateBounds(bounds);
			return;
		}
		// The row lies wholly right of the object and is stretched to the client's right edge.
		if (bounds.X > floatingBounds.X && bounds.X > floatingBounds.Right)
		{
			bounds.Width = PageMetrics.GetClientBounds().Right - bounds.X;
			ApplyCellSpacing(ref bounds);
			UpdateBounds(bounds);
		}
	}

	/// <summary>
	/// Widens the rectangle to the left by twice CellSpacingEx: spacing 1.5 moves X back by 3 and
	/// adds 3 to the width. Zero or negative spacing leaves it as is.
	/// </summary>
	private void ApplyCellSpacing(ref System.Drawing.RectangleF bounds)
	{
		float spacing;
		if (table.TableFormat.CellSpacingEx > 0f)
		{
			spacing = table.TableFormat.CellSpacingEx * 2f;
		}
		else
		{
			spacing = 0f;
		}
		bounds = new System.Drawing.RectangleF(bounds.X - spacing, bounds.Y, bounds.Width + spacing, bounds.Height);
	}

	/// <summary>
	/// Turns cumulative column offsets into per-column widths, and allocates a zeroed adjustment
	/// array of the same length. Offsets 10, 40, 90 give deltas 10, 30, 50.
	/// </summary>
	private void ComputeColumnDeltas()
	{
		int columnCount = GetTableLayout().GetColumnCount();
		columnDeltas = new double[columnCount];
		columnAdjustments = new double[columnCount];
		System.Collections.ArrayList offsets = GetColumnOffsets(table);
		for (int i = columnDeltas.Length - 1; i >= 1; i--)
		{
			// Columns past the end of the offsets list get a zero delta.
			if (i >= offsets.Count)
			{
				columnDeltas[i] = 0d;
			}
			else
			{
				columnDeltas[i] = Convert.ToDouble(offsets[i]) - Convert.ToDouble(offsets[i - 1]);
			}
		}
		columnDeltas[0] = Convert.ToDouble(offsets[0]);
	}

	private bool TryMoveToNextRow()
	{
		// Returns false without changing any state when the current row is the last one.
		if (GetCurrentRowIndex() + 1 >= GetTableLayout().GetRowCount())
		{
			return false;
		}
		// Resets the cell cursor to before the first cell.
		cellIndex = -1;
		UpdateTableHeaders();
		currentItem = new LayoutItem(GetTableLayout().GetRow(GetCurrentRowIndex()));
		// The new row item starts as a zero-size box at the client area's top-left.
		currentItem.Box(new System.Drawing.RectangleF(PageMetrics.GetClientBounds().Location, default(System.Drawing.SizeF)));
		currentItem.Owner().GetItem();
		return true;
	}

	private void LayoutRows()
	{
		// One wrapper slot per cell of the current row.
		cellElements = new ElementWrapper[table.Rows[GetCurrentRowIndex()].Cells.Count];
		if (table.Rows[GetCurrentRowIndex()].RowFormat.GridBeforeWidth.ToTwips() > 0f || table.Rows[GetCurrentRowIndex()].RowFormat.GridAfterWidth.ToTwips() > 0f)
		{
			hasGridOffset = true;
			System.Drawing.RectangleF rowRect = new System.Drawing.RectangleF(rowBounds.X, PageMetrics.GetClientBounds().Y, rowBounds.Width, PageMetrics.GetClientBounds().Height);
			float gridBefore = 0f;
			float gridAfter = 0f;
			if (table.Rows[GetCurrentRowIndex()].RowFormat.GridBeforeWidth.ToTwips() > 0f)
			{
				// Twips are converted to points (20 per point): 720 twips gives 36.
				gridBefore = table.Rows[GetCurrentRowIndex()].RowFormat.GridBeforeWidth.ToTwips() / 20f;
				rowRect.X = rowRect.X + gridBefore;
				rowRect.Width = rowRect.Width - gridBefore;
			}
			if (table.Rows[GetCurrentRowIndex()].RowFormat.GridAfterWidth.ToTwips() > 0f)
			{
				gridAfter = table.Rows[GetCurrentRowIndex()].RowFormat.GridAfterWidth.ToTwips() / 20f;
				rowRect.Width = rowRect.Width - gridAfter;
			}
			float shift = 0f;
			switch (table.TableFormat.HorizontalAlignment)
			{
			// Center alignment moves the row by half of gridAfter minus gridBefore: gridBefore 36
			// and no gridAfter move X net +18 after the earlier +36.
			case WelriTec.Documents.RowAlignment.Center:
				if (gridBefore > 0f)
				{
					shift -= gridBefore / 2f;
				}
				if (gridAfter > 0f)
				{
					shift += gridAfter / 2f;
				}
				rowRect = new System.Drawing.RectangleF(rowRect.X + shift, rowRect.Y, rowRect.Width, rowRect.Height);
				break;
			// Right alignment moves the row by the whole difference.
			case WelriTec.Documents.RowAlignment.Right:
				if (gridBefore > 0f)
				{
					shift -= gridBefore;
				}
				if (gridAfter > 0f)
				{
					shift += gridAfter;
				}
				rowRect = new System.Drawing.RectangleF(rowRect.X + shift, rowRect.Y, rowRect.Width, rowRect.Height);
				break;
			}
			ApplyCellSpacing(ref rowRect);
			this.Arrange(rowRect, PageMetrics.GetBounds());
		}
		else if (hasGridOffset)
		{
			hasGridOffset = false;
			System.Drawing.RectangleF rowRect = new System.Drawing.RectangleF(rowBounds.X, PageMetrics.GetClientBounds().Y, rowBounds.Width, PageMetrics.GetClientBounds().Height);
			ApplyCellSpacing(ref rowRect);
			this.Arrange(rowRect, PageMetrics.GetBounds());
		}
		// Processes cells until none remain or the layout state leaves Unknown.
		while (true)
		{
			LayoutBase2 element = GetNextCellElement();
			if (element == null)
			{
				return;
			}
			CellLayout cellLayout = element.GetFormat().GetItem() as CellLayout;
			CellBorderFormat border = element.GetLayoutFormat() as CellBorderFormat;
			_ = table.Rows[GetCurrentRowIndex()].Cells[cellIndex];
			bool isMergeContinue = cellLayout != null && cellLayout.IsMergeContinue();
			CellBounds cellBounds = CreateCellBounds(isMergeContinue, GetCurrentRowIndex(), cellIndex);
			// The border is updated with the cell's offset, and then its bounds are set to the
			// client area minus the left padding.
			border.Update((float)cellBounds.GetOffset());
			System.Drawing.RectangleF cellClient = cellBounds.GetClientBounds();
			float left = (float)(cellClient.Left + element.GetLayoutFormat().GetPaddings().GetLeft());
			float width = (float)(cellClient.Width - element.GetLayoutFormat().GetPaddings().GetLeft());
			border.SetBounds(new System.Drawing.RectangleF(left, cellClient.Top, width, cellClient.Height));
			// A cell taller than the client area is marked NotFitted. This happens only when the
			// client area differs from the full page height and the table is not a frame.
			if (FloatComparer.Compare(cellBounds.GetHeight(), (double)PageMetrics.GetClientBounds().Height, 0.005) > 0 && FloatComparer.Compare((double)PageMetrics.GetClientBounds().Height, (double)PageMetrics.GetBounds().Height, 0.005) != 0 && !table.IsFrame)
			{
				(element.GetFormat().GetItem() as CellBorderFormat).Update(false);
				layoutState = LayoutState.NotFitted;
			}
			else
			{
				ComputeCellBounds(element, cellBounds.GetBounds());
				ProcessElement(element);
			}
			if (GetState() != LayoutState.Unknown)
			{
				return;
			}
		}
	}
}
