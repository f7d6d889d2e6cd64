/*
 * Builds a CellRange6 layout for one sheet cell: it reads the source cell from metrics, then
 * applies anchor positions, merged page spans, regions, shapes, conditional formats, alignment,
 * and text runs in turn. CreateCellLayout is the main path. It reads shared writer state such as
 * aypk pages, rowIndexes, pageSize and zoomFactors, and writes position strings into aypy.
 * FindPageKey scans the same aypk pages to give a packed key for the page that covers a cell.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRecordWriter4 : CanvasTarget
{
	/// <summary>
	/// Key passed with every RecordTableEnumerator.Decode call in this class to get the separator
	/// and name text.
	/// </summary>
	private const int TextKey = 14;

	/// <summary>
	/// Returns early, marked dirty, for a cell inside a page span that is not the span's anchor.
	/// Otherwise the cell runs through every later stage, and Parent must be non-null by the
	/// alignment stage.
	/// </summary>
	private CellRange6 CreateCellLayout(int row, int column, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		CellRange6 cell = new CellRange6(row, column);
		Cell3 source = metrics.GetCellAt(row, column);
		if (source != null)
		{
			if (source.IsFormula2)
			{
				cell.Index(1);
			}
			// Error and Boolean results are flagged together, and only when a source cell exists.
			cell.IsSelected(source.ValueKind() == CellKind6.Error || source.ValueKind() == CellKind6.Boolean);
			cell.Margin(source.ValueType());
		}
		cell.IsVisible(ayou.GetDisplayZeros());
		cell.Content(source);
		cell.Offset(cell.Column());

		// Position strings are recorded only for cells that RecordsByCell already holds.
		if (RecordsByCell != null && RecordsByCell.ContainsValue(source))
		{
			cell.Key = RecordTableEnumerator.Decode("", TextKey) + ayou.GetName()
				+ RecordTableEnumerator.Decode("", TextKey) + row
				+ RecordTableEnumerator.Decode("", TextKey) + column;
			if (cell.Key() != null && cell.Key().Length > 0)
			{
				int index = FindLayoutIndex(rowIndexes, cell);
				// The offset is divided by 2.54 and multiplied by 72, so an offset of 2.54 becomes
				// 72.
				float left = (float)(ayow.Left / 2.5399999618530273 * 72d);
				float top = (float)(ayow.Top / 2.5399999618530273 * 72d);
				PlotLayout layout = (PlotLayout)rowIndexes[index];
				// The stored string joins the row-layout index, x relative to that layout, and y
				// subtracted from pageSize[1], which flips the vertical axis.
				aypy[cell.Content] = string.Concat(
					index,
					RecordTableEnumerator.Decode("", TextKey),
					left + Bounds.OffsetX - layout.Bounds.X,
					RecordTableEnumerator.Decode("", TextKey),
					(float)(pageSize[1] - (Bounds.OffsetY + top - layout.Bounds.Y)));
			}
		}

		if (aypk != null)
		{
			foreach (PageBounds2 page in aypk)
			{
				// Only pages whose row and column bounds contain this cell take part.
				if (row < page.FirstRow || row > page.LastRow || column < page.FirstColumn || column > page.LastColumn)
				{
					continue;
				}
				cell.Cache(page);
				cell.IsHidden(true);
				// The anchor is the span's first row or column, or the first row or column of the
				// requested range when the span starts earlier.
				if ((row == page.FirstRow || row == firstRow) && (column == page.FirstColumn || column == firstColumn))
				{
					// If the span reaches past the requested rows, the measured area is clipped to
					// startRow..aypm, not to the requested range.
					if (page.FirstRow > lastRow || page.FirstRow < firstRow || page.LastRow > lastRow || page.LastRow < firstRow)
					{
						int top = Math.Max(startRow, page.FirstRow);
						int bottom = Math.Min(aypm, page.LastRow);
						cell.Area = LayoutHelper.MeasureArea(metrics, top, page.FirstColumn, bottom, page.LastColumn, page);
					}
					else
					{
						cell.Area = LayoutHelper.MeasureArea(metrics, firstRow, firstColumn, lastRow, lastColumn, page);
					}

					cell.ColumnCount(0);
					// Counts the columns with non-zero width up to the span's end. Leading hidden
					// columns push Offset past them: hidden columns 2 and 3 from Offset 2 leave it
					// at 4.
					for (int n = column; n <= page.LastColumn; n++)
					{
						if (metrics.GetColumnWidthPixels(n) != 0)
						{
							cell.ColumnCount(cell.ColumnCount() + 1);
						}
						else if (metrics.Cells[n].IsHidden() && cell.Offset() == n)
						{
							cell.Offset(cell.Offset() + 1);
						}
					}

					cell.RowCount(0);
					for (int o = row; o <= page.LastRow; o++)
					{
						if (metrics.GetRowHeightTwips(o) != 0)
						{
							cell.RowCount(cell.RowCount() + 1);
						}
					}
					break;
				}
				// Non-anchor cells of a span stop here, so no shape, format or text work is done
				// for them.
				cell.IsDirty(true);
				return cell;
			}
		}

		for (int r = 0; r < ayou.GetRegions().Count; r++)
		{
			CellRange7 range = ayou.GetRegions()[r].GetRange();
			if (row < range.StartRow || row > range.StartColumn || column < range.EndRow || column > range.EndColumn)
			{
				continue;
			}
			cell.Region = ayou.GetRegions()[r];
			break;
		}

		if (cell.Parent() == null)
		{
			// A shape is resolved only if no earlier step set one.
			cell.Parent(LayoutHelper.ResolveShape(metrics, source, row, column, ayph, bounds));
		}

		if (ayou.GetCellShapes() != null && ayou.GetCellShapes().Count > 0)
		{
			try
			{
				SheetShape shape = ayou.GetCellShapes().Find(row, column);
				if (shape != null)
				{
					// The cell's shape is copied before the sheet shape's records are merged in,
					// so the resolved shape object is not changed in place. Any exception leaves
					// whatever shape was last assigned.
					SheetShape copy = new SheetShape(ayov.GetStyleTable());
					copy.CopyFrom(cell.Parent());
					cell.Parent(copy);
					RecordCopier.CopyRecordWithParent(cell.Parent, shape, ayov.GetStyleTable().GetDefaultStyle());
				}
			}
			catch
			{
			}
		}

		if (source != null)
		{
			MarkedTextBuffer marked = source.GetMarkedText(formatContext);
			if (!ColorHelper.IsEmpty(marked.Tint))
			{
				cell.Parent().ChildShapes.SetColor(marked.Tint);
			}
		}

		if (source != null && ayou.ConditionalFormats != null && ayou.ConditionalFormats.Count > 0)
		{
			// The conditional-format chain gives both the replacement shape and the format that
			// applied.
			CopyResult result = RecordCopier.ResolveChain(ayou, source, cell.Parent, true);
			cell.Parent(result.Shape);
			cell.ConditionalFormat = result.Format;
		}

		// Only truncated content gets a start line. General alignment picks by value type, and
		// numbers that overflow the column width are centred instead of right-aligned.
		if (cell.IsContentTruncated())
		{
			CellType2 valueType = source.ValueType();
			switch (cell.Parent().Category())
			{
				case Alignment7.Left:
				case Alignment7.Justify:
					cell.StartLine(Alignment7.Left);
					break;
				case Alignment7.Fill:
					cell.StartLine(Alignment7.Left);
					cell.IsLocked(true);
					break;
				case Alignment7.Distributed:
					break;
				case Alignment7.General:
					switch (valueType)
					{
						case CellType2.String:
							cell.StartLine(Alignment7.Left);
							break;
						case CellType2.DateTime:
							cell.StartLine(Alignment7.Right);
							break;
						case CellType2.Number:
							if (cell.Parent().LevelByte() == 49)
							{
								cell.StartLine(Alignment7.Center);
							}
							else
							{
								bool overflow = false;
								cell.Key(LayoutHelper.FormatNumber(source.ConvertToDouble(), metrics.GetColumnWidthPixels(source.GetColumn()), cell.Parent(), cell.Parent().ChildShapes, out overflow));
								cell.StartLine(overflow ? Alignment7.Center : Alignment7.Right);
							}
							break;
						case CellType2.Boolean:
							if (source != null && FormatChecker.IsNumericText(source.GetDisplayText()))
							{
								cell.StartLine(Alignment7.Right);
							}
							else
							{
								cell.StartLine(Alignment7.Center);
							}
							break;
						default:
							cell.StartLine(Alignment7.Left);
							break;
					}
					break;
				case Alignment7.CenterAcrossSelection:
					cell.StartLine(Alignment7.CenterAcrossSelection);
					break;
				case Alignment7.Center:
					// A non-zero Transparency adds an indent: Scale is the measured indent at
					// zoomFactors[1], multiplied by 72 and divided by 96, and Level grows by the
					// indent measured at factor 1.
					if (cell.Parent().Transparency() != 0)
					{
						cell.Name(RecordTableEnumerator.Decode("", TextKey));
						cell.Scale(72f * (float)LayoutHelper.MeasureIndent(cell.Parent().Transparency, ayph.ChildShapes, zoomFactors[1]) / 96f);
						cell.Level(cell.Level() + (int)LayoutHelper.MeasureIndent(cell.Parent().Transparency, ayph.ChildShapes, 1d));
					}
					cell.StartLine(Alignment7.Center);
					break;
				case Alignment7.Right:
					if (cell.Parent().Transparency() != 0)
					{
						cell.Name(RecordTableEnumerator.Decode("", TextKey));
						cell.Scale(72f * (float)LayoutHelper.MeasureIndent(cell.Parent().Transparency, ayph.ChildShapes, zoomFactors[1]) / 96f);
						cell.Level(cell.Level() + (int)LayoutHelper.MeasureIndent(cell.Parent().Transparency, ayph.ChildShapes, 1d));
					}
					else if (valueType == CellType2.Number)
					{
						bool overflow;
						cell.Key(LayoutHelper.FormatNumber(source.ConvertToDouble(), metrics.GetColumnWidthPixels(source.GetColumn()), cell.Parent(), cell.Parent().ChildShapes, out overflow));
					}
					else if (valueType == CellType2.Boolean)
					{
						bool overflow;
						cell.Key(LayoutHelper.FormatToWidth(metrics.GetColumnWidthPixels(source.GetColumn()), cell.Parent(), cell.Parent().ChildShapes, out overflow));
					}
					cell.StartLine(Alignment7.Right);
					break;
			}
		}

		// Diagonal borders stay null when the shape has no existing text frame.
		cell.DiagonalUp = cell.Parent().ExistingTextFrame == null ? null : cell.Parent().TextBody[BorderEdge.DiagonalUp];
		cell.DiagonalDown = cell.Parent().ExistingTextFrame == null ? null : cell.Parent().TextBody[BorderEdge.DiagonalDown];
		if (cell.Parent().HasShadow() && cell.IsContentTruncated())
		{
			cell.Parent().IsLinked(false);
		}

		if (cell.Content() != null)
		{
			// Negative DateTime values are shown as one segment of '#' characters sized to the
			// column width.
			if (cell.Content().ValueType() == CellType2.DateTime && cell.Content().ConvertToDouble() < 0d)
			{
				cell.Children(new ArrayList());
				SplitSegment segment = new SplitSegment();
				segment.Owner = cell.Parent().ChildShapes;
				segment.Text = LayoutHelper.FillWithChar(metrics.GetColumnWidthPixels(cell.Column()), '#', cell.Parent().ChildShapes);
				cell.Children().Add(segment);
				cell.DisplayText = segment.Text;
			}
			else if (cell.Content().GetDisplayText().Length != 0)
			{
				cell.Children(cell.Content().BuildFormulaParts());
				if (cell.Children().Count > 0)
				{
					SplitIntoRuns(cell);
				}
			}
		}

		if (cell.Children() == null)
		{
			return cell;
		}

		// A style segment goes first for centred text and last otherwise. This applies only to
		// General alignment, or Right alignment without a shadow.
		if (cell.Style() != null && cell.Parent() != null
			&& (cell.Parent().Category() == Alignment7.General
				|| (cell.Parent().Category() == Alignment7.Right && !cell.Parent().HasShadow())))
		{
			if (cell.StartLine() == Alignment7.Center)
			{
				cell.Children().Insert(0, cell.Style());
			}
			else
			{
				cell.Children().Add(cell.Style());
			}
		}

		// A lone segment takes the shape's font settings and resolved colour but keeps its own
		// font name.
		if (cell.Index() == -1 && cell.Children().Count == 1)
		{
			SplitSegment only = (SplitSegment)cell.Children[0];
			string fontName = only.Owner.GetName();
			only.Owner.CopyFrom(cell.Parent().ChildShapes());
			only.Owner.SetColor(LayoutHelper.ResolveFontColor(cell.Parent(), cell.Parent().ChildShapes, source));
			only.Owner.SetName(fontName);
		}

		// Each segment is measured, at its shape's angle when a shape exists, and the widths add
		// up into Level.
		foreach (SplitSegment segment in cell.Children)
		{
			if (cell.Content() != null && cell.Content().ValueType() == CellType2.Number)
			{
				segment.Owner.SetColor(cell.Parent().ChildShapes.GetColor());
			}
			if (cell.Parent() != null)
			{
				segment.Position = LayoutHelper.MeasureText(segment.Text, segment.Owner, 1d, cell.Parent().Angle);
			}
			else
			{
				segment.Position = LayoutHelper.MeasureText(segment.Text, segment.Owner, 1d);
			}
			cell.Level(cell.Level() + segment.Position);
		}
		return cell;
	}

	private void AdjustCellSpan(CellRange6 cell, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
	}

	/// <summary>
	/// Returns -1 when there are no pages or none covering the cell has a visible column and row.
	/// Later pages in aypk win over earlier ones.
	/// </summary>
	private long FindPageKey(int row, int column)
	{
		if (aypk == null || aypk.Count <= 0)
		{
			return -1L;
		}
		for (int i = aypk.Count - 1; i >= 0; i--)
		{
			PageBounds2 page = (PageBounds2)aypk[i];
			if (page.FirstRow > row || page.LastRow < row || page.FirstColumn > column || page.LastColumn < column)
			{
				continue;
			}
			// A page counts only if it has at least one column with positive width and one row
			// with positive height.
			for (int c = page.FirstColumn; c <= page.LastColumn; c++)
			{
				if (metrics.GetColumnWidthPixels(c) <= 0)
				{
					continue;
				}
				for (int d = page.FirstRow; d <= page.LastRow; d++)
				{
					if (metrics.GetRowHeightTwips(d) > 0)
					{
						// Packs the page origin as FirstRow shifted left 20 bits plus FirstColumn.
						// Row 3 and column 5 give 3145733.
						return ((long)page.FirstRow << 20) + page.FirstColumn;
					}
				}
			}
		}
		return -1L;
	}
}
