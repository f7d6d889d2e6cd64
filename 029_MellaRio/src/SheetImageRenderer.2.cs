/*
 * Renders a rectangular block of worksheet cells to a raster bitmap or a GDI+ metafile, sizing the
 * image from per-row and per-column pixel sums. DrawSheet paints in a fixed order of layers: white
 * fill, grid lines, cell backgrounds, merged-range backgrounds, plain cell text with borders,
 * merged-range content, then pictures on top. Each later pass paints over the earlier ones, so
 * changing the order changes what stays visible. Cell loops reuse one MigratedRange cursor that is
 * moved with ResetRowColumn instead of creating a range per cell. Double borders look at the
 * borders of neighbouring cells to decide where each of their two strokes should end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;

internal partial class WorksheetImageRenderer
{
	/// <summary>
	/// Callback run by ForEachCell for every cell of a visible row, given the cell cursor and the
	/// cell's pixel rectangle within the image.
	/// </summary>
	private delegate void CellPainter(IXLSRange range, Rectangle bounds, Graphics graphics);

	/// <summary>
	/// Callback for merged ranges, given the merge area, a row and column, and both size tables so
	/// it can compute pixel positions itself.
	/// </summary>
	private delegate void PictureDrawer(XlsWorksheet sheet, MergeCellsRecord.CellRange2 range, int row, int column, Graphics graphics, PrefixSumTable rowHeights, PrefixSumTable columnWidths);

	/// <summary>
	/// Sentinel edge value that GetPerpendicularEdges leaves in place for diagonal borders, which
	/// have no perpendicular edges; AdjustLineEnd tests for it.
	/// </summary>
	private const BordersLineType NoEdge = (BordersLineType)(-1);

	/// <summary>
	/// A single resolver shared by the background pass and the text pass, so both passes see the
	/// same resolved format for a cell.
	/// </summary>
	private FormatResolver formatResolver = new FormatResolver();

	public Image ToImage(XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		// Bitmap output with no stream, so nothing is encoded and the caller only gets the
		// in-memory image.
		return ToImage(sheet, firstRow, firstColumn, lastRow, lastColumn, ImageType.Bitmap, null);
	}

	public Image ToImage(XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, EmfType emfType, Stream stream)
	{
		// Metafile output; the stream is handed to the Metafile constructor and receives the
		// recorded drawing.
		return ToImage(sheet, firstRow, firstColumn, lastRow, lastColumn, ImageType.Metafile, stream, emfType);
	}

	public Image ToImage(XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, ImageType imageType, Stream stream)
	{
		// The EMF type only matters for metafiles; EmfOnly is passed when the caller did not
		// choose one.
		return ToImage(sheet, firstRow, firstColumn, lastRow, lastColumn, imageType, stream, EmfType.EmfOnly);
	}

	public Image ToImage(XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, ImageType imageType, Stream stream, EmfType emfType)
	{
		// Both tables read pixel sizes from the sheet on demand; every later position is a sum
		// over these tables, so the image size and the cell rectangles stay consistent.
		PrefixSumTable rowHeights = new PrefixSumTable(new PrefixSumTable.ValueSelector(sheet.GetRowHeightPixels));
		PrefixSumTable columnWidths = new PrefixSumTable(new PrefixSumTable.ValueSelector(sheet.GetColumnWidthPixels));
		// Image size is the sum of all rows and columns in the inclusive range; for example, three
		// rows of 20 px and two columns of 64 px give a 128 x 60 image.
		int height = rowHeights.RangeSum(firstRow, lastRow);
		int width = columnWidths.RangeSum(firstColumn, lastColumn);
		Image image = CreateImage(width, height, imageType, stream, emfType);
		DrawSheet(image, sheet, firstRow, firstColumn, lastRow, lastColumn, rowHeights, columnWidths, width, height);
		// Metafiles have already written themselves to their stream during drawing, so only
		// bitmaps need an explicit save.
		if (imageType != ImageType.Bitmap)
		{
			return image;
		}
		if (stream == null)
		{
			return image;
		}
		ImageFormat format;
		// A bitmap created in memory reports MemoryBmp as its raw format, and that format has no
		// encoder, so it is saved as BMP instead.
		if (image.RawFormat.Equals(ImageFormat.MemoryBmp))
		{
			format = ImageFormat.Bmp;
		}
		else
		{
			format = image.RawFormat;
		}
		// The stream is written but not closed or rewound; the caller keeps ownership of it.
		image.Save(stream, format);
		return image;
	}

	private void DrawSheet(Image image, XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, PrefixSumTable rowHeights, PrefixSumTable columnWidths, int width, int height)
	{
		// One Graphics is used for every pass and is disposed at the end, which also finishes
		// recording when the target is a metafile.
		using (Graphics graphics = Graphics.FromImage(image))
		{
			// The white base matters because FillBackground leaves one-pixel gaps for grid lines
			// and paints unfilled cells only inside those gaps.
			graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, width, height));
			DrawGridLines(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowHeights, columnWidths, width, height);
			ForEachCell(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowHeights, columnWidths, new CellPainter(DrawCellBackground));
			ForEachMergedRange(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowHeights, columnWidths, new PictureDrawer(DrawMergedRangeBackground));
			DrawCellContents(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowHeights, columnWidths);
			ForEachMergedRange(sheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rowHeights, columnWidths, new PictureDrawer(DrawMergedRangeContent));
			DrawPictures(sheet, graphics, firstRow, firstColumn, lastRow, lastColumn, rowHeights, columnWidths);
		}
	}

	/// <summary>
	/// Visits cells row by row and hands each one's rectangle to the painter. The cursor object is
	/// shared and moved, so a painter must not keep a reference to it after returning.
	/// </summary>
	private void ForEachCell(XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, Graphics graphics, PrefixSumTable rowHeights, PrefixSumTable columnWidths, CellPainter painter)
	{
		MigratedRange cell = new MigratedRange((AppHost)sheet.AppImplementation, sheet);
		for (int row = firstRow; row <= lastRow; row++)
		{
			// Top edge is the total height of the rendered rows above this one, so the first row
			// starts at y = 0.
			int top = rowHeights.RangeSum(firstRow, row - 1);
			int height = rowHeights.RangeSum(row);
			// Hidden or zero-height rows are skipped entirely; zero-width columns still reach the
			// painter, and FillBackground rejects them itself.
			if (height <= 0)
			{
				continue;
			}
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				int left = columnWidths.RangeSum(firstColumn, column - 1);
				cell.ResetRowColumn(row, column);
				int width = columnWidths.RangeSum(column);
				Rectangle bounds = new Rectangle(left, top, width, height);
				painter(cell, bounds, graphics);
			}
		}
	}

	/// <summary>
	/// Draws text and borders for ordinary cells. A second scratch cursor is used by GetTextBounds
	/// to probe neighbouring cells without disturbing the current one.
	/// </summary>
	private void DrawCellContents(XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, Graphics graphics, PrefixSumTable rowHeights, PrefixSumTable columnWidths)
	{
		MigratedRange cell = new MigratedRange((AppHost)sheet.AppImplementation, sheet);
		MigratedRange neighbor = new MigratedRange((AppHost)sheet.AppImplementation, sheet);
		for (int row = firstRow; row <= lastRow; row++)
		{
			int top = rowHeights.RangeSum(firstRow, row - 1);
			int height = rowHeights.RangeSum(row);
			if (height <= 0)
			{
				continue;
			}
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				int left = columnWidths.RangeSum(firstColumn, column - 1);
				cell.ResetRowColumn(row, column);
				// Cells inside a merged area are left to the merged-range content pass, which
				// draws them once over the whole area.
				if (cell.HasMerged)
				{
					continue;
				}
				int width = columnWidths.RangeSum(column);
				if (width <= 0)
				{
					continue;
				}
				Rectangle cellBounds = new Rectangle(left, top, width, height);
				// Text may get a wider rectangle than the cell when it overflows into blank
				// neighbours; borders still use cellBounds.
				Rectangle textBounds = GetTextBounds(cell, cellBounds, columnWidths, firstColumn, neighbor);
				DrawCell(cell, cellBounds, textBounds, graphics);
			}
		}
	}

	/// <summary>
	/// Returns the rectangle unchanged for blank, wrapped or non-string cells. Otherwise, if the
	/// measured text is wider than its column, it widens the rectangle across adjacent blank cells
	/// until the text fits, a non-blank cell is reached, or a sheet edge is hit.
	/// </summary>
	private Rectangle GetTextBounds(IXLSRange range, Rectangle cellBounds, PrefixSumTable columnWidths, int firstColumn, MigratedRange neighbor)
	{
		Rectangle bounds = cellBounds;
		if (range.IsBlank)
		{
			return bounds;
		}
		if (range.IsWrapText)
		{
			return bounds;
		}
		// Only literal strings and formulas with a string result can spill over; numbers keep
		// their own cell.
		if (!range.HasString && range.FormulaStringValue == null)
		{
			return bounds;
		}
		int row = range.Row;
		int column = range.Column;
		int lastColumn = column;
		XlsWorksheet sheet = range.Worksheet as XlsWorksheet;
		int maxColumn = sheet.ParentWorkbook.MaxColumnCount;
		SizeF textSize = sheet.MeasureText(range, false, false);
		int availableWidth = columnWidths.RangeSum(column);
		int textWidth = (int)textSize.Width;
		// Text that fits in its own column needs no widening.
		if (textWidth <= availableWidth)
		{
			return bounds;
		}
		IStyle style = range.Style;
		HorizontalAlignType alignment = style.HorizontalAlignment;
		int step = 1;
		// Right-aligned text grows to the left; every other alignment grows to the right.
		if (alignment == HorizontalAlignType.Right)
		{
			step = -1;
		}
		neighbor.ResetRowColumn(row, lastColumn + step);
		// Worked example: 150 px of text in a 64 px column with two blank 64 px cells to the right
		// gives 128, then 192, and the loop stops at two extra columns because 150 no longer
		// exceeds the width.
		while (neighbor.IsBlank && lastColumn < maxColumn && lastColumn > 0 && textWidth > availableWidth)
		{
			availableWidth += columnWidths.RangeSum(neighbor.Column);
			lastColumn += step;
			neighbor.ResetRowColumn(row, lastColumn + step);
		}
		// lastColumn may lie left of the cell when growing leftward, so the span is normalised to
		// start and end before its pixels are computed.
		int startColumn = System.Math.Min(lastColumn, range.Column);
		int endColumn = System.Math.Max(lastColumn, range.Column);
		// The left edge is measured from the first rendered column, the same origin that
		// DrawCellContents uses for cell rectangles.
		int left = columnWidths.RangeSum(firstColumn, startColumn - 1);
		int width = columnWidths.RangeSum(startColumn, endColumn);
		bounds = new Rectangle(left, cellBounds.Y, width, cellBounds.Height);
		return bounds;
	}

	private void DrawGridLines(XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, Graphics graphics, PrefixSumTable rowHeights, PrefixSumTable columnWidths, int width, int height)
	{
		// With grid lines hidden, the later passes paint directly over the white base.
		if (!sheet.GridLinesVisible)
		{
			return;
		}
		Pen pen;
		// The stock LightGray pen belongs to the framework and must not be disposed, so only a pen
		// built from the palette colour is released at the end.
		if (sheet.DefaultGridlineColor)
		{
			pen = Pens.LightGray;
		}
		else
		{
			pen = new Pen(sheet.Workbook.GetPaletteColor(sheet.GridLineColor));
		}
		// A top line at y = 0 plus one line at the bottom of each row; each row line sits at the
		// running total of row heights.
		graphics.DrawLine(pen, 0, 0, width, 0);
		int y = 0;
		for (int row = firstRow; row <= lastRow; row++)
		{
			y += rowHeights.RangeSum(row);
			graphics.DrawLine(pen, 0, y, width, y);
		}
		// Same scheme for columns: a left line at x = 0 and then one line at the right edge of
		// each column.
		graphics.DrawLine(pen, 0, 0, 0, height);
		int x = 0;
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			x += columnWidths.RangeSum(column);
			graphics.DrawLine(pen, x, 0, x, height);
		}
		if (!sheet.DefaultGridlineColor)
		{
			pen.Dispose();
		}
	}

	/// <summary>
	/// Draws sheet pictures that overlap the rendered window. Picture positions are sheet-wide
	/// pixels, so the window is expressed in the same units and each picture is shifted by the
	/// window's top-left corner.
	/// </summary>
	private void DrawPictures(XlsWorksheet sheet, Graphics graphics, int firstRow, int firstColumn, int lastRow, int lastColumn, PrefixSumTable rowHeights, PrefixSumTable columnWidths)
	{
		if (!sheet.HasPictures)
		{
			return;
		}
		IPictures pictures = sheet.Pictures;
		// Window edges in sheet pixels: the cumulative size up to the column or row before the
		// first one gives the left and top; up to the last one gives the right and bottom.
		int left = columnWidths.CumulativeSum(firstColumn - 1);
		int top = rowHeights.CumulativeSum(firstRow - 1);
		int right = columnWidths.CumulativeSum(lastColumn);
		int bottom = rowHeights.CumulativeSum(lastRow);
		int count = pictures.Count;
		for (int i = 0; i < count; i++)
		{
			IPictureShape picture = pictures[i];
			// The four tests drop only pictures lying completely outside the window; partly
			// visible pictures are drawn and clipped by the image edge.
			if (picture.Top > bottom)
			{
				continue;
			}
			if (picture.Top + picture.Height < top)
			{
				continue;
			}
			if (picture.Left > right)
			{
				continue;
			}
			if (picture.Left + picture.Width < left)
			{
				continue;
			}
			Rectangle bounds = new Rectangle(picture.Left, picture.Top, picture.Width, picture.Height);
			// Moves the picture from sheet coordinates to image coordinates; for example, a
			// picture at x = 300 with the window starting at 256 lands at x = 44.
			bounds.Offset(-left, -top);
			graphics.DrawImage(picture.Picture, bounds);
		}
	}

	private void DrawCell(MigratedRange cell, Rectangle cellBounds, Rectangle textBounds, Graphics graphics)
	{
		if (cell == null)
		{
			throw new ArgumentNullException("cell");
		}
		if (graphics == null)
		{
			throw new ArgumentNullException("graphics");
		}
		// The cell's format index selects its extended format from the workbook's format list, and
		// that format drives both text and borders.
		int formatIndex = cell.ExtendedFormatIndex;
		ExtendedFormat2 format = cell.Workbook.InnerExtFormats[formatIndex];
		DrawCellContent(format, cell, cellBounds, textBounds, graphics);
	}

	private void DrawCellContent(ExtendedFormat2 format, IXLSRange range, Rectangle cellBounds, Rectangle textBounds, Graphics graphics)
	{
		// The format goes through the shared resolver before font, alignment, rotation and borders
		// are read, so all of them come from the resolved result.
		format = formatResolver.ApplyFormats(range, format);
		IFont font = format.GetFont();
		// Alpha is forced to 255, so font colours with transparency still render as solid text.
		Color color = ToOpaque(font.Color);
		Brush brush = new SolidBrush(color);
		int flags;
		if (format.IsWrapText())
		{
			flags = 0;
		}
		else
		{
			// 4096 is StringFormatFlags.NoWrap, so text without wrap-text stays on one line;
			// wrap-text cells get no flags and break inside textBounds.
			flags = 4096;
		}
		StringFormatFlags formatFlags = (StringFormatFlags)flags;
		StringFormat stringFormat = new StringFormat(formatFlags);
		stringFormat.Alignment = GetHorizontalAlignment(format, range);
		stringFormat.LineAlignment = GetVerticalAlignment(format);
		// No trimming means overflow text is neither cut with an ellipsis nor shortened at word
		// boundaries; the rectangle chosen by GetTextBounds decides what shows.
		stringFormat.Trimming = StringTrimming.None;
		string text = range.NumberText;
		// Rotation 255 makes StackVertically put each character on its own line before the text is
		// drawn.
		text = StackVertically(text, format.GetRotation());
		Font nativeFont = font.GenerateNativeFont();
		// Long numbers in the General format are shortened to about twelve characters by
		// FormatGeneralNumber.
		if (format.GetNumberFormat() == "General")
		{
			text = FormatGeneralNumber(text);
		}
		// Stacked (255) and unrotated (0) text go through the normal DrawString path; every other
		// rotation needs a transformed Graphics.
		if (format.GetRotation() == 255 || format.GetRotation() == 0)
		{
			graphics.DrawString(text, nativeFont, brush, textBounds, stringFormat);
		}
		else
		{
			DrawRotatedText(textBounds, format, range, text, graphics, nativeFont, brush, stringFormat);
		}
		brush.Dispose();
		// Borders come last so they sit above the text and follow the cell rectangle, not the
		// widened text rectangle.
		DrawBorders(format.GetBorders(), cellBounds, graphics, range);
	}

	/// <summary>
	/// Leaves non-numeric text and anything up to 12 characters untouched. Longer numbers are
	/// reformatted with a pattern built from where the decimal point falls in the first 12
	/// characters.
	/// </summary>
	private string FormatGeneralNumber(string text)
	{
		double value;
		if (!double.TryParse(text, out value))
		{
			return text;
		}
		if (text.Trim().Length <= 12)
		{
			return text;
		}
		// Example: "3.14159265358979" has its point at index 1, giving "#" plus 9 zeros, so the
		// pattern "#.000000000" yields "3.141592654".
		string head = text.Substring(0, 12);
		int pointIndex = head.IndexOf('.');
		string integerPart = "";
		string fractionPart = "";
		for (int i = 0; i < pointIndex; i++)
		{
			integerPart += "#";
		}
		for (int i = 0; i < 10 - pointIndex; i++)
		{
			fractionPart += "0";
		}
		return value.ToString(integerPart + "." + fractionPart);
	}

	/// <summary>
	/// Rotates the Graphics about the top-left corner of bounds, then adds a translation worked out
	/// from the rotated text box so the text lines up with the cell's horizontal and vertical
	/// alignment.
	/// </summary>
	private void DrawRotatedText(Rectangle bounds, ExtendedFormat2 format, IXLSRange range, string text, Graphics graphics, Font font, Brush brush, StringFormat stringFormat)
	{
		// The saved state is restored at the end, so the rotation and translation never carry over
		// to later cells.
		GraphicsState state = graphics.Save();
		int x = bounds.X;
		int y = bounds.Y;
		Matrix matrix = new Matrix();
		// Stored rotations above 90 become angle - 90 (135 gives 45); those up to 90 are negated
		// (45 gives -45), matching the sign GDI+ uses for angles.
		int angle = NormalizeAngle(format.GetRotation());
		XlsWorksheet sheet = range.Worksheet as XlsWorksheet;
		SizeF textSize = sheet.MeasureText(range, false, false);
		float originX = bounds.X;
		float originY = bounds.Y;
		matrix.RotateAt(angle, new PointF(originX, originY));
		PointF[] points = new PointF[1]
		{
			new PointF(originX, originY)
		};
		matrix.TransformPoints(points);
		x = (int)System.Math.Round(points[0].X);
		y = (int)System.Math.Round(points[0].Y);
		points = GetRotatedCorners(textSize, format.GetRotation());
		PointF offset = GetAlignmentOffset(points, bounds, stringFormat.Alignment, stringFormat.LineAlignment);
		// Append puts the translation after the rotation, so the alignment offset is applied in
		// image axes rather than along the rotated text direction.
		matrix.Translate(offset.X, offset.Y, MatrixOrder.Append);
		graphics.Transform = matrix;
		graphics.DrawString(text, font, brush, x, y, stringFormat);
		graphics.Restore(state);
	}

	/// <summary>
	/// Returns the four corners of a text box of the given size, starting at the origin and rotated
	/// by the given angle, for measuring its bounding box.
	/// </summary>
	private PointF[] GetRotatedCorners(SizeF size, int angle)
	{
		Matrix matrix = new Matrix();
		PointF[] corners = new PointF[4];
		corners[0] = new PointF(0f, 0f);
		corners[1] = new PointF(0f, size.Height);
		corners[2] = new PointF(size.Width, size.Height);
		corners[3] = new PointF(size.Width, 0f);
		matrix.Rotate(angle);
		matrix.TransformPoints(corners);
		return corners;
	}

	/// <summary>
	/// Finds the bounding box of the rotated corners and returns the shift that places that box
	/// Near, Center or Far inside bounds on each axis.
	/// </summary>
	private PointF GetAlignmentOffset(PointF[] points, Rectangle bounds, StringAlignment horizontal, StringAlignment vertical)
	{
		float offsetX = 0f;
		float offsetY = 0f;
		float minX = float.MaxValue;
		float minY = float.MaxValue;
		float maxX = float.MinValue;
		float maxY = float.MinValue;
		for (int i = 0; i < points.Length; i++)
		{
			PointF point = points[i];
			if (minX > point.X)
			{
				minX = point.X;
			}
			if (maxX < point.X)
			{
				maxX = point.X;
			}
			if (minY > point.Y)
			{
				minY = point.Y;
			}
			if (maxY < point.Y)
			{
				maxY = point.Y;
			}
		}
		switch (horizontal)
		{
		case StringAlignment.Near:
			offsetX = -minX;
			break;
		case StringAlignment.Center:
			// Example: bounds 100 px wide with maxX 40 gives a centre shift of 30 and a far shift
			// of 60.
			offsetX = (bounds.Width - maxX) / 2f;
			break;
		case StringAlignment.Far:
			offsetX = bounds.Width - maxX;
			break;
		}
		switch (vertical)
		{
		case StringAlignment.Near:
			offsetY = -minY;
			break;
		case StringAlignment.Center:
			offsetY = (bounds.Height - maxY) / 2f;
			break;
		case StringAlignment.Far:
			offsetY = bounds.Height - maxY;
			break;
		}
		return new PointF(offsetX, offsetY);
	}

	/// <summary>
	/// Maps a stored rotation to a GDI+ angle: values above 90 are reduced by 90 and the rest are
	/// negated.
	/// </summary>
	private int NormalizeAngle(int angle)
	{
		if (angle > 90)
		{
			angle -= 90;
			return angle;
		}
		angle = -angle;
		return angle;
	}

	/// <summary>
	/// Only rotation 255 changes the text: a newline is inserted after every character, so "abc"
	/// becomes "a\nb\nc\n" and an empty string stays empty.
	/// </summary>
	private string StackVertically(string text, int rotation)
	{
		if (rotation != 255)
		{
			return text;
		}
		StringBuilder builder = new StringBuilder(text);
		int inserted = 0;
		int position = 1;
		int length = text.Length;
		while (inserted < length)
		{
			builder.Insert(position, '\n');
			inserted++;
			// Each insert lengthens the builder by one, so the next insert point moves by two to
			// land after the next original character.
			position += 2;
		}
		text = builder.ToString();
		return text;
	}

	private void DrawCellBackground(IXLSRange range, Rectangle bounds, Graphics graphics)
	{
		// Reaches the raw extended format through the cell style's wrapper layers, then resolves
		// it the same way the text pass does.
		ExtendedFormat2 format = ((RangeCellStyle)(range.Style as CellStyle).Wrapped).Wrapped;
		format = formatResolver.ApplyFormats(range, format);
		FillBackground(format, bounds, graphics);
	}

	/// <summary>
	/// Patterned or solid fills cover the whole cell, grid line included. Cells with no fill are
	/// painted white one pixel in from the top-left, which keeps the grid lines visible unless a
	/// border will be drawn on that side.
	/// </summary>
	private void FillBackground(IInternalAddtionalFormat format, Rectangle bounds, Graphics graphics)
	{
		if (bounds.Height <= 0)
		{
			return;
		}
		if (bounds.Width <= 0)
		{
			return;
		}
		Brush brush;
		if (format.FillPattern != ExcelPatternType.None)
		{
			brush = CreateBrush(format);
			graphics.FillRectangle(brush, bounds);
			brush.Dispose();
			return;
		}
		// Shifting by one and shrinking by one keeps the right and bottom edges in place while
		// uncovering the top and left grid line pixels.
		bounds.Offset(1, 1);
		bounds.Width--;
		bounds.Height--;
		IBorders borders = format.Borders;
		// Wherever a border exists, the white fill grows back over the grid line so that no grey
		// line shows around the border drawn later.
		bounds = ExpandOverBorders(bounds, borders);
		brush = Brushes.White;
		graphics.FillRectangle(brush, bounds);
	}

	/// <summary>
	/// Grows the rectangle by one pixel toward each side that has a border; left and top move the
	/// origin, while bottom and right only add size.
	/// </summary>
	private Rectangle ExpandOverBorders(Rectangle bounds, IBorders borders)
	{
		if (borders[BordersLineType.EdgeLeft].LineStyle != LineStyleType.None)
		{
			bounds.Offset(-1, 0);
			bounds.Width++;
		}
		if (borders[BordersLineType.EdgeTop].LineStyle != LineStyleType.None)
		{
			bounds.Offset(0, -1);
			bounds.Height++;
		}
		if (borders[BordersLineType.EdgeBottom].LineStyle != LineStyleType.None)
		{
			bounds.Height++;
		}
		if (borders[BordersLineType.EdgeRight].LineStyle != LineStyleType.None)
		{
			bounds.Width++;
		}
		return bounds;
	}

	/// <summary>
	/// Solid fills use the opaque cell colour. Other patterns become hatch brushes with
	/// PatternColor as foreground and Color as background; patterns missing from the switch fall
	/// back to Percent05, and Angle uses SmallGrid.
	/// </summary>
	private Brush CreateBrush(IInternalAddtionalFormat format)
	{
		if (format.FillPattern == ExcelPatternType.Solid)
		{
			Color color = ToOpaque(format.Color);
			return new SolidBrush(color);
		}
		HatchStyle hatchStyle = HatchStyle.Percent05;
		switch (format.FillPattern)
		{
		case ExcelPatternType.Percent50:
			hatchStyle = HatchStyle.Percent50;
			break;
		case ExcelPatternType.Percent70:
			hatchStyle = HatchStyle.Percent70;
			break;
		case ExcelPatternType.Percent25:
			hatchStyle = HatchStyle.Percent25;
			break;
		case ExcelPatternType.DarkHorizontal:
			hatchStyle = HatchStyle.DarkHorizontal;
			break;
		case ExcelPatternType.DarkVertical:
			hatchStyle = HatchStyle.DarkVertical;
			break;
		case ExcelPatternType.DarkDownwardDiagonal:
			hatchStyle = HatchStyle.DarkDownwardDiagonal;
			break;
		case ExcelPatternType.DarkUpwardDiagonal:
			hatchStyle = HatchStyle.DarkUpwardDiagonal;
			break;
		case ExcelPatternType.ForwardDiagonal:
			hatchStyle = HatchStyle.ForwardDiagonal;
			break;
		case ExcelPatternType.Percent75:
			hatchStyle = HatchStyle.Percent75;
			break;
		case ExcelPatternType.Horizontal:
			hatchStyle = HatchStyle.Horizontal;
			break;
		case ExcelPatternType.Vertical:
			hatchStyle = HatchStyle.Vertical;
			break;
		case ExcelPatternType.LightDownwardDiagonal:
			hatchStyle = HatchStyle.LightDownwardDiagonal;
			break;
		case ExcelPatternType.LightUpwardDiagonal:
			hatchStyle = HatchStyle.LightUpwardDiagonal;
			break;
		case ExcelPatternType.Angle:
			hatchStyle = HatchStyle.SmallGrid;
			break;
		case ExcelPatternType.Percent60:
			hatchStyle = HatchStyle.Percent60;
			break;
		case ExcelPatternType.Percent10:
			hatchStyle = HatchStyle.Percent10;
			break;
		case ExcelPatternType.Percent05:
			hatchStyle = HatchStyle.Percent05;
			break;
		}
		return new HatchBrush(hatchStyle, format.PatternColor, format.Color);
	}

	/// <summary>
	/// Keeps RGB and sets alpha to 255; used for fonts, solid fills and border pens.
	/// </summary>
	private Color ToOpaque(Color color)
	{
		return Color.FromArgb(255, color.R, color.G, color.B);
	}

	/// <summary>
	/// Top maps to Near and Center to Center; every other value, bottom included, maps to Far.
	/// </summary>
	private StringAlignment GetVerticalAlignment(IExtendedFormat format)
	{
		switch (format.VerticalAlignment)
		{
		case VerticalAlignType.Top:
			return StringAlignment.Near;
		case VerticalAlignType.Center:
			return StringAlignment.Center;
		default:
			return StringAlignment.Far;
		}
	}

	/// <summary>
	/// The four edges are always passed on, and DrawSingleLine skips those with no line style;
	/// diagonals are drawn only when their ShowDiagonalLine flag is set.
	/// </summary>
	private void DrawBorders(IBorders borders, Rectangle bounds, Graphics graphics, IXLSRange range)
	{
		IBorder border = borders[BordersLineType.EdgeLeft];
		DrawBorder(borders, border, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom, graphics, range);
		border = borders[BordersLineType.EdgeRight];
		DrawBorder(borders, border, bounds.Right, bounds.Top, bounds.Right, bounds.Bottom, graphics, range);
		border = borders[BordersLineType.EdgeTop];
		DrawBorder(borders, border, bounds.Left, bounds.Top, bounds.Right, bounds.Top, graphics, range);
		border = borders[BordersLineType.EdgeBottom];
		DrawBorder(borders, border, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom, graphics, range);
		border = borders[BordersLineType.DiagonalDown];
		if (border.ShowDiagonalLine)
		{
			DrawBorder(borders, border, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, graphics, range);
		}
		border = borders[BordersLineType.DiagonalUp];
		if (border.ShowDiagonalLine)
		{
			DrawBorder(borders, border, bounds.Left, bounds.Bottom, bounds.Right, bounds.Top, graphics, range);
		}
	}

	/// <summary>
	/// Double lines take a separate path because their two strokes must meet neighbouring borders;
	/// every other style is one pen stroke.
	/// </summary>
	private void DrawBorder(IBorders borders, IBorder border, int x1, int y1, int x2, int y2, Graphics graphics, IXLSRange range)
	{
		if (border.LineStyle == LineStyleType.Double)
		{
			DrawDoubleBorder(borders, border, x1, y1, x2, y2, graphics, range);
			return;
		}
		DrawSingleLine(border, x1, y1, x2, y2, graphics);
	}

	/// <summary>
	/// Draws a double border as two strokes one pixel apart. dx and dy point outward from the cell
	/// for each edge: left is -1,0 and bottom is 0,1; diagonals fall to the default 1,1.
	/// </summary>
	private void DrawDoubleBorder(IBorders borders, IBorder border, int x1, int y1, int x2, int y2, Graphics graphics, IXLSRange range)
	{
		Pen pen = CreatePen(border);
		XlsBorder xlsBorder = border as XlsBorder;
		BordersLineType borderIndex = xlsBorder.BorderIndex;
		int dx;
		int dy;
		switch (borderIndex)
		{
		case BordersLineType.EdgeLeft:
			dx = -1;
			dy = 0;
			break;
		case BordersLineType.EdgeTop:
			dx = 0;
			dy = -1;
			break;
		case BordersLineType.EdgeBottom:
			dx = 0;
			dy = 1;
			break;
		case BordersLineType.EdgeRight:
			dx = 1;
			dy = 0;
			break;
		default:
			dx = 1;
			dy = 1;
			break;
		}
		DrawInnerLine(graphics, pen, borders, borderIndex, x1, y1, x2, y2, dx, dy, range);
		DrawOuterLine(graphics, pen, borders, borderIndex, x1, y1, x2, y2, dx, dy, range);
	}

	/// <summary>
	/// Draws the stroke outside the cell edge. It reads the borders of the cell across that edge so
	/// the stroke's two ends can be lengthened or shortened to join the neighbour's lines.
	/// </summary>
	private void DrawOuterLine(Graphics graphics, Pen pen, IBorders borders, BordersLineType edge, int x1, int y1, int x2, int y2, int dx, int dy, IXLSRange range)
	{
		BordersLineType firstEdge;
		BordersLineType secondEdge;
		GetPerpendicularEdges(edge, out firstEdge, out secondEdge);
		int startDx = dx;
		int endDx = dx;
		int startDy = dy;
		int endDy = dy;
		// The neighbour across the edge is one step in the outward direction.
		int row = range.Row + dy;
		int column = range.Column + dx;
		IBorders neighborBorders = range.Worksheet[row, column].Borders;
		AdjustLineEnd(range.Worksheet, row, column, dx, dy, ref startDx, ref startDy, true, neighborBorders, secondEdge, firstEdge, true);
		AdjustLineEnd(range.Worksheet, row, column, dx, dy, ref endDx, ref endDy, true, neighborBorders, firstEdge, secondEdge, false);
		graphics.DrawLine(pen, x1 + startDx, y1 + startDy, x2 + endDx, y2 + endDy);
	}

	/// <summary>
	/// Draws the stroke on the cell side of the edge, checked against this cell's own perpendicular
	/// borders; the offsets are subtracted, so the stroke sits opposite the outer one.
	/// </summary>
	private void DrawInnerLine(Graphics graphics, Pen pen, IBorders borders, BordersLineType edge, int x1, int y1, int x2, int y2, int dx, int dy, IXLSRange range)
	{
		BordersLineType firstEdge;
		BordersLineType secondEdge;
		GetPerpendicularEdges(edge, out firstEdge, out secondEdge);
		int startDx = dx;
		int endDx = dx;
		int startDy = dy;
		int endDy = dy;
		int row = range.Row;
		int column = range.Column;
		IWorksheet worksheet = range.Worksheet;
		AdjustLineEnd(worksheet, row, column, -dx, -dy, ref startDx, ref startDy, false, borders, secondEdge, firstEdge, true);
		AdjustLineEnd(worksheet, row, column, -dx, -dy, ref endDx, ref endDy, false, borders, firstEdge, secondEdge, false);
		graphics.DrawLine(pen, x1 - startDx, y1 - startDy, x2 - endDx, y2 - endDy);
	}

	/// <summary>
	/// Sets the shift for one end of a double-border stroke. It returns without change when the
	/// probed cell lies outside the workbook's row or column limits, so the end keeps the outward
	/// offset it started with.
	/// </summary>
	private void AdjustLineEnd(IWorksheet sheet, int row, int column, int rowOffset, int columnOffset, ref int dx, ref int dy, bool outer, IBorders borders, BordersLineType neighborEdge, BordersLineType ownEdge, bool isStart)
	{
		int targetRow = row + rowOffset;
		int targetColumn = column + columnOffset;
		IWorkbook workbook = sheet.Workbook;
		int maxRow = workbook.MaxRowCount;
		int maxColumn = workbook.MaxColumnCount;
		if (targetRow <= 0 || targetRow > maxRow)
		{
			return;
		}
		if (targetColumn <= 0 || targetColumn > maxColumn)
		{
			return;
		}
		IBorders neighborBorders = sheet[row + rowOffset, column + columnOffset].Borders;
		bool isDouble;
		// The end counts as meeting a double line if this edge is double or the neighbour's
		// matching edge is; the outer stroke inverts this, so the two strokes adjust in opposite
		// ways.
		if (borders[ownEdge].LineStyle == LineStyleType.Double)
		{
			isDouble = true;
		}
		else
		{
			isDouble = neighborBorders[neighborEdge].LineStyle == LineStyleType.Double;
		}
		if (outer)
		{
			isDouble = !isDouble;
		}
		int shift;
		if (ownEdge != NoEdge && isDouble)
		{
			// Meeting a double line pulls the start back and pushes the end forward by one pixel;
			// otherwise the start moves in and the end moves back.
			shift = isStart ? -1 : 1;
		}
		else
		{
			shift = isStart ? 1 : -1;
		}
		// Only the coordinate along the line is replaced; the other offset keeps the one-pixel
		// outward shift that separates the two strokes.
		if (columnOffset != 0)
		{
			dx = shift;
		}
		else if (rowOffset != 0)
		{
			dy = shift;
		}
	}

	/// <summary>
	/// Top and bottom edges get left and right as their perpendicular edges, and left and right
	/// edges get top and bottom; any other edge leaves both outputs as NoEdge.
	/// </summary>
	private void GetPerpendicularEdges(BordersLineType edge, out BordersLineType firstEdge, out BordersLineType secondEdge)
	{
		firstEdge = NoEdge;
		secondEdge = NoEdge;
		switch (edge)
		{
		case BordersLineType.EdgeTop:
		case BordersLineType.EdgeBottom:
			firstEdge = BordersLineType.EdgeLeft;
			secondEdge = BordersLineType.EdgeRight;
			break;
		case BordersLineType.EdgeLeft:
		case BordersLineType.EdgeRight:
			firstEdge = BordersLineType.EdgeTop;
			secondEdge = BordersLineType.EdgeBottom;
			break;
		}
	}

	private void DrawSingleLine(IBorder border, int x1, int y1, int x2, int y2, Graphics graphics)
	{
		if (border.LineStyle == LineStyleType.None)
		{
			return;
		}
		// The pen is created and disposed for each stroke, so nothing holds GDI resources between
		// cells.
		using (Pen pen = CreatePen(border))
		{
			graphics.DrawLine(pen, x1, y1, x2, y2);
		}
	}

	private Pen CreatePen(IBorder border)
	{
		Color color = ToOpaque(border.Color);
		Pen pen = new Pen(color, GetLineWidth(border));
		pen.DashStyle = GetDashStyle(border);
		return pen;
	}

	/// <summary>
	/// Each border style maps to the nearest GDI+ dash pattern; double and hair lines are solid,
	/// and unknown styles also fall back to solid.
	/// </summary>
	private DashStyle GetDashStyle(IBorder border)
	{
		switch (border.LineStyle)
		{
		case LineStyleType.Thin:
		case LineStyleType.Medium:
		case LineStyleType.Thick:
		case LineStyleType.Double:
		case LineStyleType.Hair:
			return DashStyle.Solid;
		case LineStyleType.Dashed:
		case LineStyleType.MediumDashed:
			return DashStyle.Dash;
		case LineStyleType.Dotted:
			return DashStyle.Dot;
		case LineStyleType.DashDot:
		case LineStyleType.MediumDashDot:
		case LineStyleType.SlantedDashDot:
			return DashStyle.DashDot;
		case LineStyleType.DashDotDot:
		case LineStyleType.MediumDashDotDot:
			return DashStyle.DashDotDot;
		default:
			return DashStyle.Solid;
		}
	}

	/// <summary>
	/// Thin-family styles are 1 px, medium styles 2 px, thick 3 px and hair 0.5 px; any other style
	/// returns 0.
	/// </summary>
	private float GetLineWidth(IBorder border)
	{
		switch (border.LineStyle)
		{
		case LineStyleType.Thin:
		case LineStyleType.Dashed:
		case LineStyleType.Dotted:
		case LineStyleType.Double:
		case LineStyleType.DashDot:
		case LineStyleType.DashDotDot:
		case LineStyleType.SlantedDashDot:
			return 1f;
		case LineStyleType.Medium:
		case LineStyleType.MediumDashed:
		case LineStyleType.MediumDashDot:
		case LineStyleType.MediumDashDotDot:
			return 2f;
		case LineStyleType.Thick:
			return 3f;
		case LineStyleType.Hair:
			return 0.5f;
		default:
			return 0f;
		}
	}

	/// <summary>
	/// Bitmaps are created directly. Metafiles need a reference device context, which is borrowed
	/// from a temporary bitmap of the same size and released before that bitmap is disposed.
	/// </summary>
	private Image CreateImage(int width, int height, ImageType imageType, Stream stream, EmfType emfType)
	{
		switch (imageType)
		{
		case ImageType.Bitmap:
			return new Bitmap(width, height);
		case ImageType.Metafile:
		{
			if (stream == null)
			{
				// With no caller stream the metafile records into a private MemoryStream that only
				// the returned image references.
				stream = new MemoryStream();
			}
			Image image;
			using (Bitmap reference = new Bitmap(width, height))
			{
				using (Graphics graphics = Graphics.FromImage(reference))
				{
					IntPtr hdc = graphics.GetHdc();
					Rectangle frame = new Rectangle(0, 0, width, height);
					// Pixel frame units make the metafile's frame match the summed row and column
					// pixel sizes.
					image = new Metafile(stream, hdc, frame, MetafileFrameUnit.Pixel, emfType);
					graphics.ReleaseHdc();
				}
			}
			return image;
		}
		default:
			// Only the bitmap and metafile image types are supported here.
			throw new ArgumentOutOfRangeException("imageType");
		}
	}

	/// <summary>
	/// Builds a white bitmap with the same size rules as ToImage, but draws no cells.
	/// </summary>
	private Image CreateBlankImage(int firstRow, int firstColumn, int lastRow, int lastColumn, PrefixSumTable rowHeights, PrefixSumTable columnWidths)
	{
		int height = rowHeights.RangeSum(firstRow, lastRow);
		int width = columnWidths.RangeSum(firstColumn, lastColumn);
		Image image = new Bitmap(width, height);
		using (Graphics graphics = Graphics.FromImage(image))
		{
			graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, width, height));
		}
		return image;
	}
}
