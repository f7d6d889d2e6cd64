/*
 * Draws a rectangular block of worksheet cells (a row and column range) onto a new image, either a
 * bitmap or an EMF metafile. RenderImage sizes the image from the row and column metrics, then
 * DrawSheet paints it in fixed layers: a white fill, gridlines, cell and merged-region
 * backgrounds, cell texts, merged-region content, and finally pictures. Each cell is positioned by
 * pixel offsets from the first row and column of the range. Text may spill into blank neighbouring
 * cells. Borders are drawn per cell after its text, and double borders are joined to the borders
 * of adjacent cells.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;

internal partial class WorksheetImageRenderer
{
  /// <summary>
  /// Marker for "no adjacent edge"; GetAdjacentEdges returns it for any border index other than the
  /// four straight edges, such as the diagonals.
  /// </summary>
  private const BordersLineType NoEdge = (BordersLineType) (-1);

  /// <summary>
  /// Returns a bitmap of the range without saving it anywhere, because the stream passed on is
  /// null.
  /// </summary>
  public Image Render(XlsWorksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
  {
    return (Image) this.RenderToStream(worksheet, firstRow, firstColumn, lastRow, lastColumn, ImageType.Bitmap, (Stream) null);
  }

  /// <summary>
  /// Returns an EMF metafile of the range, recorded into the given stream with the requested EMF
  /// type.
  /// </summary>
  public Image RenderMetafile(XlsWorksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn, System.Drawing.Imaging.EmfType emfType, Stream stream)
  {
    return this.RenderImage(worksheet, firstRow, firstColumn, lastRow, lastColumn, ImageType.Metafile, stream, emfType);
  }

  /// <summary>
  /// Renders with the default EMF type EmfOnly, which only matters when imageType is Metafile.
  /// </summary>
  public Image RenderToStream(XlsWorksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn, ImageType imageType, Stream stream)
  {
    return this.RenderImage(worksheet, firstRow, firstColumn, lastRow, lastColumn, imageType, stream, System.Drawing.Imaging.EmfType.EmfOnly);
  }

  /// <summary>
  /// Builds SheetMetrics for rows and columns from the worksheet's pixel-size callbacks and sizes
  /// the image from the whole range. It then draws the sheet and, only for bitmaps with a stream,
  /// encodes the result into that stream. Metafiles are written while they are drawn, so they need
  /// no save step here. The caller owns the returned image.
  /// </summary>
  public Image RenderImage(
    XlsWorksheet worksheet,
    int firstRow,
    int firstColumn,
    int lastRow,
    int lastColumn,
    ImageType imageType,
    Stream stream,
    System.Drawing.Imaging.EmfType emfType)
  {
    SheetMetrics.aw rowHeight = new SheetMetrics.aw(worksheet.GetRowHeightPixels);
    SheetMetrics.aw columnWidth = new SheetMetrics.aw(worksheet.GetColumnWidthPixels);
    SheetMetrics rows = new SheetMetrics(rowHeight);
    SheetMetrics columns = new SheetMetrics(columnWidth);
    // The span from the first to the last row or column becomes the image height and width, so
    // both ends of the range are inclusive.
    int height = rows.nzf(firstRow, lastRow);
    int width = columns.nzf(firstColumn, lastColumn);
    Image image = this.CreateImage(width, height, imageType, stream, emfType);
    this.DrawSheet(image, worksheet, firstRow, firstColumn, lastRow, lastColumn, rows, columns, width, height);
    // For a metafile, the stream was already given to the Metafile constructor, so saving again
    // would write a second copy.
    if (imageType == ImageType.Bitmap && stream != null)
    {
      // A freshly created Bitmap reports MemoryBmp as its raw format, which has no GDI+ encoder,
      // so BMP is used instead.
      System.Drawing.Imaging.ImageFormat format = image.RawFormat.Equals((object) System.Drawing.Imaging.ImageFormat.MemoryBmp) ? System.Drawing.Imaging.ImageFormat.Bmp : image.RawFormat;
      image.Save(stream, format);
    }
    return image;
  }

  /// <summary>
  /// Layer order matters: each step paints over the earlier ones. Cell backgrounds cover gridlines,
  /// text lies over backgrounds, merged regions are drawn after ordinary cells, and pictures end up
  /// on top. The Graphics is disposed at the end, which also ends recording when the image is a
  /// metafile.
  /// </summary>
  private void DrawSheet(
    Image image,
    XlsWorksheet worksheet,
    int firstRow,
    int firstColumn,
    int lastRow,
    int lastColumn,
    SheetMetrics rows,
    SheetMetrics columns,
    int width,
    int height)
  {
    using (Graphics graphics = Graphics.FromImage(image))
    {
      // The white base makes areas not covered by any cell show white, not transparent, in bitmaps
      // and metafiles alike.
      graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, width, height));
      this.DrawGridLines(worksheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rows, columns, width, height);
      // Backgrounds are painted for every cell, merged or not, before the merged regions paint
      // their own backgrounds over them.
      this.ForEachCell(worksheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rows, columns, new WorksheetImageRenderer.CellDrawCallback(this.DrawCellBackground));
      this.ForEachMergedRegion(worksheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rows, columns, new WorksheetImageRenderer.GridDrawCallback(this.DrawMergedRegionBackground));
      this.DrawCellTexts(worksheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rows, columns);
      this.ForEachMergedRegion(worksheet, firstRow, firstColumn, lastRow, lastColumn, graphics, rows, columns, new WorksheetImageRenderer.GridDrawCallback(this.DrawMergedRegionContent));
      // Pictures come last so that cell contents never hide them.
      this.DrawPictures(worksheet, graphics, firstRow, firstColumn, lastRow, lastColumn, rows, columns);
    }
  }

  /// <summary>
  /// Walks the range row by row, left to right, and calls the callback with each cell's pixel
  /// rectangle relative to the image origin. The callback always receives the same cursor object,
  /// moved to the next cell each time, so it must not keep the reference.
  /// </summary>
  private void ForEachCell(
    XlsWorksheet worksheet,
    int firstRow,
    int firstColumn,
    int lastRow,
    int lastColumn,
    Graphics graphics,
    SheetMetrics rows,
    SheetMetrics columns,
    WorksheetImageRenderer.CellDrawCallback callback)
  {
    // One cursor is reused for all cells instead of creating a range object per cell.
    CellCursor cursor = new CellCursor(worksheet.AppImplementation, worksheet);
    int row = firstRow;
    while (row <= lastRow)
    {
      // Offset of this row from the top of the image: the span from firstRow to the previous row,
      // taken as zero for the first row.
      int top = rows.nzf(firstRow, row - 1);
      int rowHeight = rows.nzf(row);
      // Rows of zero height (hidden rows) are skipped completely, so the callback is never called
      // for their cells.
      if (rowHeight > 0)
      {
        int column = firstColumn;
        while (column <= lastColumn)
        {
          int left = columns.nzf(firstColumn, column - 1);
          cursor.ResetRowColumn(row, column);
          int columnWidth = columns.nzf(column);
          callback((IXLSRange) cursor, new Rectangle(left, top, columnWidth, rowHeight), graphics);
          ++column;
        }
      }
      ++row;
    }
  }

  /// <summary>
  /// Draws the text and borders of every visible cell that is not part of a merged region; merged
  /// regions are drawn later by DrawMergedRegionContent. Zero-height rows and zero-width columns
  /// are skipped.
  /// </summary>
  private void DrawCellTexts(
    XlsWorksheet worksheet,
    int firstRow,
    int firstColumn,
    int lastRow,
    int lastColumn,
    Graphics graphics,
    SheetMetrics rows,
    SheetMetrics columns)
  {
    CellCursor cursor = new CellCursor(worksheet.AppImplementation, worksheet);
    // A second cursor is passed to GetTextBounds so it can probe neighbouring cells without moving
    // the main cursor.
    CellCursor neighbor = new CellCursor(worksheet.AppImplementation, worksheet);
    for (int row = firstRow; row <= lastRow; ++row)
    {
      int top = rows.nzf(firstRow, row - 1);
      int rowHeight = rows.nzf(row);
      if (rowHeight > 0)
      {
        for (int column = firstColumn; column <= lastColumn; ++column)
        {
          int left = columns.nzf(firstColumn, column - 1);
          cursor.ResetRowColumn(row, column);
          // Merged cells are left out here because their content is drawn over the whole merged
          // rectangle in a later layer.
          if (!cursor.HasMerged)
          {
            int columnWidth = columns.nzf(column);
            if (columnWidth > 0)
            {
              Rectangle cellBounds = new Rectangle(left, top, columnWidth, rowHeight);
              Rectangle textBounds = this.GetTextBounds((IXLSRange) cursor, cellBounds, columns, firstColumn, neighbor);
              this.DrawCell(cursor, cellBounds, textBounds, graphics);
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Widens a cell's text rectangle across blank neighbouring cells when unwrapped string text is
  /// wider than its own column, the way spreadsheet text overflows. It returns the original bounds
  /// when no spill is needed. The neighbor cursor is moved as a side effect.
  /// </summary>
  private Rectangle GetTextBounds(
    IXLSRange cell,
    Rectangle bounds,
    SheetMetrics columns,
    int firstColumn,
    CellCursor neighbor)
  {
    Rectangle result = bounds;
    // Only string results spill. Blank cells, wrapped text, and numbers without a formula string
    // result keep their own cell bounds.
    if (cell.IsBlank || cell.IsWrapText || !cell.HasString && cell.FormulaStringValue == null)
      return result;
    int row = cell.Row;
    int column = cell.Column;
    int lastColumn = column;
    XlsWorksheet worksheet = cell.Worksheet as XlsWorksheet;
    int maxColumnCount = worksheet.ParentWorkbook.MaxColumnCount;
    SizeF textSize = worksheet.yg(cell, false, false);
    int availableWidth = columns.nzf(column);
    int textWidth = (int) textSize.Width;
    // Text that fits its own column needs no widening.
    if (textWidth <= availableWidth)
      return result;
    // Right-aligned text spills leftwards (step -1); every other alignment spills to the right.
    int step = cell.Style.HorizontalAlignment != HorizontalAlignType.Right ? 1 : -1;
    neighbor.ResetRowColumn(row, lastColumn + step);
    // Adds blank neighbours one at a time until the accumulated width holds the text, a non-blank
    // cell is reached, or the column index reaches a sheet limit. Example: a 150-pixel text in a
    // 64-pixel column with blank 64-pixel neighbours grows to 128 and then 192 pixels, taking two
    // extra columns.
    while (neighbor.IsBlank && lastColumn < maxColumnCount && lastColumn > 0 && textWidth > availableWidth)
    {
      availableWidth += columns.nzf(neighbor.Column);
      lastColumn += step;
      neighbor.ResetRowColumn(row, lastColumn + step);
    }
    // After a leftward spill, lastColumn is below column, so the two are ordered before the
    // rectangle is built from them.
    int startColumn = Math.Min(lastColumn, column);
    int endColumn = Math.Max(lastColumn, column);
    int x = columns.nzf(firstColumn, startColumn - 1);
    int width = columns.nzf(startColumn, endColumn);
    result = new Rectangle(x, bounds.Y, width, bounds.Height);
    return result;
  }

  /// <summary>
  /// Draws the gridlines only when the sheet shows them. It draws one horizontal line at the top
  /// plus one at the bottom of each row, then one vertical line at the left plus one at the right
  /// of each column. The lines run across the full image size.
  /// </summary>
  private void DrawGridLines(
    XlsWorksheet worksheet,
    int firstRow,
    int firstColumn,
    int lastRow,
    int lastColumn,
    Graphics graphics,
    SheetMetrics rows,
    SheetMetrics columns,
    int width,
    int height)
  {
    if (!worksheet.GridLinesVisible)
      return;
    // The shared LightGray system pen is used for the default colour; otherwise a pen is built
    // from the palette colour and disposed at the end.
    Pen pen = worksheet.DefaultGridlineColor ? System.Drawing.Pens.LightGray : new Pen(worksheet.Workbook.GetPaletteColor(worksheet.GridLineColor));
    graphics.DrawLine(pen, 0, 0, width, 0);
    int row = firstRow;
    int y = 0;
    while (row <= lastRow)
    {
      // The y position accumulates row sizes, so a zero-height row draws its line at the same y as
      // the row before it.
      y += rows.nzf(row);
      graphics.DrawLine(pen, 0, y, width, y);
      ++row;
    }
    graphics.DrawLine(pen, 0, 0, 0, height);
    int column = firstColumn;
    int x = 0;
    while (column <= lastColumn)
    {
      x += columns.nzf(column);
      graphics.DrawLine(pen, x, 0, x, height);
      ++column;
    }
    // Only the pen created here is disposed; system pens are shared and cannot be disposed.
    if (!worksheet.DefaultGridlineColor)
      pen.Dispose();
  }

  /// <summary>
  /// Draws every picture whose rectangle overlaps the rendered range, measured in sheet pixel
  /// coordinates, then moves it into image coordinates. Parts that fall outside the image are
  /// clipped by the image bounds.
  /// </summary>
  private void DrawPictures(
    XlsWorksheet worksheet,
    Graphics graphics,
    int firstRow,
    int firstColumn,
    int lastRow,
    int lastColumn,
    SheetMetrics rows,
    SheetMetrics columns)
  {
    if (!worksheet.HasPictures)
      return;
    IPictures pictures = worksheet.Pictures;
    // Sheet-space bounds of the range, computed with nze from the row and column just before the
    // range and from its last row and column.
    int left = columns.nze(firstColumn - 1);
    int top = rows.nze(firstRow - 1);
    int right = columns.nze(lastColumn);
    int bottom = rows.nze(lastRow);
    int count = pictures.Count;
    for (int index = 0; index < count; ++index)
    {
      IPictureShape picture = pictures[index];
      // The edge tests are inclusive, so a picture that only touches the range boundary is still
      // drawn.
      if (picture.Top <= bottom && picture.Left <= right && picture.Left + picture.Width >= left && picture.Top + picture.Height >= top)
      {
        Rectangle destination = new Rectangle(picture.Left, picture.Top, picture.Width, picture.Height);
        // Shifting by the range's top-left corner turns sheet coordinates into coordinates on the
        // image.
        destination.Offset(-left, -top);
        graphics.DrawImage(picture.Picture, destination);
      }
    }
  }

  /// <summary>
  /// Looks up the cell's extended format by its index in the workbook's format list and hands it to
  /// DrawCellContent.
  /// </summary>
  private void DrawCell(
    CellCursor cell,
    Rectangle cellBounds,
    Rectangle textBounds,
    Graphics graphics)
  {
    if (cell == null)
      throw new ArgumentNullException("");
    if (graphics == null)
      throw new ArgumentNullException("");
    int index = cell.ExtendedFormatIndex;
    this.DrawCellContent(cell.Workbook.InnerExtFormats.GetAt(index), (IXLSRange) cell, cellBounds, textBounds, graphics);
  }

  /// <summary>
  /// Resolves the effective format through formatApplier, then sets font colour, wrapping and
  /// alignment. It draws the number text either straight or rotated, and finally the borders. Text
  /// uses textBounds, which may cover spilled columns, while borders always use the cell's own
  /// cellBounds.
  /// </summary>
  private void DrawCellContent(
    ExtendedFormat2 format,
    IXLSRange cell,
    Rectangle cellBounds,
    Rectangle textBounds,
    Graphics graphics)
  {
    // The format returned by ApplyFormats replaces the stored one for every later styling
    // decision, including the borders.
    format = formatApplier.ApplyFormats(cell, format);
    IFont font = format.__n5feceb66ffc86f38d952786c();
    Color color = this.ToOpaque(font.Color);
    Brush brush = (Brush) new SolidBrush(color);
    // Wrapping is allowed only when this format flag is set; otherwise NoWrap keeps the text on
    // one line so it can spill.
    StringFormat stringFormat = format.__n031b4af5197ec30a926f48cf() ? new StringFormat() : new StringFormat(StringFormatFlags.NoWrap);
    stringFormat.Alignment = this.GetHorizontalAlignment((IExtendedFormat) format, cell);
    stringFormat.LineAlignment = this.GetVerticalAlignment((IExtendedFormat) format);
    stringFormat.Trimming = StringTrimming.None;
    string text = cell.NumberText;
    // A rotation value of 255 stacks the characters vertically, one per line, before the text is
    // drawn.
    text = this.StackVertically(text, format.__n670671cd97404156226e5079());
    System.Drawing.Font nativeFont = font.GenerateNativeFont();
    if (format.__n6f4b6612125fb3a0daecd279() == "")
      text = this.FormatLongNumber(text);
    // The values 255 (stacked) and 0 (horizontal) are drawn without a transform; any other
    // rotation value goes through DrawRotatedString.
    if (format.__n670671cd97404156226e5079() == (int) byte.MaxValue || format.__n670671cd97404156226e5079() == 0)
      graphics.DrawString(text, nativeFont, brush, (RectangleF) textBounds, stringFormat);
    else
      this.DrawRotatedString(textBounds, format, cell, text, graphics, nativeFont, brush, stringFormat);
    brush.Dispose();
    // Borders are drawn after the text so that spilled or overflowing text does not cover them.
    this.DrawBorders(format.__n73475cb40a568e8da8a045ce(), cellBounds, graphics, cell);
  }

  /// <summary>
  /// Reformats numeric text longer than 12 characters with a custom pattern made only of '0'
  /// placeholders. The pattern's length depends on where a decimal point appears within the first
  /// 12 characters. Text that does not parse as a double is returned unchanged.
  /// </summary>
  private string FormatLongNumber(string text)
  {
    double value;
    if (!double.TryParse(text, out value))
      return text;
    // Short numbers, trimmed to 12 characters or fewer, keep their original text.
    if (text.Trim().Length <= 12)
      return text;
    // pointIndex zeros, then one '0', then 10 - pointIndex zeros are joined. Example:
    // "3.14159265358979" has its point at index 1, giving 1 + 1 + 9 = 11 placeholders.
    int pointIndex = text.Substring(0, 12).IndexOf('.');
    string integerPart = "";
    string fractionPart = "";
    for (int index = 0; index < pointIndex; ++index)
      integerPart += "0";
    for (int index = 0; index < 10 - pointIndex; ++index)
      fractionPart += "0";
    return value.ToString(integerPart + "0" + fractionPart);
  }

  /// <summary>
  /// Draws text rotated about the top-left corner of its bounds. The rotated text's bounding box is
  /// aligned inside the bounds by appending a translation to the rotation matrix. The graphics
  /// state is saved and restored so that the transform does not leak into cells drawn later.
  /// </summary>
  private void DrawRotatedString(
    Rectangle bounds,
    ExtendedFormat2 format,
    IXLSRange cell,
    string text,
    Graphics graphics,
    System.Drawing.Font font,
    Brush brush,
    StringFormat stringFormat)
  {
    // Save and Restore wrap the Transform change; without them every later cell would be drawn
    // rotated.
    GraphicsState state = graphics.Save();
    Matrix matrix = new Matrix();
    int angle = this.ToAngle(format.__n670671cd97404156226e5079());
    SizeF textSize = (cell.Worksheet as XlsWorksheet).yg(cell, false, false);
    double originX = (double) bounds.X;
    double originY = (double) bounds.Y;
    // Rotating about the bounds origin leaves that origin where it is, so the transformed point
    // below rounds back to bounds.X and bounds.Y.
    matrix.RotateAt((float) angle, new PointF((float) originX, (float) originY));
    PointF[] origin = new PointF[1]
    {
      new PointF((float) originX, (float) originY)
    };
    matrix.TransformPoints(origin);
    int x = (int) Math.Round((double) origin[0].X);
    int y = (int) Math.Round((double) origin[0].Y);
    // Corners of the unrotated text box after rotation by the raw rotation value, used only to
    // measure how far the rotated box reaches.
    PointF[] corners = this.GetRotatedCorners(textSize, format.__n670671cd97404156226e5079());
    PointF offset = this.GetAlignmentOffset(corners, bounds, stringFormat.Alignment, stringFormat.LineAlignment);
    // MatrixOrder.Append applies the alignment shift after the rotation, so the shift is measured
    // along the screen axes, not along the rotated text.
    matrix.Translate(offset.X, offset.Y, MatrixOrder.Append);
    graphics.Transform = matrix;
    graphics.DrawString(text, font, brush, (float) x, (float) y, stringFormat);
    graphics.Restore(state);
  }

  /// <summary>
  /// Rotates the four corners of a box of the given size about (0,0) and returns them. Example: a
  /// 100 by 20 box rotated by 90 gives corners (0,0), (-20,0), (-20,100) and (0,100).
  /// </summary>
  private PointF[] GetRotatedCorners(SizeF size, int rotation)
  {
    Matrix matrix = new Matrix();
    PointF[] points = new PointF[4]
    {
      new PointF(0.0f, 0.0f),
      new PointF(0.0f, size.Height),
      new PointF(size.Width, size.Height),
      new PointF(size.Width, 0.0f)
    };
    matrix.Rotate((float) rotation);
    matrix.TransformPoints(points);
    return points;
  }

  /// <summary>
  /// Turns rotated corner points into a translation that aligns their bounding box within the
  /// bounds. Near moves the minimum to zero, while Center and Far are derived from the maximum.
  /// Example: the corners of a 100 by 20 box rotated by 90 give minX -20 and maxX 0, so Near gives
  /// x 20 and Far in a 64-wide cell gives x 64.
  /// </summary>
  private PointF GetAlignmentOffset(
    PointF[] points,
    Rectangle bounds,
    StringAlignment horizontal,
    StringAlignment vertical)
  {
    float x = 0.0f;
    float y = 0.0f;
    float minX = float.MaxValue;
    float minY = float.MaxValue;
    float maxX = float.MinValue;
    float maxY = float.MinValue;
    for (int index = 0; index < points.Length; ++index)
    {
      PointF point = points[index];
      if ((double) point.X < (double) minX)
        minX = point.X;
      if ((double) point.X > (double) maxX)
        maxX = point.X;
      if ((double) point.Y < (double) minY)
        minY = point.Y;
      if ((double) point.Y > (double) maxY)
        maxY = point.Y;
    }
    // Alignments other than Near, Center and Far leave the offset at zero.
    switch (horizontal)
    {
      case StringAlignment.Near:
        x = -minX;
        break;
      case StringAlignment.Center:
        x = (float) (((double) bounds.Width - (double) maxX) / 2.0);
        break;
      case StringAlignment.Far:
        x = (float) ((double) bounds.Width - (double) maxX);
        break;
    }
    switch (vertical)
    {
      case StringAlignment.Near:
        y = -minY;
        break;
      case StringAlignment.Center:
        y = (float) (((double) bounds.Height - (double) maxY) / 2.0);
        break;
      case StringAlignment.Far:
        y = (float) ((double) bounds.Height - (double) maxY);
        break;
    }
    return new PointF(x, y);
  }

  /// <summary>
  /// Maps the stored rotation to a drawing angle: 1 to 90 become 0 to -90, and values above 90 have
  /// 90 subtracted. Examples: 45 gives -45 and 135 gives 45.
  /// </summary>
  private int ToAngle(int rotation)
  {
    return rotation <= 90 ? -rotation : rotation - 90;
  }

  /// <summary>
  /// Only rotation 255 changes the text: a newline is inserted after every character. Example:
  /// "abc" becomes "a\nb\nc\n". Empty text is returned unchanged.
  /// </summary>
  private string StackVertically(string text, int rotation)
  {
    if (rotation == (int) byte.MaxValue)
    {
      StringBuilder stringBuilder = new StringBuilder(text);
      int index = 0;
      int position = 1;
      int length = text.Length;
      for (; index < length; ++index)
      {
        // Each insert adds one character, so the next slot lies two positions further on.
        stringBuilder.Insert(position, '\n');
        position += 2;
      }
      text = stringBuilder.ToString();
    }
    return text;
  }

  /// <summary>
  /// Callback for ForEachCell that paints one cell's fill, using the format from the cell's style
  /// after formatApplier has run over it.
  /// </summary>
  private void DrawCellBackground(IXLSRange cell, Rectangle bounds, Graphics graphics)
  {
    ExtendedFormat2 format = ((CellStyleAdapter) (cell.Style as CellStyle).Wrapped).Wrapped;
    format = formatApplier.ApplyFormats(cell, format);
    this.FillBackground((IInternalAddtionalFormat) format, bounds, graphics);
  }

  /// <summary>
  /// Paints a cell's background. Cells with no pattern get white drawn one pixel inside the cell
  /// edges, so the gridlines stay visible. Patterned cells fill the whole rectangle, which covers
  /// the gridlines. Empty rectangles are ignored.
  /// </summary>
  private void FillBackground(IInternalAddtionalFormat format, Rectangle bounds, Graphics graphics)
  {
    if (bounds.Width <= 0 || bounds.Height <= 0)
      return;
    // Example: bounds (0,0,64,20) become (1,1,63,19). A left border then widens this back to
    // (0,1,64,19) through AdjustForBorders.
    if (format.FillPattern == ExcelPatternType.None)
    {
      bounds.Offset(1, 1);
      --bounds.Width;
      --bounds.Height;
      IBorders borders = format.Borders;
      bounds = this.AdjustForBorders(bounds, borders);
      graphics.FillRectangle((Brush) System.Drawing.Brushes.White, bounds);
    }
    else
    {
      // The brush made by CreateBrush belongs to this method and is disposed right after the fill.
      Brush brush = this.CreateBrush(format);
      graphics.FillRectangle(brush, bounds);
      brush.Dispose();
    }
  }

  /// <summary>
  /// Grows the inset rectangle back by one pixel on each side that has a border line, so white
  /// covers the gridline where a border will be drawn over it.
  /// </summary>
  private Rectangle AdjustForBorders(Rectangle bounds, IBorders borders)
  {
    if (borders[BordersLineType.EdgeLeft].LineStyle != LineStyleType.None)
    {
      bounds.Offset(-1, 0);
      ++bounds.Width;
    }
    if (borders[BordersLineType.EdgeTop].LineStyle != LineStyleType.None)
    {
      bounds.Offset(0, -1);
      ++bounds.Height;
    }
    if (borders[BordersLineType.EdgeBottom].LineStyle != LineStyleType.None)
      ++bounds.Height;
    if (borders[BordersLineType.EdgeRight].LineStyle != LineStyleType.None)
      ++bounds.Width;
    return bounds;
  }

  /// <summary>
  /// Solid fills use the cell colour made opaque. Every other pattern becomes a HatchBrush with
  /// PatternColor in front and Color behind.
  /// </summary>
  private Brush CreateBrush(IInternalAddtionalFormat format)
  {
    Brush brush;
    if (format.FillPattern == ExcelPatternType.Solid)
    {
      Color color = this.ToOpaque(format.Color);
      brush = (Brush) new SolidBrush(color);
    }
    else
    {
      // Percent05 is the fallback for any pattern not listed in the switch.
      HatchStyle hatchStyle = HatchStyle.Percent05;
      switch (format.FillPattern)
      {
        case ExcelPatternType.Percent05:
          hatchStyle = HatchStyle.Percent05;
          break;
        case ExcelPatternType.Percent10:
          hatchStyle = HatchStyle.Percent10;
          break;
        case ExcelPatternType.Percent25:
          hatchStyle = HatchStyle.Percent25;
          break;
        case ExcelPatternType.Percent50:
          hatchStyle = HatchStyle.Percent50;
          break;
        case ExcelPatternType.Percent60:
          hatchStyle = HatchStyle.Percent60;
          break;
        case ExcelPatternType.Percent70:
          hatchStyle = HatchStyle.Percent70;
          break;
        case ExcelPatternType.Percent75:
          hatchStyle = HatchStyle.Percent75;
          break;
        case ExcelPatternType.LightDownwardDiagonal:
          hatchStyle = HatchStyle.LightDownwardDiagonal;
          break;
        case ExcelPatternType.LightUpwardDiagonal:
          hatchStyle = HatchStyle.LightUpwardDiagonal;
          break;
        case ExcelPatternType.DarkDownwardDiagonal:
          hatchStyle = HatchStyle.DarkDownwardDiagonal;
          break;
        case ExcelPatternType.DarkUpwardDiagonal:
          hatchStyle = HatchStyle.DarkUpwardDiagonal;
          break;
        case ExcelPatternType.DarkVertical:
          hatchStyle = HatchStyle.DarkVertical;
          break;
        case ExcelPatternType.DarkHorizontal:
          hatchStyle = HatchStyle.DarkHorizontal;
          break;
        case ExcelPatternType.Vertical:
          hatchStyle = HatchStyle.Vertical;
          break;
        case ExcelPatternType.Horizontal:
          hatchStyle = HatchStyle.Horizontal;
          break;
        case ExcelPatternType.ForwardDiagonal:
          hatchStyle = HatchStyle.ForwardDiagonal;
          break;
        case ExcelPatternType.Angle:
          hatchStyle = HatchStyle.SmallGrid;
          break;
      }
      // The hatch colours are used as given, so unlike the solid case their alpha is kept.
      brush = (Brush) new HatchBrush(hatchStyle, format.PatternColor, format.Color);
    }
    return brush;
  }

  /// <summary>
  /// Keeps the RGB channels and forces alpha to 255, so transparency in stored colours never
  /// reaches the output.
  /// </summary>
  private Color ToOpaque(Color color)
  {
    int alpha = (int) byte.MaxValue;
    return Color.FromArgb(alpha, (int) color.R, (int) color.G, (int) color.B);
  }

  /// <summary>
  /// Top maps to Near and Center to Center; every other vertical alignment, bottom included, maps
  /// to Far.
  /// </summary>
  private StringAlignment GetVerticalAlignment(IExtendedFormat format)
  {
    StringAlignment stringAlignment = StringAlignment.Near;
    switch (format.VerticalAlignment)
    {
      case VerticalAlignType.Top:
        stringAlignment = StringAlignment.Near;
        break;
      case VerticalAlignType.Center:
        stringAlignment = StringAlignment.Center;
        break;
      default:
        stringAlignment = StringAlignment.Far;
        break;
    }
    return stringAlignment;
  }

  /// <summary>
  /// Converts the horizontal alignment into a StringAlignment. General alignment depends on the
  /// content: stacked text is centred, text is left-aligned, and numbers are right-aligned unless
  /// their number format is a text format. Alignments not listed stay Near.
  /// </summary>
  private StringAlignment GetHorizontalAlignment(IExtendedFormat format, IXLSRange cell)
  {
    StringAlignment stringAlignment = StringAlignment.Near;
    switch (format.HorizontalAlignment)
    {
      case HorizontalAlignType.General:
        // Stacked vertical text (rotation 255) is centred under General alignment.
        if (format.Rotation == (int) byte.MaxValue)
        {
          stringAlignment = StringAlignment.Center;
          break;
        }
        // Under General, anything other than a plain number or a numeric formula result is
        // left-aligned.
        if (!cell.HasNumber && (!cell.HasFormula || cell.FormulaStringValue != null || cell.HasFormulaErrorValue || cell.HasFormulaBoolValue))
        {
          stringAlignment = StringAlignment.Near;
          break;
        }
        // For numbers, the cell's number format decides: values shown as text stay left, all
        // others go right.
        CellNumberFormat numberFormat = (cell.Worksheet.Workbook as XlsWorkbook).InnerFormats.aswr(format.NumberFormatIndex);
        stringAlignment = numberFormat.GetFormatType(cell.NumberValue) == CellFormatType.Text ? StringAlignment.Near : StringAlignment.Far;
        break;
      case HorizontalAlignType.Left:
      case HorizontalAlignType.Fill:
      case HorizontalAlignType.Justify:
        stringAlignment = StringAlignment.Near;
        break;
      case HorizontalAlignType.Center:
      case HorizontalAlignType.CenterAcrossSelection:
        stringAlignment = StringAlignment.Center;
        break;
      case HorizontalAlignType.Right:
        stringAlignment = StringAlignment.Far;
        break;
    }
    return stringAlignment;
  }

  /// <summary>
  /// Draws the four edges on the cell's own rectangle. The diagonals are drawn only when their
  /// ShowDiagonalLine flag is set.
  /// </summary>
  private void DrawBorders(IBorders borders, Rectangle bounds, Graphics graphics, IXLSRange cell)
  {
    IBorder left = borders[BordersLineType.EdgeLeft];
    this.DrawBorder(borders, left, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom, graphics, cell);
    IBorder right = borders[BordersLineType.EdgeRight];
    this.DrawBorder(borders, right, bounds.Right, bounds.Top, bounds.Right, bounds.Bottom, graphics, cell);
    IBorder top = borders[BordersLineType.EdgeTop];
    this.DrawBorder(borders, top, bounds.Left, bounds.Top, bounds.Right, bounds.Top, graphics, cell);
    IBorder bottom = borders[BordersLineType.EdgeBottom];
    this.DrawBorder(borders, bottom, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom, graphics, cell);
    // The DiagonalDown line runs from bottom-left to top-right, and the DiagonalUp line from
    // top-left to bottom-right.
    IBorder diagonalDown = borders[BordersLineType.DiagonalDown];
    if (diagonalDown.ShowDiagonalLine)
      this.DrawBorder(borders, diagonalDown, bounds.Left, bounds.Bottom, bounds.Right, bounds.Top, graphics, cell);
    IBorder diagonalUp = borders[BordersLineType.DiagonalUp];
    if (!diagonalUp.ShowDiagonalLine)
      return;
    this.DrawBorder(borders, diagonalUp, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, graphics, cell);
  }

  /// <summary>
  /// Chooses the drawing route by line style: nothing for None, two offset lines for Double, and
  /// one line for every other style.
  /// </summary>
  private void DrawBorder(
    IBorders borders,
    IBorder border,
    int x1,
    int y1,
    int x2,
    int y2,
    Graphics graphics,
    IXLSRange cell)
  {
    switch (border.LineStyle)
    {
      case LineStyleType.None:
        break;
      case LineStyleType.Double:
        this.DrawDoubleBorder(borders, border, x1, y1, x2, y2, graphics, cell);
        break;
      default:
        this.DrawSimpleBorder(border, x1, y1, x2, y2, graphics);
        break;
    }
  }

  /// <summary>
  /// Draws a double border as two one-pixel-offset lines, one inside and one outside the edge. The
  /// offset points outward from the cell: left is (-1,0), top (0,-1), right (1,0), bottom (0,1),
  /// and any other index (1,1).
  /// </summary>
  private void DrawDoubleBorder(
    IBorders borders,
    IBorder border,
    int x1,
    int y1,
    int x2,
    int y2,
    Graphics graphics,
    IXLSRange cell)
  {
    int offsetX;
    int offsetY;
    Pen pen = this.CreatePen(border);
    XlsBorder xlsBorder = border as XlsBorder;
    BordersLineType borderIndex = xlsBorder.BorderIndex;
    // The border index comes from XlsBorder, so this method needs an XlsBorder instance, not any
    // IBorder.
    switch (borderIndex)
    {
      case BordersLineType.EdgeLeft:
        offsetX = -1;
        offsetY = 0;
        break;
      case BordersLineType.EdgeTop:
        offsetX = 0;
        offsetY = -1;
        break;
      case BordersLineType.EdgeRight:
        offsetX = 1;
        offsetY = 0;
        break;
      case BordersLineType.EdgeBottom:
        offsetX = 0;
        offsetY = 1;
        break;
      default:
        offsetX = 1;
        offsetY = 1;
        break;
    }
    // The inner line subtracts its deltas and the outer line adds them, which places the two
    // strokes on opposite sides of the edge line.
    this.DrawInnerLine(graphics, pen, borders, borderIndex, x1, y1, x2, y2, offsetX, offsetY, cell);
    this.DrawOuterLine(graphics, pen, borders, borderIndex, x1, y1, x2, y2, offsetX, offsetY, cell);
  }

  /// <summary>
  /// Draws the outer stroke of a double border, shifted by the offset, with each end moved along
  /// the line by AdjustLineEnd. The borders of the cell across the edge are read and passed on as
  /// the neighbour's borders.
  /// </summary>
  private void DrawOuterLine(
    Graphics graphics,
    Pen pen,
    IBorders borders,
    BordersLineType borderIndex,
    int x1,
    int y1,
    int x2,
    int y2,
    int offsetX,
    int offsetY,
    IXLSRange cell)
  {
    BordersLineType firstEdge;
    BordersLineType secondEdge;
    this.GetAdjacentEdges(borderIndex, out firstEdge, out secondEdge);
    int startX = offsetX;
    int endX = offsetX;
    int startY = offsetY;
    int endY = offsetY;
    // The cell on the other side of the edge, for example the cell to the left for a left edge.
    int row = cell.Row + offsetY;
    int column = cell.Column + offsetX;
    IBorders neighborBorders = cell.Worksheet[row, column].Borders;
    this.AdjustLineEnd(cell.Worksheet, row, column, offsetX, offsetY, ref startX, ref startY, true, neighborBorders, secondEdge, firstEdge, true);
    this.AdjustLineEnd(cell.Worksheet, row, column, offsetX, offsetY, ref endX, ref endY, true, neighborBorders, firstEdge, secondEdge, false);
    graphics.DrawLine(pen, x1 + startX, y1 + startY, x2 + endX, y2 + endY);
  }

  /// <summary>
  /// Draws the inner stroke of a double border. Its deltas are subtracted, and the cell's own
  /// borders are checked in the opposite step direction from the outer line.
  /// </summary>
  private void DrawInnerLine(
    Graphics graphics,
    Pen pen,
    IBorders borders,
    BordersLineType borderIndex,
    int x1,
    int y1,
    int x2,
    int y2,
    int offsetX,
    int offsetY,
    IXLSRange cell)
  {
    BordersLineType firstEdge;
    BordersLineType secondEdge;
    this.GetAdjacentEdges(borderIndex, out firstEdge, out secondEdge);
    int startX = offsetX;
    int endX = offsetX;
    int startY = offsetY;
    int endY = offsetY;
    int row = cell.Row;
    int column = cell.Column;
    IWorksheet worksheet = cell.Worksheet;
    // The start end checks firstEdge against the neighbour's secondEdge, and the end checks the
    // reverse. For a left edge these are Top for the start and Bottom for the end.
    this.AdjustLineEnd(worksheet, row, column, -offsetX, -offsetY, ref startX, ref startY, false, borders, secondEdge, firstEdge, true);
    this.AdjustLineEnd(worksheet, row, column, -offsetX, -offsetY, ref endX, ref endY, false, borders, firstEdge, secondEdge, false);
    graphics.DrawLine(pen, x1 - startX, y1 - startY, x2 - endX, y2 - endY);
  }

  /// <summary>
  /// Sets one end of a double-border stroke to shift by one pixel along the line. A double border
  /// on either the own edge or the matching neighbour edge picks one direction, and otherwise the
  /// opposite; invert swaps the two. With the inner line's subtraction and the outer line's
  /// addition, both strokes shorten by one pixel at an end that meets a double border and lengthen
  /// by one otherwise.
  /// </summary>
  private void AdjustLineEnd(
    IWorksheet worksheet,
    int row,
    int column,
    int rowStep,
    int columnStep,
    ref int deltaX,
    ref int deltaY,
    bool invert,
    IBorders borders,
    BordersLineType neighborEdge,
    BordersLineType ownEdge,
    bool isStart)
  {
    int neighborRow = row + rowStep;
    int neighborColumn = column + columnStep;
    IWorkbook workbook = worksheet.Workbook;
    int maxRowCount = workbook.MaxRowCount;
    int maxColumnCount = workbook.MaxColumnCount;
    // Neighbours outside 1..MaxRowCount or 1..MaxColumnCount leave the deltas at their starting
    // offset values.
    if (neighborRow <= 0 || neighborRow > maxRowCount || neighborColumn <= 0 || neighborColumn > maxColumnCount)
      return;
    IBorders neighborBorders = worksheet[neighborRow, neighborColumn].Borders;
    // A double border on either side of the joint counts as a double joint.
    bool isDouble = borders[ownEdge].LineStyle == LineStyleType.Double || neighborBorders[neighborEdge].LineStyle == LineStyleType.Double;
    if (invert)
      isDouble = !isDouble;
    int shift;
    // NoEdge, used for diagonals, always takes the non-double branch.
    if (ownEdge != NoEdge && isDouble)
      shift = isStart ? -1 : 1;
    else
      shift = isStart ? 1 : -1;
    // Only the component along the line changes: deltaX when columnStep is non-zero, otherwise
    // deltaY. The other component keeps its offset.
    if (columnStep != 0)
      deltaX = shift;
    else if (rowStep != 0)
      deltaY = shift;
  }

  /// <summary>
  /// Returns the two edges that meet the ends of a straight edge: top and bottom for vertical
  /// edges, left and right for horizontal ones. Any other index gets NoEdge for both.
  /// </summary>
  private void GetAdjacentEdges(
    BordersLineType borderIndex,
    out BordersLineType firstEdge,
    out BordersLineType secondEdge)
  {
    firstEdge = NoEdge;
    secondEdge = NoEdge;
    switch (borderIndex)
    {
      case BordersLineType.EdgeLeft:
      case BordersLineType.EdgeRight:
        firstEdge = BordersLineType.EdgeTop;
        secondEdge = BordersLineType.EdgeBottom;
        break;
      case BordersLineType.EdgeTop:
      case BordersLineType.EdgeBottom:
        firstEdge = BordersLineType.EdgeLeft;
        secondEdge = BordersLineType.EdgeRight;
        break;
    }
  }

  /// <summary>
  /// Draws one straight line with a pen built from the border and disposes that pen right away.
  /// </summary>
  private void DrawSimpleBorder(IBorder border, int x1, int y1, int x2, int y2, Graphics graphics)
  {
    switch (border.LineStyle)
    {
      case LineStyleType.None:
        break;
      default:
        using (Pen pen = this.CreatePen(border))
          graphics.DrawLine(pen, x1, y1, x2, y2);
        break;
    }
  }

  /// <summary>
  /// Builds a pen from the border's opaque colour, a width from its line style, and a matching dash
  /// pattern; the caller must dispose it.
  /// </summary>
  private Pen CreatePen(IBorder border)
  {
    Color color = this.ToOpaque(border.Color);
    float width = this.GetLineWidth(border);
    Pen pen = new Pen(color, width);
    pen.DashStyle = this.GetDashStyle(border);
    return pen;
  }

  /// <summary>
  /// Dashed, dotted and dash-dot styles map to their GDI+ dash styles; every other style, including
  /// Hair and Double, draws solid.
  /// </summary>
  private DashStyle GetDashStyle(IBorder border)
  {
    DashStyle dashStyle = DashStyle.Solid;
    switch (border.LineStyle)
    {
      case LineStyleType.Dashed:
      case LineStyleType.MediumDashed:
        dashStyle = DashStyle.Dash;
        break;
      case LineStyleType.Dotted:
        dashStyle = DashStyle.Dot;
        break;
      case LineStyleType.DashDot:
      case LineStyleType.MediumDashDot:
      case LineStyleType.SlantedDashDot:
        dashStyle = DashStyle.DashDot;
        break;
      case LineStyleType.DashDotDot:
      case LineStyleType.MediumDashDotDot:
        dashStyle = DashStyle.DashDotDot;
        break;
    }
    return dashStyle;
  }

  /// <summary>
  /// Width by weight: thin-style lines are 1, medium 2, thick 3 and hair 0.5; any other style, None
  /// included, gives 0.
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
        return 0.0f;
    }
  }

  /// <summary>
  /// Creates the drawing target. A bitmap is created directly. A metafile is recorded into the
  /// stream, with a temporary bitmap supplying the device context for the reference resolution. Any
  /// other image type throws.
  /// </summary>
  private Image CreateImage(
    int width,
    int height,
    ImageType imageType,
    Stream stream,
    System.Drawing.Imaging.EmfType emfType)
  {
    Image image;
    switch (imageType)
    {
      case ImageType.Bitmap:
        image = (Image) new Bitmap(width, height);
        break;
      case ImageType.Metafile:
        // Without a stream the metafile is recorded into a new MemoryStream that the image keeps
        // using.
        if (stream == null)
          stream = (Stream) new MemoryStream();
        // The temporary bitmap and its Graphics exist only to supply the device context, and the
        // HDC is released before they are disposed.
        using (Image reference = (Image) new Bitmap(width, height))
        {
          using (Graphics graphics = Graphics.FromImage(reference))
          {
            IntPtr hdc = graphics.GetHdc();
            Rectangle frame = new Rectangle(0, 0, width, height);
            // MetafileFrameUnit.Pixel makes the frame match the pixel size worked out from the
            // sheet metrics.
            image = (Image) new System.Drawing.Imaging.Metafile(stream, hdc, frame, System.Drawing.Imaging.MetafileFrameUnit.Pixel, emfType);
            graphics.ReleaseHdc();
          }
        }
        break;
      default:
        throw new ArgumentOutOfRangeException("");
    }
    return image;
  }

  /// <summary>
  /// Returns a white bitmap the size of the range, computed the same way as in RenderImage; the
  /// caller owns it.
  /// </summary>
  private Image CreateBlankBitmap(
    int firstRow,
    int firstColumn,
    int lastRow,
    int lastColumn,
    SheetMetrics rows,
    SheetMetrics columns)
  {
    int height = rows.nzf(firstRow, lastRow);
    int width = columns.nzf(firstColumn, lastColumn);
    Image image = (Image) new Bitmap(width, height);
    Graphics graphics = Graphics.FromImage(image);
    using (graphics)
      graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, width, height));
    return image;
  }

  /// <summary>
  /// Provides the formats actually used when drawing, via ApplyFormats on each cell's stored
  /// format. One instance is shared by all calls on this renderer.
  /// </summary>
  private ConditionalFormatApplier formatApplier = new ConditionalFormatApplier();

  /// <summary>
  /// Per-cell drawing step used by ForEachCell; bounds is the cell's rectangle in image pixels.
  /// </summary>
  private delegate void CellDrawCallback(IXLSRange cell, Rectangle bounds, Graphics graphics);

  /// <summary>
  /// Per-merged-region drawing step; firstRow and firstColumn give the range origin so the region
  /// can be placed in image coordinates.
  /// </summary>
  private delegate void GridDrawCallback(
    XlsWorksheet worksheet,
    MergeCellsRecord.CellRange2 range,
    int firstRow,
    int firstColumn,
    Graphics graphics,
    SheetMetrics rows,
    SheetMetrics columns);
}
