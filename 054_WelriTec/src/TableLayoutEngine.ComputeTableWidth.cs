using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class TableLayoutEngine : LayoutBase
{
#if WELRITEC_TABLELAYOUTENGINE10_2_CONTENTWIDTH // named by no built file; the built width pass is EnsureTableWidth (.13.2: ComputeTableLayoutWidth/ApplyTableLayoutWidth over TableLayout2); another copy stands in out FloatingTableLayout.13
	private float ComputeTableWidth(Table table, float availableWidth)
	{
		float a = table.TableFormat.Paddings.Left;
		float b = table.TableFormat.Paddings.Right;
		if (table.LayoutWidth > 11f)
		{
			return 0f;
		}
		if (table.Rows[0].Cells[0].WidthType == FtsWidth.Percentage)
		{
			return availableWidth;
		}
		using (LayoutStateScope scope = new LayoutStateScope())
		{
			for (int rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
			{
				CellCollection cells = new CellCollection(scope);
				TableRow tableRow = currentTable.Rows[rowIndex];
				int column = 0;
				int cellIndex = 0;
				int count = tableRow.Cells.Count;
				while (cellIndex < count)
				{
					TableCell tableCell = tableRow.Cells[cellIndex];
					float minWidth = (b + a < 10f) ? 10f : (b + a);
					Cell cell = new Cell(cells);
					if (tableCell.WidthType == FtsWidth.Percentage)
					{
						float baseWidth = table.LayoutWidth;
						if (table.PreferredTableWidth.bij() == FtsWidth.Percentage)
						{
							baseWidth = table.bhp();
						}
						cell.qgx(baseWidth * tableCell.Scaling / 100f);
					}
					else
					{
						cell.qgx(tableCell.LayoutWidth);
					}
					cell.qhb(tableCell.CellFormat.HorizontalMerge);
					cell.qhd((int)tableCell.GridSpan);
					if (tableCell.LayoutWidth <= minWidth && tableCell.Paragraphs.Count > 0)
					{
						float contentWidth = 0f;
						float maxWidth = 0f;
						float pib = 0f;
						if (tableCell.Paragraphs[0].Items.Count > 0)
						{
							for (int j = 0; j < tableCell.Paragraphs.Count; j++)
							{
								foreach (object obj in tableCell.Paragraphs[j].Items)
								{
									if (obj as Table != null)
									{
										pib += ComputeTableWidth(obj as Table, availableWidth);
									}
									else if (obj as DocPicture != null)
									{
										pib += (obj as DocPicture).Width;
									}
									else if (obj as TextBox != null)
									{
										pib += (obj as TextBox).Format.Width;
									}
									else if (obj as TextRange != null)
									{
										System.Drawing.Font bmp = this.eiq().rqr((obj as TextRange).CharacterFormat);
										string cxk = (obj as TextRange).Text;
										SizeF doc = this.eiq().rqj(cxk, bmp, (StringFormat)null);
										SizeF size = (obj as TextRange).Document.Sections[0].PageSetup.PageSize;
										float end = size.Width - (obj as TextRange).Document.Sections[0].PageSetup.Margins.Left - (obj as TextRange).Document.Sections[0].PageSetup.Margins.Right;
										pib += doc.Width;
										if (pib > end)
										{
											pib = end / (float)tableRow.Cells.Count;
										}
									}
								}
								maxWidth = Math.Max(maxWidth, pib);
							}
						}
						if (maxWidth == 0f)
						{
							contentWidth = 2f;
						}
						else
						{
							a = (a <= 1f) ? 5.5f : a;
							b = (b <= 1f) ? 5.5f : b;
							contentWidth = maxWidth + a + b;
						}
						cell.qgx(contentWidth);
						cell.qhb(tableRow.Cells[cellIndex].CellFormat.HorizontalMerge);
						cell.qhd((int)tableRow.Cells[cellIndex].GridSpan);
						if (cellIndex - 1 >= 0 && tableRow.Cells[cellIndex - 1].GridSpan > 1)
						{
							column += tableRow.Cells[cellIndex - 1].GridSpan;
						}
						else if (cellIndex != 0)
						{
							column++;
						}
						cell.qhb(column);
					}
					cells.AddCell(cellIndex, cell);
					cellIndex++;
				}
				if (cells.GetCount() > 0)
				{
					scope.qdw(rowIndex, cells);
				}
			}
			if (scope.qdk() > 0 && scope.qdk() == table.Rows.Count)
			{
				for (int k = 0; k < table.Rows.Count; k++)
				{
					CellCollection rowCells = scope.qee(k);
					int index = 0;
					while (index < rowCells.GetCount())
					{
						Cell foundCell = rowCells.FindCell(index);
						float key = scope.qeh(foundCell.qhe());
						table.Rows[k].Cells[index].LayoutWidth = key;
						table.Rows[k].Cells[index].WidthType = FtsWidth.Point;
						this.GetTableLayout().CellsWidth[index] = key;
						index++;
					}
				}
			}
			return scope.qdy();
		}
	}

#endif
	private void ArrangeCellBounds(ref RectangleF bounds, bool placeHorizontally)
	{
		ITableLayout tableLayout = this.qbs().Layout();
		if (!this.currentTable.IsHasCaculatedCellWidth)
		{
			this.EnsureTableWidth(this.currentTable, bounds.Width);
		}
		Paddings paddings = new Paddings();
		if (placeHorizontally)
		{
			this.PlaceRectangleHorizontally(ref bounds);
		}
		if (this.qbs().Layout().Height > 0f && tableLayout.Height < bounds.Height)
		{
			bounds.Height = tableLayout.Height;
		}
		this.ApplyCellSpacingInset(ref bounds);
		this.ejc(bounds, paddings);
	}

	private void LayoutRowCells(LayoutBase layout, RectangleF bounds)
	{
		LayoutElement element = null;
		TableCell tableCell;
		if (layout.jfg() is TableCell)
		{
			tableCell = layout.jfg() as TableCell;
		}
		else
		{
			tableCell = (layout.jfg() as LayoutSlice).Parent as TableCell;
		}
		TableCell previousCell;
		if (this.qat > 0)
		{
			previousCell = this.currentTable.Rows[this.GetCurrentRowIndex()].Cells[this.qat - 1];
		}
		else
		{
			previousCell = null;
		}
		if (tableCell != null && tableCell.CellFormat.HorizontalMerge == CellMerge.Continue && previousCell != null && previousCell.CellFormat.HorizontalMerge != CellMerge.None)
		{
			element = new LayoutElement(tableCell);
			element.skf(bounds);
		}
		else
		{
			(layout.eio() as CellLayout).SetIsFixedSize((this.qaw.skh().GetLayoutInfo() as CellLayoutInfo).IsFixedSize());
			(layout.eio() as CellLayout).SetContentLeft((float)(bounds.X + layout.eio().__n4a44dc15364204a80fe80e90().ucp() + layout.eio().__n4fc82b26aecb47d2868c4efb().ucp()));
			(layout.eio() as CellLayout).SetContentTop((float)(bounds.Y + layout.eio().__n4a44dc15364204a80fe80e90().ucr() + layout.eio().__n4fc82b26aecb47d2868c4efb().ucr()));
			element = layout.Layout(bounds);
			LayoutElement firstElement = element;
			bool overlaps = false;
			for (int i = 0; i < firstElement.slk().Count; i++)
			{
				overlaps = this.eiq().GetActiveItem().HasVisibleItemAt(firstElement.slk()[i].sli(), true);
				if (overlaps)
				{
					break;
				}
			}
			if (overlaps)
			{
				this.ApplyTextWrapping(this.qax);
				LayoutBase current = this.GetCurrentElement();
				current.ejl(true);
				element = current.Layout(bounds);
			}
		}
		this.ArrangeCell(element);
		IIndexable owner = (IIndexable)layout.jfg();
		RectangleF elementBounds = element.sli();
		LayoutElement rowElement = new LayoutElement(owner, elementBounds.Location);
		rowElement.slk().Add(element);
		rowElement.SetParent(element.Parent());
		rowElement.skf(element.sli());
		this.qax = rowElement;
		RectangleF finalBounds = element.sli();
		if (Math.Round((double)finalBounds.Right) > Math.Round(bounds.Right + layout.eio().__n4a44dc15364204a80fe80e90().ucq()))
		{
			this.qax.Label = Spire.CompoundFile.Doc.ClipboardData.b("", 5);
		}
	}

	private void LayoutTextBoxes(LayoutElement element, float limit)
	{
		for (int i = 0; i < element.slk()[0].slk().Count; i++)
		{
			if (!(element.slk()[0].slk()[i].skh() is Table))
			{
				continue;
			}
			RectangleF elementBounds = element.sli();
			if (!(elementBounds.Right < element.slk()[0].slk()[i].sli().Right))
			{
				continue;
			}
			LayoutElement tableElement = element.slk()[0].slk()[i];
			Table table = tableElement.skh() as Table;
			bool trim;
			if (table.IsTextBox)
			{
				if (table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
				{
					trim = false;
				}
				else
				{
					trim = table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind;
				}
			}
			else
			{
				trim = true;
			}
			if (!trim)
			{
				continue;
			}
			tableElement.Label = Spire.CompoundFile.Doc.ClipboardData.b("", 16);
			tableElement.RightEdge = limit;
			for (int j = 0; j < tableElement.slk().Count; j++)
			{
				LayoutElement rowElement = tableElement.slk()[j];
				rowElement.Label = Spire.CompoundFile.Doc.ClipboardData.b("", 16);
				rowElement.RightEdge = limit;
				if (rowElement.slk().Count <= 0)
				{
					continue;
				}
				for (int k = 0; k < rowElement.slk().Count; k++)
				{
					RectangleF cellBounds = rowElement.slk()[k].sli();
					if (cellBounds.Right > limit && rowElement.slk()[k].sli().Left < limit)
					{
						rowElement.slk()[k].Label = Spire.CompoundFile.Doc.ClipboardData.b("", 16);
						rowElement.slk()[k].RightEdge = limit;
						float width = limit - element.sli().X;
						rowElement.LayoutContent(width, 0f, limit - element.sli().X, 0f);
					}
					else if (rowElement.slk()[k].sli().Left > limit)
					{
						rowElement.slk()[k].skf(default(RectangleF));
						rowElement.slk()[k].slk().RemoveAt(0);
					}
				}
			}
		}
	}
}
