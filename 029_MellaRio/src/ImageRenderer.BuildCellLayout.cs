/*
 * Builds the layout record the renderer uses to draw one cell, and computes a numeric key for the
 * merged region that holds a cell. BuildCellLayout gathers, in order, the cell's kind flags, a
 * hyperlink position label, any merged region with its visible row and column counts, a matching
 * workbook entry and the effective format. It then layers conditional formatting, the cell's own
 * back color and subtotal output onto that format, picks a horizontal alignment and indent, and
 * splits the text into measured segments whose widths add up in Position. FindRegionKey reads the
 * same `pages` list and `allocator` sizes as the merge step.
 */
using System;
using System.Collections;

internal partial class ImageRenderer : CanvasTarget
{
	private CellRange4 BuildCellLayout(int row, int column, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		CellRange4 layout = new CellRange4(row, column);
		// GetCellOrCreate may still yield null, so every later use of `cell` outside a null check
		// relies on the layout being merged only for real cells.
		Cell cell = allocator.GetCellOrCreate(row, column);
		if (cell != null)
		{
			if (cell.IsFormula())
			{
				layout.Index(1);
			}
			layout.IsLocked(cell.ValueKind2() == FillMode3.Number || cell.ValueKind2() == FillMode3.String);
			layout.Colors(cell.ValueKind());
		}
		layout.IsVisible(Book.IsSelected());
		layout.Shape(cell);
		layout.Level(layout.Column());

		if (Hyperlinks != null && Hyperlinks.ContainsValue(cell))
		{
			layout.Label(string.Concat(new object[]
			{
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7),
				Book.RowCount(),
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7),
				row,
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7),
				column
			}));
			// The label position is stored in LabelTexts under the cell's Shape, so a later
			// hyperlink on the same shape overwrites an earlier one.
			if (layout.Label() != null && layout.Label().Length > 0)
			{
				int recordIndex = FindRecordIndex(items, layout);
				// Margins are held in centimetres and converted to points: a 2.54 cm margin gives
				// 2.54 / 2.54 * 72 = 72 points.
				float left = (float)(Layout.LeftMarginCm / (double)2.54f * 72.0);
				float top = (float)(Layout.TopMarginCm / (double)2.54f * 72.0);
				object[] position = new object[5];
				position[0] = recordIndex;
				position[1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.j_.b(-14269373, -7);
				position[2] = left + Margins.X - ((PageLayout)items[recordIndex]).Bounds.X;
				position[3] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.j_.b(1556167793, -7);
				// The vertical coordinate is subtracted from PageDimensions[1], so it is measured
				// up from the page bottom rather than down from the top.
				position[4] = (float)(PageDimensions[1] - (Margins.Y + top - ((PageLayout)items[recordIndex]).Bounds.Y));
				LabelTexts[layout.Shape()] = string.Concat(position);
			}
		}

		if (pages != null)
		{
			foreach (CellRange5 region in pages)
			{
				if (row < region.StartRow || row > region.EndRow || column < region.StartCol || column > region.EndCol)
				{
					continue;
				}
				layout.Context(region);
				layout.IsCollapsed(true);
				// A cell is the anchor if it is the region's top-left cell, or the first visible
				// row or column stands in for a region edge that starts above or left of the
				// visible range.
				bool isAnchor = (row == region.StartRow || row == firstRow) && (column == region.StartCol || column == firstColumn);
				if (!isAnchor)
				{
					// Covered cells of a merged region are flagged and returned at once, with no
					// format or text of their own.
					layout.IsSelected(true);
					return layout;
				}
				// If any edge of the region lies outside the visible row range, the format range
				// is clamped to FirstPage and Bottom; otherwise the whole visible range is passed.
				if (region.StartRow > lastRow || region.StartRow < firstRow || region.EndRow > lastRow || region.EndRow < firstRow)
				{
					int top = Math.Max(FirstPage, region.StartRow);
					int bottom = Math.Min(Bottom, region.EndRow);
					layout.Parent(ColorConverter2.CreateRangeFormat(allocator, top, region.StartCol, bottom, region.EndCol, region));
				}
				else
				{
					layout.Parent(ColorConverter2.CreateRangeFormat(allocator, firstRow, firstColumn, lastRow, lastColumn, region));
				}
				layout.Step(0);
				// Step counts columns with nonzero width from this cell to the region's end, and
				// Level moves past hidden columns at its current position. Example: column 3
				// hidden with width 0, region ending at 5 with columns 4 and 5 visible, gives
				// Level 4 and Step 2.
				for (int col = column; col <= region.EndCol; col++)
				{
					if (allocator.GetColumnWidth2(col) != 0)
					{
						layout.Step(layout.Step() + 1);
					}
					else if (allocator.FormatTable().GetOrAddEntry(col).IsHidden() && layout.Level() == col)
					{
						layout.Level(layout.Level() + 1);
					}
				}
				layout.Span(0);
				for (int r = row; r <= region.EndRow; r++)
				{
					if (allocator.GetWidthInPixels(r) != 0)
					{
						layout.Span(layout.Span() + 1);
					}
				}
				// Only the first region in `pages` that contains the cell is used.
				break;
			}
		}

		for (int i = 0; i < Book.Workbook().Count; i++)
		{
			RangeBounds bounds = Book.Workbook().aqyr(i).Position();
			// FirstX and LastX are compared with the row and FirstY and LastY with the column; the
			// first entry that contains the cell wins.
			if (row < bounds.FirstX || row > bounds.LastX || column < bounds.FirstY || column > bounds.LastY)
			{
				continue;
			}
			layout.Criteria(Book.Workbook().aqyr(i));
			break;
		}

		// Cells outside any merged region get their format here, so Parent is set before the
		// overlays below read it.
		if (layout.Parent() == null)
		{
			layout.Parent(ColorConverter2.GetCellFormat(allocator, cell, row, column, Format, range));
		}

		if (Book.jwh() != null && Book.jwh().Count > 0)
		{
			// Any exception from the conditional lookup or merge is swallowed, and rendering goes
			// on with whatever format Parent holds at that point.
			try
			{
				CellFormat7 conditional = Book.jwh().rpb(row, column);
				if (conditional != null)
				{
					// The conditional result is merged into a fresh CellFormat7 filled by
					// CopyFrom, not into the object Parent returned earlier.
					CellFormat7 merged = new CellFormat7(Workbook.Sheets());
					merged.CopyFrom(layout.Parent());
					layout.Parent(merged);
					RecordCopier.MergeWithParent(layout.Parent(), conditional, Workbook.Sheets().rhx());
				}
			}
			catch
			{
			}
		}

		if (cell != null)
		{
			StyledText styled = cell.Format(parseSettings);
			if (!ColorHelper.IsEmptyColor(styled.BackColor()))
			{
				layout.Parent().Rules().viv(styled.BackColor());
			}
		}

		if (cell != null && Book.Subtotals != null && Book.Subtotals.Count > 0)
		{
			Bridge bridge = RecordCopier.BuildResult(Book, cell, layout.Parent(), true);
			layout.Parent(bridge.Target);
			layout.attributes = bridge.Lookup;
		}

		// Alignment is resolved only for merged layouts; `cell` is dereferenced here without a
		// null check.
		if (layout.IsMerged())
		{
			ValueKind8 kind = cell.ValueKind();
			switch (layout.Parent().VerticalAlignment())
			{
			case ItemKind.Center:
			case ItemKind.Distributed:
				layout.Format(ItemKind.Center);
				break;
			case ItemKind.CenterAcrossSelection:
				layout.Format(ItemKind.Center);
				layout.IsDirty(true);
				break;
			case ItemKind.General:
				switch (kind)
				{
				case ValueKind8.Boolean:
					layout.Format(ItemKind.Center);
					break;
				case ValueKind8.DateTime:
					layout.Format(ItemKind.Right);
					break;
				case ValueKind8.Number:
					if (layout.Parent().OutlineLevel() == 49)
					{
						layout.Format(ItemKind.Left);
					}
					else
					{
						bool numberFits = false;
						// The padding segment is kept in Sheet, and the out flag chooses the side;
						// the Sheet segment is then placed before or after the text further down.
						layout.Sheet(ColorConverter2.GetNumberSectionPadding(cell.ToDouble(), allocator.GetColumnWidth2(cell.Column()), layout.Parent(), layout.Parent().Rules(), out numberFits));
						layout.Format(numberFits ? ItemKind.Left : ItemKind.Right);
					}
					break;
				case ValueKind8.String:
					if (cell != null && ListMeasure.anep(cell.DisplayText()))
					{
						layout.Format(ItemKind.Right);
					}
					else
					{
						layout.Format(ItemKind.Left);
					}
					break;
				default:
					layout.Format(ItemKind.Center);
					break;
				}
				break;
			case ItemKind.Justify:
				layout.Format(ItemKind.Justify);
				break;
			case ItemKind.Left:
				if (layout.Parent().Indent() != 0)
				{
					layout.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
					// The indent spacing at pageScale[1] becomes a Zoom in points by scaling by
					// 72/96, so 96 units give 72. Position is seeded with the spacing at scale
					// 1.0, so the later width total includes the indent.
					layout.Zoom(72f * (float)ColorConverter2.GetIndentSpacing(layout.Parent().Indent(), Format.Rules(), pageScale[1]) / 96f);
					layout.Position(layout.Position() + (int)ColorConverter2.GetIndentSpacing(layout.Parent().Indent(), Format.Rules(), 1.0));
				}
				layout.Format(ItemKind.Left);
				break;
			case ItemKind.Right:
				if (layout.Parent().Indent() != 0)
				{
					layout.Name(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
					layout.Zoom(72f * (float)ColorConverter2.GetIndentSpacing(layout.Parent().Indent(), Format.Rules(), pageScale[1]) / 96f);
					layout.Position(layout.Position() + (int)ColorConverter2.GetIndentSpacing(layout.Parent().Indent(), Format.Rules(), 1.0));
				}
				else if (kind == ValueKind8.Number)
				{
					bool numberFits = false;
					layout.Sheet(ColorConverter2.GetNumberSectionPadding(cell.ToDouble(), allocator.GetColumnWidth2(cell.Column()), layout.Parent(), layout.Parent().Rules(), out numberFits));
					layout.Format(numberFits ? ItemKind.Left : ItemKind.Right);
				}
				else if (kind == ValueKind8.String)
				{
					bool textFits = false;
					layout.Sheet(ColorConverter2.GetTextSectionPadding(allocator.GetColumnWidth2(cell.Column()), layout.Parent(), layout.Parent().Rules(), out textFits));
					layout.Format(textFits ? ItemKind.Left : ItemKind.Right);
				}
				layout.Format(ItemKind.Right);
				break;
			}
		}

		layout.Header = layout.Parent().Annotation() == null ? null : layout.Parent().Annotation2().ysb(BorderEdge.DiagonalUp);
		layout.Footer = layout.Parent().Annotation() == null ? null : layout.Parent().Annotation2().ysb(BorderEdge.DiagonalDown);
		if (layout.Parent().IsShrunk() && layout.IsMerged())
		{
			layout.Parent().IsUnderlined(false);
		}

		if (layout.Shape() != null)
		{
			// A negative date-time value is shown as a single segment of '#' characters repeated
			// to fill the column width.
			if (layout.Shape().ValueKind() == ValueKind8.DateTime && layout.Shape().ToDouble() < 0.0)
			{
				layout.Children(new ArrayList());
				Segment2 overflow = new Segment2();
				overflow.Token = layout.Parent().Rules();
				overflow.Text = ColorConverter2.RepeatToWidth(allocator.GetColumnWidth2(layout.Column()), '#', layout.Parent().Rules());
				layout.Children().Add(overflow);
				layout.tag = overflow.Text;
			}
			else if (layout.Shape().DisplayText().Length != 0)
			{
				layout.Children(layout.Shape().GetAreaReferences());
				if (layout.Children().Count > 0)
				{
					SplitIntoSegments(layout);
				}
			}
		}

		// Layouts without segments, such as empty cells, stop here with no width measured.
		if (layout.Children() == null)
		{
			return layout;
		}

		if (layout.Sheet() != null && layout.Parent() != null
			&& (layout.Parent().VerticalAlignment() == ItemKind.General
				|| (layout.Parent().VerticalAlignment() == ItemKind.Right && !layout.Parent().IsShrunk())))
		{
			if (layout.Format() == ItemKind.Left)
			{
				// Left alignment puts the padding segment first; every other alignment appends it.
				layout.Children().Insert(0, layout.Sheet());
			}
			else
			{
				layout.Children().Add(layout.Sheet());
			}
		}

		if (layout.Row() == -1 && layout.Children().Count == 1)
		{
			Segment2 single = (Segment2)layout.Children()[0];
			// The segment's text value from vja is saved and written back after the format rules
			// and value color are applied, so those two viv calls can't leave it changed.
			string savedText = single.Token.vja();
			single.Token.viv(layout.Parent().Rules());
			single.Token.viv(ColorConverter2.GetValueColor(layout.Parent(), layout.Parent().Rules(), cell));
			single.Token.vja(savedText);
		}

		foreach (Segment2 segment in layout.Children())
		{
			if (layout.Shape() != null && layout.Shape().ValueKind() == ValueKind8.Number)
			{
				segment.Token.viv(layout.Parent().Rules().Color());
			}
			if (layout.Parent() != null)
			{
				// Each segment is measured, with rotation when a format exists, and its width is
				// added to Position, which may already hold the indent.
				segment.Position = ColorConverter2.MeasureRotatedText(segment.Text, segment.Token, 1.0, layout.Parent().Rotation2());
			}
			else
			{
				segment.Position = ColorConverter2.MeasureTextWidth(segment.Text, segment.Token, 1.0);
			}
			layout.Position(layout.Position() + segment.Position);
		}
		return layout;
	}

	private void AdjustRegion(CellRange4 layout, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
	}

	/// <summary>
	/// Scans `pages` from last to first and returns a key for the first region that holds the cell
	/// and has at least one column of positive width and one row with a positive GetWidthInPixels
	/// value. The key packs StartRow above 20 bits plus StartCol: StartRow 3 and StartCol 2 give 3
	/// * 1048576 + 2 = 3145730. It returns -1 when there is no list or no such region.
	/// </summary>
	private long FindRegionKey(int row, int column)
	{
		if (pages == null || pages.Count <= 0)
		{
			return -1L;
		}
		for (int i = pages.Count - 1; i >= 0; i--)
		{
			CellRange5 region = (CellRange5)pages[i];
			if (region.StartRow > row || region.EndRow < row || region.StartCol > column || region.EndCol < column)
			{
				continue;
			}
			for (int col = region.StartCol; col <= region.EndCol; col++)
			{
				if (allocator.GetColumnWidth2(col) <= 0)
				{
					continue;
				}
				for (int r = region.StartRow; r <= region.EndRow; r++)
				{
					if (allocator.GetWidthInPixels(r) > 0)
					{
						return ((long)region.StartRow << 20) + region.StartCol;
					}
				}
			}
		}
		return -1L;
	}
}
