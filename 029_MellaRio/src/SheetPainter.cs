/*
 * Auto-fits column widths for a block of cells. AutoFitColumns scans the rows and cells inside the
 * given bounds, skipping flagged columns, multi-column merges and cells with empty text. Cells
 * with a filter button and rotated cells are measured at once by MeasureCellWidth, while other
 * texts are grouped by font in AddLongestText and measured afterwards by MeasureStyleWidth. Both
 * measure with glyph advances plus a margin from MeasureTextWidth. The largest width found per
 * column is written back through SetColumnWidthClamped, and RenderSheet is the entry point that
 * sets IsSaved to true only while the fit runs.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetPainter
{
	private static Graphics CreateMeasureGraphics()
	{
		using (Bitmap bitmap = new Bitmap(100, 2000))
		{
			return Graphics.FromImage(bitmap);
		}
	}

	/// <summary>
	/// Runs the auto-fit over the inclusive row and column bounds; flags may be null, in which case
	/// no column is skipped up front.
	/// </summary>
	internal static void RenderSheet(Allocator sheet, int firstRow, int lastRow, int firstColumn, int lastColumn, FlagSet flags)
	{
		using (Graphics graphics = CreateMeasureGraphics())
		{
			// IsSaved is set to true before the fit and back to false after it, so other code sees
			// it true only while widths are being changed.
			sheet.Context().rgl().adat().IsSaved = true;
			AutoFitColumns(graphics, sheet, firstRow, lastRow, firstColumn, lastColumn, flags);
			sheet.Context().rgl().adat().IsSaved = false;
		}
	}

	/// <summary>
	/// Returns a pixel width for one cell's text in the cell's font; padding and layoutArea take no
	/// part in the result.
	/// </summary>
	private static int MeasureCellWidth(Graphics graphics, CellFormat7 format, string text, int padding, RectangleF layoutArea)
	{
		FontStyle fontStyle = FontStyle.Regular;
		int fontSize = 10;
		string fontName = RecordTableEnumerator.b("", 13);
		if (format.ExistingRules() != null)
		{
			FontInfo2 font = format.ExistingRules();
			if (font.IsBold())
			{
				fontStyle |= FontStyle.Bold;
			}
			if (font.IsItalic())
			{
				fontStyle |= FontStyle.Italic;
			}
			if (font.IsStrikeout())
			{
				fontStyle |= FontStyle.Strikeout;
			}
			if (font.UnderlineKind() != 0)
			{
				fontStyle |= FontStyle.Underline;
			}
			fontName = format.Workbook().rgl().MapName(font.FontName());
			fontSize = font.IntegerSize();
		}
		TextMeasurer measurer = XlsWorkbookLoader.LoadSheetByName(fontName, fontStyle, false);
		int digitWidth = MeasureTextWidth(fontName, fontSize, fontStyle);
		int width = 0;
		// Rotations of 0 and 255 fall through to the plain horizontal sum below; the sign of the
		// angle is dropped, so -45 is measured like 45.
		if (format.Rotation() != 0 && format.Rotation() != 255)
		{
			int angle = Math.Abs(format.Rotation());
			if (angle == 90)
			{
				// At exactly 90 degrees the column only needs the height of the measured string,
				// and no digit margin is added.
				Size verticalSize = TextMeasurer.MeasureString(fontName, fontSize, RecordTableEnumerator.b("", 13), fontStyle);
				width = verticalSize.Height;
				return width;
			}
			// textWidth is taken from width, which is still 0 here, so only the height term adds
			// to the result; for example, height 16 at 30 degrees gives 16 * 0.5 + 6.5 = 14.5,
			// truncated to 14.
			int textWidth = width;
			Size size = TextMeasurer.MeasureString(fontName, fontSize, RecordTableEnumerator.b("", 13), fontStyle);
			int textHeight = size.Height;
			double radians = Math.PI * Math.Abs(format.Rotation()) / 180d;
			width = (int)(textWidth * Math.Cos(radians) + textHeight * Math.Sin(radians) + 6.5);
			return width + digitWidth * 4 + 1;
		}
		// Each glyph advance is truncated to an int before it is added, so long texts can come out
		// a few pixels short of the true sum.
		for (int i = 0; i < text.Length; i++)
		{
			width += (int)measurer.GlyphAdvance(text[i], fontSize);
		}
		return width + digitWidth * 4 + 1;
	}

	/// <summary>
	/// Returns a quarter of the font's average digit width, rounded up, which callers turn into a
	/// margin of digitWidth * 4 + 1.
	/// </summary>
	public static int MeasureTextWidth(string fontName, int fontSize, FontStyle style)
	{
		int dpi = 96;
		// Converts points to pixels at 96 dpi, rounded to nearest: size 10 gives (19200 + 720) /
		// 1440 = 13.
		int pixelSize = (fontSize * 20 * dpi + 720) / 1440;
		pixelSize = -pixelSize;
		int[] digitWidths = new int[10];
		TextMeasurer measurer = XlsWorkbookLoader.LoadSheetByName(fontName, style, false);
		// Character codes 48 to 57 are the digits 0 to 9, so digitWidths holds one advance per
		// digit.
		for (int code = 48; code < 58; code++)
		{
			GlyphInfo glyph = measurer.RenderGlyph(Math.Abs(pixelSize), (char)code, fontSize);
			digitWidths[code - 48] = glyph.audj;
		}
		int total = 0;
		for (int i = 0; i < 10; i++)
		{
			total += digitWidths[i];
		}
		// Both divisions round up: a digit total of 72 gives (72 + 9) / 10 = 8, then (8 + 3) / 4 =
		// 2.
		int average = (total + 9) / 10;
		return (average + 3) / 4;
	}

	/// <summary>
	/// Returns the widest of a style's stored texts, each measured as margin plus truncated glyph
	/// advances; a style with no items gives 0.
	/// </summary>
	private static int MeasureStyleWidth(TextStyle3 style, int padding, RectangleF layoutArea)
	{
		int maxWidth = 0;
		for (int index = 0; index < style.Items.Count; index++)
		{
			string text = (string)style.Items[index];
			TextMeasurer measurer = XlsWorkbookLoader.LoadSheetByName(style.FontName, style.Style, false);
			int digitWidth = MeasureTextWidth(style.FontName, style.FontSize, style.Style);
			int width = digitWidth * 4 + 1;
			for (int i = 0; i < text.Length; i++)
			{
				width += (int)measurer.GlyphAdvance(text[i], style.FontSize);
			}
			if (maxWidth < width)
			{
				maxWidth = width;
			}
		}
		return maxWidth;
	}

	/// <summary>
	/// A cell has a button if it sits in the first row of the current filter range and within that
	/// range's columns, or if jwh() contains it.
	/// </summary>
	private static bool HasFilterButton(Allocator sheet, int row, int column)
	{
		if (sheet.Document().FilterCount() > 0)
		{
			RangeBounds bounds = sheet.Document().Filters().CurrentRange;
			if (row == bounds.FirstX && column >= bounds.FirstY && column <= bounds.LastY)
			{
				return true;
			}
		}
		if (sheet.Document().jwh().Count <= 0)
		{
			return false;
		}
		return sheet.Document().jwh().ContainsCell(row, column);
	}

	private static void AutoFitColumns(Graphics graphics, Allocator sheet, int firstRow, int lastRow, int firstColumn, int lastColumn, FlagSet flags)
	{
		// padding is passed on to the measuring methods, but it does not change their results.
		int padding = sheet.Context().rig() + sheet.Context().rif() + 2;
		CellFormat7 defaultFormat = sheet.Context().rhx();
		Hashtable skippedColumns = new Hashtable();
		// A column is skipped only when flags is non-null, flags.Underline() is true and its
		// format entry is enabled and lies inside the column bounds.
		if (flags != null)
		{
			for (int index = 0; index < sheet.FormatTable().Count; index++)
			{
				AttributeValue columnInfo = sheet.FormatTable().ReadEntry(index);
				if (columnInfo.GetCode() >= firstColumn && columnInfo.GetCode() <= lastColumn && flags.Underline() && columnInfo.IsEnabled())
				{
					skippedColumns[columnInfo.GetCode()] = true;
				}
			}
		}
		Hashtable widths = new Hashtable();
		Hashtable styleLists = new Hashtable();
		RectangleF layoutArea = new RectangleF(0f, 0f, 1800f, 100f);
		CellRunList rows = sheet.Cells();
		for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
		{
			Track row = rows.BlockAt(rowIndex);
			// The break below assumes rows are ordered by channel, and the cell loop assumes cells
			// are ordered by column; any out-of-order rows or cells would be left out.
			if (row.channel < firstRow)
			{
				continue;
			}
			if (row.channel > lastRow)
			{
				break;
			}
			ArrayList cells = row.Events();
			for (int cellIndex = 0; cellIndex < cells.Count; cellIndex++)
			{
				Cell cell = (Cell)cells[cellIndex];
				if (cell.Column() < firstColumn)
				{
					continue;
				}
				if (cell.Column() > lastColumn)
				{
					break;
				}
				if (skippedColumns[cell.Column()] != null)
				{
					continue;
				}
				if (IsInMultiColumnMerge(sheet, cell.Row(), cell.Column()))
				{
					continue;
				}
				// The column gets a 0 entry before the empty-text check, so every column in
				// styleLists also has a widths entry, and columns whose cells are all empty stay
				// at 0 and are skipped at the end.
				if (widths[cell.Column()] == null)
				{
					widths[cell.Column()] = 0;
				}
				string text = cell.FormatDecimals(1, false);
				if (text == null || text == "")
				{
					continue;
				}
				CellFormat7 format = cell.ResolveFormat(defaultFormat);
				if (HasFilterButton(sheet, cell.Row(), cell.Column()))
				{
					// Cells with a filter button get 20 extra pixels and are not added to the
					// style lists.
					int filterWidth = MeasureCellWidth(graphics, format, text, padding, layoutArea);
					filterWidth += 20;
					if ((int)widths[cell.Column()] < filterWidth)
					{
						widths[cell.Column()] = filterWidth;
					}
					continue;
				}
				if (format.Rotation() != 0 && format.Rotation() != 255)
				{
					int rotatedWidth = MeasureCellWidth(graphics, format, text, padding, layoutArea);
					if ((int)widths[cell.Column()] < rotatedWidth)
					{
						widths[cell.Column()] = rotatedWidth;
					}
					continue;
				}
				ArrayList styles = (ArrayList)styleLists[cell.Column()];
				if (styles == null)
				{
					styles = new ArrayList();
					styleLists[cell.Column()] = styles;
				}
				// A centred cell that is not last in the row is left out when the cell to its
				// right is also centred: an adjacent neighbour counts only if it is an empty
				// string, and across a gap the format comes from the row's style index, then the
				// column's format entry, then the default.
				if (format.VerticalAlignment() == ItemKind.Center && cellIndex != row.Count() - 1)
				{
					Cell nextCell = row.GetEvent(cellIndex + 1);
					CellFormat7 nextFormat = null;
					// An adjacent neighbour that is not an empty string leaves nextFormat null, so
					// the current text is still collected.
					if (nextCell.Column() == cell.Column() + 1)
					{
						if (nextCell.IsEmptyString())
						{
							nextFormat = nextCell.ResolveFormat(defaultFormat);
						}
					}
					else
					{
						int styleIndex = row.Velocity();
						if (styleIndex < 0 || styleIndex == 15)
						{
							AttributeValue nextColumn = sheet.FormatTable().FindEntry(cell.Column() + 1);
							if (nextColumn != null)
							{
								styleIndex = nextColumn.GetHandle();
							}
						}
						if (styleIndex < 0 || styleIndex == 15)
						{
							nextFormat = defaultFormat;
						}
						else
						{
							nextFormat = sheet.Context().rhv().yqz(styleIndex);
						}
					}
					if (nextFormat != null && nextFormat.VerticalAlignment() == ItemKind.Center)
					{
						continue;
					}
				}
				// Plain texts are only collected here; the measuring is done once per column after
				// the scan.
				AddLongestText(styles, format, text);
			}
		}
		IDictionaryEnumerator styleEnumerator = styleLists.GetEnumerator();
		while (styleEnumerator.MoveNext())
		{
			ArrayList styles = (ArrayList)styleEnumerator.Value;
			int column = (int)styleEnumerator.Key;
			int maxWidth = 0;
			for (int index = 0; index < styles.Count; index++)
			{
				TextStyle3 style = (TextStyle3)styles[index];
				int width = MeasureStyleWidth(style, padding, layoutArea);
				if (maxWidth < width)
				{
					maxWidth = width;
				}
			}
			// The cast is safe because this column was given a widths entry before its style list
			// was created.
			if (maxWidth > (int)widths[column])
			{
				widths[column] = maxWidth;
			}
		}
		IDictionaryEnumerator widthEnumerator = widths.GetEnumerator();
		while (widthEnumerator.MoveNext())
		{
			int width = (int)widthEnumerator.Value;
			if (width == 0)
			{
				continue;
			}
			sheet.SetColumnWidthClamped((int)widthEnumerator.Key, width);
			sheet.FormatTable().GetOrAddEntry((int)widthEnumerator.Key).SetHidden(true);
		}
	}

	/// <summary>
	/// Keeps, per font name, size and style, up to ten texts in descending order of length as the
	/// candidates for the widest one.
	/// </summary>
	private static void AddLongestText(ArrayList styles, CellFormat7 format, string text)
	{
		FontStyle fontStyle = FontStyle.Regular;
		int fontSize = 10;
		string fontName = RecordTableEnumerator.b("A%OFG", 6);
		if (format.ExistingRules() != null)
		{
			FontInfo2 font = format.ExistingRules();
			if (font.IsBold())
			{
				fontStyle |= FontStyle.Bold;
			}
			if (font.IsItalic())
			{
				fontStyle |= FontStyle.Italic;
			}
			if (font.IsStrikeout())
			{
				fontStyle |= FontStyle.Strikeout;
			}
			if (font.UnderlineKind() != 0)
			{
				fontStyle |= FontStyle.Underline;
			}
			// Unlike MeasureCellWidth, the font name is used without MapName, so the grouping goes
			// by the name as stored.
			fontName = font.FontName();
			fontSize = font.IntegerSize();
		}
		if (format.IsShrunk())
		{
			// For shrunk multi-line text only the line with the most characters counts; on a tie
			// the earlier line is kept.
			string[] lines = text.Split(new char[1] { '\n' });
			if (lines.Length > 1)
			{
				text = lines[0];
				for (int i = 1; i < lines.Length; i++)
				{
					if (lines[i].Length > text.Length)
					{
						text = lines[i];
					}
				}
			}
		}
		for (int i = 0; i < styles.Count; i++)
		{
			TextStyle3 style = (TextStyle3)styles[i];
			if (style.FontName == fontName && style.FontSize == fontSize && style.Style == fontStyle)
			{
				for (int n = 0; n < style.Items.Count; n++)
				{
					string item = (string)style.Items[n];
					// Because items are in descending length order, any duplicate is met before
					// the insertion point, so the same text is never stored twice.
					if (item == text)
					{
						return;
					}
					if (item.Length < text.Length)
					{
						// Inserting before the first shorter item keeps the order: lengths [8, 5]
						// plus a 6-character text become [8, 6, 5], and an eleventh item is
						// dropped.
						style.Items.Insert(n, text);
						if (style.Items.Count > 10)
						{
							style.Items.RemoveAt(10);
						}
						return;
					}
				}
				// A text no longer than any stored item is appended only while there is room, so a
				// full list ignores it.
				if (style.Items.Count < 10)
				{
					style.Items.Add(text);
				}
				return;
			}
		}
		TextStyle3 newStyle = new TextStyle3();
		newStyle.FontName = fontName;
		newStyle.FontSize = fontSize;
		newStyle.Style = fontStyle;
		newStyle.Items.Add(text);
		styles.Add(newStyle);
	}

	/// <summary>
	/// Only the first merge range containing the cell is checked, and it counts only if it spans
	/// more than one column; a merge spanning several rows in one column returns false.
	/// </summary>
	private static bool IsInMultiColumnMerge(Allocator sheet, int row, int column)
	{
		for (int i = 0; i < sheet.Notifier().Count; i++)
		{
			RangeBounds bounds = sheet.Notifier()[i];
			if (bounds.FirstX > row || bounds.LastX < row || bounds.FirstY > column || bounds.LastY < column)
			{
				continue;
			}
			return bounds.FirstY != bounds.LastY;
		}
		return false;
	}
}
