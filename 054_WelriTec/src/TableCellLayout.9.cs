/*
 * Places each laid-out cell block into the current row block and keeps per-cell bookkeeping while
 * a table row is laid out. LayoutCell dispatches on the cell layout's state to the fitted, split,
 * not-fitted or break handlers. Each handler adds cellBlock to rowBlock and sets cellProcessed.
 * For split rows, the handlers keep a ChildWindow for each cell index so that cell can continue
 * later. Vertically merged cells store their extent and merge start row in cellExtents and
 * mergeStartRows, both indexed by currentCellIndex, which GetNextCell advances.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using Spire.Layouting;

internal partial class TableCellLayout : LayoutBase
{
	/// <summary>
	/// Grows the block to at least its measured content height. Each side is then widened by
	/// however much its padding exceeds the doubled cell spacing; the bottom side uses the owner's
	/// bottom margin instead of a padding.
	/// </summary>
	private void AdjustFittedCellBounds(LayoutBlock block)
	{
		RectangleF rect = block.Bounds();
		float height = MeasureNodeHeight(block);
		rect.Height = Math.Max(rect.Height, height);

		TableCell tableCell;
		// The owner is either the cell itself or a ChildWindow whose Parent is the cell.
		if (block.Owner() is TableCell)
			tableCell = block.Owner() as TableCell;
		else
			tableCell = (block.Owner() as ChildWindow).Parent as TableCell;

		// For example, CellSpacing 1.5 gives 3, so a top padding of 5 widens the rect by 2 upward.
		float cellSpacing = 0;
		if (tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0)
			cellSpacing = tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2;

		float oCellSpaceTop = (float)block.Owner().GetLayoutInfo().GetPaddings().GetTop() - cellSpacing;
		if (oCellSpaceTop > 0)
		{
			// Y moves up by the same amount the height grows, so the bottom edge stays where it
			// was.
			rect.Y -= oCellSpaceTop;
			rect.Height += oCellSpaceTop;
		}

		float oCellSpaceLeft = (float)block.Owner().GetLayoutInfo().GetPaddings().GetLeft() - cellSpacing;
		if (oCellSpaceLeft > 0)
		{
			rect.X -= oCellSpaceLeft;
			rect.Width += oCellSpaceLeft;
		}

		float oCellSpaceRight = (float)block.Owner().GetLayoutInfo().GetPaddings().GetRight() - cellSpacing;
		if (oCellSpaceRight > 0)
			rect.Width += oCellSpaceRight;

		float oCellSpaceBottom = (float)block.Owner().GetLayoutInfo().GetMargins().GetBottom() - cellSpacing;
		if (oCellSpaceBottom > 0)
			rect.Height += oCellSpaceBottom;

		int childCount = tableCell.ChildObjects.Count;

		// Only when spacing is set does a last paragraph with nonzero before-spacing under
		// Multiple line spacing have that spacing taken back off the height.
		if ((childCount > 0) && cellSpacing > 0 && tableCell.ChildObjects[childCount - 1] is Paragraph)
		{
			Paragraph lastPara = (Paragraph)tableCell.ChildObjects[childCount - 1];
			if (lastPara.Format.BeforeSpacing != 0 && lastPara.Format.LineSpacingRule == LineSpacingRule.Multiple)
				rect.Height -= lastPara.Format.BeforeSpacing;
		}

		if (oCellSpaceLeft > 0 || oCellSpaceTop > 0)
		{
			// Negative excesses clamp to zero, so the block is shifted only toward the sides that
			// actually grew.
			float left = oCellSpaceLeft < 0 ? 0 : oCellSpaceLeft;
			float top = oCellSpaceTop < 0 ? 0 : oCellSpaceTop;
			block.Shift((double)(-left), (double)(-top), true);
		}

		block.Bounds(rect);
	}

	/// <summary>
	/// Sums LayoutWidth of the cells right of the current one whose HorizontalMerge is Continue,
	/// stopping at the first other cell or the row end. The current cell's own width is excluded,
	/// so continuation widths of 50 and 30 return 80, and the last cell returns 0.
	/// </summary>
	private double GetGridColumnsWidth()
	{
		double returnValue = 0.0;

		TableCell tableCell = table.Rows[GetCurrentRowIndex()].Cells[currentCellIndex];
		TableCell tempCell = null;
		int next = currentCellIndex + 1;

		if (currentCellIndex < table.Rows[GetCurrentRowIndex()].Cells.Count - 1)
			tempCell = table.Rows[GetCurrentRowIndex()].Cells[next];

		while (tempCell != null && tempCell.CellFormat.HorizontalMerge == CellMerge.Continue)
		{
			returnValue += tempCell.LayoutWidth;
			next++;

			if (next < table.Rows[GetCurrentRowIndex()].Cells.Count)
				tempCell = table.Rows[GetCurrentRowIndex()].Cells[next];
			else
				tempCell = null;
		}

		return returnValue;
	}

	private LayoutBase GetNextCell()
	{
		// At the last cell this returns null without touching currentCellIndex; otherwise the
		// index is advanced before the layout is built.
		if (currentCellIndex + 1 >= table.Rows[GetCurrentRowIndex()].Cells.Count)
		{
			return null;
		}

		currentCellIndex++;
		DocumentSource nextCell = null;

		// In the last row of the split info, the cell resumes from its saved piece. An empty slot
		// falls back to a ChildWindow over the source cell.
		if (splitRowInfo != null && splitRowInfo.GetCells() != null && GetCurrentRowIndex() == splitRowInfo.GetRowCount() - 1)
		{
			nextCell = splitRowInfo.GetCells()[currentCellIndex];

			if (nextCell == null)
				nextCell = new ChildWindow(GetTableSource().GetCell(GetCurrentRowIndex(), currentCellIndex));
		}

		if (nextCell == null)
			nextCell = GetTableSource().GetCell(GetCurrentRowIndex(), currentCellIndex);

		// The new layout is limited to the height left in LayoutGeometry.
		return LayoutBase.CreateLayout(
			(LayoutItem)nextCell,
			layoutContext,
			(float)LayoutGeometry.GetHeight());
	}

	/// <summary>
	/// Builds a layout for the cell at currentCellIndex itself, returning null when the index lies
	/// outside the current row.
	/// </summary>
	private LayoutBase GetPreviousCell()
	{
		DocumentSource prevCell = null;

		if (currentCellIndex <= -1 || currentCellIndex >= table.Rows[GetCurrentRowIndex()].Cells.Count)
			return null;

		prevCell = GetTableSource().GetCell(GetCurrentRowIndex(), currentCellIndex);

		return LayoutBase.CreateLayout(
			(LayoutItem)prevCell,
			layoutContext,
			(float)LayoutGeometry.GetHeight());
	}

	private void LayoutCell(LayoutBase cellLayout)
	{
		switch (cellLayout.GetState())
		{
			case LayoutState.Splitted:
				LayoutSplittedCell(cellLayout);
				return;
			case LayoutState.NotFitted:
				LayoutNotFittedCell(cellLayout);
				return;
			case LayoutState.Fitted:
				LayoutFittedCell(cellLayout);
				return;
			// Unknown adds the block without any split, merge or frame bookkeeping.
			case LayoutState.Unknown:
				rowBlock.Children().Add(cellBlock);
				rowBlock.IsVisible(cellBlock.IsVisible());
				cellProcessed = true;
				return;
			case LayoutState.Breaked:
				LayoutRow(cellLayout);
				return;
			default:
				return;
		}
	}

	/// <summary>
	/// Handles the Breaked state like LayoutFittedCell, but measures merged extents from height
	/// only and finally sets rowState to Breaked.
	/// </summary>
	protected virtual void LayoutRow(LayoutBase cellLayout)
	{
		CellLayoutInfo rowInfo = rowBlock.Owner().GetLayoutInfo() as CellLayoutInfo;

		if (rowInfo.IsSplit())
		{
			// In a split row the cell's remainder is kept as a ChildWindow: either the item being
			// laid out or a new one over its source. It is then flagged as split.
			if (cellLayout.GetItem() is ChildWindow)
				childWindows[currentCellIndex] = cellLayout.GetItem() as ChildWindow;
			else
				childWindows[currentCellIndex] = new ChildWindow(cellLayout.GetSource() as IIndexedCollection);

			(childWindows[currentCellIndex].Children as CellLayoutInfo).SetSplit(true);
		}

		rowBlock.Children().Add(cellBlock);
		rowBlock.IsVisible(cellBlock.IsVisible());

		if (rowInfo.HasVerticalMerge())
		{
			RectangleF oCellRect = cellBlock.Bounds();
			// The extent is block height plus bottom padding and top and bottom margins, e.g. 40 +
			// 2 + 1 + 1 = 44.
			cellExtents[currentCellIndex] = oCellRect.Height + rowInfo.GetPaddings().GetBottom() + rowInfo.GetMargins().GetBottom() + rowInfo.GetMargins().GetTop();

			// When a split is in progress, the start row is reduced by the split row count minus
			// one.
			if (splitRowInfo == null)
				mergeStartRows[currentCellIndex] = GetCurrentRowIndex();
			else
				mergeStartRows[currentCellIndex] = GetCurrentRowIndex() - (splitRowInfo.GetRowCount() - 1);
		}
		else if (!rowInfo.IsFrameSizeFixed())
		{
			ComputeFrameSize(cellLayout);
		}

		cellProcessed = true;
		rowState = LayoutState.Breaked;
	}

	private void LayoutSplittedCell(LayoutBase cellLayout)
	{
		CellLayoutInfo rowInfo = rowBlock.Owner().GetLayoutInfo() as CellLayoutInfo;

		// Only the first split with a non-empty result marks the cell and row as split. It changes
		// rowState to Splitted only if no state was set yet; later splits leave layoutState
		// Unknown.
		if (!rowInfo.IsSplit() && !cellLayout.GetSplitResult().IsEmpty())
		{
			(cellBlock.Owner().GetLayoutInfo() as CellLayoutInfo).SetSplit(true);
			rowInfo.SetSplit(true);
			LayoutFittedCell(cellLayout);

			if (rowState == LayoutState.Unknown)
			{
				rowState = LayoutState.Splitted;
				GetSplitTableInfo().IsSplitted = true;
			}
			return;
		}

		LayoutFittedCell(cellLayout);
		layoutState = LayoutState.Unknown;
	}

	private void LayoutNotFittedCell(LayoutBase cellLayout)
	{
		// A forced fit in an unsplit row fails the whole layout. In a split row, an empty cell
		// takes the absolute fixed row height before being placed.
		if (cellLayout.IsForcedFit())
		{
			CellLayoutInfo rowInfo = rowBlock.Owner().GetLayoutInfo() as CellLayoutInfo;

			if (!rowInfo.IsSplit())
			{
				layoutState = LayoutState.NotFitted;
				return;
			}

			RectangleF oCellRect = cellBlock.Bounds();
			if (oCellRect.Height == 0)
			{
				RectangleF rect = cellBlock.Bounds();
				rect.Height = (float)Math.Abs(rowInfo.GetFixedHeight());
				cellBlock.Bounds(rect);
			}

			LayoutFittedCell(cellLayout);
			return;
		}

		// In the last table row the cell cannot be split, so layout is NotFitted. Elsewhere it is
		// placed as split and layout is still reported NotFitted.
		if (GetCurrentRowIndex() >= GetTableSource().GetRowCount() - 1)
		{
			layoutState = LayoutState.NotFitted;
			return;
		}

		LayoutSplittedCell(cellLayout);
		layoutState = LayoutState.NotFitted;
	}

	private void LayoutFittedCell(LayoutBase cellLayout)
	{
		if ((rowBlock.Owner().GetLayoutInfo() as CellLayoutInfo).IsSplit())
		{
			if (cellLayout.GetItem() is ChildWindow)
				childWindows[currentCellIndex] = cellLayout.GetItem() as ChildWindow;
			else
				childWindows[currentCellIndex] = new ChildWindow(cellLayout.GetSource() as IIndexedCollection);

			(childWindows[currentCellIndex].Children as CellLayoutInfo).SetSplit(true);
		}

		rowBlock.Children().Add(cellBlock);
		rowBlock.IsVisible(cellBlock.IsVisible());
		CellLayoutInfo cellInfo = cellBlock.Owner().GetLayoutInfo() as CellLayoutInfo;

		if (cellInfo.HasVerticalMerge())
		{
			if (cellBlock.Owner() is TableCell)
			{
				TextDirection direction = (cellBlock.Owner() as TableCell).CellFormat.TextDirection;
				RectangleF oCellRect = cellBlock.Bounds();

				// For these text directions the extent is taken from the block's width instead of
				// its height.
				switch (direction)
				{
					case TextDirection.TopToBottom:
					case TextDirection.LeftToRightRotated:
					case TextDirection.RightToLeft:
					case TextDirection.RightToLeftRotated:
						cellExtents[currentCellIndex] = oCellRect.Width + cellInfo.GetPaddings().GetBottom() + cellInfo.GetMargins().GetBottom() + cellInfo.GetMargins().GetTop();
						break;
					default:
						cellExtents[currentCellIndex] = oCellRect.Height + cellInfo.GetPaddings().GetBottom() + cellInfo.GetMargins().GetBottom() + cellInfo.GetMargins().GetTop();
						break;
				}
			}

			if (splitRowInfo == null)
				mergeStartRows[currentCellIndex] = GetCurrentRowIndex();
			else
				mergeStartRows[currentCellIndex] = GetCurrentRowIndex() - (splitRowInfo.GetRowCount() - 1);
		}
		else if (!cellInfo.IsFrameSizeFixed())
		{
			ComputeFrameSize(cellLayout);
		}

		cellProcessed = true;
	}

	private void UpdateGeometryTop()
	{
		// The next row then starts at the bottom of this row block.
		LayoutGeometry.SetTop((double)rowBlock.Bounds().Bottom);
	}
}
