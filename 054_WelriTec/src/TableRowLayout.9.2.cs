/*
 * Finishes the layout of table cells row by row after they are measured. Cells that are
 * horizontally merged, or vertically merged where IsRepeatedHeaderRow is true, are removed from
 * their row; the right border of a removed horizontal cell can first pass to its left neighbour.
 * Vertical-merge continuation cells lose their first child. Other cells are shifted down for
 * middle or bottom vertical alignment, and the alignmentPending field is cleared when that
 * alignment applies. The three private helpers measure content height for that alignment.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Drawing;

internal partial class TableRowLayout : LayoutBase2
{
	private void FormatTableCells()
	{
		// Only cells are removed below, never rows, so this count stays valid for the whole loop.
		int rowCount = CurrentLayoutContext.Children().Count;
		for (int rowIdx = 0; rowIdx < rowCount; rowIdx++)
		{
			LayoutItem row = CurrentLayoutContext.Children().ItemAt(rowIdx);
			// Cells are walked from last to first so that RemoveAt(cellIdx) never shifts a cell
			// still to be visited, and cellIdx - 1 is still the left neighbour.
			for (int cellIdx = row.Children().Count - 1; cellIdx > -1; cellIdx--)
			{
				LayoutItem cellItem = row.Children().ItemAt(cellIdx);
				CellLayout cellLayout = cellItem.Owner().GetLayoutFormat() as CellLayout;
				bool horizontallyMerged = cellLayout.IsHorizontallyMerged();
				// Only a direct TableCell owner gives a vertical merge value; a wrapped cell gets
				// None, so the continuation trim below never runs for it.
				CellMerge verticalMerge = cellItem.Owner() is TableCell
					? (cellItem.Owner() as TableCell).CellFormat.VerticalMerge
					: CellMerge.None;

				if (cellLayout.IsVerticallyMerged() || horizontallyMerged)
				{
					if (IsRepeatedHeaderRow(rowIdx, cellIdx) || horizontallyMerged)
					{
						// Border carry-over needs a left neighbour, so a merged cell at index 0 is
						// removed without it.
						if (cellIdx - 1 >= 0 && horizontallyMerged)
						{
							DocumentElement2 current = CurrentLayoutContext.Children().ItemAt(rowIdx).Children().ItemAt(cellIdx).Owner();
							DocumentElement2 previous = CurrentLayoutContext.Children().ItemAt(rowIdx).Children().ItemAt(cellIdx - 1).Owner();
							// The owner is either a TableCell or an ElementWrapper around one;
							// both forms give the same CellFormat.Borders.
							Borders currentBorders = current is ElementWrapper
								? ((current as ElementWrapper).WrappedElement() as TableCell).CellFormat.Borders
								: (current as TableCell).CellFormat.Borders;
							Borders previousBorders = previous is ElementWrapper
								? ((previous as ElementWrapper).WrappedElement() as TableCell).CellFormat.Borders
								: (previous as TableCell).CellFormat.Borders;

							// The right border is carried over only when the removed cell has a
							// real right border and the previous cell's right border is explicitly
							// None or Cleared. The merged span then still shows the outer edge.
							// Border type, colour, width and spacing are copied to the previous
							// cell.
							if ((!currentBorders.IsDefault || !currentBorders.NoBorder)
								&& !currentBorders.Right.IsDefault
								&& currentBorders.Right.BorderType != BorderStyle.None
								&& currentBorders.Right.BorderType != BorderStyle.Cleared
								&& !previousBorders.Right.IsDefault
								&& (previousBorders.Right.BorderType == BorderStyle.None || previousBorders.Right.BorderType == BorderStyle.Cleared))
							{
								previousBorders.Right.BorderType = currentBorders.Right.BorderType;
								previousBorders.Right.Color = currentBorders.Right.Color;
								previousBorders.Right.LineWidth = currentBorders.Right.LineWidth;
								previousBorders.Right.Space = currentBorders.Right.Space;
							}
						}
						// Removal comes after the border copy, because the copy reads this cell's
						// owner through its index.
						CurrentLayoutContext.Children().ItemAt(rowIdx).Children().RemoveAt(cellIdx);
					}
					else if (verticalMerge == CellMerge.Continue
						&& CurrentLayoutContext.Children().ItemAt(rowIdx).Children().ItemAt(cellIdx).Children().Count > 0)
					{
						// A continuation cell keeps its slot in the row but drops its first child,
						// and only when it has one.
						CurrentLayoutContext.Children().ItemAt(rowIdx).Children().ItemAt(cellIdx).Children().RemoveAt(0);
					}
				}
				else if (cellItem.Children().Count > 0)
				{
					RectangleF cellBounds = cellItem.Box();
					LayoutItem content = cellItem.Children().ItemAt(0);
					float offset = 0f;
					CellLayout contentLayout = content.Owner().GetLayoutFormat() as CellLayout;

					TableCell cell;
					if (cellItem.Owner() is TableCell)
					{
						cell = cellItem.Owner() as TableCell;
					}
					else if (cellItem.Owner() is ElementWrapper && (cellItem.Owner() as ElementWrapper).WrappedElement() is TableCell)
					{
						cell = (cellItem.Owner() as ElementWrapper).WrappedElement() as TableCell;
					}
					else
					{
						cell = null;
					}

					// A cell that starts a vertical merge is measured by GetObjectBounds, which
					// counts floating pictures placed in the cell; other cells use the content box
					// as it is.
					RectangleF contentBounds = (cell != null && cell.CellFormat.VerticalMerge == CellMerge.Start)
						? GetObjectBounds(content)
						: content.Box();

					if (cell.HasShape)
					{
						// Top and bottom both start at the cell top, and ExpandRowBounds widens
						// them to cover all descendant boxes. Example: cell 100..150, descendants
						// 95..130: contentBottom 130, height 130 - 100 = 30. If the descendants
						// reach 170, bottom is clamped to 150 and the height becomes 50. A height
						// of zero or less keeps the earlier content height.
						float top = cellBounds.Top;
						float bottom = cellBounds.Top;
						ExpandRowBounds(cellItem, ref top, ref bottom);
						float contentBottom = bottom > cellBounds.Bottom ? cellBounds.Bottom : bottom;
						float contentHeight = contentBottom - Math.Max(cellBounds.Top, top);
						contentBounds.Height = contentHeight > cellBounds.Height
							? cellBounds.Height
							: (contentHeight > 0f ? contentHeight : contentBounds.Height);
					}

					// Only Middle and Bottom set an offset. Any other alignment leaves it at 0, so
					// the content is not shifted.
					switch (contentLayout.GetVerticalAlignment())
					{
					case VerticalAlignment.Middle:
						contentBounds = ComputeCellBounds(content, contentBounds);
						// The heights are rounded before comparing, so the content is centred only
						// when the cell is taller than content plus vertical padding by at least a
						// rounded unit.
						if (Math.Round((double)cellBounds.Height) > Math.Round(contentBounds.Height + contentLayout.GetPadding().VerticalSum()))
						{
							if (cell.CellFormat.TextDirection == TextDirection.TopToBottom
								|| cell.CellFormat.TextDirection == TextDirection.TopToBottomRotated)
							{
								offset = (cellBounds.Height - contentBounds.Height) / 2f;
							}
							else
							{
								// Horizontal text subtracts the horizontal padding sum. Example:
								// cell 60, padding 10, content 20 gives (60 - 10 - 20) / 2 = 15.
								offset = (float)(cellBounds.Height - contentLayout.GetPadding().HorizontalSum() - contentBounds.Height) / 2f;
							}
							alignmentPending = false;
						}
						break;
					case VerticalAlignment.Bottom:
						if (cell.CellFormat.TextDirection == TextDirection.TopToBottom
							|| cell.CellFormat.TextDirection == TextDirection.TopToBottomRotated)
						{
							// Example: cell 60, vertical padding 10, content 20 gives 60 - 10 - 20
							// = 30.
							offset = (float)(cellBounds.Height - contentLayout.GetPadding().VerticalSum() - contentBounds.Height);
						}
						else
						{
							offset = (float)(cellBounds.Height - contentLayout.GetPadding().HorizontalSum() - contentBounds.Height);
						}
						alignmentPending = false;
						break;
					}

					bool dontAlignWithShape = cell.DontVertAlignCellWithSp;
					// A positive offset is applied unless the cell has a shape and
					// DontVertAlignCellWithSp is set.
					if (offset > 0f && (!dontAlignWithShape || !cell.HasShape))
					{
						content.Shift(0d, (double)offset, true);
					}
					// The content box is reset to empty whether or not the content was shifted.
					content.Box(RectangleF.Empty);
				}
			}
		}
	}

	/// <summary>
	/// Returns the bounds unchanged unless the item is a cell in a LinesOnly grid-pitch section
	/// whose last child is a paragraph with a last line of positive extent. Only then is the extra
	/// height that the grid gave that line trimmed.
	/// </summary>
	private RectangleF ComputeCellBounds(LayoutItem item, RectangleF bounds)
	{
		if (item == null)
		{
			return bounds;
		}

		TableCell cell;
		if (item.Owner() is TableCell)
		{
			cell = item.Owner() as TableCell;
		}
		else if (item.Owner() is ElementWrapper && (item.Owner() as ElementWrapper).WrappedElement() is TableCell)
		{
			cell = (item.Owner() as ElementWrapper).WrappedElement() as TableCell;
		}
		else
		{
			cell = null;
		}
		if (cell == null)
		{
			return bounds;
		}

		Section section = cell.GetOwnerSection();
		if (section == null || section.PageSetup.PitchType != GridPitchType.LinesOnly)
		{
			return bounds;
		}

		LayoutItem lastChild = item.Children().LastItem();
		if (lastChild == null)
		{
			return bounds;
		}
		if (!(lastChild.Owner() is Paragraph))
		{
			if (!(lastChild.Owner() is ElementWrapper) || !((lastChild.Owner() as ElementWrapper).WrappedElement() is Paragraph))
			{
				return bounds;
			}
		}

		LayoutItem lastLine = item.Children().LastItem().Children().LastItem();
		if (lastLine == null || !(lastLine.Extent() > 0f))
		{
			return bounds;
		}

		RectangleF lineBox = lastLine.Box();
		// Excess is the part of the line box beyond the line's own extent. Example: box 30, extent
		// 12 gives excess 18. With a pitch of 18 the ratio is 1 and the height is trimmed; with a
		// pitch of 40 the ratio is 0.45 and the bounds are returned unchanged.
		float excess = lineBox.Height - lastLine.Extent();
		float pitchRatio = excess / section.PageSetup.LinePitch;
		if (FloatComparer.Compare((double)pitchRatio, 0.5, 0.005) <= 0)
		{
			return bounds;
		}

		LineMetrics metrics = lastLine.Anchor();
		// When line spacing is set explicitly, that spacing plus the extra spacing is kept and
		// only the rest of the excess is removed.
		if (metrics.IsLineSpacingSet() && metrics.LineSpacing() > 0d)
		{
			excess -= (float)(metrics.LineSpacing() + metrics.ExtraSpacing());
		}
		bounds.Height = bounds.Height - excess;
		return bounds;
	}

	/// <summary>
	/// Recurses into containers. Leaves and nested tables add their own box whole, so rows inside a
	/// nested table are not visited.
	/// </summary>
	private void ExpandRowBounds(LayoutItem item, ref float top, ref float bottom)
	{
		foreach (LayoutItem child in item.Children())
		{
			if (child.Children().Count == 0 || child.Owner() is Table)
			{
				top = Math.Min(top, child.Box().Top);
				bottom = Math.Max(bottom, child.Box().Bottom);
			}
			else
			{
				ExpandRowBounds(child, ref top, ref bottom);
			}
		}
	}

	/// <summary>
	/// Returns an empty rectangle for null or non-cell items. For a cell, the height of each
	/// non-inline LayoutInCell picture in its paragraphs is added to the cell box. Example: box
	/// height 100 with floating pictures of 40 and 25 gives 165.
	/// </summary>
	private RectangleF GetObjectBounds(LayoutItem item)
	{
		if (item == null)
		{
			return default(RectangleF);
		}
		if (!(item.Owner() is TableCell))
		{
			if (!(item.Owner() is ElementWrapper) || !((item.Owner() as ElementWrapper).WrappedElement() is TableCell))
			{
				return default(RectangleF);
			}
		}

		RectangleF bounds = item.Box();
		int count = item.Children().Count;
		for (int i = 0; i < count; i++)
		{
			LayoutItem child = item.Children().ItemAt(i);
			if (!(child.Owner() is Paragraph) || child.Children().Count <= 0)
			{
				continue;
			}

			// If the paragraph's first child is itself owned by a paragraph, pictures are searched
			// at that level; otherwise they are searched among the paragraph's own children.
			LayoutItem container = child.Children().ItemAt(0).Owner() is Paragraph
				? child.Children().ItemAt(0)
				: child;
			int childCount = container.Children().Count;
			for (int j = 0; j < childCount; j++)
			{
				DocPicture picture = container.Children().ItemAt(j).Owner() as DocPicture;
				if (picture != null && picture.TextWrappingStyle != TextWrappingStyle.Inline && picture.LayoutInCell)
				{
					RectangleF pictureBox = container.Children().ItemAt(j).Box();
					bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height + pictureBox.Height));
				}
			}
		}
		return bounds;
	}
}
