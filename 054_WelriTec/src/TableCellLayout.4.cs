/*
 * Sizes and lays out the blocks of a table cell's layout: it grows the block in qbl to fit the
 * content block in qbm, repeats header rows, sets row heights and maps a column to the row below
 * by matching widths. The header-row methods share counters: qbf marks whether header repetition
 * is active, qbh is a row index, qbg counts header rows laid out, and qbi is reset after each
 * repeated row. ProcessTableRows drives LayoutRowCells, which in turn runs ArrangeRowGrid and then
 * SplitRowsAcrossPage in that order.
 */
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Drawing;

internal partial class TableCellLayout : LayoutBase
{
	private void ComputeFrameSize(LayoutBase layout)
	{
		// qbl's rectangle is the outer block and qbm's the content. With eit set, the content
		// offsets are taken as zero.
		RectangleF rectangleF = qbl.Bounds();
		RectangleF rectangleF2 = qbm.Bounds();
		double offsetX = eit ? 0.0 : layout.ejg();
		double offsetY = eit ? 0.0 : layout.ejh();
		SizeF size = rectangleF2.Size;
		// The right edge only grows. For example, qbl right 100 and qbm right 80 with offsetX 30
		// gives a right edge of 110.
		double right = Math.Max((double)rectangleF2.Right + offsetX, (double)rectangleF.Right);
		if (layout.eji() is TableCell)
		{
			// The cell's owner's owner is taken as the table, which holds its frame settings.
			Table table = ((TableCell)layout.eji()).Owner.Owner as Table;
			if (table.IsFrame && table.FrameFormat.FrameHeightRule != default(FrameSizeRule) && table.FrameFormat.FrameHeight != 0f)
			{
				float heightEx = table.FrameFormat.FrameHeightEx;
				double bottom = 0.0;
				// AtLeast takes the larger of the content bottom and the current bottom. Exact
				// fixes the height at FrameHeightEx from the top, so top 10 with 40 gives bottom
				// 50. Any other rule leaves bottom at 0.
				switch (table.FrameFormat.FrameHeightRule)
				{
				case FrameSizeRule.AtLeast:
					bottom = Math.Max((double)rectangleF2.Bottom + offsetY, (double)rectangleF.Bottom);
					break;
				case FrameSizeRule.Exact:
					bottom = (double)rectangleF.Top + heightEx;
					break;
				}
				size = new SizeF((float)(right - (double)rectangleF.Left), (float)(bottom - (double)rectangleF.Top));
				qbl.Bounds(new RectangleF(rectangleF.Location, size));
				return;
			}
		}
		// Without a sized frame, the block grows to hold the offset content but never shrinks.
		double contentBottom = Math.Max((double)rectangleF2.Bottom + offsetY, (double)rectangleF.Bottom);
		size = new SizeF((float)(right - (double)rectangleF.Left), (float)(contentBottom - (double)rectangleF.Top));
		qbl.Bounds(new RectangleF(rectangleF.Location, size));
	}

	private void ProcessTableRows()
	{
		// When header repetition is off, only the row index advances.
		if (!qbf)
		{
			qbh++;
			return;
		}
		Table table = qch() as Table;
		TableRow tableRow = table.Rows[qbh];
		if (tableRow == null || tableRow.IsHeader)
		{
			qbf = false;
			return;
		}
		// Header rows are laid out from the top of the table until the first non-header row, which
		// ends repetition.
		for (int i = 0; i < table.Rows.Count; i++)
		{
			TableRow headerRow = table.Rows[i];
			if (!headerRow.IsHeader)
			{
				qbf = false;
				return;
			}
			LayoutRowCells(headerRow);
		}
	}

	private void LayoutRowCells(TableRow row)
	{
		if (!row.IsHeader)
		{
			return;
		}
		// qbg counts header rows. When it reaches the row index in qbh, that row is the current
		// one, so it is skipped rather than repeated.
		qbg++;
		if (qbh == qbg)
		{
			qbh++;
			return;
		}
		qbl = new LayoutBlock(qch().__n6b86b273ff34fce19d6b804e(qci()));
		RectangleF pageRect = eiw.hvp();
		// The new block starts at the page rectangle's origin with zero size, and later steps give
		// it its size.
		qbl.Bounds(new RectangleF(pageRect.Location, default(SizeF)));
		for (int i = 0; i < (qbl.Owner() as TableRow).Cells.Count; i++)
		{
			for (int j = 0; j < (qbl.Owner() as TableRow).Cells[i].Items.Count; j++)
			{
				if (!((qbl.Owner() as TableRow).Cells[i].Items[j] is Paragraph))
				{
					continue;
				}
				Paragraph paragraph = (qbl.Owner() as TableRow).Cells[i].Items[j] as Paragraph;
				if (paragraph == null)
				{
					continue;
				}
				// Each text range's split text is reset to its full text, so the repeated row is
				// split again from its whole content.
				for (int k = 0; k < paragraph.Items.Count; k++)
				{
					if (paragraph.Items[k] is TextRange)
					{
						(paragraph.Items[k] as TextRange).TextToSplit = (paragraph.Items[k] as TextRange).Text;
					}
				}
			}
		}
		ArrangeRowGrid();
		SplitRowsAcrossPage();
		qbi = -1;
		// Repetition stays on only while the next row is also a header.
		if (row.NextSibling is TableRow && (row.NextSibling as TableRow).IsHeader)
		{
			return;
		}
		qbf = false;
	}

	private void LayoutFrameHeight()
	{
		int key = 1;
		RectangleF bounds = qbl.Bounds();
		double padding = 0.0;
		for (int i = 0; i < qbl.Children().Count; i++)
		{
			LayoutBlock child = qbl.Children()[i];
			CellLayoutInfo childInfo = child.Owner().GetLayoutInfo() as CellLayoutInfo;
			bool currentFlag = childInfo.aoi();
			bool nextFlag = false;
			// Padding is the largest sum of the two values per child, and it is added to the row
			// height below unless aoc holds.
			padding = Math.Max(padding, child.Owner().GetLayoutInfo().__n4a44dc15364204a80fe80e90().udh() + child.Owner().GetLayoutInfo().__n4a44dc15364204a80fe80e90().udg());
			// The next row is checked only when this is not the table's last row, so
			// ResolveMergedColumnEnd can read the row below.
			if (qci() != qch().__nef2d127de37b942baad06145() - 1)
			{
				int column = ResolveMergedColumnEnd(qci(), i);
				DocumentSource nextSource = qch().__n5feceb66ffc86f38d952786c(qci() + 1, column);
				if (nextSource != null)
				{
					nextFlag = (((LayoutItem)nextSource).GetLayoutInfo() as CellLayoutInfo).aoi();
				}
			}
			// A flagged cell forces at least the stored height in qbn, unless the matching cell
			// below is flagged too. From the second row on, the index is found from the child's X.
			if ((currentFlag || childInfo.aog()) && !nextFlag)
			{
				int rowIndex = i;
				if (qci() > 0 && eis.Children().Count > 0)
				{
					RectangleF childBounds = child.Bounds();
					rowIndex = FindRowIndex(childBounds.X, i);
				}
				bounds.Height = (float)Math.Max(qbn[rowIndex], (double)bounds.Height);
			}
		}
		CellLayoutInfo layoutInfo = qbl.Owner().GetLayoutInfo() as CellLayoutInfo;
		double height = layoutInfo.aoq();
		if (!layoutInfo.aoc())
		{
			height += (float)padding;
		}
		RectangleF pageRect = eiw.hvp();
		if (pageRect.Width > 0f)
		{
			bounds.Width = eiw.hvp().Width;
		}
		// aoc with a positive height fixes the row height exactly.
		if (layoutInfo.aoc() && height > 0.0)
		{
			bounds.Height = (float)height;
		}
		else if (layoutInfo.__n2c624232cdd221771294dfbb())
		{
			if (layoutInfo.aoq() != 0.0)
			{
				bounds.Height = (float)height;
			}
			else
			{
				SizeF textSize = eje().rqy(ClipboardData.b("", key), qbt.Rows[qci()].Cells[0].LastParagraph.BreakCharacterFormat.Font, (StringFormat)null);
				bounds.Height = (float)height + textSize.Height;
			}
		}
		else
		{
			bool hasFlaggedChild = false;
			for (int j = 0; j < qbl.Children().Count; j++)
			{
				if (qbl.Children()[j].Owner().GetLayoutInfo().__n2c624232cdd221771294dfbb())
				{
					hasFlaggedChild = true;
					break;
				}
			}
			if (!hasFlaggedChild)
			{
				bounds.Height = (float)Math.Max((double)bounds.Height, height);
			}
			else
			{
				float maxHeight = 0f;
				for (int k = 0; k < qbl.Children().Count; k++)
				{
					RectangleF childBounds = qbl.Children()[k].Bounds();
					float childHeight = childBounds.Height;
					LayoutItem item = qbl.Children()[k].Owner();
					TableCell cell = null;
					if (item is TableCell)
					{
						cell = item as TableCell;
					}
					else if (item is ChildWindow && (item as ChildWindow).Parent is TableCell)
					{
						cell = (item as ChildWindow).Parent as TableCell;
					}
					// Flagged children and vertically merged cells are left out of the
					// tallest-child search.
					if (!item.GetLayoutInfo().__n2c624232cdd221771294dfbb() && maxHeight < childHeight && cell != null && cell.CellFormat.VerticalMerge == CellMerge.None)
					{
						maxHeight = childHeight;
					}
				}
				bounds.Height = (float)Math.Max((double)maxHeight, height);
			}
			// A text box that fits its shape to text takes the content height plus padding
			// instead.
			if (qbt.TextBoxFormat != null && qbt.TextBoxFormat.IsFitShapeToText)
			{
				RectangleF textBoxBounds = qbm.Bounds();
				bounds.Height = textBoxBounds.Height + (float)padding;
			}
		}
		qbl.Bounds(bounds);
	}

	private int ResolveMergedColumnEnd(int rowIndex, int columnIndex)
	{
		Table table = qch() as Table;
		int result = 0;
		float width = 0f;
		// The width of the cells left of the column is matched against running widths in the next
		// row. Widths 50 and 30 give 80, and a next row of 40, 40 and 20 reaches 80 exactly at
		// j=1, giving 2. An exact match on the last cell returns that cell, and no match returns
		// 0.
		for (int i = 0; i < columnIndex; i++)
		{
			width += table.Rows[rowIndex].Cells[i].LayoutWidth;
		}
		float nextWidth = 0f;
		for (int j = 0; j < table.Rows[rowIndex + 1].Cells.Count; j++)
		{
			nextWidth += table.Rows[rowIndex + 1].Cells[j].LayoutWidth;
			if (width < nextWidth)
			{
				result = j;
				break;
			}
			if (width == nextWidth)
			{
				if (j == table.Rows[rowIndex + 1].Cells.Count - 1)
				{
					return j;
				}
				result = j + 1;
				break;
			}
		}
		return result;
	}

	private void LayoutRowsFrom(int index)
	{
		// Indexes past the children are ignored.
		if (index < qbl.Children().Count)
		{
			LayoutRowCells(index);
			SetRowCellHeights(index);
		}
	}
}
