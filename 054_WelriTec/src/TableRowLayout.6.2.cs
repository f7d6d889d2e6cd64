internal partial class TableRowLayout : LayoutBase2 {
	/// <summary>
	/// Does nothing unless the row is a header and the header info is valid. Each qualifying row
	/// increments headerRowCount; when rowIndex equals that count, the row is skipped by advancing
	/// rowIndex. Otherwise the current table row is laid out again as a fresh item and
	/// headerPending is cleared after the last consecutive header row.
	/// </summary>
	private void CheckHeaderRows(WelriTec.TableRow row) {
		if (!row.IsHeader) {
			return;
		}
		
		if (!GetHeaderInfo().IsHeaderValid) {
			return;
		}
		
		headerRowCount++;
		if (rowIndex == headerRowCount) {
			rowIndex++;
			return;
		}
		
		currentItem = new LayoutItem(GetTable().GetRowAt(GetCurrentRowIndex()));
		LayoutItem rowItem = currentItem;
		System.Drawing.RectangleF clientBounds = PageMetrics.GetClientBounds();
		// The new row item starts at the top-left of the client area with zero size, so
		// ApplyRowHeights and the later layout steps set its real extent.
		rowItem.Box(new System.Drawing.RectangleF(clientBounds.Location, default(System.Drawing.SizeF)));
		
		for (int cellIndex = 0; cellIndex < (currentItem.Owner() as WelriTec.TableRow).Cells.Count; cellIndex++) {
			for (int itemIndex = 0; itemIndex < (currentItem.Owner() as WelriTec.TableRow).Cells[cellIndex].Items.Count; itemIndex++) {
				if (!((currentItem.Owner() as WelriTec.TableRow).Cells[cellIndex].Items[itemIndex] is WelriTec.Documents.Paragraph)) {
					continue;
				}
				
				WelriTec.Documents.Paragraph paragraph = (currentItem.Owner() as WelriTec.TableRow).Cells[cellIndex].Items[itemIndex] as WelriTec.Documents.Paragraph;
				if (paragraph == null) {
					continue;
				}
				
				// Copying Text into TextToSplit on every text range in the row's paragraphs gives
				// the repeated layout the full text to split, rather than any leftover from an
				// earlier pass.
				for (int j = 0; j < paragraph.Items.Count; j++) {
					if (paragraph.Items[j] is WelriTec.Fields.TextRange) {
						(paragraph.Items[j] as WelriTec.Fields.TextRange).TextToSplit = (paragraph.Items[j] as WelriTec.Fields.TextRange).Text;
					}
				}
			}
		}
		
		LayoutRows();
		LayoutTableRows();
		// After the row is laid out, -1 marks that no cell is current.
		currentCellIndex = -1;
		
		// headerPending stays true only while the next sibling is another header row.
		if (!(row.NextSibling is WelriTec.TableRow) || !(row.NextSibling as WelriTec.TableRow).IsHeader) {
			headerPending = false;
		}
	}
	
	/// <summary>
	/// Sets the final box of currentItem, which must already hold the row's cell items. Each cell
	/// adds its top-plus-bottom margin sum and its top and bottom paddings to three running maxima,
	/// and vertically merged or height-keeping cells can raise the box height to their
	/// columnHeights entry. The row's own height settings then decide the final value.
	/// </summary>
	private void ApplyRowHeights() {
		double maxMargins = 0d;
		double maxTopPadding = 0d;
		double maxBottomPadding = 0d;
		System.Drawing.RectangleF bounds = currentItem.Box();
		CellLayout rowLayout = currentItem.Owner().GetLayoutInfo() as CellLayout;
		
		for (int cellIndex = 0; cellIndex < currentItem.Children().Count; cellIndex++) {
			LayoutItem cellItem = currentItem.Children().ItemAt(cellIndex);
			CellLayout cellLayout = cellItem.Owner().GetLayoutInfo() as CellLayout;
			// The row layout takes each cell's state in turn, so after the loop it holds the last
			// cell's state.
			rowLayout.SetState(cellLayout.GetState());
			bool isMerged = cellLayout.IsMergedVertically();
			bool nextIsMerged = false;
			maxMargins = System.Math.Max(maxMargins, cellItem.Owner().GetLayoutInfo().GetMargins().Top() + cellItem.Owner().GetLayoutInfo().GetMargins().Bottom());
			maxTopPadding = System.Math.Max(maxTopPadding, cellItem.Owner().GetLayoutInfo().GetPaddings().Top());
			maxBottomPadding = System.Math.Max(maxBottomPadding, cellItem.Owner().GetLayoutInfo().GetPaddings().Bottom());
			
			// The next row is only looked up when one exists, because FindSplitColumn reads the
			// row after the current one.
			if (GetCurrentRowIndex() != GetTable().GetRowCount() - 1) {
				int nextCellIndex = FindSplitColumn(GetCurrentRowIndex(), cellIndex);
				ContentNode nextCell = GetTable().GetCell(GetCurrentRowIndex() + 1, nextCellIndex);
				if (nextCell != null) {
					nextIsMerged = (((DocumentElement2)nextCell).GetLayoutInfo() as CellLayout).IsMergedVertically();
				}
			}
			
			if (!isMerged && !cellLayout.KeepsHeight()) {
				continue;
			}
			
			// A cell whose merge continues into the next row adds no column height, unless the
			// layout is in the Split state.
			if (nextIsMerged && layoutState != LayoutState.Split) {
				continue;
			}
			
			int heightIndex = cellIndex;
			// After the first row, and when the context already has children, the height slot is
			// looked up by the cell's X position instead of its index.
			if (GetCurrentRowIndex() > 0 && CurrentLayoutContext.Children().Count > 0) {
				heightIndex = FindRowIndexByHeight(cellItem.Box().X, cellIndex);
			}
			
			bounds.Height = (float)System.Math.Max(columnHeights[heightIndex], (double)bounds.Height);
		}
		
		double rowHeight;
		if (rowLayout.IsExactHeight()) {
			rowHeight = rowLayout.GetHeight();
		} else {
			// Example: a height of 20, a largest margin sum of 4, and paddings of 2 and 3 give 29.
			// An exact row height uses 20 alone.
			rowHeight = rowLayout.GetHeight() + (float)maxMargins + (float)maxTopPadding + (float)maxBottomPadding;
		}
		
		if (PageMetrics.GetClientBounds().Width > 0f) {
			bounds.Width = PageMetrics.GetClientBounds().Width;
		}
		
		if (rowLayout.IsExactHeight() && rowHeight > 0d) {
			bounds.Height = (float)rowHeight;
		} else if (rowLayout.IsEmpty()) {
			if (rowLayout.GetHeight() != 0d) {
				bounds.Height = (float)rowHeight;
			} else {
				float markHeight;
				if (GetGraphics().IsPdfRendering()) {
					markHeight = GetGraphics().MeasureText(WelriTec.BookmarkStart.b("", 10), GetGraphics().GetPdfFont(table.Rows[GetCurrentRowIndex()].Cells[0].LastParagraph.BreakCharacterFormat), (System.Drawing.StringFormat)null).Height;
				} else {
					markHeight = GetGraphics().MeasureString(WelriTec.BookmarkStart.b("", 10), table.Rows[GetCurrentRowIndex()].Cells[0].LastParagraph.BreakCharacterFormat.Font, (System.Drawing.StringFormat)null).Height;
				}
				
				bounds.Height = (float)rowHeight + markHeight;
			}
		} else {
			bool hasEmptyCell = false;
			for (int i = 0; i < currentItem.Children().Count; i++) {
				if (currentItem.Children().ItemAt(i).Owner().GetLayoutInfo().IsEmpty()) {
					hasEmptyCell = true;
					break;
				}
			}
			
			// When any cell is empty, the height comes from the tallest non-empty cell that is not
			// vertically merged, but it is never less than rowHeight.
			if (hasEmptyCell) {
				float contentHeight = 0f;
				for (int i = 0; i < currentItem.Children().Count; i++) {
					float itemHeight = currentItem.Children().ItemAt(i).Box().Height;
					DocumentElement2 owner = currentItem.Children().ItemAt(i).Owner();
					WelriTec.TableCell cell;
					if (owner is WelriTec.TableCell) {
						cell = owner as WelriTec.TableCell;
					} else if (owner is ElementWrapper && (owner as ElementWrapper).Unwrap() is WelriTec.TableCell) {
						cell = (owner as ElementWrapper).Unwrap() as WelriTec.TableCell;
					} else {
						cell = null;
					}
					
					if (owner.GetLayoutInfo().IsEmpty()) {
						continue;
					}
					
					if (contentHeight < itemHeight && cell != null && cell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.None) {
						contentHeight = itemHeight;
					}
				}
				
				bounds.Height = (float)System.Math.Max((double)contentHeight, rowHeight);
			} else {
				bounds.Height = (float)System.Math.Max((double)bounds.Height, rowHeight);
			}
			
			// A text box that fits its shape to the text overrides the height with the table
			// item's height plus the bottom internal margin.
			if (table.TextBoxFormat != null && table.TextBoxFormat.IsFitShapeToText) {
				bounds.Height = tableItem.Box().Height + table.TextBoxFormat.InternalMargin.Bottom;
			}
		}
		
		currentItem.Box(bounds);
	}
	
	/// <summary>
	/// Returns the index of the next-row cell under the left edge of cell cellIndex in row
	/// rowIndex, found by comparing cumulative LayoutWidth sums. The caller must ensure row
	/// rowIndex+1 exists. Example: current widths 100,50 and cellIndex 1 give leftWidth 100. With
	/// next-row widths 80,70, the sums are 80 and then 150, so the result is 1. It returns 0 when
	/// no sum qualifies.
	/// </summary>
	private int FindSplitColumn(int rowIndex, int cellIndex) {
		WelriTec.Table ownerTable = GetTable() as WelriTec.Table;
		float leftWidth = 0F;
		for (int i = 0; i < cellIndex; i++) {
			leftWidth = leftWidth + ownerTable.Rows[rowIndex].Cells[i].LayoutWidth;
		}
		
		float nextWidth = 0F;
		for (int i = 0; i < ownerTable.Rows[rowIndex + 1].Cells.Count; i++) {
			nextWidth = nextWidth + ownerTable.Rows[rowIndex + 1].Cells[i].LayoutWidth;
			if (FloatComparer.Compare(leftWidth, nextWidth, 0.5F) < 0) {
				return i;
			}
			
			// An exact edge match points to the following cell, except at the last cell, where the
			// last index is kept.
			if (leftWidth == nextWidth) {
				if (i == ownerTable.Rows[rowIndex + 1].Cells.Count - 1) {
					return i;
				}
				
				return i + 1;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Indexes past the row's children are ignored, and widths must be set before the cell is laid
	/// out.
	/// </summary>
	private void ProcessRows(int cellIndex) {
		if (cellIndex < currentItem.Children().Count) {
			SetCellWidths(cellIndex);
			LayoutRowCells2(cellIndex);
		}
	}
	
	private void SetCellWidths(int cellIndex) {
		LayoutItem item = currentItem.Children().ItemAt(cellIndex);
		WelriTec.TableCell cell;
		if (item.Owner() is WelriTec.TableCell) {
			cell = item.Owner() as WelriTec.TableCell;
		} else if (item.Owner() is ElementWrapper && (item.Owner() as ElementWrapper).Unwrap() is WelriTec.TableCell) {
			cell = (item.Owner() as ElementWrapper).Unwrap() as WelriTec.TableCell;
		} else {
			cell = null;
		}
		
		System.Drawing.RectangleF bounds = item.Box();
		// currentCellIndex keeps the unshifted index. Only the bounds check against cellWidths
		// uses the index shifted by cellOffset.
		currentCellIndex = cellIndex;
		if (cellOffset > 0) {
			cellIndex += cellOffset;
		}
		
		if (cellIndex < cellWidths.Length) {
			bounds.Width = (float)(GetCellWidth(GetCurrentRowIndex(), currentCellIndex) + SumMergedCellWidths());
		} else if (cellIndex - cellOffset == cellWidths.Length - 1) {
			bounds.Width = GetCellWidth(GetCurrentRowIndex(), currentCellIndex);
		}
		
		if (cell != null) {
			float cellWidth = cell.LayoutWidth;
			if (bounds.Width > cellWidth) {
				// For horizontal or TopToBottomRotated text, a width over LayoutWidth is clipped
				// only when it exceeds it by 0.5 or less. Any other text direction is always
				// clipped.
				if (cell.CellFormat.TextDirection == 0 || cell.CellFormat.TextDirection == WelriTec.Documents.TextDirection.TopToBottomRotated) {
					if (bounds.Width - cellWidth <= 0.5) {
						bounds.Width = cellWidth;
					}
				} else {
					bounds.Width = cellWidth;
				}
			}
			
			if (cell.Colspan > 1 && bounds.Width != cellWidth) {
				bounds.Width = cellWidth;
			} else if (item.Owner() is ElementWrapper) {
				if (bounds.Width < cellWidth || (bounds.Width > cellWidth && cell.Colspan > 1)) {
					bounds.Width = cellWidth;
				}
			}
		}
		
		// A zero width falls back to the cell's horizontal margins plus paddings, so the box never
		// collapses.
		if (bounds.Width == 0f) {
			bounds.Width = (float)(item.Owner().GetLayoutInfo().GetMargins().Left() 
						+ item.Owner().GetLayoutInfo().GetMargins().Right() 
						+ item.Owner().GetLayoutInfo().GetPaddings().Left() 
						+ item.Owner().GetLayoutInfo().GetPaddings().Right());
		}
		
		if (table.TableFormat.CellSpacingEx > 0f) {
			// Cell spacing is taken off both sides of the cell.
			bounds.Width -= (float)(table.TableFormat.CellSpacingEx * 2f);
		}
		
		item.Box(bounds);
		System.Drawing.RectangleF contentBounds = (layoutArea as LayoutPage).ContentBounds2();
		if (contentBounds.Right < item.Box().Right) {
			WelriTec.TableCell ownerCell;
			if (item.Owner() is WelriTec.TableCell) {
				ownerCell = item.Owner() as WelriTec.TableCell;
			} else {
				ownerCell = (item.Owner() as ElementWrapper).Unwrap() as WelriTec.TableCell;
			}
			
			// Cells that run past the page content are moved into the next section column, but
			// only for tables that are not absolutely positioned and whose body belongs to a
			// section with several columns.
			if (!((PositionedObject)ownerCell.OwnerRow.OwnerTable).GetPositioning().UseAbsolutePosition 
						&& ownerCell.OwnerRow.OwnerTable.OwnerTextBody != null 
						&& ownerCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase is WelriTec.Section) {
				WelriTec.Section section = ownerCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase as WelriTec.Section;
				if (section.Columns.Count > 1) {
					int columnIndex = GetColumnIndex(section);
					System.Drawing.RectangleF pageBounds = (layoutArea as LayoutPage).ContentBounds2();
					if (pageBounds.Right + section.Columns[columnIndex].Space < item.Box().Right) {
						item.Label(WelriTec.BookmarkStart.b("", 10));
						item.LeftEdge((layoutArea as LayoutPage).ContentBounds2().Right + section.Columns[columnIndex].Space);
					}
				}
			}
		}
		
		// An item that carries this label, whether set just above or earlier, gets its right edge
		// pulled in by its horizontal paddings.
		if (item.Label() == WelriTec.BookmarkStart.b("", 10)) {
			SetItemRight(item, (float)(item.Box().Right - (item.Owner().GetLayoutInfo().GetPaddings().Left() + item.Owner().GetLayoutInfo().GetPaddings().Right())));
		}
	}
	
	/// <summary>
	/// Finds the section column that holds the page bounds' X by stepping the offset by each
	/// column's width plus space. Example: with columns 200 wide, a space of 20, and X minus the
	/// left margin equal to 250, column 0 fails because 250 &gt; 200. The offset then becomes 220,
	/// and 30 ≤ 200 selects column 1. It returns 0 if no column matches.
	/// </summary>
	private int GetColumnIndex(WelriTec.Section section) {
		WelriTec.Collections.ColumnCollection columns = section.Columns;
		int columnIndex = 0;
		float offset = 0F;
		for (int i = 0; i < columns.Count; i++) {
			System.Drawing.RectangleF bounds = PageMetrics.GetBounds();
			if (bounds.X - section.PageSetup.Margins.Left - offset <= columns[i].Width) {
				columnIndex = i;
				break;
			}
			
			offset = offset + (columns[i].Width + columns[i].Space);
		}
		
		return columnIndex;
	}
}
