/*
 * Builds a per-row layout model of a table before its column widths are resolved. For each row it
 * creates a RowLayout and walks the row's cells in order, adding Cell entries at successive grid
 * columns. It also adds placeholder entries for grid-before and grid-after space and continuation
 * entries for every extra column a cell spans. Each cell entry gets an initial width from its
 * width type, plus padding, spacing, merge state, and the preferred, minimum, maximum and
 * longest-text widths measured from its paragraphs, pictures, shapes and nested tables, which are
 * measured through CalculateTableWidth. Rows that end up holding entries are stored in the context
 * under their row index.
 */
using System;
using System.Collections.Generic;

internal partial class TableLayoutEngine : LayoutBase2
	{
		/// <summary>
		/// Throws when table or context is null. availableWidth is the base for percentage widths
		/// when the table's own width cannot be used, and the fallback width for nested tables.
		/// </summary>
		private void CalculateCellWidths(WelriTec.Table table, LayoutContext2 context, float availableWidth)
		{
			if (table == null)
			{
				throw new NullReferenceException(WelriTec.BookmarkStart.DecryptString("", 6));
			}
			if (context == null)
			{
				throw new NullReferenceException(WelriTec.BookmarkStart.DecryptString("", 6));
			}
			// Rows are handled independently, and the grid column counter starts again at zero for
			// every row.
			int rowCount = table.Rows.Count;
			for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
			{
				RowLayout rowLayout = new RowLayout(context);
				WelriTec.TableRow row = table.Rows[rowIndex];
				// Grid-before and grid-after counts are passed to the row layout only when
				// positive.
				if (row.RowFormat.GridBefore > 0)
				{
					rowLayout.SetStartIndex(new int?(row.RowFormat.GridBefore));
				}
				if (row.RowFormat.GridAfter > 0)
				{
					rowLayout.SetEndIndex(new int?(row.RowFormat.GridAfter));
				}
				WelriTec.Formatting.Paddings rowPaddings = row.RowFormat.Paddings;
				short column = 0;
				float cellSpacing = table.TableFormat.CellSpacingEx;
				// A row spacing of -1 means the row does not override the table's spacing, and
				// negative results are then clamped to zero: table 2 with row -1 gives 2, and row
				// -3 gives 0.
				if (row.RowFormat != null && row.RowFormat.CellSpacingEx != -1f)
				{
					cellSpacing = row.RowFormat.CellSpacingEx;
				}
				cellSpacing = cellSpacing > 0f ? cellSpacing : 0f;
				WelriTec.TableCell mergeStartCell = null;
				int cellCount = row.Cells.Count;
				for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
				{
					WelriTec.TableCell cell = row.Cells[cellIndex];
					bool isMergeStart = false;
					int span = cell.GridSpanEx;
					// A continuation cell whose width type differs from the recorded merge start
					// gets no entry and does not advance the column, because the start cell's span
					// covers its columns further down. mergeStartCell is not reset within the row,
					// so it stays the last start seen.
					if (cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue && mergeStartCell != null && cell.WidthType != mergeStartCell.WidthType)
					{
						continue;
					}
					WelriTec.TableCell nextCell = cell.NextSibling as WelriTec.TableCell;
					// A merge start is recognised only when the next sibling continues it with a
					// different width type; then the span comes from GetMergedGridSpan instead of
					// the cell's own grid span.
					if ((cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.None || cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start)
						&& nextCell != null
						&& nextCell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue
						&& nextCell.WidthType != cell.WidthType)
					{
						mergeStartCell = cell;
						isMergeStart = true;
						span = GetMergedGridSpan(row, cellIndex);
					}

					// Padding comes from the cell's own paddings, otherwise from non-empty row
					// paddings, then from non-empty table paddings, then 10.8 when both are
					// default, and otherwise stays 0.
					float padding = 0f;
					if (!cell.CellFormat.SamePaddingsAsTable)
					{
						padding = cell.CellFormat.Paddings.PaddingWidth;
					}
					else if (!rowPaddings.IsEmpty)
					{
						padding = rowPaddings.PaddingWidth;
					}
					else if (!table.TableFormat.Paddings.IsEmpty)
					{
						padding = table.TableFormat.Paddings.PaddingWidth;
					}
					else if (rowPaddings.IsDefault && table.TableFormat.Paddings.IsDefault)
					{
						padding = 10.8f;
					}
					// Spacing is counted on both sides, so row padding 10 with spacing 1.5 gives
					// 13.
					padding += cellSpacing * 2f;

					// Before the first cell, a grid-before placeholder is added when the row has a
					// point width for it or a positive GridBefore count. Its span is GridBefore,
					// or 1 when only a width is given, and a count with no width gets type Point
					// but no width.
					if (cellIndex == 0
						&& ((row.RowFormat.GridBeforeWidth.HasWidth() && row.RowFormat.GridBeforeWidth.GetWidthType() == WidthUnit2.Point)
							|| row.RowFormat.GridBefore > 0))
					{
						Cell gridBeforeCell = new Cell(rowLayout);
						gridBeforeCell.SetGridColumn(column);
						gridBeforeCell.SetSpan(row.RowFormat.GridBefore > 0 ? row.RowFormat.GridBefore : 1);
						if (row.RowFormat.GridBeforeWidth.HasWidth())
						{
							gridBeforeCell.SetWidthType(row.RowFormat.GridBeforeWidth.GetWidthType());
							if (row.RowFormat.GridBeforeWidth.GetWidthType() == WidthUnit2.Point)
							{
								gridBeforeCell.SetWidth(row.RowFormat.GridBeforeWidth.GetValue());
							}
						}
						else if (row.RowFormat.GridBefore > 0)
						{
							gridBeforeCell.SetWidthType(WidthUnit2.Point);
						}
						// The lead placeholder is added with -1 as its owner, and its extra
						// columns are continuations pointing back at it. GridBefore 3 fills
						// columns 0 to 2, so the first real cell lands in column 3.
						rowLayout.AddCellWithWidth(column, gridBeforeCell, -1);
						int gridBeforeColumn = column;
						column++;
						if (row.RowFormat.GridBefore > 1)
						{
							for (int i = 1; i < row.RowFormat.GridBefore; i++)
							{
								Cell continuation = new Cell(rowLayout);
								continuation.SetHorizontalMerge(WelriTec.Documents.CellMerge.Continue);
								continuation.SetGridColumn(column);
								rowLayout.AddCellWithWidth(column, continuation, gridBeforeColumn);
								column++;
							}
						}
					}

					Cell cellLayout = new Cell(rowLayout);
					// Percentage widths use the table's width when the table itself is
					// percentage-sized and that width is positive, and otherwise use
					// availableWidth. A base of 400 with Scaling 25 gives 100, which is also
					// written back to the cell's LayoutWidth.
					if (cell.WidthType == WidthUnit2.Percentage)
					{
						float baseWidth = availableWidth;
						if (table.PreferredTableWidth.GetWidthType() == WidthUnit2.Percentage)
						{
							baseWidth = table.GetTableWidth();
							if (baseWidth <= 0f)
							{
								baseWidth = availableWidth;
							}
						}
						cellLayout.SetWidth(baseWidth * cell.Scaling / 100f);
						cell.LayoutWidth = cellLayout.GetWidth();
					}
					else if (cell.WidthType == WidthUnit2.None || cell.WidthType == WidthUnit2.Auto)
					{
						// Auto and unset widths come from GetSpanWidth only when the table grid
						// has more entries than GetColumnCount reports, and are otherwise 0,
						// leaving the content measurements below to size the cell.
						if (table.TableGrid.Count > ((FloatingObject)table).GetColumnCount())
						{
							int tableRowIndex = row.GetRowIndex();
							int tableCellIndex = cell.GetCellIndex();
							cellLayout.SetWidth(GetSpanWidth(table, tableRowIndex, tableCellIndex));
						}
						else
						{
							cellLayout.SetWidth(0f);
						}
					}
					else
					{
						// Any other width type keeps the width already stored on the cell.
						cellLayout.SetWidth(cell.LayoutWidth);
					}

					// The original width keeps the initial width chosen above.
					cellLayout.SetOriginalWidth(cellLayout.GetWidth());
					cellLayout.SetHorizontalMerge(cell.CellFormat.HorizontalMerge);
					cellLayout.SetVerticalMerge(cell.CellFormat.VerticalMerge);
					cellLayout.SetSpan(span);
					cellLayout.SetGridSpan(cell.GridSpanEx);
					cellLayout.SetWidthType(cell.WidthType);
					cellLayout.SetPadding(padding);
					cellLayout.SetCellSpacing(cellSpacing);
					cellLayout.SetHasNestedTable(cell.Tables.Count > 0);
					cellLayout.SetGridColumn(column);
					// A scale factor is set only for percentage cells or cells whose scaling is
					// not 100.
					if (cell.Scaling != 100f || cell.WidthType == WidthUnit2.Percentage)
					{
						cellLayout.SetScale(cell.Scaling / 100f);
					}

					WelriTec.Documents.TextDirection direction = cell.CellFormat.TextDirection;
					// The four measures are reset for each item, while the cell entry keeps the
					// running maximum of each across all its items.
					for (int itemIndex = 0; itemIndex < cell.Items.Count; itemIndex++)
					{
						float preferredWidth = 0f;
						float minimumWidth = 0f;
						float maximumWidth = 0f;
						float longestTextWidth = 0f;
						WelriTec.BodyRegion item = cell.Items[itemIndex];
						if (item is WelriTec.Documents.Paragraph)
						{
							WelriTec.Documents.Paragraph paragraph = item as WelriTec.Documents.Paragraph;
							if (paragraph.Items.Count > 0)
							{
								// The first text range sets the preferred width only for
								// top-to-bottom text. Without a text range, the paragraph's first
								// widget is measured instead, and pictures and shapes floating in
								// front of or behind the text add nothing.
								WelriTec.Fields.TextRange textRange = paragraph.FindTextRange(true);
								if (textRange != null)
								{
									if (direction == WelriTec.Documents.TextDirection.TopToBottom || direction == WelriTec.Documents.TextDirection.TopToBottomRotated)
									{
										preferredWidth = ((Document2)textRange).GetSize(GetMeasurer()).Width;
									}
								}
								else if (paragraph.WidgetCollection[0] is WelriTec.Fields.DocPicture)
								{
									WelriTec.Fields.DocPicture picture = paragraph.WidgetCollection[0] as WelriTec.Fields.DocPicture;
									if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
										&& picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
									{
										preferredWidth = GetMeasurer().MeasurePicture(picture).Width;
									}
								}
								else if (paragraph.WidgetCollection[0] is ShapeContainer3)
								{
									ShapeContainer3 container = paragraph.WidgetCollection[0] as ShapeContainer3;
									if (container.GetPicture() != null
										&& container.GetPicture().TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
										&& container.GetPicture().TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
									{
										preferredWidth = GetMeasurer().MeasurePicture(container.GetPicture()).Width;
									}
									else if (container.GetShape() != null
										&& container.GetShape().TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
										&& container.GetShape().TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
									{
										preferredWidth = GetMeasurer().MeasureShape(container.GetShape() as WelriTec.Fields.ShapeObject).Width;
									}
								}
								else if (paragraph.WidgetCollection[0] is WelriTec.Fields.ShapeObject)
								{
									WelriTec.Fields.ShapeObject shape = paragraph.WidgetCollection[0] as WelriTec.Fields.ShapeObject;
									if (shape.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
										&& shape.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
									{
										preferredWidth = GetMeasurer().MeasureShape(shape).Width;
									}
								}
								else if (paragraph.WidgetCollection[0] is Document2)
								{
									preferredWidth = (paragraph.WidgetCollection[0] as Document2).GetSize(GetMeasurer()).Width;
								}

								float lineWidth = 0f;
								float lineOffset = 0f;
								// Each line from SplitLines is summed into a segment width, and
								// each text range also updates the longest single text measured by
								// MeasureText. A line break closes a run by folding it into the
								// maximum and restarting it.
								List<List<WelriTec.DocumentObject>> lines = paragraph.SplitLines(GetMeasurer(), out lineOffset);
								foreach (List<WelriTec.DocumentObject> line in lines)
								{
									float segmentWidth = 0f;
									foreach (WelriTec.DocumentObject child in line)
									{
										if (child is WelriTec.Fields.TextRange)
										{
											segmentWidth = segmentWidth + (child as Document2).GetSize(GetMeasurer()).Width;
											longestTextWidth = Math.Max(longestTextWidth, GetMeasurer().MeasureText(child as WelriTec.Fields.TextRange, WelriTec.BookmarkStart.DecryptString("", 6)).Width);
										}
										else if (child is WelriTec.Fields.DocPicture)
										{
											segmentWidth = GetMeasurer().MeasurePicture(child as WelriTec.Fields.DocPicture).Width;
										}
										else if (child is WelriTec.Fields.TextBox)
										{
											segmentWidth = (child as WelriTec.Fields.TextBox).Format.Width;
										}
										else if (child is WelriTec.Fields.ShapeObject)
										{
											segmentWidth = GetMeasurer().MeasureShape(child as WelriTec.Fields.ShapeObject).Width;
										}
										else if (child is WelriTec.Break && (child as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.LineBreak)
										{
											maximumWidth = Math.Max(maximumWidth, lineWidth);
											lineWidth = 0f;
											segmentWidth = 0f;
										}
									}
									// Segment widths feed the minimum and the line total only for
									// the two top-to-bottom directions.
									if (direction == WelriTec.Documents.TextDirection.TopToBottom || direction == WelriTec.Documents.TextDirection.TopToBottomRotated)
									{
										minimumWidth = Math.Max(minimumWidth, segmentWidth);
										lineWidth += segmentWidth;
									}
								}
								if (lines != null && lines.Count > 0)
								{
									lines.Clear();
								}
								// Zero totals fall back to the preferred width. With horizontal
								// text the line total and the minimum stay 0, so both become the
								// preferred width and so does the maximum.
								lineWidth = lineWidth == 0f ? preferredWidth : lineWidth;
								minimumWidth = minimumWidth == 0f ? preferredWidth : minimumWidth;
								maximumWidth = Math.Max(maximumWidth, lineWidth);
							}
						}
						else if (item is WelriTec.Table)
						{
							// The nested table is styled and forced to the parent's layout type
							// before it is measured.
							WelriTec.Table nestedTable = item as WelriTec.Table;
							nestedTable.ApplyStyle();
							if (nestedTable.TableFormat.LayoutType != table.TableFormat.LayoutType)
							{
								nestedTable.TableFormat.LayoutType = table.TableFormat.LayoutType;
							}
							// For a merge start, the widths of the following continuation siblings
							// are added to the cell's width. The sum is used only when positive
							// and the cell spans one grid column, and otherwise availableWidth is
							// used.
							float nestedAvailableWidth = cell.LayoutWidth;
							if (cell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start)
							{
								WelriTec.TableCell mergedCell = cell.NextSibling as WelriTec.TableCell;
								while (mergedCell != null && mergedCell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
								{
									nestedAvailableWidth += mergedCell.LayoutWidth;
									mergedCell = mergedCell.NextSibling as WelriTec.TableCell;
								}
							}
							nestedAvailableWidth = nestedAvailableWidth > 0f && cell.GridSpanEx == 1 ? nestedAvailableWidth : availableWidth;
							float nestedWidth = CalculateTableWidth(nestedTable, nestedAvailableWidth);
							// The nested table's width raises all three measures at once.
							preferredWidth = Math.Max(preferredWidth, nestedWidth);
							minimumWidth = Math.Max(minimumWidth, nestedWidth);
							maximumWidth = Math.Max(maximumWidth, nestedWidth);
						}

						// Values are rounded to two decimals. Padding and indent are added to the
						// preferred and minimum widths, but the maximum gets only the indent. A
						// minimum of 50.456 with padding 13 and indent 0 gives 63.46.
						cellLayout.SetPreferredWidth(Math.Max(cellLayout.GetPreferredWidth(), (float)Math.Round((double)preferredWidth, 2) + padding + (float)((LayoutItem2)item).GetLayoutInfo().GetFormat().GetIndentWidth()));
						cellLayout.SetMinWidth(Math.Max(cellLayout.GetMinWidth(), (float)Math.Round((double)minimumWidth, 2) + padding + (float)((LayoutItem2)item).GetLayoutInfo().GetFormat().GetIndentWidth()));
						cellLayout.SetMaxWidth(Math.Max(cellLayout.GetMaxWidth(), (float)Math.Round((double)maximumWidth, 2) + (float)((LayoutItem2)item).GetLayoutInfo().GetFormat().GetIndentWidth()));
						// In an auto-fit table, a list paragraph in a zero-width cell also counts
						// its list level's left indent toward the minimum and maximum.
						if (table.TableFormat.LayoutType == WelriTec.LayoutType.AutoFit
							&& item is WelriTec.Documents.Paragraph
							&& (item as WelriTec.Documents.Paragraph).IsList
							&& (item as WelriTec.Documents.Paragraph).ListFormat != null
							&& cellLayout.GetWidth() == 0f)
						{
							float listIndent = (item as WelriTec.Documents.Paragraph).ListFormat.CurrentListLevel != null
								? (item as WelriTec.Documents.Paragraph).ListFormat.CurrentListLevel.ParagraphFormat.LeftIndent
								: 0f;
							cellLayout.SetMinWidth(Math.Max(cellLayout.GetMinWidth(), (float)Math.Round((double)minimumWidth, 2) + padding + listIndent));
							cellLayout.SetMaxWidth(Math.Max(cellLayout.GetMaxWidth(), (float)Math.Round((double)maximumWidth, 2) + listIndent));
						}
						cellLayout.SetMaxContentWidth(Math.Max(cellLayout.GetMaxContentWidth(), (float)Math.Round((double)longestTextWidth, 2)));
					}

					// A spanning cell is marked as a merge start, and one continuation entry is
					// added for each further column it covers, each pointing back at the cell's
					// column.
					if (span > 1)
					{
						cellLayout.SetHorizontalMerge(WelriTec.Documents.CellMerge.Start);
					}
					rowLayout.AddCell(column, cellLayout);
					int cellColumn = column;
					column++;
					if (span > 1)
					{
						for (int i = 1; i < span; i++)
						{
							Cell continuation = new Cell(rowLayout);
							continuation.SetHorizontalMerge(WelriTec.Documents.CellMerge.Continue);
							continuation.SetGridColumn(column);
							rowLayout.AddCellWithWidth(column, continuation, cellColumn);
							// For a detected merge start, a continuation copies merge state and
							// grid span from the cell found at the running column index, when that
							// cell is a continuation, and is marked as not original.
							if (isMergeStart && column < row.Cells.Count && row.Cells[column].CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
							{
								continuation.SetIsOriginal(false);
								continuation.SetVerticalMerge(row.Cells[column].CellFormat.VerticalMerge);
								continuation.SetHorizontalMerge(row.Cells[column].CellFormat.HorizontalMerge);
								continuation.SetGridSpan(row.Cells[column].GridSpanEx);
							}
							column++;
						}
					}

					// After the last cell, a grid-after placeholder follows the same rules as
					// grid-before. If the last cell was skipped as a differing continuation, no
					// grid-after entry is added.
					if (cellIndex + 1 == cellCount
						&& ((row.RowFormat.GridAfterWidth.HasWidth() && row.RowFormat.GridAfterWidth.GetWidthType() == WidthUnit2.Point)
							|| row.RowFormat.GridAfter > 0))
					{
						Cell gridAfterCell = new Cell(rowLayout);
						gridAfterCell.SetSpan(row.RowFormat.GridAfter > 0 ? row.RowFormat.GridAfter : 1);
						gridAfterCell.SetGridColumn(column);
						if (row.RowFormat.GridAfterWidth.HasWidth())
						{
							gridAfterCell.SetWidthType(row.RowFormat.GridAfterWidth.GetWidthType());
							if (row.RowFormat.GridAfterWidth.GetWidthType() == WidthUnit2.Point)
							{
								gridAfterCell.SetWidth(row.RowFormat.GridAfterWidth.GetValue());
							}
						}
						else if (row.RowFormat.GridAfter > 0)
						{
							gridAfterCell.SetWidthType(WidthUnit2.Point);
						}
						rowLayout.AddCellWithWidth(column, gridAfterCell, -1);
						int gridAfterColumn = column;
						column++;
						if (row.RowFormat.GridAfter > 1)
						{
							for (int i = 1; i < row.RowFormat.GridAfter; i++)
							{
								Cell continuation = new Cell(rowLayout);
								continuation.SetHorizontalMerge(WelriTec.Documents.CellMerge.Continue);
								continuation.SetGridColumn(column);
								rowLayout.AddCellWithWidth(column, continuation, gridAfterColumn);
								column++;
							}
						}
					}
				}
				// A row that produced no entries is not stored, leaving its index unset in the
				// context.
				if (rowLayout.CellTotal() > 0)
				{
					context.SetRow(rowIndex, rowLayout);
				}
			}
		}
	}
