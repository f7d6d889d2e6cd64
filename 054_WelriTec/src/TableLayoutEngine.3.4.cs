/*
 * Lays out the cells of one table row and decides whether the row is placed, split across a break
 * or pushed on as not fitted. LayoutRowCells fills this.sdu, one slot per cell of row this.sem(),
 * by asking FindNextCell for each cell layout in turn. SplitTableRow then reads the states this
 * leaves in this.csv and this.sdv, sets the resume point this.csw and, where rows are dropped,
 * trims entries from this.csy.cvr(). HasKeepWithNextCell and HasKeepWithNextElement check this.sdu
 * for keep-with-next paragraphs, and PlaceFloatingObjects hands behind-text or in-front-of-text
 * items to this.ctm().lei().
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;

internal partial class TableLayoutEngine : TableLayoutBase
{
	private void LayoutRowCells()
	{
		// The array is sized to the current row's cell count, so its indices match the cell
		// indices that LayoutFromRow later walks.
		this.sdu = new CellWrapper[this.sdx.Rows[this.sem()].Cells.Count];
		new ArrayList();
		// Only a point-width, left-aligned table whose row has a grid-before or grid-after width
		// gets a narrowed rectangle. Each width is divided by 20 before use: with a grid-before of
		// 200 and a grid-after of 100, X moves right by 10 and Width shrinks by 5.
		if (this.sdx.PreferredTableWidth.ccm() == FtsWidth.Point
			&& this.sdx.TableFormat.HorizontalAlignment == RowAlignment.Left
			&& (this.sdx.Rows[this.sem()].RowFormat.GridBeforeWidth.ccl() > 0f || this.sdx.Rows[this.sem()].RowFormat.GridAfterWidth.ccl() > 0f))
		{
			RectangleF rectangleF = new RectangleF(this.sed.X, this.ctc.snh().Y, this.sed.Width, this.ctc.snh().Height);
			if (this.sdx.Rows[this.sem()].RowFormat.GridBeforeWidth.ccl() > 0f)
			{
				rectangleF.X = rectangleF.X + this.sdx.Rows[this.sem()].RowFormat.GridBeforeWidth.ccl() / 20f;
			}
			if (this.sdx.Rows[this.sem()].RowFormat.GridAfterWidth.ccl() > 0f)
			{
				rectangleF.Width = rectangleF.Width - this.sdx.Rows[this.sem()].RowFormat.GridAfterWidth.ccl() / 20f;
			}
			this.InflateForCellSpacing(ref rectangleF);
			this.ctt(rectangleF, this.ctc.sng());
		}
		// Loops until FindNextCell returns null or a cell's layout leaves ctj() in a state other
		// than Unknown.
		while (true)
		{
			TableLayoutBase cellLayout = this.FindNextCell();
			if (cellLayout == null)
			{
				return;
			}
			CellLayoutInfo2 layoutInfo = cellLayout.ctq().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2;
			_ = this.sdx.Rows[this.sem()].Cells[this.sdm];
			bool flag = layoutInfo != null && layoutInfo.bkd();
			CellBounds cellBounds = this.CalculateCellBounds(flag, this.sem(), this.sdm);
			// A cell is laid out only if cellBounds.smy() fits within the height of
			// this.ctc.snh(). When it does not fit, the cell is still tried if that height equals
			// this.ctc.sng()'s height or the table is a frame.
			if (cellBounds.smy() > this.ctc.snh().Height
				&& this.ctc.snh().Height != this.ctc.sng().Height
				&& !this.sdx.IsFrame)
			{
				(cellLayout.ctq().__n6b86b273ff34fce19d6b804e() as WelriTec.TableCell.i).biy(false);
				this.csv = LayoutState.NotFitted;
			}
			else
			{
				// LayoutByState runs right after the cell is laid out, so the state it reacts to
				// is this cell's own.
				this.LayoutTableCells(cellLayout, cellBounds.sng());
				this.LayoutByState(cellLayout);
			}
			if (this.ctj() != LayoutState.Unknown)
			{
				return;
			}
		}
	}

	private void SplitTableRow()
	{
		this.sdy = 0;
		this.sdz = 0;
		bool flag = true;
		TableRow tableRow = this.sel().__n6b86b273ff34fce19d6b804e(this.sem()) as TableRow;
		Table ownerTable = tableRow.OwnerTable;
		// The first branch runs on a clean state when this.sdt is set. The path after it handles a
		// row that did not fit.
		if (this.csv == LayoutState.Unknown && this.sdt)
		{
			this.ComputeRowHeights();
			for (int i = 0; i < this.sdx.Rows[this.sem()].Cells.Count; i++)
			{
				this.LayoutFromRow(i);
			}
			// A wrapped table with DontBreakWrappedTables set is never split here, even when a
			// cell reported Splitted in this.sdv.
			if ((!ownerTable.TableFormat.WrapTextAround || !ownerTable.DontBreakWrappedTables) && this.sdv == LayoutState.Splitted)
			{
				bool keepWithNext = this.HasKeepWithNextCell(this.sdu);
				// A header row, a row that cannot break across pages, or a row with keep-with-next
				// content falls to the else branch.
				if (tableRow.RowFormat.IsBreakAcrossPages && !tableRow.IsHeader && !keepWithNext)
				{
					this.sek().IsSplitted = true;
					this.csw = new RowLayoutInfo(this.sel(), this.sem() + 1, this.sdu);
					this.csv = LayoutState.Splitted;
				}
				else
				{
					if (keepWithNext)
					{
						// Rows that TrimTrailingRows drops from the end are removed one by one
						// from this.csy.cvr(). If this.sdl goes from 5 to 3, the last two entries
						// are removed.
						int lastRow = this.sdl;
						this.TrimTrailingRows(this.sdx, ref this.sdl);
						if (lastRow > this.sdl)
						{
							for (int removed = lastRow - this.sdl; removed > 0; removed--)
							{
								this.csy.cvr().RemoveAt(this.csy.cvr().Count - 1);
							}
						}
					}
					if (tableRow.RowFormat.IsBreakAcrossPages || tableRow.IsRowCanSplit)
					{
						this.csw = new RowLayoutInfo(this.sel(), this.sem() + 1);
						tableRow.IsRowCanSplit = false;
						// When the preceding paragraph must stay with the table, the state is
						// NotFitted rather than Splitted.
						if (keepWithNext && this.sdx.PreviousSibling is WelriTec.Documents.Paragraph && (this.sdx.PreviousSibling as WelriTec.Documents.Paragraph).Format.KeepFollow)
						{
							this.csv = LayoutState.NotFitted;
						}
						else
						{
							this.sek().IsSplitted = true;
							this.csv = LayoutState.Splitted;
						}
						flag = false;
						this.PlaceFloatingObjects(this.sdp);
					}
				}
			}
			// flag is still true only when neither split branch above ran, so the row is kept on
			// this page and positioned.
			if (flag)
			{
				this.csy.cvr().cxf(this.sdp);
				this.AdjustRowBounds();
				this.SetRowBottom();
				if (ownerTable.PreferredTableWidth.ccm() == FtsWidth.Point
					&& ownerTable.TableFormat.HorizontalAlignment == RowAlignment.Left
					&& (tableRow.RowFormat.GridAfterWidth.ccl() > 0f || tableRow.RowFormat.GridBeforeWidth.ccl() > 0f))
				{
					switch (ownerTable.TableFormat.HorizontalAlignment)
					{
					case RowAlignment.Left:
					case RowAlignment.Center:
						switch (tableRow.RowFormat.HorizontalAlignment)
						{
						case RowAlignment.Center:
						{
							float width = this.see.Width;
							RectangleF contentBounds = this.sdp.cwu();
							// Centres the content within this.see. With a width of 400, a content
							// width of 300 and lefts of 50 and 20, x = 50 - 20 + 50 = 80.
							float offset = (width - contentBounds.Width) / 2f;
							float x = this.see.Left - this.sed.Left + offset;
							this.sdp.cwj((double)x, 0.0, true);
							break;
						}
						case RowAlignment.Right:
						{
							float right = this.see.Right;
							RectangleF contentBounds = this.sdp.cwu();
							// Shifts the content so its right edge lines up with this.see.Right.
							float offset = right - contentBounds.Right;
							float x = offset;
							this.sdp.cwj((double)x, 0.0, true);
							break;
						}
						}
						break;
					}
				}
			}
			// Even a placed row is marked Splitted when this.sdp.cwe() is true.
			if (this.sdp.cwe())
			{
				// Resuming at the next row is only set when such a row exists; otherwise the
				// earlier resume point is kept.
				if (this.sem() < this.sel().__n4e07408562bedb8b60ce05c1() - 1)
				{
					this.csw = new RowLayoutInfo(this.sel(), this.sem() + 1);
				}
				this.csv = LayoutState.Splitted;
				this.PlaceFloatingObjects(this.sdp);
			}
			return;
		}
		// Nothing is done when no row was laid out, there is no owner table, or the table is a
		// frame.
		if (this.csy.cvr().Count <= 0 || ownerTable == null || ownerTable.IsFrame)
		{
			return;
		}
		if (this.sej().Count > 0)
		{
			// The values are copied first, so the loop never enumerates sej().Values while
			// NormalizeCellLayout runs; changing a collection during its own enumeration throws.
			List<LayoutElement> list = new List<LayoutElement>();
			foreach (LayoutElement current in this.sej().Values)
			{
				list.Add(current);
			}
			foreach (LayoutElement current2 in list)
			{
				this.NormalizeCellLayout(current2);
			}
			list.Clear();
		}
		if (ownerTable.TableFormat.WrapTextAround && ownerTable.DontBreakWrappedTables)
		{
			// The first time, the whole table restarts from row 0 as NotFitted and is flagged as
			// split. A second pass finds the flag already set and leaves the state Unknown.
			if (ownerTable.IsSplitted)
			{
				this.csv = LayoutState.Unknown;
				return;
			}
			this.csw = new RowLayoutInfo(this.sel(), 0);
			this.csv = LayoutState.NotFitted;
			ownerTable.IsSplitted = true;
			return;
		}
		int previousLastRow = this.sdl;
		this.TrimTrailingRows(this.sdx, ref this.sdl);
		if (previousLastRow > this.sdl)
		{
			for (int removedCount = previousLastRow - this.sdl; removedCount > 0; removedCount--)
			{
				this.csy.cvr().RemoveAt(this.csy.cvr().Count - 1);
			}
		}
		// Layout resumes at the row after the last one kept.
		this.csw = new RowLayoutInfo(this.sel(), this.sdl + 1);
		// If no earlier row stays (this.sdl is 0) and the preceding paragraph keeps with next, the
		// table moves on as NotFitted.
		if (this.sdl == 0 && this.sdx.PreviousSibling is WelriTec.Documents.Paragraph && (this.sdx.PreviousSibling as WelriTec.Documents.Paragraph).Format.KeepFollow)
		{
			this.csv = LayoutState.NotFitted;
		}
		else
		{
			this.sek().IsSplitted = true;
			this.csv = LayoutState.Splitted;
		}
		this.PlaceFloatingObjects(this.sdp);
	}

	/// <summary>
	/// Walks the element tree depth first. Text-box tables and pictures wrapped behind or in front
	/// of text are passed to ohl and ogs and are not searched further, and other items are searched
	/// for nested ones. A null element is ignored.
	/// </summary>
	private void PlaceFloatingObjects(LayoutElement element)
	{
		if (element == null)
		{
			return;
		}
		foreach (LayoutElement item in element.cvr())
		{
			if (item.cwv() is WelriTec.Table && (item.cwv() as WelriTec.Table).IsTextBox &&
				((item.cwv() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind ||
				(item.cwv() as WelriTec.Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText))
			{
				this.ctm().lei().ohl(item);
				this.ctm().lei().ogs(item);
			}
			else if (item.cwv() is WelriTec.Fields.DocPicture &&
				((item.cwv() as WelriTec.Fields.DocPicture).TextWrappingStyle == TextWrappingStyle.InFrontOfText ||
				(item.cwv() as WelriTec.Fields.DocPicture).TextWrappingStyle == TextWrappingStyle.Behind))
			{
				this.ctm().lei().ohl(item);
				this.ctm().lei().ogs(item);
			}
			else
			{
				PlaceFloatingObjects(item);
			}
		}
	}

	/// <summary>
	/// Only the first cell is examined directly. The result is false for a null or empty array, or
	/// when the first entry does not wrap a TableCell.
	/// </summary>
	private bool HasKeepWithNextCell(CellWrapper[] cells)
	{
		if (cells == null || cells.Length <= 0)
		{
			return false;
		}
		CellWrapper spr = cells[0];
		if (spr == null || !(spr.lzc() is WelriTec.TableCell))
		{
			return false;
		}
		// With no lzb() on the first cell, the result is true only if a later cell has
		// keep-with-next content and the first cell's first paragraph keeps with next.
		if (spr.lzb() == null && this.HasKeepWithNextElement(cells))
		{
			WelriTec.TableCell tableCell = spr.lzc() as WelriTec.TableCell;
			if (tableCell.Paragraphs.Count > 0 && tableCell.Paragraphs[0].Format.KeepFollow)
			{
				return true;
			}
		}
		if (spr.lzd() != 0)
		{
			return false;
		}
		if (spr.lzb() is WelriTec.Documents.Paragraph &&
			(spr.lzb() as WelriTec.Documents.Paragraph).Format.KeepFollow)
		{
			return true;
		}
		// Otherwise lzb() must be a CellWrapper whose lzc() is a paragraph with KeepFollow set.
		if (!(spr.lzb() is CellWrapper))
		{
			return false;
		}
		return (spr.lzb() as CellWrapper).lzc() is WelriTec.Documents.Paragraph &&
			((spr.lzb() as CellWrapper).lzc() as WelriTec.Documents.Paragraph).Format.KeepFollow;
	}

	/// <summary>
	/// Assumes cells is not null, which HasKeepWithNextCell checks before calling. The scan starts
	/// at index 1 and skips null entries, non-TableCell entries and entries with a nonzero lzd().
	/// </summary>
	private bool HasKeepWithNextElement(CellWrapper[] cells)
	{
		for (int i = 1; i < cells.Length; i++)
		{
			CellWrapper spr = cells[i];
			if (spr == null || !(spr.lzc() is WelriTec.TableCell) || spr.lzd() != 0)
			{
				continue;
			}
			if (spr.lzb() is WelriTec.Documents.Paragraph &&
				(spr.lzb() as WelriTec.Documents.Paragraph).Format.KeepFollow)
			{
				return true;
			}
			if (spr.lzb() is CellWrapper && (spr.lzb() as CellWrapper).lzc() is WelriTec.Documents.Paragraph &&
				((spr.lzb() as CellWrapper).lzc() as WelriTec.Documents.Paragraph).Format.KeepFollow)
			{
				return true;
			}
		}
		return false;
	}
}
