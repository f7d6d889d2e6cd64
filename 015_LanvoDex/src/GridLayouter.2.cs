/*
 * Lays out a PdfGrid onto a canvas or a run of pages, splitting rows and columns that do not fit.
 * DrawInBounds starts a layout through LayoutCore; LayoutContent then fixes the page, canvas and
 * bounds and splits the columns into ranges. LayoutOnPage draws the headers and rows once per
 * range, asks DrawRow whether each row fit, and opens pages through CreateNextPage when one did
 * not. The current page, canvas, bounds and column range live in fields that the drawing methods
 * read and advance, so LayoutContent must set them before any row is drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Grid;

internal class GridLayouter : LayoutWidgetBase
{
  /// <summary>
  /// Each entry is an inclusive pair of first and last column index, laid out together as one
  /// vertical slice of the grid.
  /// </summary>
  private List<int[]> columnRanges;
  private PdfCanvas currentCanvas;
  private PdfPageBase currentPage;
  private SizeF currentPageClientSize;
  private RectangleF currentBounds;
  /// <summary>
  /// Inclusive column range of the slice being drawn, copied from columnRanges before each pass.
  /// </summary>
  private int cellStartIndex;
  private int cellEndIndex;
  /// <summary>
  /// Passed by reference to the begin-page event so handlers can change it; nothing else here reads
  /// it.
  /// </summary>
  private int startRowIndex;
  private PointF startLocation;
  /// <summary>
  /// Height given to each cell while a broken row continues on a later page, or zero on the row's
  /// first page.
  /// </summary>
  private float rowBreakPageHeight;

  internal PdfGrid Grid
  {
    get
    {
      return this.LayoutWidget as PdfGrid;
    }
  }

  internal GridLayouter(PdfGrid grid)
    : base(grid)
  {
    this.columnRanges = new List<int[]>();
  }

  public void DrawAtPoint(PdfCanvas canvas, PointF location)
  {
    // An empty size gives a zero width, which LayoutContent replaces with the full canvas client
    // width.
    this.DrawInBounds(canvas, new RectangleF(location, SizeF.Empty));
  }

  public void DrawInBounds(PdfCanvas canvas, RectangleF bounds)
  {
    if (canvas == null)
      throw new ArgumentNullException("");
    this.currentCanvas = canvas;
    PdfLayoutParams layoutParams = new PdfLayoutParams();
    layoutParams.Bounds = bounds;
    this.LayoutCore(layoutParams);
  }

  protected override PdfLayoutResult LayoutContent(PdfLayoutParams layoutParams)
  {
    if (layoutParams == null)
      throw new ArgumentNullException("");
    this.currentPage = layoutParams.Page;
    // Without a page, the canvas passed to DrawInBounds supplies both the drawing surface and the
    // client size.
    this.currentPageClientSize = this.currentPage == null ? this.currentCanvas.ClientSize : this.currentPage.GetClientSize();
    this.currentCanvas = this.currentPage == null ? this.currentCanvas : this.currentPage.Canvas;
    this.currentBounds = new RectangleF(layoutParams.Bounds.Location, this.currentCanvas.ClientSize);
    // A width of zero or less keeps the canvas client width; height always comes from the canvas.
    this.currentBounds.Width = layoutParams.Bounds.Width <= 0.0 ? this.currentBounds.Width : layoutParams.Bounds.Width;
    this.startLocation = layoutParams.Bounds.Location;
    if (this.Grid.Style.AllowHorizontalOverflow)
    {
      this.Grid.byk();
      this.ComputeColumnRanges();
    }
    else
    {
      this.Grid.bye(this.currentBounds);
      // Without horizontal overflow, one range covering every column is drawn in a single pass.
      this.columnRanges.Add(new int[2]{ 0, this.Grid.Columns.Count - 1 });
    }
    return this.LayoutOnPage(layoutParams);
  }

  private PdfGridLayoutResult LayoutOnPage(PdfLayoutParams layoutParams)
  {
    PdfGridLayoutFormat pageLayout = this.GetGridLayoutFormat(layoutParams.Format);
    Dictionary<PdfPageBase, int[]> layoutedPages = new Dictionary<PdfPageBase, int[]>();
    foreach (int[] range in this.columnRanges)
    {
      this.cellStartIndex = range[0];
      this.cellEndIndex = range[1];
      // A cancelled begin-page event stops all remaining column ranges, not just this one.
      if (this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex))
        break;
      foreach (PdfGridRow header in this.Grid.Headers)
        this.DrawRow(header);
      int index = 0;
      int rowCount = this.Grid.Rows.Count;
      foreach (PdfGridRow row in this.Grid.Rows)
      {
        ++index;
        float startY = this.currentBounds.Y;
        if (this.currentPage != null && !layoutedPages.ContainsKey(this.currentPage))
          layoutedPages.Add(this.currentPage, range);
        RowLayoutState state = this.DrawRow(row);
        // True when DrawRow moved nothing down, meaning the row was refused because it did not fit
        // in the space left.
        bool rowSkipped = startY == this.currentBounds.Y;
        // The state is false when the row was not finished on this page; the loop then closes the
        // page and, if crossing pages is allowed, redraws the rest on a new page until it
        // completes.
        while (!state.GetOverflowed() && layoutParams.Page != null)
        {
          PdfGridLayoutResult pageResult = this.GetLayoutResult();
          // When a child grid has moved past its starting page, each cell of the row is drawn
          // again through bzm on the current canvas, stepping X by the wider of cell and column
          // width and skipping the columns a span covers.
          if (layoutParams.Page != this.currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
          {
            RectangleF cellBounds = new RectangleF(pageLayout.PaginateBounds.Location, new SizeF(layoutParams.Bounds.Width, pageResult.Bounds.Height));
            cellBounds.X += layoutParams.Bounds.X;
            for (int cellIndex = 0; cellIndex < row.Cells.Count; ++cellIndex)
            {
              PdfGridCell cell = row.Cells[cellIndex];
              float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
              cell.bzm(ref this.currentCanvas, new RectangleF(cellBounds.Location, new SizeF(cellWidth, cellBounds.Height)));
              cellBounds.X += cellWidth;
              cellIndex += cell.ColumnSpan - 1;
            }
          }
          PdfGridEndPageLayoutEventArgs args = this.RaiseEndPageLayout(pageResult);
          // A refused row leaves the loop here and is retried after the new-page block below.
          if (args.Cancel || rowSkipped)
            break;
          if (!this.Grid.AllowCrossPages)
          {
            // With page crossing off, a new page is opened only if rows remain, and the row is not
            // redrawn.
            if (index < rowCount)
              this.currentPage = this.CreateNextPage(pageLayout);
            break;
          }
          this.currentPage = this.CreateNextPage(pageLayout);
          state = this.DrawRow(row);
        }
        // A refused row moves to a fresh page unless layout is one-page or the begin-page event
        // cancels. The old left offset is kept: X 50 with empty paginate bounds gives new X 0 + 50
        // = 50.
        if (!state.GetOverflowed() && layoutParams.Page != null && pageLayout.Layout != PdfLayoutType.OnePage && rowSkipped
          && !this.RaiseBeginPageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex))
        {
          this.startLocation.X = this.currentBounds.X;
          this.currentPage = this.CreateNextPage(pageLayout);
          this.startLocation.Y = this.currentBounds.Y;
          this.currentBounds.X += this.startLocation.X;
          if (this.Grid.RepeatHeader)
          {
            foreach (PdfGridRow header in this.Grid.Headers)
              this.DrawRow(header);
          }
          this.DrawRow(row);
        }
        // After a nested grid, layout continues from the page and bottom where that grid ended.
        if (row.NestedGridLayoutResult != null)
        {
          this.currentPage = row.NestedGridLayoutResult.Page;
          this.currentCanvas = this.currentPage.Canvas;
          this.startLocation = row.NestedGridLayoutResult.Bounds.Location;
          this.currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
          // If the nested grid ran onto later pages, the row's cells are redrawn on every page
          // after the start page up to the last one, at full height on the middle pages and down
          // to the nested bottom on the last.
          if (layoutParams.Page != this.currentPage)
          {
            PdfSection section = this.currentPage.Section;
            int firstIndex = section.ahti(layoutParams.Page) + 1;
            int lastIndex = section.ahti(this.currentPage);
            for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; ++pageIndex)
            {
              PdfCanvas pageCanvas = section[pageIndex].Canvas;
              PointF location = pageLayout.PaginateBounds.Location;
              float cellHeight = pageIndex == lastIndex ? row.NestedGridLayoutResult.Bounds.Bottom : this.currentBounds.Height;
              if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                location.X += layoutParams.Bounds.X;
              for (int cellIndex = 0; cellIndex < row.Cells.Count; ++cellIndex)
              {
                PdfGridCell cell = row.Cells[cellIndex];
                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                cell.bzm(ref pageCanvas, new RectangleF(location, new SizeF(cellWidth, cellHeight)));
                location.X += cellWidth;
                cellIndex += cell.ColumnSpan - 1;
              }
            }
          }
        }
      }
      // Every column range except the last is followed by a new page.
      if (this.columnRanges.IndexOf(range) < this.columnRanges.Count - 1 && layoutParams.Page != null && pageLayout.Layout != PdfLayoutType.OnePage)
        this.currentPage = this.CreateNextPage(pageLayout);
    }
    PdfGridLayoutResult result = this.GetLayoutResult();
    if (this.Grid.Style.AllowHorizontalOverflow && this.Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
      this.ReArrangePages(layoutedPages);
    this.RaiseEndPageLayout(result);
    return result;
  }

  /// <summary>
  /// Removes every page recorded during layout and adds them back in strides so each range's pages
  /// come after one another. With two ranges over four pages listed A, B, C, D, the step is 2:
  /// index 0 adds A and C, index 1 adds B and D, giving A, C, B, D. Pages already added are
  /// skipped, and only PdfNewPage instances are added back.
  /// </summary>
  private void ReArrangePages(Dictionary<PdfPageBase, int[]> layoutedPages)
  {
    PdfDocumentBase document = this.currentPage.Document;
    List<PdfPageBase> pdfPageBaseList = new List<PdfPageBase>();
    foreach (PdfPageBase page in layoutedPages.Keys)
    {
      page.Section = null;
      pdfPageBaseList.Add(page);
      document.Pages.Remove(page);
    }
    for (int index = 0; index < layoutedPages.Count; ++index)
    {
      int step = Math.Max(1, layoutedPages.Count / this.columnRanges.Count);
      for (int pageIndex = index; pageIndex < layoutedPages.Count; pageIndex += step)
      {
        PdfPageBase pdfPageBase = pdfPageBaseList[pageIndex];
        if (document.Pages.IndexOf(pdfPageBase) == -1 && pdfPageBase is PdfNewPage)
          document.Pages.Add(pdfPageBase as PdfNewPage);
      }
    }
  }

  /// <summary>
  /// Draws one row in the current column range and reports through the state whether it finished on
  /// this page; a row refused for lack of space leaves the bounds unchanged.
  /// </summary>
  private RowLayoutState DrawRow(PdfGridRow row)
  {
    RowLayoutState state = new RowLayoutState();
    float spanHeight = 0.0f;
    // For row spans, the rows under the largest span are summed; if they exceed the bounds height,
    // spanning cells are split where the page bottom is crossed.
    if (row.RowSpanExists)
    {
      int maxSpan = 0;
      int rowIndex = this.Grid.Rows.IndexOf(row);
      foreach (PdfGridCell cell in row.Cells)
        maxSpan = Math.Max(maxSpan, cell.RowSpan);
      for (int index = rowIndex; index < rowIndex + maxSpan; ++index)
        spanHeight += this.Grid.Rows[index].Height;
      if (spanHeight > this.currentBounds.Height)
      {
        spanHeight = 0.0f;
        foreach (PdfGridCell cell in row.Cells)
        {
          maxSpan = cell.RowSpan;
          for (int index = rowIndex; index < rowIndex + maxSpan; ++index)
          {
            spanHeight += this.Grid.Rows[index].Height;
            if (this.currentBounds.Y + spanHeight > this.currentPageClientSize.Height)
            {
              for (int cellIndex = 0; cellIndex < this.Grid.Rows[rowIndex].Cells.Count; ++cellIndex)
              {
                if (this.Grid.Rows[rowIndex].Cells[cellIndex].RowSpan != maxSpan)
                  continue;
                // A span of 4 crossing the bottom at its third row gives rowsOnPage 2: the first
                // cell keeps span 2, and the cell where it breaks takes span 2 with the same
                // value, format and style, marked as a new merge start.
                int rowsOnPage = index - rowIndex;
                PdfGridCell firstCell = this.Grid.Rows[rowIndex].Cells[cellIndex];
                PdfGridCell splitCell = this.Grid.Rows[index].Cells[cellIndex];
                firstCell.RowSpan = rowsOnPage == 0 ? 1 : rowsOnPage;
                splitCell.RowSpan = maxSpan - rowsOnPage;
                splitCell.StringFormat = firstCell.StringFormat;
                splitCell.Style = firstCell.Style;
                splitCell.ColumnSpan = firstCell.ColumnSpan;
                splitCell.Value = firstCell.Value;
                this.Grid.Rows[index - 1].RowSpanExists = false;
                splitCell.IsRowMergeContinue = false;
                splitCell.IsRowMergeStart = true;
              }
              break;
            }
          }
          spanHeight = 0.0f;
        }
      }
    }
    // A row already broken on an earlier page is measured by what remains of it, not its full
    // height.
    float height = row.RowBreakHeight > 0.0f ? row.RowBreakHeight : row.Height;
    // A row taller than a whole page can never fit. With page crossing it is drawn in pieces;
    // without it, it is drawn clipped and reported unfinished so the caller moves on.
    if (height > this.currentPageClientSize.Height)
    {
      if (this.Grid.AllowCrossPages)
      {
        state.SetOverflowed(true);
        this.DrawRowWithBreak(ref state, row, height);
      }
      else
      {
        state.SetOverflowed(false);
        this.DrawRowCells(ref state, row, height);
      }
      return state;
    }
    // Both the row and any row-span block are tested against the page client height rather than
    // the bounds height.
    if (this.currentBounds.Y + height > this.currentPageClientSize.Height || this.currentBounds.Y + spanHeight > this.currentPageClientSize.Height)
    {
      state.SetOverflowed(false);
      return state;
    }
    state.SetOverflowed(true);
    this.DrawRowCells(ref state, row, height);
    return state;
  }

  /// <summary>
  /// Draws the part of an over-tall row that fits and stores in RowBreakHeight how much is left.
  /// With Y 100, height 900 and a page 800 high, 200 remains for the next page.
  /// </summary>
  private void DrawRowWithBreak(ref RowLayoutState state, PdfGridRow row, float height)
  {
    PointF location = this.currentBounds.Location;
    state.SetBounds(new RectangleF(location, SizeF.Empty));
    this.rowBreakPageHeight = row.RowBreakHeight > 0.0f ? this.currentPageClientSize.Height : 0.0f;
    row.RowBreakHeight = this.currentBounds.Y + height - this.currentPageClientSize.Height;
    foreach (PdfGridCell cell in row.Cells)
    {
      float cellHeight = cell.cab();
      // A cell whose measured height equals the row height and that holds a nested grid ends the
      // break, since that grid lays itself out.
      if (cellHeight == height)
        row.RowBreakHeight = cell.Value is PdfGrid ? 0.0f : this.currentBounds.Y + height - this.currentPageClientSize.Height;
    }
    for (int index = this.cellStartIndex; index <= this.cellEndIndex; ++index)
    {
      // A cell whose span runs past the end of the range is clipped, and the columns it covers are
      // not flagged.
      bool clip = row.Cells[index].ColumnSpan + index > this.cellEndIndex + 1 && row.Cells[index].ColumnSpan > 1;
      if (!clip)
      {
        for (int span = 1; span < row.Cells[index].ColumnSpan; ++span)
          row.Cells[index + span].IsCellMergeContinue = true;
      }
      SizeF size = new SizeF(this.Grid.Columns[index].Width, this.rowBreakPageHeight > 0.0 ? this.rowBreakPageHeight : this.currentPageClientSize.Height);
      if (!this.IsDefaultFormat(this.Grid.Columns[index].Format) && this.IsDefaultFormat(row.Cells[index].StringFormat))
        row.Cells[index].StringFormat = this.Grid.Columns[index].Format;
      PdfStringLayoutResult result = row.Cells[index].bzn(this.currentCanvas, new RectangleF(location, size), clip);
      // Unfinished text is kept in RemainingString so the next page draws only the rest.
      if (row.RowBreakHeight > 0.0 && result != null)
      {
        row.Cells[index].FinishedDrawingCell = false;
        row.Cells[index].RemainingString = result.Remainder == null ? string.Empty : result.Remainder;
      }
      // Combines each cell's finished flag with AND, so one unfinished cell marks the whole row
      // unfinished.
      state.SetOverflowed(!state.GetOverflowed() ? state.GetOverflowed() : row.Cells[index].FinishedDrawingCell);
      location.X += this.Grid.Columns[index].Width;
    }
    this.currentBounds.Y += this.rowBreakPageHeight > 0.0 ? this.rowBreakPageHeight : height;
    // The size is taken from the final pen position, not from a width relative to the start.
    state.SetBounds(new RectangleF(state.GetBounds().Location, new SizeF(location.X, location.Y)));
  }

  /// <summary>
  /// Draws every cell of the range at one height and moves the bounds down by that height.
  /// </summary>
  private void DrawRowCells(ref RowLayoutState state, PdfGridRow row, float height)
  {
    PointF location = this.currentBounds.Location;
    state.SetBounds(new RectangleF(location, SizeF.Empty));
    // The height grows to fit any leftover text carried over from a broken row.
    height = this.GetRemainingHeight(row, height);
    for (int index = this.cellStartIndex; index <= this.cellEndIndex; ++index)
    {
      bool clip = index > this.cellEndIndex + 1 && row.Cells[index].ColumnSpan > 1;
      if (!clip)
      {
        // Columns covered by this cell's span are flagged as merge continuations.
        for (int span = 1; span < row.Cells[index].ColumnSpan; ++span)
          row.Cells[index + span].IsCellMergeContinue = true;
      }
      SizeF size = new SizeF(this.Grid.Columns[index].Width, height);
      // The column's format is applied only when the column has a custom format and the cell does
      // not.
      if (!this.IsDefaultFormat(this.Grid.Columns[index].Format) && this.IsDefaultFormat(row.Cells[index].StringFormat))
        row.Cells[index].StringFormat = this.Grid.Columns[index].Format;
      // With horizontal overflow, a cell whose span reaches past the range end records the last
      // column of the range, and its ajth result is copied with format and style into the first
      // cell of the next range.
      if (row.Grid.Style.AllowHorizontalOverflow && row.Cells[index].ColumnSpan > this.cellEndIndex && this.cellEndIndex < row.Cells.Count - 1)
        row.RowOverflowIndex = this.cellEndIndex;
      PdfStringLayoutResult result = row.Cells[index].bzn(this.currentCanvas, new RectangleF(location, size), clip);
      if (row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[index].ColumnSpan > this.cellEndIndex && result != null && result.ajth != null)
      {
        PdfGridCell overflowCell = row.Cells[row.RowOverflowIndex + 1];
        overflowCell.Value = result.ajth;
        overflowCell.StringFormat = row.Cells[index].StringFormat;
        overflowCell.Style = row.Cells[index].Style;
      }
      location.X += this.Grid.Columns[index].Width;
    }
    this.currentBounds.Y += height;
    state.SetBounds(new RectangleF(state.GetBounds().Location, new SizeF(location.X, location.Y)));
  }

  /// <summary>
  /// Returns the larger of the given height and the tallest measured cell still holding leftover
  /// text: a 20-high row with a leftover cell measuring 35 gives 35.
  /// </summary>
  private float GetRemainingHeight(PdfGridRow row, float height)
  {
    float num = 0.0f;
    for (int index = this.cellStartIndex; index <= this.cellEndIndex; ++index)
    {
      if (!string.IsNullOrEmpty(row.Cells[index].RemainingString))
        num = Math.Max(num, row.Cells[index].cab());
    }
    return Math.Max(height, num);
  }

  /// <summary>
  /// Raises the event only when the widget asks for it; handlers may replace the bounds and start
  /// row, and the return value tells the caller to stop.
  /// </summary>
  private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
  {
    bool cancel = false;
    if (this.LayoutWidget.RaiseBeginPageLayout)
    {
      PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
      this.LayoutWidget.bof(args);
      cancel = args.Cancel;
      bounds = args.Bounds;
      startRow = args.StartRowIndex;
    }
    return cancel;
  }

  /// <summary>
  /// The arguments are built even when the event is not raised, so callers can always read Cancel.
  /// </summary>
  private PdfGridEndPageLayoutEventArgs RaiseEndPageLayout(PdfLayoutResult result)
  {
    PdfGridEndPageLayoutEventArgs layoutEventArgs = new PdfGridEndPageLayoutEventArgs(result);
    if (this.LayoutWidget.RaiseEndPageLayout)
      this.LayoutWidget.bof(layoutEventArgs);
    return layoutEventArgs;
  }

  /// <summary>
  /// True when all fifteen compared properties match those of a freshly constructed
  /// PdfStringFormat.
  /// </summary>
  private bool IsDefaultFormat(PdfStringFormat format)
  {
    PdfStringFormat pdfStringFormat = new PdfStringFormat();
    return format.Alignment == pdfStringFormat.Alignment && format.ParagraphIndent == pdfStringFormat.ParagraphIndent && format.MeasureTrailingSpaces == pdfStringFormat.MeasureTrailingSpaces && format.FirstLineIndent == pdfStringFormat.FirstLineIndent && format.SubSuperScript == pdfStringFormat.SubSuperScript && format.ClipPath == pdfStringFormat.ClipPath && format.RightToLeft == pdfStringFormat.RightToLeft && format.LineSpacing == pdfStringFormat.LineSpacing && format.HorizontalScalingFactor == pdfStringFormat.HorizontalScalingFactor && format.WordSpacing == pdfStringFormat.WordSpacing && format.NoClip == pdfStringFormat.NoClip && format.LineAlignment == pdfStringFormat.LineAlignment && format.CharacterSpacing == pdfStringFormat.CharacterSpacing && format.LineLimit == pdfStringFormat.LineLimit && format.WordWrap == pdfStringFormat.WordWrap;
  }

  /// <summary>
  /// Fills columns greedily into ranges no wider than the bounds. With width 300 and columns 100,
  /// 150, 120, 80, the third column overflows the sum, giving range 0 to 1, and the last range is 2
  /// to 3.
  /// </summary>
  private void ComputeColumnRanges()
  {
    int startIndex = 0;
    int endIndex = 0;
    float totalWidth = 0.0f;
    float width = this.currentBounds.Width;
    for (int columnIndex = 0; columnIndex < this.Grid.Columns.Count; ++columnIndex)
    {
      totalWidth += this.Grid.Columns[columnIndex].Width;
      if (totalWidth > width)
      {
        float rangeWidth = 0.0f;
        for (int index = startIndex; index <= columnIndex; ++index)
        {
          rangeWidth += this.Grid.Columns[index].Width;
          if (rangeWidth > width)
            break;
          endIndex = index;
        }
        this.columnRanges.Add(new int[2]{ startIndex, endIndex });
        startIndex = endIndex + 1;
        totalWidth = 0.0f;
      }
    }
    this.columnRanges.Add(new int[2]
    {
      startIndex,
      this.Grid.Columns.Count - 1
    });
  }

  /// <summary>
  /// Reuses the page after the current one in its section if there is one, otherwise adds a page,
  /// and resets the canvas and bounds to that page.
  /// </summary>
  public PdfNewPage CreateNextPage(PdfTextLayout format)
  {
    PdfSection section = this.currentPage.Section;
    PdfNewPage pdfNewPage = null;
    int num = section.ahti(this.currentPage);
    if (num != section.Count - 1)
      pdfNewPage = section[num + 1];
    else
      pdfNewPage = section.Add();
    this.currentCanvas = pdfNewPage.Canvas;
    this.currentBounds = new RectangleF(PointF.Empty, pdfNewPage.GetClientSize());
    // Non-empty paginate bounds override the start position and height, while the width stays the
    // page client width.
    if (format.PaginateBounds != RectangleF.Empty)
    {
      this.currentBounds.X = format.PaginateBounds.X;
      this.currentBounds.Y = format.PaginateBounds.Y;
      this.currentBounds.Height = format.PaginateBounds.Size.Height;
    }
    return pdfNewPage;
  }

  private PdfGridLayoutFormat GetGridLayoutFormat(PdfTextLayout format)
  {
    // Any other layout format is wrapped in a grid format; a null format stays null.
    PdfGridLayoutFormat gridLayoutFormat = format as PdfGridLayoutFormat;
    if (format != null && gridLayoutFormat == null)
      gridLayoutFormat = new PdfGridLayoutFormat(format);
    return gridLayoutFormat;
  }

  private PdfGridLayoutResult GetLayoutResult()
  {
    // Spans from where this page's drawing started down to the current Y, across the full bounds
    // width.
    RectangleF rectangleF = new RectangleF(this.startLocation, new SizeF(this.currentBounds.Width, this.currentBounds.Y - this.startLocation.Y));
    return new PdfGridLayoutResult(this.currentPage, rectangleF);
  }

  /// <summary>
  /// Outcome of drawing one row: overflowed is true when the row finished on the current page and
  /// false when it must continue or be retried, and bounds holds the drawn area.
  /// </summary>
  internal class RowLayoutState
  {
    private bool overflowed;
    private RectangleF bounds;

    public bool GetOverflowed()
    {
      return this.overflowed;
    }

    public void SetOverflowed(bool value)
    {
      this.overflowed = value;
    }

    public RectangleF GetBounds()
    {
      return this.bounds;
    }

    public void SetBounds(RectangleF value)
    {
      this.bounds = value;
    }

    public RowLayoutState()
    {
    }
  }
}
