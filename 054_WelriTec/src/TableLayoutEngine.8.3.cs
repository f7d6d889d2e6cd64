/*
 * Sizes the cell boxes of one laid-out table row. Widths come from the precomputed column widths
 * and are then clamped to each cell's LayoutWidth, and heights follow the row box minus cell
 * spacing. Vertically merged cells are tracked through remainingHeights and cellRowIndices.
 * LayoutRowRange runs FitCellWidths before FitRowHeights for the same child, and FitRowHeights
 * reads the currentCellIndex that FitCellWidths stored. The lookup helpers scan earlier rows, in
 * GeometryHelper or in the table, from the bottom upward to find the merge-start cell that lines
 * up with a horizontal position.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class TableLayoutEngine : TableLayoutBase {
	/// <summary>
	/// Sums the first cellCount widths of rowIndex, then accumulates widths of the next row until
	/// that sum is passed or exactly met. For example, with 100+50=150 and next-row widths 80, 70,
	/// 40, the exact match at j=1 is not the last cell, so it returns 2. It returns 0 if no cell
	/// qualifies, and it needs row rowIndex+1 to exist.
	/// </summary>
	private int FindMatchingCellIndex(int rowIndex, int cellCount) {
		Table host = GetHost() as Table;
		int result = 0;
		float width = 0f;
		for (int i = 0; i < cellCount; i++) {
			width += host.Rows[rowIndex].Cells[i].LayoutWidth;
		}
		float nextWidth = 0f;
		for (int j = 0; j < host.Rows[rowIndex + 1].Cells.Count; j++) {
			nextWidth += host.Rows[rowIndex + 1].Cells[j].LayoutWidth;
			if (FloatComparer.Compare(width, nextWidth, 0.5f) < 0) {
				return j;
			}
			if (width == nextWidth) {
				if (j != host.Rows[rowIndex + 1].Cells.Count - 1) {
					return j + 1;
				}
				return j;
			}
		}
		return result;
	}

	/// <summary>
	/// The width pass must come first because it sets currentCellIndex, which the height pass uses
	/// for merge-start cells.
	/// </summary>
	private void LayoutRowRange(int index) {
		if (index < tableBox.Children.Count) {
			FitCellWidths(index);
			FitRowHeights(index);
		}
	}

	private void FitCellWidths(int index) {
		LayoutBox3 cellBox = tableBox.Children[index];
		TableCell cell;
		if (cellBox.Container is TableCell) {
			cell = cellBox.Container as TableCell;
		} else if (cellBox.Container is LayoutContainer) {
			cell = (cellBox.Container as LayoutContainer).GetOwner() as TableCell;
		} else {
			cell = null;
		}
		RectangleF bounds = cellBox.Bounds;
		// Keeps the unshifted index for GetCellWidth and remainingHeights, while the shifted index
		// is checked against cellWidths.
		currentCellIndex = index;
		if (cellIndexOffset > 0) {
			index += cellIndexOffset;
		}
		if (index < cellWidths.Length) {
			bounds.Width = (float)(GetCellWidth(GetSelectedIndex(), currentCellIndex) + GetSpacingWidth());
		} else if (index - cellIndexOffset == cellWidths.Length - 1) {
			bounds.Width = GetCellWidth(GetSelectedIndex(), currentCellIndex);
		}
		if (cell != null) {
			float cellWidth = cell.LayoutWidth;
			// For top-to-bottom text an overshoot is kept unless it is within 0.5. Other text is
			// capped at LayoutWidth.
			if (bounds.Width > cellWidth) {
				if (cell.CellFormat.TextDirection == TextDirection.TopToBottom || cell.CellFormat.TextDirection == TextDirection.TopToBottomRotated) {
					if (bounds.Width - cellWidth <= 0.5) {
						bounds.Width = cellWidth;
					}
				} else {
					bounds.Width = cellWidth;
				}
			}
			// Spanned cells end exactly at LayoutWidth. Single cells inside a LayoutContainer are
			// raised to at least LayoutWidth.
			if (cell.Colspan > 1) {
				if (bounds.Width != cellWidth) {
					bounds.Width = cellWidth;
				}
			} else if (cellBox.Container is LayoutContainer) {
				if (bounds.Width < cellWidth) {
					bounds.Width = cellWidth;
				}
			}
		}
		// Keeps an empty cell as wide as its horizontal borders and paddings.
		if (bounds.Width == 0f) {
			bounds.Width = (float)(cellBox.Container.GetFormat().GetBorders().GetLeft() + cellBox.Container.GetFormat().GetBorders().GetRight() + cellBox.Container.GetFormat().GetPaddings().GetLeft() + cellBox.Container.GetFormat().GetPaddings().GetRight());
		}
		// Spacing is removed once for each side of the cell.
		if (table.TableFormat.CellSpacingEx > 0f) {
			bounds.Width -= (float)(table.TableFormat.CellSpacingEx * 2f);
		}
		cellBox.Bounds = bounds;
		RectangleF columnBounds = (LayoutServices as LayoutContext).GetColumnBounds();
		// When the box runs past the current column in a multi-column, non-absolutely positioned
		// section, it is labelled and its Baseline is moved to the column's right edge plus that
		// column's space.
		if (columnBounds.Right < cellBox.Bounds.Right) {
			TableCell ownerCell;
			if (cellBox.Container is TableCell) {
				ownerCell = cellBox.Container as TableCell;
			} else {
				ownerCell = (cellBox.Container as LayoutContainer).GetOwner() as TableCell;
			}
			if (!((PositionedElement)ownerCell.OwnerRow.OwnerTable).GetFormat().UseAbsolutePosition
				&& ownerCell.OwnerRow.OwnerTable.OwnerTextBody != null
				&& ownerCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase is Section) {
				Section section = ownerCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase as Section;
				if (section.Columns.Count > 1) {
					int column = CountFittingColumns(section);
					RectangleF area = (LayoutServices as LayoutContext).GetColumnBounds();
					if (area.Right + section.Columns[column].Space < cellBox.Bounds.Right) {
						cellBox.Label = ColumnCollection.b("", 11);
						RectangleF currentArea = (LayoutServices as LayoutContext).GetColumnBounds();
						cellBox.Baseline = currentArea.Right + section.Columns[column].Space;
					}
				}
			}
		}
		// Every box carrying this label, whether set just above or earlier, is handed to
		// ArrangeColumns with its right edge less the horizontal paddings.
		if (cellBox.Label == ColumnCollection.b("", 11)) {
			RectangleF cellBounds = cellBox.Bounds;
			ArrangeColumns(cellBox, (float)(cellBounds.Right - (cellBox.Container.GetFormat().GetPaddings().GetLeft() + cellBox.Container.GetFormat().GetPaddings().GetRight())));
		}
	}

	/// <summary>
	/// Returns the first column whose width covers the page X, less the left margin and the widths
	/// and spaces of the columns before it. For example, with X=400, margin 72 and columns of 200
	/// with 20 space: 328&gt;200, then 328-220=108≤200 gives 1. It returns 0 if nothing fits.
	/// </summary>
	private int CountFittingColumns(Section section) {
		ColumnCollection columns = section.Columns;
		int result = 0;
		float offset = 0f;
		for (int i = 0; i < columns.Count; i++) {
			RectangleF bounds = PageGeometry.GetBounds();
			if (bounds.X - section.PageSetup.Margins.Left - offset <= columns[i].Width) {
				result = i;
				break;
			}
			offset += columns[i].Width + columns[i].Space;
		}
		return result;
	}

	private void FitRowHeights(int index) {
		LayoutBox3 cellBox = tableBox.Children[index];
		RectangleF bounds = cellBox.Bounds;
		RectangleF tableBounds = tableBox.Bounds;
		bool mergeContinue = (cellBox.Container.GetFormat() as CellFormat3).IsMergeContinue();
		// During a split, only the first call ignores merge-continue. isSplitHandled stops later
		// calls from doing so.
		if (isSplitting && !isSplitHandled) {
			mergeContinue = false;
			isSplitHandled = true;
		}
		if (mergeContinue) {
			LayoutTableRow(index);
		}
		float spacing = 0f;
		if (table.TableFormat.CellSpacingEx > 0f) {
			spacing = table.TableFormat.CellSpacingEx * 2f;
		}
		bounds.Height = tableBounds.Height - spacing;
		// Rows other than the last lose their bottom padding but get the spacing back.
		if (GetSelectedIndex() != table.Rows.Count - 1) {
			bounds.Height -= (float)(cellBox.Container.GetFormat().GetPaddings().GetBottom() - spacing);
		}
		// Without cell spacing a positive padding cut is undone here, so the padding step only
		// takes effect when spacing is positive.
		if (bounds.Height < tableBounds.Height && table.TableFormat.CellSpacingEx <= 0f) {
			bounds.Height = tableBounds.Height;
		}
		cellBox.Bounds = bounds;
		// A non-start cell charges the row height to the merge start above it. A merge start
		// reduces its own remaining height, with a floor of zero (50 remaining minus 20 gives 30).
		if (GetSelectedIndex() > 0 && GeometryHelper.Children.Count > 0 && !(cellBox.Container.GetFormat() as CellFormat3).IsMergeStart()) {
			RectangleF cellBounds = cellBox.Bounds;
			SetRowHeightsFromBounds(cellBounds.X, tableBounds.Height);
		} else if ((cellBox.Container.GetFormat() as CellFormat3).IsMergeStart()) {
			double remaining = remainingHeights[currentCellIndex] - tableBounds.Height;
			remainingHeights[currentCellIndex] = remaining > 0.0 ? remaining : 0.0;
		}
		// The row box's format decides auto-fit, but only cells with content are fitted to the
		// page.
		if (cellBox.Children[0].Children.Count > 0 && (tableBox.Container.GetFormat() as CellFormat3).IsAutoFit()) {
			FitCellsToPage(cellBox);
		}
	}

	/// <summary>
	/// Walks up through merge-continue cells and shortens the merge-start box in GeometryHelper by
	/// this cell's height. It returns early for cells that are not merge-continue, or when the row
	/// above is the host's last row.
	/// </summary>
	private void ShrinkCellsAbove(int index) {
		int row = GetSelectedIndex() - 1;
		LayoutBox3 cellBox = tableBox.Children[index];
		RectangleF bounds = cellBox.Bounds;
		if (!(cellBox.Container.GetFormat() as CellFormat3).IsMergeContinue()) {
			return;
		}
		if (row == GetHost().GetRowCount() - 1) {
			return;
		}
		float height = bounds.Height;
		bool mergeContinue;
		do {
			DocumentContext2 cell = GetHost().GetCell(row, index);
			bool mergeStart = (((LayoutItem)cell).GetFormat() as CellFormat3).IsMergeStart();
			mergeContinue = (((LayoutItem)cell).GetFormat() as CellFormat3).IsMergeContinue();
			if (mergeContinue) {
				row--;
			}
			if (mergeStart && GeometryHelper.Children.Count > row) {
				RectangleF cellBounds = GeometryHelper.Children[row].Children[index].Bounds;
				GeometryHelper.Children[row].Children[index].Bounds = new RectangleF(cellBounds.Location, new SizeF(cellBounds.Width, cellBounds.Height - height));
			}
		} while (mergeContinue);
	}

	/// <summary>
	/// In each row, from the last upward, it takes the first cell at or right of x. A merge start
	/// returns its index only if that cell's recorded start row, plus rowIndexOffset, is this row.
	/// A plain cell ends the search with defaultIndex. A continue cell, or a row with no such cell,
	/// moves the search one row up.
	/// </summary>
	private int FindCellIndexAtX(float x, int defaultIndex) {
		for (int row = GeometryHelper.Children.Count - 1; row >= 0; row--) {
			for (int i = 0; i < GeometryHelper.Children[row].Children.Count; i++) {
				RectangleF cellBounds = GeometryHelper.Children[row].Children[i].Bounds;
				if (x <= cellBounds.X) {
					CellFormat3 format = GeometryHelper.Children[row].Children[i].Container.GetFormat() as CellFormat3;
					if (format.IsMergeStart()) {
						if (cellRowIndices[i] + rowIndexOffset != row) {
							return defaultIndex;
						}
						return i;
					}
					if (!format.IsMergeContinue()) {
						return defaultIndex;
					}
					break;
				}
			}
		}
		return defaultIndex;
	}

	/// <summary>
	/// Returns a cell index, not a row, for the first merge start whose horizontal offset equals x
	/// exactly.
	/// </summary>
	private int FindRowIndexForCell(float x, int defaultIndex) {
		for (int row = GetSelectedIndex() - 1; row >= 0; row--) {
			for (int i = 0; i < table.Rows[row].Cells.Count; i++) {
				float offset = (table.Rows[row].Cells[i].LayoutFormat as CellFormat3).GetHorizontalOffset();
				if (x == offset && (table.Rows[row].Cells[i].LayoutFormat as CellFormat3).IsMergeStart()) {
					return i;
				}
			}
		}
		return defaultIndex;
	}

	/// <summary>
	/// Returns the LayoutWidth of the nearest merge start above at this index. The walk stops at a
	/// row too short to have that index, and the given width is returned.
	/// </summary>
	private float GetSpannedCellWidth(int rowIndex, int cellIndex, float width) {
		for (int row = rowIndex - 1; row >= 0; row--) {
			TableRow tableRow = table.Rows[row];
			if (cellIndex >= tableRow.Cells.Count) {
				break;
			}
			TableCell cell = tableRow.Cells[cellIndex];
			if (cell.CellFormat.VerticalMerge == CellMerge.Start) {
				return cell.LayoutWidth;
			}
		}
		return width;
	}

	/// <summary>
	/// Uses the same scan as FindCellIndexAtX but deducts height from the matching merge start's
	/// remaining height. Results within 0.005 of zero or below become 0. A merge start from another
	/// row moves the scan up instead of stopping it.
	/// </summary>
	private void SetRowHeightsFromBounds(float x, float height) {
		for (int row = GeometryHelper.Children.Count - 1; row >= 0; row--) {
			for (int i = 0; i < GeometryHelper.Children[row].Children.Count; i++) {
				RectangleF cellBounds = GeometryHelper.Children[row].Children[i].Bounds;
				if (x <= cellBounds.X) {
					CellFormat3 format = GeometryHelper.Children[row].Children[i].Container.GetFormat() as CellFormat3;
					if (format.IsMergeStart()) {
						if (cellRowIndices[i] + rowIndexOffset == row) {
							double remaining = remainingHeights[i] - height;
							remainingHeights[i] = FloatComparer.Compare(remaining, 0.0, 0.005) > 0 ? remaining : 0.0;
							return;
						}
						break;
					}
					if (!format.IsMergeContinue()) {
						return;
					}
					break;
				}
			}
		}
	}
}
