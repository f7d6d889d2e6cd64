/*
 * Lays out a table's rows of strings onto one or more pages, or onto a bare canvas when there is
 * no page. For each row it measures the cell text, then draws backgrounds, borders and text, and
 * carries text that did not fit over to the next page. Layout checks the column range and works
 * out the bounds and column widths. It then loops page by page through LayoutOnPage, which puts
 * the header rows first and hands each row to DrawRow; DrawRow calls MeasureRow and then DrawCell
 * for each column. The passes share state in fields: the current page, its client size, the
 * bounds, the column widths, the span map and the pending remainder row. Page, row and cell
 * events, when enabled, can cancel, skip, or change the bounds, start row, style and spans.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Tables;
using System;
using System.Drawing;

internal partial class LightTableLayouter : LayoutElementBase
{
  /// <summary>
  /// The "as" cast yields null when jbh() does not return a PdfTable.
  /// </summary>
  public PdfTable Table() => this.jbh() as PdfTable;

  internal LightTableLayouter(PdfTable table)
    : base(table)
  {
  }

  /// <summary>
  /// The zero-size rectangle makes Layout take the width from the client area, and on a page
  /// LayoutOnPage extends the height to the page bottom.
  /// </summary>
  public void DrawAt(PdfCanvas canvas, PointF location)
  {
    RectangleF bounds = new RectangleF(location, SizeF.Empty);
    this.Draw(canvas, bounds);
  }

  /// <summary>
  /// The canvas kept in jbq is where drawing goes whenever no page is set in jbo, and its
  /// ClientSize stands in for a page size.
  /// </summary>
  public void Draw(PdfCanvas canvas, RectangleF bounds)
  {
    if (canvas == null)
      throw new ArgumentNullException(PdfNamedAction.b("\u0002Û¹\u0001アǣ᧤Ý", 7));
    this.jbq = canvas;
    PdfLayoutParams layoutParams = new PdfLayoutParams();
    layoutParams.Bounds = bounds;
    this.jbk(layoutParams);
  }

  protected override PdfLayoutResult Layout(PdfLayoutParams param)
  {
    int key = 14;
    if (param == null)
      throw new ArgumentNullException(PdfNamedAction.b("\u0002Û¹\u0001アǣ᧤Ý", key));
    // A non-table format is wrapped so that the column range and pagination options can be read
    // from it.
    PdfTableLayoutFormat layoutFormat = this.GetTableFormat(param.Format);
    if (layoutFormat != null)
    {
      this.jbv = layoutFormat.StartColumnIndex;
      this.jbw = layoutFormat.EndColumnIndex;
    }
    // An end column of 0 means "through the last column"; with 5 columns, jbw becomes 4.
    if (this.jbw == 0)
      this.jbw = this.Table().Columns.Count - 1;
    if (this.jbw < this.jbv)
      throw new PdfTableException(PdfNamedAction.b("\u0002æ¬\u0003ふƽᧂज\u0003", key));
    int columnCount = this.Table().Columns.Count;
    // For example, jbv = 1 and jbw = 3 pass with 4 columns, while jbw = 4 fails.
    if (this.jbv < 0 || this.jbv >= columnCount || this.jbw >= columnCount || this.jbw - this.jbv > columnCount)
      throw new PdfTableException(PdfNamedAction.b("\u0002æ¬\u0003ふƽᧂज\u0003", key));
    // jbu records the row that was already pushed whole to a new page; -2 matches no row,
    // including the column header at -1.
    this.jbu = -2;
    this.jbl = null;
    this.jbm = null;
    this.jbo = param.Page;
    this.jbp = this.jbo != null ? this.jbo.GetClientSize() : this.jbq.ClientSize;
    this.jbr = param.Bounds;
    if (layoutFormat != null && param.Format.UsePaginateBounds)
      this.jbr = this.jbh(param);
    // A width of zero or less stretches to the right edge of the client area; with a client width
    // of 595 and X = 50, the width becomes 545.
    if (this.jbr.Width <= 0f)
    {
      float width = this.jbp.Width - this.jbr.X;
      if (width < 0f)
        throw new PdfTableException(PdfNamedAction.b("", key));
      this.jbr.Width = width;
    }
    // The effective bounds are written back so that GetColumnWidths and later pages use the
    // resolved width.
    param.Bounds = this.jbr;
    PdfTableStyle style = this.Table().Style;
    this.jbs = style.CellSpacing;
    // When the header comes from rows, data starts after them; with HeaderRowCount = 2, data
    // begins at row 2.
    int startRow = style.HeaderSource == PdfHeaderSource.Rows ? style.HeaderRowCount : 0;
    this.jbn = this.GetColumnWidths(param.Bounds);
    bool isFirstPage = true;
    LayoutPassState state = null;
    // Each pass lays out one page. The loop ends when the pass is finished (jcb) or a page event
    // cancels; otherwise jbk supplies the next page and layout resumes at the row index in jcd.
    while (true)
    {
      bool cancel = this.OnBeginPageLayout(this.jbo, ref this.jbr, ref startRow);
      if (!cancel)
      {
        state = this.LayoutOnPage(startRow, param, isFirstPage);
        LightTableEndPageLayoutEventArgs endArgs = this.OnEndPageLayout(state);
        cancel = endArgs != null && endArgs.Cancel;
      }
      if (cancel || state.jcb)
        break;
      this.jbo = this.jbk(this.jbo);
      this.jbp = this.jbo != null ? this.jbo.GetClientSize() : this.jbq.ClientSize;
      isFirstPage = false;
      startRow = state.jcd;
      this.jbr = this.jbh(param);
      // A zero height on a later page puts the table at the top of that page.
      if (this.jbr.Height == 0f)
        this.jbr.Y = 0f;
    }
    return this.GetLayoutResult(state);
  }

  private PdfTableLayoutFormat GetTableFormat(PdfTextLayout format)
  {
    PdfTableLayoutFormat pdfTableLayoutFormat = format as PdfTableLayoutFormat;
    if (format != null && pdfTableLayoutFormat == null)
      pdfTableLayoutFormat = new PdfTableLayoutFormat(format);
    return pdfTableLayoutFormat;
  }

  /// <summary>
  /// The result combines the page and used area from the last pass with the next row index and the
  /// last measured cell results in jbm.
  /// </summary>
  private PdfTableLayoutResult GetLayoutResult(LayoutPassState state)
  {
    PdfPageBase page;
    RectangleF bounds;
    if (state != null)
    {
      page = state.jbz;
      bounds = state.jca;
    }
    else
    {
      page = this.jbo;
      bounds = RectangleF.Empty;
    }
    return new PdfTableLayoutResult(page, bounds, state.jcd, this.jbm);
  }

  /// <summary>
  /// Draws rows from startRow, with any header first, until a row fails to fit, splits, is
  /// cancelled or the rows run out. It returns the page, the start row, the next row (jcd), the
  /// used area (jca) and the finished flag (jcb).
  /// </summary>
  private LayoutPassState LayoutOnPage(int startRow, PdfLayoutParams param, bool isFirstPage)
  {
    int rowIndex = startRow;
    RectangleF bounds = this.jbr;
    // On a page, a zero height means the area runs down to the page bottom.
    if (bounds.Height == 0f && this.jbo != null)
      bounds.Height = this.jbp.Height - bounds.Y;
    RectangleF pageBounds = bounds;
    PdfTableStyle style = this.Table().Style;
    PdfPen borderPen = style.BorderPen;
    if (borderPen != null)
      bounds = ApplyBorder(bounds, borderPen, style.BorderOverlapStyle);
    // Trailing cell spacing is reserved because each row adds spacing before itself.
    bounds.Height -= this.jbs;
    bounds.Width -= this.jbs;
    float height = 0f;
    LayoutPassState state = new LayoutPassState();
    bool noRoom = false;
    bool drawHeader = style.ShowHeader && (isFirstPage || style.RepeatHeader);
    bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
    int headerRowCount = style.HeaderRowCount;
    // A header taken from rows is drawn by restarting at row 0; with zero header rows, no header
    // is drawn.
    if (drawHeader && !headerFromColumns)
    {
      if (headerRowCount > 0)
        rowIndex = 0;
      else
        drawHeader = false;
    }
    // The pending remainder is held aside while the header is drawn, so that GetRow does not hand
    // it back as a header row; it is restored once the header is done.
    string[] remainder = this.jbl;
    if (drawHeader)
      this.jbl = null;
    PdfCanvas canvas = this.jbo != null ? this.jbo.Canvas : this.jbq;
    while (true)
    {
      string[] row;
      // The column header uses row index -1; when asns() gives no header row, layout switches
      // straight to data rows.
      if (drawHeader && headerFromColumns)
      {
        rowIndex = -1;
        row = this.Table().asns();
        if (row == null)
        {
          drawHeader = false;
          rowIndex = startRow;
          this.jbl = remainder;
          continue;
        }
        row = this.GetVisibleCells(row);
      }
      else
        row = this.GetRow(rowIndex, param);
      bool stop;
      if (row == null)
      {
        stop = true;
        state.jcb = true;
      }
      else
      {
        bounds.Y += this.jbs;
        bounds.Height -= this.jbs;
        bool rowBroken = this.DrawRow(param, ref rowIndex, row, bounds, out height, drawHeader, out stop);
        bounds.Y += height;
        bounds.Height -= height;
        stop |= rowBroken;
        // A row that gets no height while it is the first data row of the page or a header row
        // cannot move forward on any page; this flag stops the pass, and an exception is thrown
        // once the border is drawn.
        noRoom |= height <= 0f && (startRow == rowIndex || drawHeader);
        stop |= noRoom;
      }
      if (stop)
      {
        if (height > 0f)
          bounds.Y += this.jbs;
        break;
      }
      // A column header takes one row, while row headers continue until rowIndex reaches the
      // header count; with 2 header rows, data starts after rows 0 and 1.
      if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
      {
        drawHeader = false;
        rowIndex = startRow;
        this.jbl = remainder;
      }
    }
    // The used height includes the bottom border width.
    if (borderPen != null)
      bounds.Y += borderPen.Width;
    state.jbz = this.jbo;
    state.jcc = startRow;
    state.jcd = rowIndex;
    state.jca = pageBounds;
    state.jca.Height = bounds.Y - pageBounds.Y;
    RectangleF borderBounds = state.jca;
    if (borderPen != null)
    {
      // The pen is stroked centred on the rectangle, so the border rectangle is inset by half the
      // pen width and is drawn only if its bottom stays inside the client height.
      if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
        borderBounds.Height -= borderPen.Width / 2f;
      borderBounds = ApplyBorder(borderBounds, borderPen, PdfBorderOverlapStyle.Overlap);
      if (borderBounds.Bottom < this.jbp.Height)
      {
        PdfRGBColor color = borderPen.Color;
        // The pen colour's alpha (0–255) becomes a 0–1 transparency; for example, 255 gives 1.
        float alpha = color.A / 255f;
        canvas.Save();
        canvas.SetTransparency(alpha);
        canvas.DrawRectangle(borderPen, borderBounds);
        canvas.Restore();
      }
    }
    // Without a format, or with OnePage layout, the page loop stops after this page even if rows
    // remain.
    state.jcb |= param.Format == null || param.Format.Layout == PdfLayoutType.OnePage;
    if (noRoom || (this.jbl != null && drawHeader))
      throw new PdfTableException(PdfNamedAction.b("", 7));
    return state;
  }

  /// <summary>
  /// Keeps cells jbv through jbw; with jbv = 1 and jbw = 3, it returns 3 cells starting at index 1.
  /// When both are 0, the row is returned unchanged.
  /// </summary>
  private string[] GetVisibleCells(string[] row)
  {
    if (row == null)
      return row;
    if (this.jbw == 0 && this.jbv == 0)
      return row;
    int count = this.jbw - this.jbv + 1;
    string[] cells = new string[count];
    Array.Copy(row, this.jbv, cells, 0, count);
    return cells;
  }

  /// <summary>
  /// Overlap moves each edge in by half the pen width, and Inside by the full width. For a 2-wide
  /// pen, Overlap gives X+1 and Width−2, while Inside gives X+2 and Width−4.
  /// </summary>
  private static RectangleF ApplyBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle overlapStyle)
  {
    if (pen == null)
      return bounds;
    float width = pen.Width;
    if (overlapStyle == PdfBorderOverlapStyle.Overlap)
    {
      float half = width / 2f;
      bounds.X += half;
      bounds.Y += half;
      bounds.Width -= width;
      bounds.Height -= width;
    }
    else if (overlapStyle == PdfBorderOverlapStyle.Inside)
    {
      float twice = width * 2f;
      bounds.X += width;
      bounds.Y += width;
      bounds.Width -= twice;
      bounds.Height -= twice;
    }
    else
      throw new ArgumentException(PdfNamedAction.b("", 14));
    return bounds;
  }

  /// <summary>
  /// Returns true when the row split or must continue on another page. Once the row is complete, it
  /// advances rowIndex and clears jbl; a split row stays at its index, with its leftover text kept
  /// in jbl.
  /// </summary>
  private bool DrawRow(
    PdfLayoutParams param,
    ref int rowIndex,
    string[] row,
    RectangleF bounds,
    out float height,
    bool isHeader,
    out bool cancel)
  {
    int columnCount = this.jbn.Length;
    PdfStringLayoutResult[] results = null;
    bool isHeaderStyle;
    PdfCellStyle cellStyle = this.GetCellStyle(rowIndex, isHeader, out isHeaderStyle);
    // The begin-row event can cancel or skip the row, supply a column span map, replace the cell
    // style or set a minimum height.
    BeginRowLayoutEventArgs rowArgs = this.OnBeginRowLayout(rowIndex, cellStyle);
    bool skipRow = false;
    this.jbt = null;
    height = 0f;
    if (rowArgs != null)
    {
      cancel = rowArgs.Cancel;
      skipRow = rowArgs.Skip;
      this.jbt = rowArgs.ColumnSpanMap;
      cellStyle = rowArgs.CellStyle;
      this.NormalizeColumnSpanMap();
      height = Math.Max(rowArgs.MinimalHeight, height);
    }
    else
      cancel = false;
    if (!cancel)
    {
      float rowHeight = this.MeasureRow(param, rowIndex, row, bounds, out results, cellStyle);
      // A positive measured height is raised to the event's minimum height; zero is kept so that
      // the caller sees the row did not fit.
      height = rowHeight > 0f ? Math.Max(rowHeight, height) : rowHeight;
      this.jbm = results;
    }
    if (height <= 0f || cancel)
    {
      // With no results (as happens on cancel), HasRemainder reports true.
      bool stop = this.HasRemainder(results);
      stop |= this.jbp.Height - bounds.Y <= 0f;
      return stop;
    }
    bounds.Height = height;
    float bottom = bounds.Y + bounds.Height;
    // A row taller than the rest of the page is left for the next page; on a bare canvas there is
    // no such check.
    if (bottom > this.jbp.Height && this.jbo != null)
      return true;
    bool hasRemainder = false;
    RectangleF cellBounds = bounds;
    PdfCanvas canvas = this.jbo != null ? this.jbo.Canvas : this.jbq;
    int skippedCells = 0;
    // A skipped row is measured but not drawn, and its height of 0 lets the next row take its
    // place.
    if (skipRow)
      height = 0f;
    else
    {
      for (int column = 0; column < columnCount; ++column)
      {
        cellBounds.Width = this.GetColumnWidth(column);
        // Columns covered by a span (negative map entries) get no spacing, events or X advance,
        // because GetColumnWidth already added their width to the spanning cell.
        bool spanned = this.jbt != null && this.jbt[column] < 0;
        string text = row[column];
        bool skipCell = false;
        if (!spanned)
        {
          cellBounds.X += this.jbs;
          BeginCellLayoutEventArgs cellArgs = this.OnBeginCellLayout(canvas, rowIndex, column, cellBounds, text);
          if (cellArgs != null)
            skipCell = cellArgs.Skip;
          if (skipCell)
            ++skippedCells;
        }
        PdfStringLayoutResult result = results[column];
        if (!skipCell && !result.Empty)
        {
          // The event's IgnoreColumnFormat, or a header drawn with the header style, selects the
          // cell style's format over the column's format.
          bool useCellFormat = rowArgs != null && rowArgs.IgnoreColumnFormat;
          if (isHeader && isHeaderStyle)
            useCellFormat = true;
          result = this.DrawCell(result, cellBounds, rowIndex, column, cellStyle, useCellFormat);
        }
        if (!spanned)
          this.OnEndCellLayout(canvas, rowIndex, column, cellBounds, text);
        string remainderText = result.Remainder;
        if (remainderText != null && remainderText != string.Empty)
          hasRemainder = true;
        // Each cell is overwritten with its unplaced text, so jbl ends up holding only the
        // leftovers for the next page.
        row[column] = remainderText;
        if (!spanned)
          cellBounds.X += cellBounds.Width;
      }
    }
    // When every cell was skipped by events, the row takes no vertical space.
    if (skippedCells == columnCount)
      height = 0f;
    if (hasRemainder)
      this.jbl = row;
    else
    {
      this.jbl = null;
      ++rowIndex;
    }
    // A cancel from the end-row event replaces the earlier cancel value.
    cancel = this.OnEndRowLayout(rowIndex, !hasRemainder, bounds);
    return hasRemainder;
  }

  /// <summary>
  /// Marks the columns covered by each span as -1; for example, [1,3,0,0,1] becomes [1,3,-1,-1,1].
  /// Spans of 0 and 1 cover nothing, and a negative value supplied by a handler throws.
  /// </summary>
  private void NormalizeColumnSpanMap()
  {
    if (this.jbt == null)
      return;
    int length = this.jbt.Length;
    int index = 0;
    while (index < length)
    {
      int span = this.jbt[index];
      if (span > 1)
      {
        int end = span + index;
        for (++index; index < end && index < length; ++index)
          this.jbt[index] = -1;
      }
      else
      {
        if (span < 0)
          throw new PdfTableException(PdfNamedAction.b("\u0002æ¬\u0003ふƽᧂज\u0003", 4));
        ++index;
      }
    }
  }

  /// <summary>
  /// True when the results are null or any cell still has text left over.
  /// </summary>
  private bool HasRemainder(PdfStringLayoutResult[] results)
  {
    bool flag = false;
    if (results == null)
      return true;
    int length = results.Length;
    int index = 0;
    while (index < length)
    {
      PdfStringLayoutResult pdfStringLayoutResult = results[index];
      if (pdfStringLayoutResult.Remainder != null && pdfStringLayoutResult.Remainder != string.Empty)
      {
        flag = true;
        break;
      }
      ++index;
    }
    return flag;
  }

  /// <summary>
  /// Lays out each cell's text in its column width and the available height, both reduced by border
  /// and padding. It returns the tallest cell height with the padding and border added back, or 0
  /// when the whole row must move to the next page.
  /// </summary>
  private float MeasureRow(
    PdfLayoutParams param,
    int rowIndex,
    string[] row,
    RectangleF bounds,
    out PdfStringLayoutResult[] results,
    PdfCellStyle cellStyle)
  {
    int length = row.Length;
    float height = 0.0f;
    // On a page, the available height is the smaller of the space to the page bottom and the
    // bounds height; without a page it stays 0.
    if (this.jbo != null)
      height = Math.Min(this.jbp.Height - bounds.Y, bounds.Height);
    SizeF cellSize = new SizeF(this.jbn[0], height);
    float borderWidth = cellStyle.BorderPen.Width;
    float cellPadding = this.Table().Style.CellPadding;
    bool isOverlap = this.Table().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
    height = 0.0f;
    // For example, height 100 with border 1 and no overlap gives 98, and padding 2 then gives 94.
    cellSize.Height = Shrink(cellSize.Height, borderWidth, isOverlap);
    if (cellPadding > 0f)
      cellSize.Height = Shrink(cellSize.Height, cellPadding, false);
    results = new PdfStringLayoutResult[length];
    PdfColumnCollection columns = this.Table().Columns;
    int index = 0;
    while (index < length)
    {
      PdfStringLayoutResult pdfStringLayoutResult;
      if (this.jbt != null && this.jbt[index] < 0)
      {
        pdfStringLayoutResult = new PdfStringLayoutResult();
        pdfStringLayoutResult.ccg = SizeF.Empty;
      }
      else
      {
        string str = row[index];
        cellSize.Width = this.GetColumnWidth(index);
        cellSize.Width = Shrink(cellSize.Width, borderWidth, isOverlap);
        if (cellPadding > 0f)
          cellSize.Width = Shrink(cellSize.Width, cellPadding, false);
        if (str == null)
          str = string.Empty;
        else if (str.Equals(string.Empty))
          str = PdfNamedAction.b("\u0002Ê»\u0002メǴ᧾ë\u000eᨧ}\u001a\u0006āň偑ƛᧃ\u0006᧏", 17);
        PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
        PdfStringFormat format = columns[index].StringFormat;
        if (format == null)
          format = cellStyle.StringFormat;
        pdfStringLayoutResult = pdfStringLayouter.Layout(str, cellStyle.Font, format, cellSize);
        // Without cross-page rows, any overflow breaks the row; with them, only FitElement
        // breaking with overflow does.
        bool breakRow = param.Format != null && param.Format.Break == PdfLayoutBreakType.FitElement;
        string remainder = pdfStringLayoutResult.Remainder;
        if (!this.Table().AllowCrossPages)
          breakRow = !string.IsNullOrEmpty(remainder);
        else
          breakRow &= !string.IsNullOrEmpty(remainder);
        // A row is pushed whole to a new page only once. For example, row 7 overflows and jbu
        // becomes 7; if it overflows again on the next page, it is drawn split.
        if (breakRow && this.jbu != rowIndex)
        {
          this.FillResults(results, length, row);
          this.jbu = rowIndex;
          return 0f;
        }
        // With no height left on a page, the cell keeps all its text as remainder and has no size.
        if (cellSize.Height > 0f || this.jbo == null)
        {
          height = Math.Max(pdfStringLayoutResult.ActualSize.Height, height);
        }
        else
        {
          pdfStringLayoutResult = new PdfStringLayoutResult();
          pdfStringLayoutResult.cce = str;
          pdfStringLayoutResult.ccg = SizeF.Empty;
        }
      }
      results[index] = pdfStringLayoutResult;
      ++index;
    }
    // Padding and border are added back by shrinking with a negative amount; text 40 high with
    // padding 2 and border 1 (no overlap) gives 44, then 46.
    if (height > 0f)
    {
      if (this.jbo != null)
        height = Math.Min(bounds.Height, height);
      if (cellPadding > 0f)
        height = Shrink(height, -cellPadding, false);
      height = Shrink(height, -borderWidth, isOverlap);
    }
    return height;
  }

  /// <summary>
  /// Every cell keeps its full text as remainder with an empty size, so HasRemainder reports the
  /// row as unfinished.
  /// </summary>
  private void FillResults(PdfStringLayoutResult[] results, int count, string[] row)
  {
    for (int index = 0; index < count; ++index)
    {
      PdfStringLayoutResult pdfStringLayoutResult = new PdfStringLayoutResult();
      pdfStringLayoutResult.cce = row[index];
      pdfStringLayoutResult.ccg = SizeF.Empty;
      results[index] = pdfStringLayoutResult;
    }
  }

  /// <summary>
  /// Adds the widths of the columns covered by a span, plus spacing between them, and marks those
  /// columns -1. With widths [50,60,70], a span of 2 at column 0 and spacing 4, the result is 114.
  /// The span map is used only when its length matches the width array.
  /// </summary>
  private float GetColumnWidth(int column)
  {
    float width = this.jbn[column];
    if (this.jbt == null || this.jbt.Length != this.jbn.Length)
      return width;
    int span = this.jbt[column];
    if (span <= 1)
      return width;
    float cellSpacing = this.Table().Style.CellSpacing;
    int length = this.jbt.Length;
    int end = span + column;
    for (int index = column + 1; index < end && index < length; ++index)
    {
      width += this.jbn[index] + cellSpacing;
      this.jbt[index] = -1;
    }
    return width;
  }

  /// <summary>
  /// Without overlap the amount is taken off both sides (twice), with overlap once; results clamp
  /// at 0.
  /// </summary>
  private static float Shrink(float value, float amount, bool isOverlap)
  {
    if (!isOverlap)
      value -= amount * 2f;
    else
      value -= amount;
    if (value < 0f)
      value = 0f;
    return value;
  }

  /// <summary>
  /// Paints the background, the border and the text; for columns marked -1 it returns an empty
  /// result.
  /// </summary>
  private PdfStringLayoutResult DrawCell(
    PdfStringLayoutResult result,
    RectangleF bounds,
    int rowIndex,
    int column,
    PdfCellStyle cellStyle,
    bool useCellFormat)
  {
    if (this.jbt == null || this.jbt[column] != -1)
    {
      bool cellBorderOverlap = this.Table().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
      float cellPadding = this.Table().Style.CellPadding;
      PdfPen borderPen = cellStyle.BorderPen;
      PdfBrush backgroundBrush = cellStyle.BackgroundBrush;
      PdfCanvas canvas;
      if (this.jbo != null)
        canvas = this.jbo.Canvas;
      else
        canvas = this.jbq;
      // Without overlap, the cell is first inset by half the pen width so that the stroke stays
      // inside the cell.
      if (!cellBorderOverlap)
        bounds = ApplyBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
      if (backgroundBrush != null)
      {
        float num = this.GetBrushAlpha(backgroundBrush);
        canvas.Save();
        canvas.SetTransparency(num);
        canvas.DrawRectangle((PdfPen) null, backgroundBrush, bounds);
        canvas.Restore();
      }
      if (borderPen != null)
      {
        PdfRGBColor color = borderPen.Color;
        float alpha = color.A / 255f;
        canvas.Save();
        canvas.SetTransparency(alpha);
        canvas.DrawRectangle(borderPen, (PdfBrush) null, bounds);
        canvas.Restore();
      }
      // The text area sits inside the border stroke and then inside the padding on all sides.
      bounds = ApplyBorder(bounds, borderPen, PdfBorderOverlapStyle.Overlap);
      if (cellPadding > 0f)
      {
        bounds.X += cellPadding;
        bounds.Y += cellPadding;
        bounds.Width -= cellPadding * 2f;
        bounds.Height -= cellPadding * 2f;
      }
      if (result.Empty)
        return result;
      PdfColumn tableColumn = this.Table().Columns[column];
      PdfStringFormat format = useCellFormat ? cellStyle.StringFormat : tableColumn.StringFormat;
      if (format == null)
        format = cellStyle.StringFormat;
      RectangleF textBounds = bounds;
      // Where the text area has collapsed to zero width or height, the rectangle canvas.bsn
      // computes for the text size and format is used instead.
      RectangleF alignedBounds = canvas.bsn(result.ActualSize, textBounds.X, textBounds.Y, format);
      if (textBounds.Width <= 0f)
      {
        textBounds.X = alignedBounds.X;
        textBounds.Width = alignedBounds.Width;
      }
      if (textBounds.Height <= 0f)
      {
        textBounds.Y = alignedBounds.Y;
        textBounds.Height = alignedBounds.Height;
      }
      canvas.bsn(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
      return result;
    }
    return new PdfStringLayoutResult();
  }

  /// <summary>
  /// Header rows use HeaderStyle, odd rows AlternateStyle (row 3: 3 &amp; 1 = 1) and even rows
  /// DefaultStyle; any null style falls back to DefaultStyle.
  /// </summary>
  private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool isHeaderStyle)
  {
    PdfTableStyle style = this.Table().Style;
    PdfCellStyle pdfCellStyle;
    isHeaderStyle = false;
    if (isHeader)
    {
      pdfCellStyle = style.HeaderStyle;
      isHeaderStyle = true;
    }
    else if ((rowIndex & 1) > 0)
    {
      pdfCellStyle = style.AlternateStyle;
    }
    else
    {
      pdfCellStyle = style.DefaultStyle;
    }
    if (pdfCellStyle == null)
    {
      pdfCellStyle = style.DefaultStyle;
      isHeaderStyle = false;
    }
    return pdfCellStyle;
  }

  /// <summary>
  /// Removes spacing for n+1 gaps and the outer border, doubled for Inside. With width 500, 3
  /// columns, spacing 2 and a 1-wide Overlap border, this gives 491, which Columns.asow shares over
  /// the column range.
  /// </summary>
  private float[] GetColumnWidths(RectangleF bounds)
  {
    int length = this.jbw - this.jbv + 1;
    PdfTableStyle style = this.Table().Style;
    PdfPen borderPen = style.BorderPen;
    float width = borderPen != null ? borderPen.Width : 0.0f;
    if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
      width *= 2f;
    float available = bounds.Width - style.CellSpacing * (length + 1) - width;
    return this.Table().Columns.asow(available, this.jbv, this.jbw);
  }

  private string[] GetRow(int rowIndex, PdfLayoutParams param)
  {
    // A row with leftover text from the previous page comes before any new row.
    if (this.jbl != null)
    {
      return this.jbl;
    }
    string[] strArray = this.Table().asnr(ref rowIndex);
    string[] cells = this.GetVisibleCells(strArray);
    return cells;
  }

  /// <summary>
  /// Solid brushes use their colour's alpha. Linear gradients use the first linear colour, or the
  /// first interpolation colour when both ends are empty or fully transparent. Other brushes use 1.
  /// </summary>
  private float GetBrushAlpha(PdfBrush brush)
  {
    PdfSolidBrush pdfSolidBrush = brush as PdfSolidBrush;
    PdfLinearGradientBrush linearGradientBrush = brush as PdfLinearGradientBrush;
    float alpha = 1f;
    if (pdfSolidBrush != null)
    {
      PdfRGBColor color = pdfSolidBrush.Color;
      alpha = color.A / 255f;
    }
    else if (linearGradientBrush != null)
    {
      PdfRGBColor startColor = new PdfRGBColor((byte) 0, (byte) 0, (byte) 0);
      PdfRGBColor endColor = new PdfRGBColor((byte) 0, (byte) 0, (byte) 0);
      PdfRGBColor[] linearColors = linearGradientBrush.LinearColors;
      if (linearColors != null)
      {
        startColor = linearColors[0];
        endColor = linearColors[1];
      }
      if ((startColor.IsEmpty && endColor.IsEmpty) || (startColor.A == 0 && endColor.A == 0))
        startColor = linearGradientBrush.InterpolationColors.Colors[0];
      alpha = startColor.A / 255f;
    }
    return alpha;
  }

  private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRowIndex)
  {
    // The handler can cancel the page or replace the bounds and the start row in place.
    bool cancel = false;
    if (this.jbh().RaiseBeginPageLayout)
    {
      LightTableBeginPageLayoutEventArgs beginPageLayoutEventArgs = new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
      this.jbh().bhp(beginPageLayoutEventArgs);
      cancel = beginPageLayoutEventArgs.Cancel;
      bounds = beginPageLayoutEventArgs.Bounds;
      startRowIndex = beginPageLayoutEventArgs.StartRowIndex;
    }
    return cancel;
  }

  private LightTableEndPageLayoutEventArgs OnEndPageLayout(LayoutPassState state)
  {
    LightTableEndPageLayoutEventArgs layoutEventArgs = null;
    if (this.jbh().RaiseEndPageLayout)
    {
      PdfTableLayoutResult layoutResult = this.GetLayoutResult(state);
      // When the last row finished, jcd is already past it, so one is taken off; with rows 0–9
      // done, jcd is 10 and the end index is 9.
      int endRowIndex = state.jcd;
      if (this.jbl == null)
        --endRowIndex;
      layoutEventArgs = new LightTableEndPageLayoutEventArgs(layoutResult, state.jcc, endRowIndex);
      this.jbh().bhp(layoutEventArgs);
    }
    return layoutEventArgs;
  }

  private BeginRowLayoutEventArgs OnBeginRowLayout(int rowIndex, PdfCellStyle cellStyle)
  {
    BeginRowLayoutEventArgs rowLayoutEventArgs = null;
    // Row and cell events are dispatched through the Table().asnr overloads only when their Raise
    // flag is set.
    if (this.Table().RaiseBeginRowLayout)
    {
      rowLayoutEventArgs = new BeginRowLayoutEventArgs(rowIndex, cellStyle);
      this.Table().asnr(rowLayoutEventArgs);
    }
    return rowLayoutEventArgs;
  }

  private bool OnEndRowLayout(int rowIndex, bool completed, RectangleF bounds)
  {
    bool cancel = false;
    if (this.Table().RaiseEndRowLayout)
    {
      EndRowLayoutEventArgs rowLayoutEventArgs = new EndRowLayoutEventArgs(rowIndex, completed, bounds);
      this.Table().asnr(rowLayoutEventArgs);
      cancel = rowLayoutEventArgs.Cancel;
    }
    return cancel;
  }

  private BeginCellLayoutEventArgs OnBeginCellLayout(
    PdfCanvas canvas,
    int rowIndex,
    int column,
    RectangleF bounds,
    string value)
  {
    BeginCellLayoutEventArgs cellLayoutEventArgs = null;
    if (this.Table().RaiseBeginCellLayout)
    {
      cellLayoutEventArgs = new BeginCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
      this.Table().asnr(cellLayoutEventArgs);
    }
    return cellLayoutEventArgs;
  }

  private void OnEndCellLayout(
    PdfCanvas canvas,
    int rowIndex,
    int column,
    RectangleF bounds,
    string value)
  {
    if (this.Table().RaiseEndCellLayout)
    {
      EndCellLayoutEventArgs cellLayoutEventArgs = new EndCellLayoutEventArgs(canvas, rowIndex, column, bounds, value);
      this.Table().asnr(cellLayoutEventArgs);
    }
  }

  private partial class LayoutPassState
  {
  }
}
