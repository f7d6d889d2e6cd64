/*
 * Lays out the cells of one row of a floating table, one cell at a time. NextLayoutItem advances
 * m_CurrentCell and builds a worker for that cell, or for content carried over from a split.
 * ApplyLayoutState then dispatches on the worker's resulting state. The handlers share m_RowNode,
 * m_CellNode, m_CellHolders, m_EachChildCellHeight and m_CellRowIndexes: they attach the cell node
 * to the row node, grow the row bounds, record height contributions and set m_ItemHandled.
 * LayoutCellContent widens a node's bounds by its paddings and margins, and ReportBottomPosition
 * passes the row's bottom edge to the page metrics.
 */
using Spire.Layouting;
using System;
using System.Drawing;
using WelriTec.Documents;
using WelriTec;

internal partial class FloatingTableLayout : LayoutBase
{
	private void LayoutCellContent(LayoutNode li)
	{
		RectangleF rc = li.GetBounds();
		// The measured wrapped height can exceed the laid-out bounds, so the rectangle keeps the
		// larger of the two.
		float height = MeasureWrappedHeight(li);
		rc.Height = Math.Max(rc.Height, height);

		TableCell cell = li.GetWidget() is TableCell
			? li.GetWidget() as TableCell
			: (li.GetWidget() as ParagraphHolder).GetOwnerCell() as TableCell;

		//	Handle cellspace
		float cellSpaceFix = 0;
		// With cell spacing S, each padding and the bottom margin are reduced by 2S before being
		// added. For example, a top padding of 5 with spacing 1 gives topspace 3, while a padding
		// of 2 or less adds nothing.
		if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0)
			cellSpaceFix = cell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2;

		float topspace = (float)((BoxSpacing)li.GetWidget().GetLayoutInfo()).GetPaddings().GetTop() - cellSpaceFix;
		if (topspace > 0)
		{
			// The top edge moves up and the height grows by the same amount, so the bottom edge
			// stays where it was.
			rc.Y -= topspace;
			rc.Height += topspace;
		}

		float leftspace = (float)((BoxSpacing)li.GetWidget().GetLayoutInfo()).GetPaddings().GetLeft() - cellSpaceFix;
		if (leftspace > 0)
		{
			rc.X -= leftspace;
			rc.Width += leftspace;
		}

		// Right padding only widens the rectangle, because the left edge has already been placed.
		float rightspace = (float)((BoxSpacing)li.GetWidget().GetLayoutInfo()).GetPaddings().GetRight() - cellSpaceFix;
		if (rightspace > 0)
			rc.Width += rightspace;

		// The bottom uses the margin rather than the padding.
		float bot = (float)((BoxSpacing)li.GetWidget().GetLayoutInfo()).GetMargins().GetBottom() - cellSpaceFix;
		if (bot > 0)
			rc.Height += bot;

		int paracount = cell.ChildObjects.Count;
		// When spacing applies and the cell ends with a paragraph using multiple line spacing,
		// that paragraph's before-spacing is taken back off the height.
		if (cell != null && paracount > 0 && cellSpaceFix > 0 && cell.ChildObjects[paracount - 1] is Paragraph)
		{
			Paragraph para = cell.ChildObjects[paracount - 1] as Paragraph;
			if (para.Format.BeforeSpacing != 0 && para.Format.LineSpacingRule == LineSpacingRule.Multiple)
				rc.Height -= para.Format.BeforeSpacing;
		}

		if (leftspace > 0 || topspace > 0)
		{
			// Negative amounts are clamped to zero, so the content is shifted only by the positive
			// left and top amounts that extended the rectangle.
			leftspace = leftspace < 0 ? 0 : leftspace;
			topspace = topspace < 0 ? 0 : topspace;
			li.Offset((double)(-leftspace), (double)(-topspace), true);
		}

		// SetBounds runs after Offset, so the node ends up with exactly rc.
		li.SetBounds(rc);
	}

	/// <summary>
	/// Sums LayoutWidth of the cells right of m_CurrentCell while their HorizontalMerge is
	/// Continue, stopping at the first other cell or at the row end. For example, continuing widths
	/// 30 and 40 followed by a normal cell give 70. The result is 0 for the last cell, and it
	/// excludes the current cell's own width.
	/// </summary>
	private double CalculateMergedWidth()
	{
		double width = 0;
		TableCell next = null;
		int ix = m_CurrentCell + 1;
		if (m_CurrentCell < m_Table.Rows[GetRowIndex()].Cells.Count - 1)
			next = m_Table.Rows[GetRowIndex()].Cells[ix];

		while (next != null && next.CellFormat.HorizontalMerge == CellMerge.Continue)
		{
			width += next.LayoutWidth;
			ix++;
			if (ix < m_Table.Rows[GetRowIndex()].Cells.Count)
				next = m_Table.Rows[GetRowIndex()].Cells[ix];
			else
				next = null;
		}
		return width;
	}

	private LayoutBase NextLayoutItem()
	{
		// Returns null without advancing once the row's last cell is reached; otherwise each call
		// consumes one cell.
		if (m_CurrentCell + 1 >= m_Table.Rows[GetRowIndex()].Cells.Count)
			return null;

		m_CurrentCell++;
		ElementList cell = null;
		// On the last row covered by split info, that cell's carried-over content is used. A null
		// entry is replaced by a holder wrapping the grid cell.
		if (m_SplitInfo != null && m_SplitInfo.GetSplitCells() != null && GetRowIndex() == m_SplitInfo.GetRowCount() - 1)
		{
			cell = m_SplitInfo.GetSplitCells()[m_CurrentCell];
			if (cell == null)
				cell = new ParagraphHolder(GetCellGrid().GetCell(GetRowIndex(), m_CurrentCell));
		}
		if (cell == null)
			cell = GetCellGrid().GetCell(GetRowIndex(), m_CurrentCell);

		return LayoutBase.CreateWorker((DocumentItem)cell, WorkingRect, (float)PageMetrics.GetLinePitch());
	}

	private LayoutBase PreviousLayoutItem()
	{
		// Builds a worker for the current cell without moving m_CurrentCell, or returns null when
		// the index is -1 or past the row.
		if (m_CurrentCell <= -1 || m_CurrentCell >= m_Table.Rows[GetRowIndex()].Cells.Count)
			return null;

		ElementList cell = GetCellGrid().GetCell(GetRowIndex(), m_CurrentCell);
		return LayoutBase.CreateWorker((DocumentItem)cell, WorkingRect, (float)PageMetrics.GetLinePitch());
	}

	private void ApplyLayoutState(LayoutBase worker)
	{
		switch (worker.GetState())
		{
			case LayoutState.Splitted:
				HandleSplittedLayout(worker);
				break;
			case LayoutState.NotFitted:
				HandleNotFittedLayout(worker);
				break;
			case LayoutState.Fitted:
				LayoutFittedItem(worker);
				break;
			case LayoutState.Unknown:
				// The Unknown state attaches the node and grows the row bounds but records no
				// height or row index.
				m_RowNode.GetChildNodes().Add(m_CellNode);
				m_RowNode.UnionBounds(m_CellNode.GetOuterBounds());
				m_ItemHandled = true;
				break;
			case LayoutState.Breaked:
				HandleBreakedLayout(worker);
				break;
		}
	}

	protected virtual void HandleBreakedLayout(LayoutBase worker)
	{
		// Decides from the row's layout info, always measures height, and marks the whole row as
		// Breaked.
		CellLayout rowLayout = m_RowNode.GetWidget().GetLayoutInfo() as CellLayout;
		if (rowLayout.IsSplittable())
		{
			m_CellHolders[m_CurrentCell] = worker.GetSplitItem() is ParagraphHolder
				? worker.GetSplitItem() as ParagraphHolder
				: new ParagraphHolder(worker.GetWidget() as ElementList);
			(m_CellHolders[m_CurrentCell].GetLayoutInfo() as CellLayout).SetSplitted(true);
		}

		m_RowNode.GetChildNodes().Add(m_CellNode);
		m_RowNode.UnionBounds(m_CellNode.GetOuterBounds());

		if (rowLayout.AffectsRowHeight())
		{
			// Contribution is the cell height plus bottom padding plus bottom and top margins: 20
			// + 2 + 1 + 1 = 24.
			m_EachChildCellHeight[m_CurrentCell] = m_CellNode.GetBounds().Height + rowLayout.GetPaddings().GetBottom() + rowLayout.GetMargins().GetBottom() + rowLayout.GetMargins().GetTop();
			if (m_SplitInfo == null)
				m_CellRowIndexes[m_CurrentCell] = GetRowIndex();
			else
				m_CellRowIndexes[m_CurrentCell] = GetRowIndex() - (m_SplitInfo.GetRowCount() - 1);
		}
		else if (!rowLayout.IsMergedCell())
		{
			FitCellFrame(worker);
		}

		m_ItemHandled = true;
		m_RowState = LayoutState.Breaked;
	}

	private void HandleSplittedLayout(LayoutBase worker)
	{
		CellLayout rowLayout = m_RowNode.GetWidget().GetLayoutInfo() as CellLayout;
		// A splittable row or a skipped worker is fitted and sets CurrentState to Unknown. Only
		// the first split in a row changes m_RowState and flags the split main text.
		if (rowLayout.IsSplittable() || worker.GetLayoutInfo().IsSkipped())
		{
			LayoutFittedItem(worker);
			CurrentState = LayoutState.Unknown;
			return;
		}

		(m_CellNode.GetWidget().GetLayoutInfo() as CellLayout).SetSplitted(true);
		rowLayout.SetSplitted(true);
		LayoutFittedItem(worker);

		if (m_RowState == LayoutState.Unknown)
		{
			m_RowState = LayoutState.Splitted;
			GetSplittedMainText().IsSplitted = true;
		}
	}

	private void HandleNotFittedLayout(LayoutBase worker)
	{
		if (worker.HasFittedContent())
		{
			CellLayout rowLayout = m_RowNode.GetWidget().GetLayoutInfo() as CellLayout;
			// With partial content, a non-splittable row fails as NotFitted. A splittable row
			// keeps the fitted part, first giving a zero-height node the absolute row height.
			if (!rowLayout.IsSplittable())
			{
				CurrentState = LayoutState.NotFitted;
				return;
			}

			RectangleF bounds = m_CellNode.GetBounds();
			if (bounds.Height == 0)
			{
				bounds.Height = (float)Math.Abs(rowLayout.GetHeight());
				m_CellNode.SetBounds(bounds);
			}
			LayoutFittedItem(worker);
			return;
		}

		// With nothing fitted, rows before the grid's last record the split before the state
		// becomes NotFitted.
		if (GetRowIndex() < GetCellGrid().GetRowCount() - 1)
			HandleSplittedLayout(worker);
		CurrentState = LayoutState.NotFitted;
	}

	private void LayoutFittedItem(LayoutBase worker)
	{
		CellLayout rowLayout = m_RowNode.GetWidget().GetLayoutInfo() as CellLayout;
		if (rowLayout.IsSplittable())
		{
			m_CellHolders[m_CurrentCell] = worker.GetSplitItem() is ParagraphHolder
				? worker.GetSplitItem() as ParagraphHolder
				: new ParagraphHolder(worker.GetWidget() as ElementList);
			(m_CellHolders[m_CurrentCell].GetLayoutInfo() as CellLayout).SetSplitted(true);
		}

		m_RowNode.GetChildNodes().Add(m_CellNode);
		m_RowNode.UnionBounds(m_CellNode.GetOuterBounds());
		CellLayout cellLayout = m_CellNode.GetWidget().GetLayoutInfo() as CellLayout;

		if (cellLayout.AffectsRowHeight())
		{
			// For the four rotated or vertical directions, the node's width is used in place of
			// its height. A widget that is not a TableCell records no height but still records its
			// row index.
			if (m_CellNode.GetWidget() is TableCell)
			{
				TextDirection tdir = (m_CellNode.GetWidget() as TableCell).CellFormat.TextDirection;
				switch (tdir)
				{
					case TextDirection.TopToBottom:
					case TextDirection.LeftToRightRotated:
					case TextDirection.RightToLeft:
					case TextDirection.RightToLeftRotated:
						m_EachChildCellHeight[m_CurrentCell] = m_CellNode.GetBounds().Width + cellLayout.GetPaddings().GetBottom() + cellLayout.GetMargins().GetBottom() + cellLayout.GetMargins().GetTop();
						break;
					default:
						m_EachChildCellHeight[m_CurrentCell] = m_CellNode.GetBounds().Height + cellLayout.GetPaddings().GetBottom() + cellLayout.GetMargins().GetBottom() + cellLayout.GetMargins().GetTop();
						break;
				}
			}

			if (m_SplitInfo == null)
				m_CellRowIndexes[m_CurrentCell] = GetRowIndex();
			else
				m_CellRowIndexes[m_CurrentCell] = GetRowIndex() - (m_SplitInfo.GetRowCount() - 1);
		}
		else if (!cellLayout.IsMergedCell())
		{
			FitCellFrame(worker);
		}

		m_ItemHandled = true;
	}

	private void ReportBottomPosition()
	{
		// The bottom comes from the row's union bounds, which cover every cell node attached so
		// far.
		PageMetrics.UpdateBottom((double)m_RowNode.GetBounds().Bottom);
	}
}
