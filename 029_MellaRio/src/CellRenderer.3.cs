/*
 * Sets column widths to fit the text of a rectangular block of cells. DrawCellRange makes a
 * drawing surface and raises a sheet flag (abxn) for the duration of AutoFitColumns.
 * AutoFitColumns measures some cells directly with MeasureTextWidth: those with a filter button
 * and those whose apbn value is neither 0 nor 255. All other cells are grouped per column by
 * AddTextSample and measured later by MeasureLineWidth. Each column's largest width is written
 * back through sheet.xlu and its column entry is marked with apel(true); columns whose width stays
 * 0 are left alone.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class CellRenderer
{
	public CellRenderer()
	{
	}

	private static System.Drawing.Graphics CreateMeasureGraphics()
	{
		using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(100, 2000))
		{
			return System.Drawing.Graphics.FromImage(bitmap);
		}
	}

	internal static void DrawCellRange(Worksheet2 sheet, int firstRow, int lastRow, int firstColumn, int lastColumn, FlagSet context)
	{
		using (System.Drawing.Graphics graphics = CellRenderer.CreateMeasureGraphics())
		{
			// The flag is reset only after a normal return from AutoFitColumns.
			sheet.xlv().fev().ahgo().abxn = true;
			CellRenderer.AutoFitColumns(graphics, sheet, firstRow, lastRow, firstColumn, lastColumn, context);
			sheet.xlv().fev().ahgo().abxn = false;
		}
	}

	/// <summary>
	/// For the horizontal case, the width is the sum of each character's advance plus a margin of
	/// four MeasureNumberWidth units plus one. For example, a unit of 2 gives a margin of 9. Font
	/// style, name and size come from the cell's font when it has one.
	/// </summary>
	private static int MeasureTextWidth(System.Drawing.Graphics graphics, CellFormat7 format, string text, int padding, System.Drawing.RectangleF bounds)
	{
		FontStyle style = FontStyle.Regular;
		int fontSize = 10;
		string fontName = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 14);
		if (format.apbl() != null)
		{
			ExcelFont font = format.apbl();
			if (font.IsBold())
			{
				style |= FontStyle.Bold;
			}
			if (font.IsItalic())
			{
				style |= FontStyle.Italic;
			}
			if (font.IsStrikeout())
			{
				style |= FontStyle.Strikeout;
			}
			if ((int)font.UnderlineKind() != 0)
			{
				style |= FontStyle.Underline;
			}
			fontName = format.apas().fev().ahgn(font.FontName());
			fontSize = font.IntegerSize();
		}
		CellFormat6 cellFormat = SpreadsheetStyleLoader.ResolveFormat(fontName, style, false);
		int digitWidth = MeasureNumberWidth(fontName, fontSize, style);
		int width = 0;
		// An apbn value other than 0 or 255 selects the angled branch. Exactly 90 in absolute
		// value returns the measured height alone, with no margin. Other angles combine width and
		// height through cosine and sine, add 6.5, truncate, and then add the margin.
		if (format.apbn() != 0 && format.apbn() != 255)
		{
			int angle = Math.Abs(format.apbn());
			if (angle == 90)
			{
				Size size = CellFormat6.avty(fontName, fontSize, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 14), style);
				width = size.Height;
				return width;
			}
			int textWidth = width;
			Size textSize = CellFormat6.avty(fontName, fontSize, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 14), style);
			int textHeight = textSize.Height;
			double radians = Math.PI * Math.Abs(format.apbn()) / 180d;
			width = (int)(textWidth * Math.Cos(radians) + textHeight * Math.Sin(radians) + 6.5);
			return width + digitWidth * 4 + 1;
		}
		for (int i = 0; i < text.Length; i++)
		{
			width += (int)cellFormat.avty(text[i], (float)fontSize);
		}
		return width + digitWidth * 4 + 1;
	}

	/// <summary>
	/// Returns a quarter of the average digit advance, rounded up at each step. A 10-point font
	/// gives (10·20·96+720)/1440 = 13 pixels. If all ten digits advance 7, the total is 70, the
	/// average is (70+9)/10 = 7, and the result is (7+3)/4 = 2.
	/// </summary>
	public static int MeasureNumberWidth(string fontName, int fontSize, FontStyle style)
	{
		int dpi = 96;
		int pixelSize = (fontSize * 20 * dpi + 720) / 1440;
		// Two's-complement negation. Math.Abs below turns the value back to the positive size
		// before the glyph lookup.
		pixelSize = ~pixelSize + 1;
		int[] digitWidths = new int[10];
		CellFormat6 format = SpreadsheetStyleLoader.ResolveFormat(fontName, style, false);
		for (int ch = 48; ch < 58; ch++)
		{
			GlyphInfo glyph = format.avty(System.Math.Abs(pixelSize), (char)ch, fontSize);
			digitWidths[ch - 48] = glyph.ahom;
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
	/// Returns the widest sample in the group. Every sample shares the group's font name (xmj),
	/// size (xmk) and style (xml), and each gets the same four-unit-plus-one margin as
	/// MeasureTextWidth.
	/// </summary>
	private static int MeasureLineWidth(TextLine2 line, int padding, System.Drawing.RectangleF bounds)
	{
		int maxWidth = 0;
		for (int i = 0; i < line.xmm.Count; i++)
		{
			string text = (string)line.xmm[i];
			CellFormat6 format = SpreadsheetStyleLoader.ResolveFormat(line.xmj, line.xml, false);
			int digitWidth = MeasureNumberWidth(line.xmj, line.xmk, line.xml);
			int width = digitWidth * 4 + 1;
			for (int j = 0; j < text.Length; j++)
			{
				width += (int)format.avty(text[j], (float)line.xmk);
			}
			if (maxWidth < width)
			{
				maxWidth = width;
			}
		}
		return maxWidth;
	}

	/// <summary>
	/// The cell is true when it lies on row afra of the sheet's range and within columns afrc to
	/// afrd. Otherwise the answer comes from areu().zuy, and is false when that collection is
	/// empty.
	/// </summary>
	private static bool HasFilterButton(Worksheet2 sheet, int row, int column)
	{
		if (sheet.xkq().arfm() > 0)
		{
			CellRange5 range = sheet.xkq().arfl().awmn();
			if (row == range.afra && column >= range.afrc && column <= range.afrd)
			{
				return true;
			}
		}
		if (sheet.xkq().areu().Count <= 0)
		{
			return false;
		}
		return sheet.xkq().areu().zuy(row, column);
	}

	/// <summary>
	/// The loops assume rows ascend by arjn and cells ascend by column. The break statements stop
	/// at the first row or cell past the range.
	/// </summary>
	private static void AutoFitColumns(System.Drawing.Graphics graphics, Worksheet2 sheet, int firstRow, int lastRow, int firstColumn, int lastColumn, FlagSet context)
	{
		int padding = sheet.xlv().fgr() + sheet.xlv().fgq() + 2;
		CellFormat7 defaultFormat = sheet.xlv().fgi();
		Hashtable skippedColumns = new Hashtable();
		// A column is skipped when context.Underline() holds and that column's apep() is true.
		if (context != null)
		{
			for (int i = 0; i < sheet.xma().Count; i++)
			{
				CellEntry column = sheet.xma().atvp(i);
				if (column.apeh() < firstColumn || column.apeh() > lastColumn)
				{
					continue;
				}
				if (context.Underline() && column.apep())
				{
					skippedColumns[column.apeh()] = true;
				}
			}
		}
		Hashtable columnWidths = new Hashtable();
		Hashtable columnLines = new Hashtable();
		RectangleF bounds = new RectangleF(0f, 0f, 1800f, 100f);
		RowCollection5 rows = sheet.xkp();
		for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
		{
			Row2 row = rows.atjd(rowIndex);
			if (row.arjn < firstRow)
			{
				continue;
			}
			if (row.arjn > lastRow)
			{
				break;
			}
			ArrayList cells = row.arjt();
			for (int cellIndex = 0; cellIndex < cells.Count; cellIndex++)
			{
				EvaluationContext2 cell = (EvaluationContext2)cells[cellIndex];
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
				if (IsInMergedColumns(sheet, cell.GetRow(), cell.GetColumn()))
				{
					continue;
				}
				// Each visited column gets a 0 entry before the empty-text check. This entry must
				// exist because the casts later read it without a null test, and the final pass
				// skips any column still at 0.
				if (columnWidths[cell.GetColumn()] == null)
				{
					columnWidths[cell.GetColumn()] = 0;
				}
				string text = cell.llj(1, false);
				if (text == null || text == "")
				{
					continue;
				}
				CellFormat7 format = cell.llk(defaultFormat);
				// A filter-button cell adds 20 to its measured width. It then bypasses the sample
				// grouping, as angled cells do below.
				if (HasFilterButton(sheet, cell.GetRow(), cell.GetColumn()))
				{
					int width = MeasureTextWidth(graphics, format, text, padding, bounds);
					width += 20;
					int current = (int)columnWidths[cell.GetColumn()];
					if (current < width)
					{
						columnWidths[cell.GetColumn()] = width;
					}
					continue;
				}
				if (format.apbn() != 0 && format.apbn() != 255)
				{
					int width = MeasureTextWidth(graphics, format, text, padding, bounds);
					int current = (int)columnWidths[cell.GetColumn()];
					if (current < width)
					{
						columnWidths[cell.GetColumn()] = width;
					}
					continue;
				}
				ArrayList lines = (ArrayList)columnLines[cell.GetColumn()];
				if (lines == null)
				{
					lines = new ArrayList();
					columnLines[cell.GetColumn()] = lines;
				}
				// A centred cell that is not last in the row is dropped when the column to its
				// right also resolves to a centred format. The right-hand format comes from an
				// adjacent cell when llo() holds. For a non-adjacent cell it comes from the row
				// style, then the column style. A style index below 0 or equal to 15 falls back to
				// the sheet default.
				if (format.apbq() == Alignment2.Center && cellIndex != row.arjs() - 1)
				{
					EvaluationContext2 nextCell = row.arka(cellIndex + 1);
					CellFormat7 nextFormat = null;
					if (nextCell.GetColumn() == cell.GetColumn() + 1)
					{
						if (nextCell.llo())
						{
							nextFormat = nextCell.llk(defaultFormat);
						}
					}
					else
					{
						int styleIndex = row.arkh();
						if (styleIndex < 0 || styleIndex == 15)
						{
							CellEntry nextColumn = sheet.xma().atvq(cell.GetColumn() + 1);
							if (nextColumn != null)
							{
								styleIndex = nextColumn.apeo();
							}
						}
						if (styleIndex < 0 || styleIndex == 15)
						{
							nextFormat = defaultFormat;
						}
						else
						{
							nextFormat = sheet.xlv().fgg().atsg(styleIndex);
						}
					}
					if (nextFormat != null && nextFormat.apbq() == Alignment2.Center)
					{
						continue;
					}
				}
				AddTextSample(lines, format, text);
			}
		}
		// The grouped samples are measured only after all rows are scanned. A column's width then
		// rises to its widest sample if that exceeds the direct measurements.
		IDictionaryEnumerator lineEnumerator = columnLines.GetEnumerator();
		while (lineEnumerator.MoveNext())
		{
			ArrayList lines = (ArrayList)lineEnumerator.Value;
			int column = (int)lineEnumerator.Key;
			int maxWidth = 0;
			for (int i = 0; i < lines.Count; i++)
			{
				TextLine2 line = (TextLine2)lines[i];
				int width = MeasureLineWidth(line, padding, bounds);
				if (maxWidth < width)
				{
					maxWidth = width;
				}
			}
			int current = (int)columnWidths[column];
			if (maxWidth > current)
			{
				columnWidths[column] = maxWidth;
			}
		}
		IDictionaryEnumerator widthEnumerator = columnWidths.GetEnumerator();
		while (widthEnumerator.MoveNext())
		{
			int width = (int)widthEnumerator.Value;
			if (width == 0)
			{
				continue;
			}
			sheet.xlu((int)widthEnumerator.Key, width);
			sheet.xma().atvs((int)widthEnumerator.Key).apel(true);
		}
	}

	/// <summary>
	/// The font name here comes straight from font.FontName(), without the ahgn mapping used in
	/// MeasureTextWidth.
	/// </summary>
	private static void AddTextSample(ArrayList lines, CellFormat7 format, string text)
	{
		FontStyle style = FontStyle.Regular;
		int fontSize = 10;
		string fontName = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4);
		if (format.apbl() != null)
		{
			ExcelFont font = format.apbl();
			if (font.IsBold())
			{
				style |= FontStyle.Bold;
			}
			if (font.IsItalic())
			{
				style |= FontStyle.Italic;
			}
			if (font.IsStrikeout())
			{
				style |= FontStyle.Strikeout;
			}
			if ((int)font.UnderlineKind() != 0)
			{
				style |= FontStyle.Underline;
			}
			fontName = font.FontName();
			fontSize = font.IntegerSize();
		}
		// For wrapping formats (apbr), only the longest line after splitting on '\n' is kept. On a
		// tie, the earliest line wins.
		if (format.apbr())
		{
			string[] parts = text.Split(new char[] { '\n' });
			if (parts.Length > 1)
			{
				text = parts[0] == null ? "" : parts[0];
				for (int i = 1; i < parts.Length; i++)
				{
					if (parts[i] != null && parts[i].Length > text.Length)
					{
						text = parts[i];
					}
				}
			}
		}
		// Samples in a group stay ordered longest first, with no duplicates and at most ten
		// entries. For example, lengths [8,5] plus a new text of length 6 become [8,6,5]. An
		// eleventh entry is dropped after an insert. A text no longer than any entry is appended
		// only while fewer than ten are held.
		for (int i = 0; i < lines.Count; i++)
		{
			TextLine2 line = (TextLine2)lines[i];
			if (line.xmj != fontName || line.xmk != fontSize || line.xml != style)
			{
				continue;
			}
			for (int j = 0; j < line.xmm.Count; j++)
			{
				string existing = (string)line.xmm[j];
				if (existing == text)
				{
					return;
				}
				if (existing.Length < text.Length)
				{
					line.xmm.Insert(j, text);
					if (line.xmm.Count > 10)
					{
						line.xmm.RemoveAt(10);
					}
					return;
				}
			}
			if (line.xmm.Count < 10)
			{
				line.xmm.Add(text);
			}
			return;
		}
		// A font combination seen for the first time starts a new group holding this single text.
		lines.Add(new TextLine2
		{
			xmj = fontName,
			xmk = fontSize,
			xml = style,
			xmm = 
			{
				text
			}
		});
	}

	/// <summary>
	/// Returns a result from the first range that passes the bounds test. The result is true only
	/// when that range spans more than one column, so later ranges are never examined.
	/// </summary>
	private static bool IsInMergedColumns(Worksheet2 sheet, int row, int column)
	{
		for (int i = 0; i < sheet.xlt().Count; i++)
		{
			CellRange5 range = sheet.xlt().afey(i);
			if (range.afra > row || range.lastColumn < row || range.afrc > column || range.afrd < column)
			{
				continue;
			}
			return range.afrc != range.afrd;
		}
		return false;
	}
}
