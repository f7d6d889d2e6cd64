/*
 * Measures and arranges a table and its cells for layout. MeasureTableWidth builds a grid of
 * per-cell widths from text, pictures, text boxes and nested tables, then writes the column widths
 * back into the cells as point widths. ArrangeTable resolves cell widths once, then fits bounds,
 * applies cell spacing and lays the table out. ArrangeCells lays out one cell, or gives a
 * merge-continuation cell an empty box, and stores a wrapping box in LayoutResult. ArrangeColumns
 * marks nested tables that overflow a row's right edge and trims their content at a split
 * position.
 */
using System;
using System.Drawing;

/// <summary>
/// Lays out a table and the cells it contains.
/// </summary>
internal partial class TableLayoutEngine : TableLayoutBase
{
	private float MeasureTableWidth(WelriTec.Table table, float availableWidth)
	{
		float leftPadding = table.TableFormat.Paddings.Left;
		float rightPadding = table.TableFormat.Paddings.Right;
		// Only tables whose layout width is at most 11 points are measured; wider ones return 0.
		if (!(table.LayoutWidth <= 11f))
		{
			return 0f;
		}
		// A percentage width on the first cell takes the whole available width, so the table needs
		// at least one row with one cell.
		if (table.Rows[0].Cells[0].WidthType == WelriTec.FtsWidth.Percentage)
		{
			return availableWidth;
		}
		LayoutContext2 context = new LayoutContext2();
		try
		{
			int rowCount = table.Rows.Count;
			for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
			{
				CellGrid grid = new CellGrid(context);
				WelriTec.TableRow row = OwnerTable.Rows[rowIndex];
				int columnIndex = 0;
				int cellCount = row.Cells.Count;
				for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
				{
					WelriTec.TableCell cell = row.Cells[cellIndex];
					// The threshold is the larger of 10 and the combined side paddings: 2 + 3
					// gives 10, 6 + 6 gives 12.
					float minWidth = (rightPadding + leftPadding < 10f) ? 10f : rightPadding + leftPadding;
					CellLayoutInfo2 info = new CellLayoutInfo2(grid);
					if (cell.WidthType != WelriTec.FtsWidth.Percentage)
					{
						info.SetWidth(cell.LayoutWidth);
					}
					else
					{
						float baseWidth = table.LayoutWidth;
						if (table.PreferredTableWidth.GetWidthType() == WelriTec.FtsWidth.Percentage)
						{
							baseWidth = table.GetTableWidth();
						}
						info.SetWidth(baseWidth * cell.Scaling / 100f);
					}
					info.SetHorizontalMerge(cell.CellFormat.HorizontalMerge);
					info.SetGridSpan((int)cell.GridSpanEx);
					// Cells wider than the threshold, or with no paragraphs, keep their width and
					// skip content measuring.
					if (!(cell.LayoutWidth <= minWidth) || cell.Paragraphs.Count <= 0)
					{
						grid.SetCell(cellIndex, info);
						continue;
					}
					float contentWidth = 0f;
					float maxWidth = 0f;
					if (cell.Paragraphs[0].Items.Count > 0)
					{
						for (int paragraphIndex = 0; paragraphIndex < cell.Paragraphs.Count; paragraphIndex++)
						{
							foreach (object item in cell.Paragraphs[paragraphIndex].Items)
							{
								if (item is WelriTec.Fields.TextRange)
								{
									SizeF textSize = default(SizeF);
									string text = (item as WelriTec.Fields.TextRange).Text;
									if (GetDrawingContext().UsesCharacterStyles())
									{
										CharacterStyleInfo style = GetDrawingContext().GetCharacterStyle((item as WelriTec.Fields.TextRange).CharacterFormat);
										GetDrawingContext().MeasureString(text, style, (StringFormat)null);
									}
									else
									{
										Font font = GetDrawingContext().GetFont((item as WelriTec.Fields.TextRange).CharacterFormat);
										GetDrawingContext().MeasureString(text, font, (StringFormat)null);
									}
									SizeF pageSize = (item as WelriTec.Fields.TextRange).Document.Sections[0].PageSetup.PageSize;
									// The usable page width is the first section's page width
									// minus its left and right margins.
									float pageWidth = pageSize.Width - (item as WelriTec.Fields.TextRange).Document.Sections[0].PageSetup.Margins.Left - (item as WelriTec.Fields.TextRange).Document.Sections[0].PageSetup.Margins.Right;
									contentWidth += textSize.Width;
									if (contentWidth > pageWidth)
									{
										// When the running width passes the usable page width, it
										// is clamped to an equal share: with 612 minus 72 and 72
										// of margins, 468 split across 3 cells gives 156.
										contentWidth = pageWidth / row.Cells.Count;
									}
								}
								else if (item is WelriTec.Fields.DocPicture)
								{
									contentWidth += (item as WelriTec.Fields.DocPicture).Width;
								}
								else if (item is WelriTec.Table)
								{
									// Nested tables are measured recursively and add their width
									// to this cell's content.
									contentWidth += MeasureTableWidth(item as WelriTec.Table, availableWidth);
								}
								else if (item is WelriTec.Fields.TextBox)
								{
									contentWidth += (item as WelriTec.Fields.TextBox).Format.Width;
								}
							}
							// contentWidth is not reset per paragraph, so maxWidth holds the
							// running total over the paragraphs seen so far.
							maxWidth = Math.Max(maxWidth, contentWidth);
						}
					}
					// A cell with no measured content gets a width of 2.
					float cellWidth = (maxWidth == 0f) ? 2f : maxWidth;
					if (maxWidth != 0f)
					{
						// Paddings of 1 or less are replaced by 5.5, so content 40 with zero
						// paddings gives 51. The replaced values persist for later cells and raise
						// their threshold to 11.
						leftPadding = (leftPadding <= 1f) ? 5.5f : leftPadding;
						rightPadding = (rightPadding <= 1f) ? 5.5f : rightPadding;
						cellWidth = maxWidth + leftPadding + rightPadding;
					}
					info.SetWidth(cellWidth);
					info.SetHorizontalMerge(row.Cells[cellIndex].CellFormat.HorizontalMerge);
					info.SetGridSpan((int)row.Cells[cellIndex].GridSpanEx);
					// The column index advances by the previous cell's grid span when that span is
					// above 1, otherwise by one. Spans 1, 2, 1 give indices 0, 1, 3.
					if (cellIndex - 1 >= 0 && row.Cells[cellIndex - 1].GridSpanEx > 1)
					{
						columnIndex += row.Cells[cellIndex - 1].GridSpanEx;
					}
					else if (cellIndex != 0)
					{
						columnIndex++;
					}
					info.SetColumnIndex(columnIndex);
					grid.SetCell(cellIndex, info);
				}
				if (grid.GetCount() > 0)
				{
					context.SetRow(rowIndex, grid);
				}
			}
			// Widths are written back only when every row produced a non-empty grid.
			if (context.GetRowCount() > 0 && context.GetRowCount() == table.Rows.Count)
			{
				for (int rowIndex = 0; rowIndex < context.GetRowCount(); rowIndex++)
				{
					CellGrid grid = context.GetRow(rowIndex);
					for (int cellIndex = 0; cellIndex < grid.GetCount(); cellIndex++)
					{
						CellLayoutInfo2 info = grid.GetCell(cellIndex);
						float width = context.GetColumnWidth(info.GetColumnIndex());
						// Cells are switched to point widths with the column width taken from the
						// context.
						table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = width;
						table.Rows[rowIndex].Cells[cellIndex].WidthType = WelriTec.FtsWidth.Point;
						// CellsWidth is indexed by cell position only, so later rows overwrite
						// entries set by earlier rows.
						GetItemState().CellsWidth[cellIndex] = width;
					}
				}
			}
			return context.GetTotalWidth();
		}
		finally
		{
			// The context is disposed even when measuring throws.
			if (context != null)
			{
				((IDisposable)context).Dispose();
			}
		}
	}

	private void ArrangeTable(ref RectangleF bounds, bool arrangeCells)
	{
		ElementBounds state = GetItemState();
		// Cell widths are resolved only while the table's calculated-width flag is unset.
		if (!OwnerTable.IsHasCaculatedCellWidth)
		{
			ResolveTableWidth(OwnerTable, bounds.Width);
		}
		WelriTec.Formatting.Paddings paddings = new WelriTec.Formatting.Paddings();
		if (arrangeCells)
		{
			ArrangeCellBounds(ref bounds);
		}
		// When the stored item height is positive and smaller, it caps the height of the bounds.
		if (GetItemState().Height > 0f && state.Height < bounds.Height)
		{
			bounds.Height = state.Height;
		}
		ApplyCellSpacing(ref bounds);
		// The table is laid out with a freshly created Paddings instance.
		this.Layout(bounds, paddings);
	}

	private void ArrangeCells(TableLayoutBase cellLayout, RectangleF bounds)
	{
		LayoutBox3 result = null;
		WelriTec.TableCell cell;
		// The entity is either the cell itself or a container whose owner is the cell.
		if ((object)cellLayout.GetEntity() is WelriTec.TableCell)
		{
			cell = (object)cellLayout.GetEntity() as WelriTec.TableCell;
		}
		else
		{
			cell = (object)((object)cellLayout.GetEntity() as LayoutContainer).GetOwner() as WelriTec.TableCell;
		}
		WelriTec.TableCell previousCell;
		if (CellIndex > 0)
		{
			previousCell = OwnerTable.Rows[GetSelectedIndex()].Cells[CellIndex - 1];
		}
		else
		{
			previousCell = null;
		}
		// A horizontally merged continuation cell that follows a merged cell gets an empty box
		// covering the bounds instead of its own content.
		if (cell != null && cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue && previousCell != null && previousCell.CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.None)
		{
			result = new LayoutBox3((LayoutItem)cell);
			result.Bounds = bounds;
		}
		else
		{
			((object)cellLayout.GetLayoutInfo() as CellFormat3).SetAnchor(((object)RowBox.Container.GetFormat() as CellFormat3).GetAnchor());
			((object)cellLayout.GetLayoutInfo() as CellFormat3).SetLeft((float)(bounds.X + cellLayout.GetLayoutInfo().GetMargins().GetLeft() + cellLayout.GetLayoutInfo().GetPaddings().GetLeft()));
			((object)cellLayout.GetLayoutInfo() as CellFormat3).SetTop((float)(bounds.Y + cellLayout.GetLayoutInfo().GetMargins().GetTop() + cellLayout.GetLayoutInfo().GetPaddings().GetTop()));
			// Before layout, the cell takes its vertical anchor from the row's format, and its
			// left and top are set to the bounds offset by its margins and paddings.
			result = cellLayout.Layout(bounds);
			LayoutBox3 contentBox = result;
			bool overlaps = false;
			for (int i = 0; i < contentBox.Children.Count; i++)
			{
				// The scan stops at the first child box that overlaps a floating object, according
				// to the text wrapper.
				overlaps = GetDrawingContext().GetTextWrapper().IsOverlapping(contentBox.Children[i].Bounds, contentBox.Children[i].Container, true);
				if (overlaps)
				{
					break;
				}
			}
			if (overlaps)
			{
				// On overlap, floating objects and footnotes are processed first, then the cell is
				// laid out again with a new nested layout.
				ArrangeFloatingObjects(LayoutResult);
				ProcessFootnotes(LayoutResult);
				TableLayoutBase nestedLayout = CreateCellLayout();
				nestedLayout.SetNested(true);
				FindOwnerCell(cell);
				result = nestedLayout.Layout(bounds);
			}
		}
		AdjustCellBox(result);
		LayoutItem entity = cellLayout.GetEntity();
		RectangleF resultBounds = result.Bounds;
		// The result is wrapped in a box for the entity that copies its bounds and pending flag;
		// that box becomes LayoutResult.
		LayoutBox3 wrapper = new LayoutBox3(entity, resultBounds.Location);
		wrapper.Children.Add(result);
		wrapper.IsLayoutPending = result.IsLayoutPending;
		wrapper.Bounds = result.Bounds;
		LayoutResult = wrapper;
		RectangleF contentBounds = result.Bounds;
		// Edges are rounded before comparison, so a cell is labelled only when its right edge
		// passes the bounds plus the right margin by about half a point or more.
		if (Math.Round((double)contentBounds.Right) > Math.Round(bounds.Right + cellLayout.GetLayoutInfo().GetMargins().GetRight()))
		{
			LayoutResult.Label = WelriTec.Collections.ColumnCollection.GetString("", 11);
		}
	}

	private void ArrangeColumns(LayoutBox3 rowBox, float splitX)
	{
		// Only nested tables inside the row box's first child are checked, so the row box needs at
		// least one child.
		for (int i = 0; i < rowBox.Children[0].Children.Count; i++)
		{
			if (!((object)rowBox.Children[0].Children[i].Container is WelriTec.Table))
			{
				continue;
			}
			RectangleF rowBounds = rowBox.Bounds;
			RectangleF tableBounds = rowBox.Children[0].Children[i].Bounds;
			// Tables that end at or inside the row's right edge are left alone.
			if (!(rowBounds.Right < tableBounds.Right))
			{
				continue;
			}
			LayoutBox3 tableBox = rowBox.Children[0].Children[i];
			bool clip;
			// Tables that are not text boxes are always trimmed. Text-box tables in front of or
			// behind the text are skipped.
			if (!((object)tableBox.Container as WelriTec.Table).IsTextBox)
			{
				clip = true;
			}
			else if (((object)tableBox.Container as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText)
			{
				clip = false;
			}
			else
			{
				clip = !(((object)tableBox.Container as WelriTec.Table).TextBoxFormat.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind);
			}
			if (!clip)
			{
				continue;
			}
			tableBox.Label = WelriTec.Collections.ColumnCollection.GetString("", 9);
			tableBox.Baseline = splitX;
			for (int j = 0; j < tableBox.Children.Count; j++)
			{
				LayoutBox3 columnBox = tableBox.Children[j];
				columnBox.Label = WelriTec.Collections.ColumnCollection.GetString("", 9);
				columnBox.Baseline = splitX;
				if (columnBox.Children.Count <= 0)
				{
					continue;
				}
				for (int k = 0; k < columnBox.Children.Count; k++)
				{
					RectangleF childBounds = columnBox.Children[k].Bounds;
					// Children that straddle splitX are labelled, and the column box is resized to
					// the distance from the row's left edge to splitX.
					if (childBounds.Right > splitX && columnBox.Children[k].Bounds.Left < splitX)
					{
						columnBox.Children[k].Label = WelriTec.Collections.ColumnCollection.GetString("", 9);
						columnBox.Children[k].Baseline = splitX;
						RectangleF boxBounds = rowBox.Bounds;
						columnBox.ResizeToFit(splitX - boxBounds.X, 0f, splitX - rowBox.Bounds.X, 0f);
					}
					else if (columnBox.Children[k].Bounds.Left > splitX)
					{
						// Children that start right of splitX get empty bounds and have their
						// children removed from index 0.
						columnBox.Children[k].Bounds = default(RectangleF);
						columnBox.Children[k].Children.RemoveFrom(0);
					}
				}
			}
		}
	}
}
