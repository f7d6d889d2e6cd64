/*
 * Auto-fits column widths for a block of rows and columns by measuring the text each cell would
 * show. DrawCell holds a workbook flag on while AutoFitColumns runs. AutoFitColumns walks the rows
 * in range and measures auto-filter and rotated cells at once with MeasureText. It gathers other
 * text per column through AddLine, grouped by font, and measures it later with MeasureLineWidth.
 * Every column with a nonzero result gets that width and has its cell flag set.
 */
using System;
using System.Collections;
using System.Drawing;

internal class CellRenderer
{
	/// <summary>
	/// Gives the measuring code a Graphics built from a fixed 100 by 2000 bitmap; DrawCell's using
	/// block disposes it.
	/// </summary>
	private static Graphics CreateGraphics()
	{
		using (Bitmap bitmap = new Bitmap(100, 2000))
		{
			return Graphics.FromImage(bitmap);
		}
	}

	internal static void DrawCell(SheetDataWriter writer, int firstRow, int lastRow, int firstColumn, int lastColumn, RenderOptions options)
	{
		using (Graphics graphics = CreateGraphics())
		{
			// The flag is set before measuring and cleared right after, so it is only on while the
			// widths are computed.
			writer.get_Workbook().rdq().acyd().xef = true;
			AutoFitColumns(graphics, writer, firstRow, lastRow, firstColumn, lastColumn, options);
			writer.get_Workbook().rdq().acyd().xef = false;
		}
	}

	private static void AutoFitColumns(Graphics graphics, SheetDataWriter writer, int firstRow, int lastRow, int firstColumn, int lastColumn, RenderOptions options)
	{
		int indent = writer.get_Workbook().rfq() + writer.get_Workbook().rfp() + 2;
		SheetShape defaultShape = writer.get_Workbook().rfh();
		// Keyed by column number; a column is listed only when options is non-null and both checks
		// pass, and its cells are then left out of the measuring.
		Hashtable skippedColumns = new Hashtable();
		if (options != null)
		{
			for (int i = 0; i < writer.get_Cells().Count; i++)
			{
				Cell columnInfo = writer.get_Cells().aogh(i);
				if (columnInfo.vlp() >= firstColumn && columnInfo.vlp() <= lastColumn && options.aoml() && columnInfo.vlx())
				{
					skippedColumns[columnInfo.vlp()] = true;
				}
			}
		}

		// widths maps column to its largest measured width so far; lines maps column to a list of
		// TextLine2 groups, one per font name, size and style.
		Hashtable widths = new Hashtable();
		Hashtable lines = new Hashtable();
		RectangleF bounds = new RectangleF(0f, 0f, 1800f, 100f);
		RowCollection2 rows = writer.GetCellStore();
		for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
		{
			Track row = rows.tte(rowIndex);
			// The skip-then-break pattern expects rows ordered by ascending number, and the inner
			// loop expects cells ordered by column the same way.
			if (row.ChannelNumber < firstRow)
			{
				continue;
			}
			if (row.ChannelNumber > lastRow)
			{
				break;
			}
			ArrayList items = row.Items();
			for (int t = 0; t < items.Count; t++)
			{
				Cell3 cell = (Cell3)items[t];
				if (cell.GetColumn() < firstColumn)
				{
					continue;
				}
				if (cell.GetColumn() > lastColumn)
				{
					break;
				}
				if (skippedColumns[cell.GetColumn()] != null)
				{
					continue;
				}
				if (IsInMergedRange(writer, cell.GetRow(), cell.GetColumn()))
				{
					continue;
				}
				// A column gets a zero entry as soon as any eligible cell is seen, even if its
				// text is empty; this keeps the later comparison with lines safe, and zero entries
				// are skipped when widths are written.
				if (widths[cell.GetColumn()] == null)
				{
					widths[cell.GetColumn()] = 0;
				}
				string text = cell.FormatLabel(1, false);
				if (text == null || text == "")
				{
					continue;
				}
				SheetShape shape = cell.ResolveTarget(defaultShape);
				// Auto-filter cells are measured at once and get 20 extra units on top of the text
				// width.
				if (IsAutoFilterCell(writer, cell.GetRow(), cell.GetColumn()))
				{
					int filterWidth = MeasureText(graphics, shape, text, indent, bounds);
					filterWidth += 20;
					if ((int)widths[cell.GetColumn()] < filterWidth)
					{
						widths[cell.GetColumn()] = filterWidth;
					}
					continue;
				}
				// Rotation values 0 and 255 both count as unrotated; any other value is measured
				// through the rotated branch of MeasureText.
				if (shape.Rotation() != 0 && shape.Rotation() != 255)
				{
					int rotatedWidth = MeasureText(graphics, shape, text, indent, bounds);
					if ((int)widths[cell.GetColumn()] < rotatedWidth)
					{
						widths[cell.GetColumn()] = rotatedWidth;
					}
					continue;
				}
				ArrayList columnLines = (ArrayList)lines[cell.GetColumn()];
				if (columnLines == null)
				{
					columnLines = new ArrayList();
					lines[cell.GetColumn()] = columnLines;
				}
				// A centre-aligned cell that is not the row's last item looks at the style of the
				// next column. If that style is also centre-aligned, the cell adds nothing to its
				// column's width.
				if (shape.Category() == Alignment7.Center && t != row.Count() - 1)
				{
					Cell3 next = row.GetItem(t + 1);
					SheetShape nextShape = null;
					if (next.GetColumn() != cell.GetColumn() + 1)
					{
						// When the next item is not in the adjacent column, the style index comes
						// from the row, then from the column record. An index below zero or equal
						// to 15 falls back to the default shape.
						int styleIndex = row.ItemIndex();
						if (styleIndex < 0 || styleIndex == 15)
						{
							Cell nextColumn = writer.get_Cells().aogi(cell.GetColumn() + 1);
							if (nextColumn != null)
							{
								styleIndex = nextColumn.vlw();
							}
						}
						if (styleIndex < 0 || styleIndex == 15)
						{
							nextShape = defaultShape;
						}
						else
						{
							nextShape = writer.get_Workbook().rff()[styleIndex];
						}
					}
					else if (next.IsEmpty())
					{
						nextShape = next.ResolveTarget(defaultShape);
					}
					if (nextShape != null && nextShape.Category() == Alignment7.Center)
					{
						continue;
					}
				}
				// Only text reaching here is measured in the second pass, so it is grouped per
				// font and kept as the longest few strings.
				AddLine(columnLines, shape, text);
			}
		}

		// Second pass: each column's widest stored string replaces its width when larger.
		IDictionaryEnumerator lineEnumerator = lines.GetEnumerator();
		while (lineEnumerator.MoveNext())
		{
			ArrayList columnLines = (ArrayList)lineEnumerator.Value;
			int column = (int)lineEnumerator.Key;
			int maxWidth = 0;
			for (int k = 0; k < columnLines.Count; k++)
			{
				TextLine2 line = (TextLine2)columnLines[k];
				int lineWidth = MeasureLineWidth(line, indent, bounds);
				if (maxWidth < lineWidth)
				{
					maxWidth = lineWidth;
				}
			}
			if (maxWidth > (int)widths[column])
			{
				widths[column] = maxWidth;
			}
		}

		// Zero widths mark columns whose cells had no text; they are left unchanged.
		IDictionaryEnumerator widthEnumerator = widths.GetEnumerator();
		while (widthEnumerator.MoveNext())
		{
			int width = (int)widthEnumerator.Value;
			if (width == 0)
			{
				continue;
			}
			writer.SetColumnWidthFallback((int)widthEnumerator.Key, width);
			writer.get_Cells()[(int)widthEnumerator.Key].vlt(true);
		}
	}

	/// <summary>
	/// Builds a font style from the shape's font, or uses defaults of size 10 and regular style.
	/// The result adds digitWidth times 4 plus 1 as padding; with a digit width of 2 that is 9
	/// extra units.
	/// </summary>
	private static int MeasureText(Graphics graphics, SheetShape shape, string text, int indent, RectangleF bounds)
	{
		FontStyle fontStyle = FontStyle.Regular;
		int fontSize = 10;
		string fontName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		if (shape.ExistingChildShapes() != null)
		{
			FontFormat font = shape.ExistingChildShapes();
			if (font.IsBold())
			{
				fontStyle |= FontStyle.Bold;
			}
			if (font.IsItalic())
			{
				fontStyle |= FontStyle.Italic;
			}
			if (font.HasNoOutline())
			{
				fontStyle |= FontStyle.Strikeout;
			}
			if (font.FontFamily() != 0)
			{
				fontStyle |= FontStyle.Underline;
			}
			fontName = shape.Drawing().rdq().acyc(font.FontName());
			fontSize = font.FontSizePoints();
		}
		TextMetrics metrics = FontRegistry.aoci(fontName, fontStyle, false);
		int digitWidth = MeasureNumberWidth(fontName, fontSize, fontStyle);
		int width = 0;
		// At exactly 90 degrees the measured height is returned as the width. Other angles project
		// the size onto the horizontal through cos and sin and add padding.
		if (shape.Rotation() != 0 && shape.Rotation() != 255)
		{
			int angle = Math.Abs(shape.Rotation());
			if (angle == 90)
			{
				Size verticalSize = TextMetrics.MeasureTextSize(fontName, fontSize, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), fontStyle);
				width = verticalSize.Height;
				return width;
			}
			int textWidth = width;
			Size textSize = TextMetrics.MeasureTextSize(fontName, fontSize, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), fontStyle);
			int textHeight = textSize.Height;
			double radians = Math.PI * Math.Abs(shape.Rotation()) / 180d;
			width = (int)(textWidth * Math.Cos(radians) + textHeight * Math.Sin(radians) + 6.5);
			return width + digitWidth * 4 + 1;
		}
		// Unrotated text is the sum of each character's advance at the font size, truncated to int
		// per character.
		for (int i = 0; i < text.Length; i++)
		{
			width += (int)metrics.MeasureChar(text[i], (float)fontSize);
		}
		return width + digitWidth * 4 + 1;
	}

	/// <summary>
	/// Returns a quarter of the average digit width, rounded up. For size 10 the height is
	/// (10*20*96+720)/1440 = 13. If the ten digits sum to 70, the average is (70+9)/10 = 7 and the
	/// result is (7+3)/4 = 2.
	/// </summary>
	public static int MeasureNumberWidth(string fontName, int fontSize, FontStyle fontStyle)
	{
		int dpi = 96;
		int height = (fontSize * 20 * dpi + 720) / 1440;
		height = -height;
		int[] digitWidths = new int[10];
		TextMetrics metrics = FontRegistry.aoci(fontName, fontStyle, false);
		// Loops over the characters '0' through '9'.
		for (int ch = 48; ch < 58; ch++)
		{
			GlyphInfo glyph = metrics.ComputeGlyphMetrics(Math.Abs(height), (char)ch, fontSize);
			digitWidths[ch - 48] = glyph.audj;
		}
		int total = 0;
		for (int i = 0; i < 10; i++)
		{
			total += digitWidths[i];
		}
		int average = (total + 9) / 10;
		return (average + 3) / 4;
	}

	/// <summary>
	/// Measures every stored string of one font group with the same padding as MeasureText and
	/// returns the widest.
	/// </summary>
	private static int MeasureLineWidth(TextLine2 line, int indent, RectangleF bounds)
	{
		int maxWidth = 0;
		for (int i = 0; i < line.aboc.Count; i++)
		{
			string s = (string)line.aboc[i];
			TextMetrics metrics = FontRegistry.aoci(line.abnz, line.abob, false);
			int digitWidth = MeasureNumberWidth(line.abnz, line.aboa, line.abob);
			int width = digitWidth * 4 + 1;
			for (int j = 0; j < s.Length; j++)
			{
				width += (int)metrics.MeasureChar(s[j], (float)line.aboa);
			}
			if (maxWidth < width)
			{
				maxWidth = width;
			}
		}
		return maxWidth;
	}

	/// <summary>
	/// A cell counts as an auto-filter cell if it lies in the first check's row and column span or
	/// if the filter collection reports it; both need a non-empty source.
	/// </summary>
	private static bool IsAutoFilterCell(SheetDataWriter writer, int row, int column)
	{
		if (writer.GetOptions().juj() > 0)
		{
			CellRange7 range = writer.GetOptions().jui().aecr();
			if (row == range.StartRow && column >= range.EndRow && column <= range.EndColumn)
			{
				return true;
			}
		}
		if (writer.GetOptions().jtp().Count > 0)
		{
			return writer.GetOptions().jtp().rmp(row, column);
		}
		return false;
	}

	/// <summary>
	/// The first range that passes the bounds test decides the result; a cell that matches no range
	/// returns false.
	/// </summary>
	private static bool IsInMergedRange(SheetDataWriter writer, int row, int column)
	{
		for (int i = 0; i < writer.get_Grid().Count; i++)
		{
			CellRange7 range = writer.get_Grid()[i];
			if (range.StartRow > row || range.StartColumn < row || range.EndRow > column || range.EndColumn < column)
			{
				continue;
			}
			return !(range.EndRow == range.EndColumn);
		}
		return false;
	}

	/// <summary>
	/// Keeps at most 10 strings per font group, ordered longest first, so the later measuring only
	/// looks at likely-widest text.
	/// </summary>
	private static void AddLine(ArrayList lines, SheetShape shape, string text)
	{
		FontStyle fontStyle = FontStyle.Regular;
		int fontSize = 10;
		string fontName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
		if (shape.ExistingChildShapes() != null)
		{
			FontFormat font = shape.ExistingChildShapes();
			if (font.IsBold())
			{
				fontStyle |= FontStyle.Bold;
			}
			if (font.IsItalic())
			{
				fontStyle |= FontStyle.Italic;
			}
			if (font.HasNoOutline())
			{
				fontStyle |= FontStyle.Strikeout;
			}
			if (font.FontFamily() != 0)
			{
				fontStyle |= FontStyle.Underline;
			}
			fontName = font.FontName();
			fontSize = font.FontSizePoints();
		}
		// For shapes with this flag, multi-line text is reduced to its longest line. "ab\ncde\nf"
		// becomes "cde", and on equal lengths the earlier line is kept.
		if (shape.HasShadow())
		{
			string[] parts = text.Split(new char[] { '\n' });
			if (parts.Length > 1)
			{
				text = parts[0] == null ? "" : parts[0];
				for (int g = 1; g < parts.Length; g++)
				{
					if (parts[g] != null && parts[g].Length > text.Length)
					{
						text = parts[g];
					}
				}
			}
		}
		for (int i = 0; i < lines.Count; i++)
		{
			TextLine2 line = (TextLine2)lines[i];
			// A group matches only when name, size and style are all equal; otherwise a new group
			// is created below.
			if (!(line.abnz == fontName) || line.aboa != fontSize || line.abob != fontStyle)
			{
				continue;
			}
			for (int n = 0; n < line.aboc.Count; n++)
			{
				string existing = (string)line.aboc[n];
				// An identical string is already counted, so it is ignored.
				if (existing == text)
				{
					return;
				}
				// The text goes in front of the first shorter string. Adding "abc" to
				// ["abcd","ab"] gives ["abcd","abc","ab"]. An 11th entry is dropped.
				if (existing.Length < text.Length)
				{
					line.aboc.Insert(n, text);
					if (line.aboc.Count > 10)
					{
						line.aboc.RemoveAt(10);
					}
					return;
				}
			}
			// Text no longer than any stored string is appended only while the group has fewer
			// than 10 entries.
			if (line.aboc.Count < 10)
			{
				line.aboc.Add(text);
			}
			return;
		}
		TextLine2 newLine = new TextLine2();
		newLine.abnz = fontName;
		newLine.aboa = fontSize;
		newLine.abob = fontStyle;
		newLine.aboc.Add(text);
		lines.Add(newLine);
	}
}
