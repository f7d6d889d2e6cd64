/*
 * Lays out and renders a rectangular block of sheet cells onto the shared Margins drawing surface.
 * DrawSheet first resets Margins for the requested bounds. It then walks rows from top to bottom,
 * calling LayoutPageSpan to position, render and record each cell span. After that, LayoutCells
 * places floating items and conditional shapes, and Margins flushes and renders its pages. Every
 * position is built from allocator sizes in inches, converted to points (times 72) and multiplied
 * by pageScale. AssignAttributes is a separate helper that replaces fonts on text segments when
 * IsMatchingFont rejects their current font.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ImageRenderer : CanvasTarget
{
	/// <summary>
	/// Margins keeps state across the whole pass, so its bounds, caches, measurer and origin are
	/// set before any row is laid out. The final layout and flush calls run only after every row is
	/// placed.
	/// </summary>
	private void DrawSheet(CellRange5 range)
	{
		int startRow = range.StartRow;
		int endRow = range.EndRow;
		int startColumn = range.StartCol;
		int endColumn = range.EndCol;
		extraOffset = 0.0;
		Margins.StartRow = startRow;
		Margins.StartColumn = startColumn;
		Margins.EndRow = endRow;
		Margins.EndColumn = endColumn;
		Margins.TextMeasurer = Book.Context();
		Margins.ResetCaches();
		Margins.CreateFrameGroup();
		Margins.ResetDrawState();
		Margins.EnsureOverlay();
		Margins.IsPrinting = false;
		Margins.Y = originY;
		Margins.X = originX;
		Margins.Scale = pageScale;
		// Counts consecutive zero-height rows. The first zero-height row in a run is still laid
		// out and adds nothing to Y, while later ones in the same run are skipped. For example,
		// heights 12, 0, 0, 0, 15 lay out the first, second and fifth rows.
		int hiddenRows = 0;
		for (int row = startRow; row <= endRow; row++)
		{
			float rowHeight = (float)pageScale[1] * (float)allocator.GetRowHeight(row);
			if (rowHeight != 0f)
			{
				hiddenRows = 0;
			}
			else
			{
				hiddenRows++;
				if (hiddenRows > 1)
				{
					continue;
				}
			}
			LayoutPageSpan(row, startRow, startColumn, endRow, endColumn);
			Margins.Y += rowHeight;
		}
		// Passing false means an item that is not auto-fitted here gets auto-fitted at most once
		// and is then marked visible.
		range = LayoutCells(range, false);
		Margins.LayoutCells(originX, originY, this);
		Margins.LayoutRows(originX, originY, this);
		Margins.FlushOutput();
		Margins.FlushHighlight();
		Margins.Render(originX, originY);
		Margins.FlushFrame();
		Margins.RenderPages();
	}

	private IEnumerable<CellLayout> EnumerateRanges(ArrayList items)
	{
		// The iterator is handed this renderer as owner and the list to walk; the result is
		// returned without being enumerated here.
		ItemIterator iterator = new ItemIterator(-2);
		iterator.owner = this;
		iterator.SourceItems = items;
		return iterator;
	}

	/// <summary>
	/// Each item in breaks that intersects range on an active sheet gets a top-left point relative
	/// to the origin. With autoFit true it is always auto-fitted; otherwise it is auto-fitted only
	/// once. Afterwards, shapes from conditions contexts are rendered to EMF and added as images.
	/// </summary>
	private CellRange5 LayoutCells(CellRange5 range, bool autoFit)
	{
		if (breaks != null)
		{
			foreach (CellLayout layout in breaks)
			{
				if (!ColorConverter2.IntersectsRange(layout, range, layoutMode))
				{
					continue;
				}
				Margins.Segments = null;
				if (!layout.Sheet().Active())
				{
					continue;
				}
				double x = originX;
				double y = originY;
				// The two loops cover both directions. If the item starts below range.StartRow,
				// the rows in between are added; if it starts above, rows from StartRow-1 down to
				// its first row are subtracted. For example, StartRow 5 and FirstRow 3 subtracts
				// rows 4 and 3.
				for (int row = range.StartRow; row < layout.FirstRow(); row++)
				{
					y += allocator.GetWidthInInches(row) * 72.0 * pageScale[1];
				}
				for (int row = range.StartRow - 1; row >= layout.FirstRow(); row--)
				{
					y -= allocator.GetWidthInInches(row) * 72.0 * pageScale[1];
				}
				// For the two vertical orientations, a negative value in a style entry moves the
				// anchor by how far the shape's bounds exceed the angle bounds. When the scale is
				// not 1, the excess is converted by 72/96 and scaled.
				if (layout.Sheet().Options() == CellErrorValue.Vertical270 || layout.Sheet().Options() == CellErrorValue.Vertical)
				{
					int[] bounds = layout.Sheet().GetAngleBounds((double)layout.Sheet().HeightValue);
					// Entry 1 drives the vertical shift and entry 0 the horizontal one; both are
					// read only when at least two entries exist.
					if (layout.Sheet().Style().Entries().Count > 1)
					{
						StringPair pair = (StringPair)layout.Sheet().Style().Entries()[1];
						string text = pair.Second.ToLower();
						if (text.StartsWith(RecordTableEnumerator.b("", 0)))
						{
							// The text after the first four characters is parsed. The shift
							// applies only when it is a negative integer and the sheet is not
							// flipped on that axis.
							string value = text.Substring(4).Trim();
							if (SpreadsheetUtilities.IsNumericLiteral(value) && int.Parse(value) < 0 && !layout.Sheet().get_Context().GetFlip().IsFlippedVertically())
							{
								if (pageScale[1] != 1.0)
								{
									y -= (layout.Sheet().GetBounds().Height - bounds[3]) * pageScale[0] * 72.0 / 96.0;
								}
								else
								{
									y -= layout.Sheet().GetBounds().Height - bounds[3];
								}
							}
						}
						pair = (StringPair)layout.Sheet().Style().Entries()[0];
						text = pair.Second.ToLower();
						if (text.StartsWith(RecordTableEnumerator.b("", 0)))
						{
							string value = text.Substring(4).Trim();
							if (SpreadsheetUtilities.IsNumericLiteral(value) && int.Parse(value) < 0)
							{
								RectangleF shapeBounds = layout.Sheet().GetBounds();
								if (shapeBounds.Width > bounds[2] && !layout.Sheet().get_Context().GetFlip().IsFlippedHorizontally())
								{
									if (pageScale[0] != 1.0)
									{
										x -= (layout.Sheet().GetBounds().Width - bounds[2]) * pageScale[0] * 72.0 / 96.0;
									}
									else
									{
										x -= layout.Sheet().GetBounds().Width - bounds[2];
									}
								}
							}
						}
					}
				}
				Margins.Y = (float)y;
				for (int column = range.StartCol; column < layout.FirstColumn(); column++)
				{
					x += allocator.GetColumnWidthInches(column) * 72.0 * pageScale[0];
				}
				for (int column = range.StartCol - 1; column >= layout.FirstColumn(); column--)
				{
					x -= allocator.GetColumnWidthInches(column) * 72.0 * pageScale[0];
				}
				Margins.X = (float)x;
				if (autoFit)
				{
					AutoFit(layout, autoFit);
					continue;
				}
				// Items already marked visible are skipped, so a non-autoFit pass never fits the
				// same item twice.
				if (layout.IsVisible)
				{
					continue;
				}
				// Rectangles take (column, row, width, height), so IntersectsWith compares cell
				// spans. The +1 turns inclusive end indices into counts.
				Rectangle rectangle = new Rectangle(layout.FirstColumn(), layout.FirstRow(), layout.RowOffset() - layout.FirstColumn() + 1, layout.ColumnOffset() - layout.FirstRow() + 1);
				Rectangle rectangle2 = new Rectangle(range.StartCol, range.StartRow, range.EndCol - range.StartCol + 1, range.EndRow - range.StartRow + 1);
				if (rectangle2.IntersectsWith(rectangle))
				{
					AutoFit(layout, autoFit);
					layout.IsVisible = true;
				}
			}
		}
		if (Book.Conditions() == null || Book.Conditions().Count <= 0)
		{
			return range;
		}
		for (int index = 0; index < Book.Conditions().Count; index++)
		{
			SheetContext2 context = Book.Conditions()[index];
			RangeCollection3 shapes = context.GetRecords();
			// Contexts whose row count differs from the book's are ignored.
			if (shapes.Context.RowCount() != Book.RowCount())
			{
				continue;
			}
			for (int shapeIndex = 0; shapeIndex < shapes.Count; shapeIndex++)
			{
				DrawingShape shape = shapes[shapeIndex];
				// Only shapes whose top-left cell lies inside range are drawn, and each is sized
				// to exactly that one cell.
				if (shape.Top < range.StartRow || shape.Top > range.EndRow || shape.Left < range.StartCol || shape.Left > range.EndCol)
				{
					continue;
				}
				double left = originX;
				double top = originY;
				for (int row = range.StartRow; row < shape.Top; row++)
				{
					top += allocator.GetWidthInInches(row) * 72.0 * pageScale[1];
				}
				for (int column = range.StartCol; column < shape.Left; column++)
				{
					left += allocator.GetColumnWidthInches(column) * 72.0 * pageScale[0];
				}
				float width = (float)(allocator.GetColumnWidthInches(shape.Left) * 72.0 * pageScale[0]);
				float height = (float)(allocator.GetWidthInInches(shape.Top) * 72.0 * pageScale[1]);
				new ShapeGroup();
				ConverterSetting setting = new ConverterSetting();
				setting.ImageFormat = ImageFormat.Emf;
				MemoryStream stream = new MemoryStream();
				// The shape is serialized as EMF into memory, and that stream becomes an image
				// element at the computed point and size.
				shape.SaveToStream(stream, setting);
				ImageContent image = ImageContent.FromStream(new PointF((float)left, (float)top), new SizeF(width, height), stream);
				Margins.AddElement(image);
				stream = null;
			}
		}
		return range;
	}

	/// <summary>
	/// Lays out every span returned by CollectAutoFitCells for this row. X comes from the widths of
	/// the columns before the span, while Width and GapX sum the span's own columns.
	/// </summary>
	private void LayoutPageSpan(int row, int startRow, int startColumn, int endRow, int endColumn)
	{
		Margins.PageInfo = this;
		ArrayList cells = CollectAutoFitCells(row, startRow, startColumn, endRow, endColumn);
		foreach (object item in cells)
		{
			CellRange4 cell = (CellRange4)item;
			float left = originX;
			float offset = 0f;
			int firstColumn = cell.Column();
			// A negative direction means the span runs leftward from Column(), so it starts at
			// Column() - (Step - 1), clamped to 0. For example, Column 2 and Step 5 gives -2,
			// which becomes 0.
			if (cell.direction < 0)
			{
				firstColumn = cell.Column() - (cell.Step() - 1);
				if (firstColumn < 0)
				{
					firstColumn = 0;
				}
			}
			for (int column = startColumn; column < firstColumn; column++)
			{
				offset += (float)allocator.GetColumnWidthInches(column) * 72f * (float)pageScale[0];
			}
			Margins.Width = 0f;
			Margins.GapX = 0;
			if (cell.direction > 0)
			{
				int hiddenColumns = 0;
				// A rightward span covers Step columns, and each zero-width column extends the
				// loop by one so hidden columns do not shorten it. The index is capped at 16383.
				// For example, Column 3 and Step 2 with column 4 hidden covers columns 3 to 5.
				for (int column = firstColumn; column < cell.Column() + cell.Step() + hiddenColumns && column <= 16383; column++)
				{
					if (allocator.GetColumnWidth2(column) == 0)
					{
						hiddenColumns++;
					}
					float columnWidth = (float)allocator.GetColumnWidthInches(column) * 72f * (float)pageScale[0];
					Margins.Width += columnWidth;
					Margins.GapX += allocator.GetColumnWidth2(column);
				}
			}
			else
			{
				for (int column = firstColumn; column <= cell.Column() && column <= 16383; column++)
				{
					float columnWidth = (float)allocator.GetColumnWidthInches(column) * 72f * (float)pageScale[0];
					Margins.Width += columnWidth;
					Margins.GapX += allocator.GetColumnWidth2(column);
				}
			}
			left += offset;
			if (ClipStartColumn > 0 && startColumn > ClipStartColumn)
			{
				left += (float)extraOffset;
			}
			// When IsGridShown is true, the span is mirrored inside Layout.Bounds: its offset is
			// measured from the right edge, the span width is subtracted and one is added.
			if (Book.IsGridShown())
			{
				Margins.X = Layout.Bounds.Right - (left - Layout.Bounds.Left) - Margins.Width + 1f;
			}
			else
			{
				Margins.X = left;
			}
			if (IsSegmentVisible(allocator, cell))
			{
				RenderCell2(cell);
			}
			// The key packs Row2 shifted left by 10 plus Column, and the first span stored under a
			// key is kept. For example, Row2 3 and Column 7 gives 3079.
			int key = (cell.Row2() << 10) + cell.Column();
			if (!Margins.CellsByKey.Contains(key))
			{
				Margins.CellsByKey[key] = cell;
			}
		}
	}

	/// <summary>
	/// A span is visible when it is not selected and the GetColumnWidth2 values of its Step columns
	/// sum to a positive number. The columns start at Level() and move by direction. A null range
	/// returns false.
	/// </summary>
	private static bool IsSegmentVisible(Allocator allocator, CellRange4 range)
	{
		if (range != null && !range.IsSelected())
		{
			double width = 0.0;
			int column = range.Level();
			for (int i = 0; i < range.Step(); column += range.direction, i++)
			{
				width += allocator.GetColumnWidth2(column);
			}
			if (width > 0.0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Keeps a segment's font when IsMatchingFont accepts it for the segment text. Otherwise a copy
	/// is renamed to the first of these that matches: the workbook default name, then fontName,
	/// then DefaultLabels.PrimaryLabel, which is used without checking. A null Token is first
	/// replaced by a new FontInfo2.
	/// </summary>
	public static void AssignAttributes(ArrayList segments, Workbook2 workbook, string fontName)
	{
		IEnumerator enumerator = segments.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Segment2 segment = (Segment2)enumerator.Current;
				if (segment.Token == null)
				{
					segment.Token = new FontInfo2(workbook.Sheets(), null);
				}
				if (XlsWorkbookLoader.IsMatchingFont(segment.Token.FontName(), segment.Token.ToFontStyle(), segment.Text))
				{
					continue;
				}
				FontInfo2 defaultFont = workbook.PageLayout.amjl();
				FontInfo2 font = new FontInfo2(workbook.Sheets(), null);
				// The copy keeps the style of the old token, and only its name is changed before
				// it replaces the segment's token.
				font.CopyFrom(segment.Token);
				if (XlsWorkbookLoader.IsMatchingFont(defaultFont.FontName(), segment.Token.ToFontStyle(), segment.Text))
				{
					font.FontName(defaultFont.FontName());
				}
				else if (XlsWorkbookLoader.IsMatchingFont(fontName, segment.Token.ToFontStyle(), segment.Text))
				{
					font.FontName(fontName);
				}
				else
				{
					font.FontName(DefaultLabels.PrimaryLabel);
				}
				segment.Token = font;
			}
		}
		finally
		{
			// Disposing in finally matches what foreach does with an enumerator.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
}
