/*
 * Fits a table row's rectangle around a floating shape, widens rectangles for cell spacing,
 * derives column widths from column positions, advances to the next row and lays out the current
 * row's cells. LayoutWrappedRect picks a placement from the wrapping style and where the row sits
 * against the shape, and each branch that moves the row ends with ApplyCellSpacing and then
 * OffsetControl. LayoutRowCells first narrows the row area for grid-before and grid-after widths.
 * It then takes cell elements one by one until none remain or the layout state is no longer None.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec.Documents;

internal partial class TableRowLayout : LayoutBase2
{
	/// <summary>
	/// Leaves rect unchanged when the table lies more than 16 units left or right of the shape,
	/// when no floating shapes are registered, or when the row does not overlap the shape
	/// vertically.
	/// </summary>
	private void LayoutWrappedRect(SizeF size, ref RectangleF rect, RectangleF tableBounds, RectangleF shapeBounds, TextWrappingStyle wrapping)
	{
		if (tableBounds.X > shapeBounds.Right + 16f)
		{
			return;
		}
		if (tableBounds.Right < shapeBounds.X - 16f)
		{
			return;
		}
		if (BodyLayoutPass.FloatingShapes.Count <= 0)
		{
			return;
		}
		// Only the top edge and the bottom edge (rect.Y + size.Height) are tested. With the shape
		// spanning Y 100 to 200, a row at Y 50 with height 300 has edges at 50 and 350, so it does
		// not count as overlapping.
		bool overlaps = (rect.Y >= shapeBounds.Y && rect.Y < shapeBounds.Bottom)
			|| (rect.Y + size.Height >= shapeBounds.Y && rect.Y + size.Height < shapeBounds.Bottom);
		if (!overlaps)
		{
			return;
		}
		if (wrapping == TextWrappingStyle.Inline || wrapping == TextWrappingStyle.TopAndBottom || wrapping == TextWrappingStyle.InFrontOfText || wrapping == TextWrappingStyle.Behind)
		{
			// Moves the row below the shape and takes the distance moved off its height. For
			// rect.Y 120, height 100 and shape bottom 200, the height becomes 20 and Y becomes
			// 200.
			if (wrapping == TextWrappingStyle.TopAndBottom)
			{
				rect.Height = rect.Height - (shapeBounds.Bottom - rect.Y);
				rect.Y = shapeBounds.Bottom;
				ApplyCellSpacing(ref rect);
				OffsetControl(rect);
			}
			return;
		}
		// Left edge of the row lies horizontally inside the shape.
		if (rect.X >= shapeBounds.X && rect.X < shapeBounds.Right)
		{
			if (rect.Width - shapeBounds.Right < grid.LayoutWidth)
			{
				rect.Height = rect.Height - (shapeBounds.Bottom - rect.Y);
				rect.Y = shapeBounds.Bottom;
				ApplyCellSpacing(ref rect);
				OffsetControl(rect);
				return;
			}
			// Width of the row that remains right of the shape's right edge. For X 100, width 150
			// and shape right 240, this is 10, which is under 16.
			float remaining = rect.Width - (shapeBounds.Right - rect.X);
			if (remaining < 16f)
			{
				// If the clip area right of the shape cannot hold the full row width, the row goes
				// below the shape. Otherwise it is placed right of the shape. With clip right 600,
				// shape right 240 and width 200, centering gives an offset of 80 and X 320.
				float rightSpace = clipBounds.Right - shapeBounds.Right;
				if (rightSpace < rect.Width)
				{
					rect.Height = rect.Height - (shapeBounds.Bottom - rect.Y);
					rect.Y = shapeBounds.Bottom;
					ApplyCellSpacing(ref rect);
					OffsetControl(rect);
					return;
				}
				if (grid.TableFormat.HorizontalAlignment == RowAlignment.Center)
				{
					float offset = (clipBounds.Right - shapeBounds.Right - rect.Width) / 2f;
					rect.X = shapeBounds.Right + offset;
				}
				else
				{
					rect.X = shapeBounds.Right;
				}
				ApplyCellSpacing(ref rect);
				OffsetControl(rect);
				return;
			}
			if (grid.TableFormat.HorizontalAlignment == RowAlignment.Center)
			{
				float single = (clipBounds.Right - shapeBounds.Right - rect.Width) / 2f;
				rect.X = shapeBounds.Right + single;
			}
			else
			{
				rect.X = shapeBounds.Right;
			}
			ApplyCellSpacing(ref rect);
			OffsetControl(rect);
			return;
		}
		if (rect.Right - shapeBounds.Left > 0f && rect.Right - shapeBounds.Right < rect.Width && (rect.Y >= shapeBounds.Y || rect.Y + size.Height >= shapeBounds.Y))
		{
			float bottom = shapeBounds.Bottom;
			float height = rect.Height - (bottom - rect.Y);
			// The row moves down only if some height (above the 0.005 tolerance) remains after
			// subtracting the distance moved down. Otherwise only the spacing and offset are applied.
			if (FloatComparer.Compare((double)height, 0d, 0.005) > 0)
			{
				rect.Y = bottom;
				rect.Height = height;
			}
			ApplyCellSpacing(ref rect);
			OffsetControl(rect);
			return;
		}
		// The shape starts inside the row, so the width shrinks to the gap left of the shape. If
		// that gap is under 16, the space from the shape to the page's right edge is tried. If
		// that is also under 16, the row moves below the shape.
		if (shapeBounds.X > rect.X && rect.Right > shapeBounds.X)
		{
			rect.Width = shapeBounds.X - rect.X;
			if (rect.Width < 16f)
			{
				rect.Width = PageGeometry.GetBounds().Right - shapeBounds.Right;
				if (rect.Width < 16f)
				{
					rect.Height = rect.Height - (shapeBounds.Bottom - rect.Y);
					rect.Y = shapeBounds.Bottom;
				}
				else
				{
					rect.X = shapeBounds.Right;
				}
				ApplyCellSpacing(ref rect);
				OffsetControl(rect);
				return;
			}
			ApplyCellSpacing(ref rect);
			OffsetControl(rect);
			return;
		}
		// The row lies wholly right of the shape and is stretched to the page's right edge.
		if (rect.X > shapeBounds.X && rect.X > shapeBounds.Right)
		{
			rect.Width = PageGeometry.GetBounds().Right - rect.X;
			ApplyCellSpacing(ref rect);
			OffsetControl(rect);
			return;
		}
		if (rect.X > shapeBounds.X && rect.X < shapeBounds.Right)
		{
			rect.Width = rect.Width - (shapeBounds.Right - rect.X);
			rect.X = shapeBounds.Right;
			ApplyCellSpacing(ref rect);
			OffsetControl(rect);
		}
	}

	/// <summary>
	/// Keeps the right edge fixed and extends leftward by twice the spacing, so a spacing of 3
	/// lowers X by 6 and widens by 6. A spacing of zero or less leaves rect as it is.
	/// </summary>
	private void ApplyCellSpacing(ref RectangleF rect)
	{
		float spacing = 0f;
		if (grid.TableFormat.CellSpacingEx > 0f)
		{
			spacing = grid.TableFormat.CellSpacingEx * 2f;
		}
		rect = new RectangleF(rect.X - spacing, rect.Y, rect.Width + spacing, rect.Height);
	}

	/// <summary>
	/// For positions [50, 120, 200] and a count of 4, the widths are [50, 70, 80, 0]. Columns past
	/// the positions get 0, and index 0 takes the first position. columnOffsets is only allocated
	/// here.
	/// </summary>
	private void ComputeDeltas()
	{
		int count = ParentControl().GetMaxCellCount();
		columnWidths = new double[count];
		columnOffsets = new double[count];
		ArrayList positions = GetColumnPositions(grid);
		for (int i = columnWidths.Length - 1; i >= 1; i--)
		{
			if (i >= positions.Count)
			{
				columnWidths[i] = 0d;
			}
			else
			{
				columnWidths[i] = Convert.ToDouble(positions[i]) - Convert.ToDouble(positions[i - 1]);
			}
		}
		columnWidths[0] = Convert.ToDouble(positions[0]);
	}

	/// <summary>
	/// Returns false at the last row. SelectedIndex() is read again after ProcessHeaderRows, and
	/// the new node is arranged at the page origin with zero size.
	/// </summary>
	private bool MoveToNextRow()
	{
		if (SelectedIndex() + 1 < ParentControl().GetCount())
		{
			hoverIndex = -1;
			ProcessHeaderRows();
			rowNode = new LayoutNode(ParentControl().GetItem(SelectedIndex()));
			rowNode.Arrange(new RectangleF(PageGeometry.GetBounds().Location, default(SizeF)));
			rowNode.GetItems().GetItem();
			return true;
		}
		return false;
	}

	private void LayoutRowCells()
	{
		cellParagraphs = new ParagraphHolder[grid.Rows[SelectedIndex()].Cells.Count];
		if (grid.Rows[SelectedIndex()].RowFormat.GridBeforeWidth.GetValue() > 0f || grid.Rows[SelectedIndex()].RowFormat.GridAfterWidth.GetValue() > 0f)
		{
			gridAdjusted = true;
			RectangleF rowRect = new RectangleF(bounds.X, PageGeometry.GetBounds().Y, bounds.Width, PageGeometry.GetBounds().Height);
			float before = 0f;
			float after = 0f;
			if (grid.Rows[SelectedIndex()].RowFormat.GridBeforeWidth.GetValue() > 0f)
			{
				// Grid widths are divided by 20 before use, so a GridBeforeWidth of 400 moves the
				// row right by 20.
				before = grid.Rows[SelectedIndex()].RowFormat.GridBeforeWidth.GetValue() / 20f;
				rowRect.X = rowRect.X + before;
				rowRect.Width = rowRect.Width - before;
			}
			if (grid.Rows[SelectedIndex()].RowFormat.GridAfterWidth.GetValue() > 0f)
			{
				after = grid.Rows[SelectedIndex()].RowFormat.GridAfterWidth.GetValue() / 20f;
				rowRect.Width = rowRect.Width - after;
			}
			// Center alignment shifts by half of each amount and Right by the full amount. Any
			// other alignment keeps the shift at zero. For before 20 and after 10 with Center
			// alignment, the shift is -10 + 5 = -5.
			float shift = 0f;
			switch (grid.TableFormat.HorizontalAlignment)
			{
			case RowAlignment.Center:
				if (before > 0f)
				{
					shift -= before / 2f;
				}
				if (after > 0f)
				{
					shift += after / 2f;
				}
				rowRect = new RectangleF(rowRect.X + shift, rowRect.Y, rowRect.Width, rowRect.Height);
				break;
			case RowAlignment.Right:
				if (before > 0f)
				{
					shift -= before;
				}
				if (after > 0f)
				{
					shift += after;
				}
				rowRect = new RectangleF(rowRect.X + shift, rowRect.Y, rowRect.Width, rowRect.Height);
				break;
			}
			ApplyCellSpacing(ref rowRect);
			SetLayoutArea(rowRect, PageGeometry.GetClientBounds());
		}
		else if (gridAdjusted)
		{
			gridAdjusted = false;
			RectangleF rowRect = new RectangleF(bounds.X, PageGeometry.GetBounds().Y, bounds.Width, PageGeometry.GetBounds().Height);
			ApplyCellSpacing(ref rowRect);
			SetLayoutArea(rowRect, PageGeometry.GetClientBounds());
		}
		while (true)
		{
			LayoutBase2 element = GetNextCellElement();
			if (element == null)
			{
				return;
			}
			CellLayout2 cellLayout = element.GetChildren().GetItem() as CellLayout2;
			CellPropertyHolder cellProperties = element.GetOwnerCell() as CellPropertyHolder;
			bool isSplit = false;
			if (cellLayout != null)
			{
				isSplit = cellLayout.IsSplit();
			}
			CellBounds cellBounds = GetCellBounds(isSplit, SelectedIndex(), hoverIndex);
			cellProperties.SetCellWidth((float)cellBounds.GetWidth());
			// The left padding moves the cell's X right and takes the same amount off its width.
			float left = (float)(cellBounds.GetBounds().Left + element.GetOwnerCell().GetPaddings().GetLeft());
			float top = cellBounds.GetBounds().Top;
			float width = (float)(cellBounds.GetBounds().Width - element.GetOwnerCell().GetPaddings().GetLeft());
			cellProperties.SetBounds(new RectangleF(left, top, width, cellBounds.GetBounds().Height));
			// A cell is laid out when its height fits the page bounds (0.005 tolerance), when the
			// page bounds equal the client height, or when the grid is a frame. Otherwise its
			// child is marked incomplete and the state becomes Split.
			if (FloatComparer.Compare(cellBounds.GetHeight(), (double)PageGeometry.GetBounds().Height, 0.005) <= 0
				|| FloatComparer.Compare((double)PageGeometry.GetBounds().Height, (double)PageGeometry.GetClientBounds().Height, 0.005) == 0
				|| grid.IsFrame)
			{
				LayoutRowCells(element, cellBounds.GetClientBounds());
				ProcessLayoutElement(element);
			}
			else
			{
				(element.GetChildren().GetItem() as CellPropertyHolder).SetComplete(false);
				state = LayoutState.Split;
			}
			// Any state other than None, including the Split just set, ends the loop.
			if (GetLayoutState() != LayoutState.None)
			{
				return;
			}
		}
	}
}
