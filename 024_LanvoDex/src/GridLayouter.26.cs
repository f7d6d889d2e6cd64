/*
 * Lays a PdfGrid out onto one or more PDF pages. When horizontal overflow is allowed, it first
 * splits the columns into ranges that fit the available width. Rows are drawn top to bottom, and
 * layout moves to the next page of the section when a row does not fit. Draw stores the canvas and
 * hands off to the base layout, which calls Layout; Layout records page, size and bounds, builds
 * the column ranges, then runs LayoutOnPages. LayoutOnPages draws headers and rows through
 * DrawRow, which chooses DrawRowWithBreak or DrawRowCells. The current page, canvas, bounds and
 * column range live in fields that each step reads and moves forward.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Graphics;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Grid;
using LanvoDex.Tables;
using System.Drawing;

internal class GridLayouter : LayoutElementBase
{
 /// <summary>
 /// Canvas that cells are drawn on; it is replaced whenever layout moves to another page.
 /// </summary>
 private PdfCanvas currentGraphics;

 private PdfPageBase currentPage;

 private SizeF currentPageSize;

 /// <summary>
 /// Area left on the current page; its Y advances by the height of each drawn row.
 /// </summary>
 private RectangleF currentBounds;

 /// <summary>
 /// Inclusive start and end column index pairs, one per horizontal slice of the grid.
 /// </summary>
 private List<int[]> columnRanges;

 /// <summary>
 /// Inclusive column bounds of the range being drawn now, set for each range in LayoutOnPages.
 /// </summary>
 private int startColumn;

 private int endColumn;

 private int startRowIndex;

 /// <summary>
 /// Top-left of the grid's part on the current page; GetLayoutResult measures the drawn height from
 /// its Y.
 /// </summary>
 private PointF startLocation;

 /// <summary>
 /// Page height used when a broken row continues; zero while the first piece of a row is drawn.
 /// </summary>
 private float rowBreakPageHeight;

 internal PdfGrid Grid
 {
  get
  {
   return base.jcg() as PdfGrid;
  }
 }

 internal GridLayouter(PdfGrid grid) : base(grid)
 {
  this.columnRanges = new List<int[]>();
 }

 public void DrawAt(PdfCanvas graphics, PointF location)
 {
  // An empty size makes Layout fall back to the canvas client width.
  RectangleF bounds = new RectangleF(location, SizeF.Empty);
  this.Draw(graphics, bounds);
 }

 public void Draw(PdfCanvas graphics, RectangleF bounds)
 {
  if(graphics == null)
  {
   throw new ArgumentNullException(PdfNamedAction.b("", 8));
  }
  PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
  pdfLayoutParams.Bounds = bounds;
  // Stored before layout because Layout draws on this canvas when no page is given.
  this.currentGraphics = graphics;
  base.jcj(pdfLayoutParams);
 }

 protected override PdfLayoutResult Layout(PdfLayoutParams param)
 {
  if(param == null)
  {
   throw new ArgumentNullException(PdfNamedAction.b("", 17));
  }
  this.GetFormat(param.Format);
  this.currentPage = param.Page;
  // With no page, both the size and the canvas come from the graphics passed to Draw.
  this.currentPageSize = (this.currentPage != null) ? this.currentPage.GetClientSize() : this.currentGraphics.ClientSize;
  this.currentGraphics = (this.currentPage != null) ? this.currentPage.Canvas : this.currentGraphics;
  this.currentBounds = new RectangleF(param.Bounds.Location, this.currentGraphics.ClientSize);
  // A width of zero or less means the whole client width of the canvas is used.
  this.currentBounds.Width = (param.Bounds.Width > 0f) ? param.Bounds.Width : this.currentBounds.Width;
  this.startLocation = param.Bounds.Location;
  // With horizontal overflow, columns are split into ranges that fit the width; otherwise one
  // range covers every column, from 0 to Count - 1.
  if(this.Grid.Style.AllowHorizontalOverflow)
  {
   this.Grid.fqc();
   this.DetermineColumnRanges();
  }
  else
  {
   this.Grid.fpw(this.currentBounds);
   this.columnRanges.Add(new int[] { 0, this.Grid.Columns.Count - 1 });
  }
  return this.LayoutOnPages(param);
 }

 private PdfGridLayoutResult LayoutOnPages(PdfLayoutParams param)
 {
  PdfGridLayoutFormat format = this.GetFormat(param.Format);
  PdfGridEndPageLayoutEventArgs endArgs = null;
  PdfGridLayoutResult result = null;
  Dictionary<PdfPageBase, int[]> layoutedPages = new Dictionary<PdfPageBase, int[]>();
  // Each column range is a full pass over headers and rows; a new page is started between ranges.
  foreach(int[] range in this.columnRanges)
  {
   this.startColumn = range[0];
   this.endColumn = range[1];
   // If the begin-page handler cancels, layout stops and returns the current bounds as its result.
   if(this.RaiseBeforePageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex))
   {
    result = new PdfGridLayoutResult(this.currentPage, this.currentBounds);
    break;
   }
   foreach(PdfGridRow header in this.Grid.Headers)
   {
    this.DrawRow(header);
   }
   int rowIndex = 0;
   int rowCount = this.Grid.Rows.Count;
   foreach(PdfGridRow row in this.Grid.Rows)
   {
    rowIndex++;
    float startY = this.currentBounds.Y;
    // Records each page used, together with its column range, so that ReorderPages can regroup the
    // pages later.
    if(this.currentPage != null && !layoutedPages.ContainsKey(this.currentPage))
    {
     layoutedPages.Add(this.currentPage, range);
    }
    RowLayoutState state = this.DrawRow(row);
    // notMoved is true when the row drew nothing, because it did not fit at the current position.
    bool notMoved = startY == this.currentBounds.Y;
    // A false HasOverflow means the row was not placed on this page; further pages are tried only
    // when layout targets a page.
    while(!state.HasOverflow && param.Page != null)
    {
     PdfGridLayoutResult pageResult = this.GetLayoutResult();
     // For a nested grid that continues on another page, each cell of the row is passed to frd.
     // Cells are placed left to right from the paginate bounds, each as wide as the wider of the
     // cell and its column. ColumnSpan skips covered cells: a span of 3 at i = 0 moves i to 2, and
     // the loop then goes to 3.
     if(param.Page != this.currentPage && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
     {
      RectangleF cellBounds = new RectangleF(format.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
      cellBounds.X += param.Bounds.X;
      for(int i = 0; i < row.Cells.Count; i++)
      {
       PdfGridCell cell = row.Cells[i];
       float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
       cell.frd(ref this.currentGraphics, new RectangleF(cellBounds.Location, new SizeF(width, cellBounds.Height)));
       cellBounds.X += width;
       i += cell.ColumnSpan - 1;
      }
     }
     endArgs = this.RaisePageLayouted(pageResult);
     // Retrying stops if the handler cancels or if the row drew nothing; in the second case the
     // block below moves the row to a new page.
     if(endArgs.Cancel || notMoved)
     {
      break;
     }
     // Without cross-page rows, a fresh page is prepared only when more rows remain, and the retry
     // loop ends.
     if(this.Grid.AllowCrossPages)
     {
      this.currentPage = this.GetOrAddPage(format);
      state = this.DrawRow(row);
     }
     else
     {
      if(rowIndex < rowCount)
      {
       this.currentPage = this.GetOrAddPage(format);
      }
      break;
     }
    }
    // A row that drew nothing moves to the next page, unless layout is limited to one page. The
    // begin-page event fires, headers repeat if RepeatHeader is set, and the row is drawn again at
    // the top.
    if(!state.HasOverflow && param.Page != null && format.Layout != PdfLayoutType.OnePage && notMoved)
    {
     // Keeps the left offset, because GetOrAddPage resets the bounds; it is added back after the
     // event.
     this.startLocation.X = this.currentBounds.X;
     this.currentPage = this.GetOrAddPage(format);
     this.RaiseBeforePageLayout(this.currentPage, ref this.currentBounds, ref this.startRowIndex);
     this.startLocation.Y = this.currentBounds.Y;
     this.currentBounds.X += this.startLocation.X;
     if(this.Grid.RepeatHeader)
     {
      foreach(PdfGridRow header in this.Grid.Headers)
      {
       this.DrawRow(header);
      }
     }
     this.DrawRow(row);
    }
    // After a row holding a nested grid, layout continues where that grid ended, which may be on a
    // later page.
    if(row.NestedGridLayoutResult != null)
    {
     this.currentPage = row.NestedGridLayoutResult.Page;
     this.currentGraphics = this.currentPage.Canvas;
     this.startLocation = row.NestedGridLayoutResult.Bounds.Location;
     this.currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
     // Every page after the starting page, up to the nested grid's last page, gets this row's
     // cells drawn. Their height is the full bounds height, and on the last page it is the nested
     // grid's bottom.
     if(param.Page != this.currentPage)
     {
      PdfSection section = this.currentPage.Section;
      // Starts after the page the layout began on; the loop bound includes the last page.
      int firstIndex = section.cxp(param.Page) + 1;
      int lastIndex = section.cxp(this.currentPage);
      for(int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
      {
       PdfCanvas pageGraphics = section[pageIndex].Canvas;
       PointF location = format.PaginateBounds.Location;
       float height = (pageIndex == lastIndex) ? row.NestedGridLayoutResult.Bounds.Bottom : this.currentBounds.Height;
       if(row.Grid.IsChildGrid && row.Grid.ParentCell != null)
       {
        location.X += param.Bounds.X;
       }
       for(int i = 0; i < row.Cells.Count; i++)
       {
        PdfGridCell cell = row.Cells[i];
        float width = Math.Max(cell.Width, row.Grid.Columns[i].Width);
        cell.frd(ref pageGraphics, new RectangleF(location, new SizeF(width, height)));
        location.X += width;
        i += cell.ColumnSpan - 1;
       }
      }
     }
    }
   }
   // Every range except the last starts on another page; IndexOf finds the range by reference.
   if(this.columnRanges.IndexOf(range) < this.columnRanges.Count - 1 && param.Page != null && format.Layout != PdfLayoutType.OnePage)
   {
    this.currentPage = this.GetOrAddPage(format);
   }
  }
  result = this.GetLayoutResult();
  if(this.Grid.Style.AllowHorizontalOverflow && this.Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
  {
   // Only the NextPage overflow type regroups the recorded pages.
   this.ReorderPages(layoutedPages);
  }
  this.RaisePageLayouted(result);
  return result;
 }

 /// <summary>
 /// Removes each recorded page from the document, then re-adds them in strided order from the list
 /// built from the dictionary keys, interleaving pages of different column ranges. Example: 4 pages
 /// and 2 ranges give step 2; i = 0 adds pages 0 and 2, i = 1 adds pages 1 and 3, and i = 2 and 3
 /// find them already added. Only PdfNewPage instances are re-added.
 /// </summary>
 private void ReorderPages(Dictionary<PdfPageBase, int[]> layoutedPages)
 {
  PdfDocumentBase document = this.currentPage.Document;
  List<PdfPageBase> pages = new List<PdfPageBase>();
  foreach(PdfPageBase page in layoutedPages.Keys)
  {
   page.Section = null;
   pages.Add(page);
   document.Pages.Remove(page);
  }
  for(int i = 0; i < layoutedPages.Count; i++)
  {
   int step = Math.Max(1, layoutedPages.Count / this.columnRanges.Count);
   for(int j = i; j < layoutedPages.Count; j += step)
   {
    PdfPageBase page = pages[j];
    if(document.Pages.IndexOf(page) == -1 && page is PdfNewPage)
    {
     document.Pages.Add(page as PdfNewPage);
    }
   }
  }
 }

 /// <summary>
 /// Decides whether a row fits at the current position and draws it. The returned HasOverflow is
 /// true when the row was drawn here and false when it must go to the next page. A row taller than
 /// a whole page is broken across pages when AllowCrossPages is set; otherwise it is drawn in one
 /// piece.
 /// </summary>
 private RowLayoutState DrawRow(PdfGridRow row)
 {
  RowLayoutState state = new RowLayoutState();
  float spanHeight = 0f;
  // For row-spanning cells, spanHeight is the total height of the rows covered by the largest span
  // in this row.
  if(row.RowSpanExists)
  {
   int maxSpan = 0;
   int rowIndex = this.Grid.Rows.IndexOf(row);
   foreach(PdfGridCell cell in row.Cells)
   {
    maxSpan = Math.Max(maxSpan, cell.RowSpan);
   }
   for(int i = rowIndex; i < rowIndex + maxSpan; i++)
   {
    spanHeight += this.Grid.Rows[i].Height;
   }
   // When the span is taller than the space left, each spanning cell is split at the first row
   // that passes the page bottom. That row becomes the start of a new merged cell holding the rest
   // of the span, with the format, style, column span and value copied over. Example: a span of 5
   // whose fourth row overflows gives fittedRows 3, so the top cell spans 3 and the new cell spans
   // 2.
   if(spanHeight > this.currentBounds.Height)
   {
    spanHeight = 0f;
    foreach(PdfGridCell cell in row.Cells)
    {
     int rowSpan = cell.RowSpan;
     for(int i = rowIndex; i < rowIndex + rowSpan; i++)
     {
      spanHeight += this.Grid.Rows[i].Height;
      if(this.currentBounds.Y + spanHeight > this.currentPageSize.Height)
      {
       spanHeight -= this.Grid.Rows[i].Height;
       for(int j = 0; j < this.Grid.Rows[rowIndex].Cells.Count; j++)
       {
        if(this.Grid.Rows[rowIndex].Cells[j].RowSpan == rowSpan)
        {
         int fittedRows = i - rowIndex;
         // A fittedRows of zero would give an empty span, so at least one row is kept.
         this.Grid.Rows[rowIndex].Cells[j].RowSpan = (fittedRows == 0) ? 1 : fittedRows;
         this.Grid.Rows[i].Cells[j].RowSpan = rowSpan - fittedRows;
         this.Grid.Rows[i].Cells[j].StringFormat = this.Grid.Rows[rowIndex].Cells[j].StringFormat;
         this.Grid.Rows[i].Cells[j].Style = this.Grid.Rows[rowIndex].Cells[j].Style;
         this.Grid.Rows[i].Cells[j].ColumnSpan = this.Grid.Rows[rowIndex].Cells[j].ColumnSpan;
         this.Grid.Rows[i].Cells[j].Value = this.Grid.Rows[rowIndex].Cells[j].Value;
         this.Grid.Rows[i - 1].RowSpanExists = false;
         this.Grid.Rows[i].Cells[j].IsRowMergeContinue = false;
         this.Grid.Rows[i].Cells[j].IsRowMergeStart = true;
        }
       }
       break;
      }
     }
     spanHeight = 0f;
    }
   }
  }
  // A row already broken continues with its leftover height, RowBreakHeight, instead of its full
  // height.
  float height = (row.RowBreakHeight > 0f) ? row.RowBreakHeight : row.Height;
  if(height > this.currentPageSize.Height)
  {
   if(this.Grid.AllowCrossPages)
   {
    state.HasOverflow = true;
    this.DrawRowWithBreak(ref state, row, height);
   }
   else
   {
    state.HasOverflow = false;
    this.DrawRowCells(ref state, row, height);
   }
  }
  else if(this.currentBounds.Y + height > this.currentPageSize.Height || this.currentBounds.Y + spanHeight > this.currentPageSize.Height)
  {
   state.HasOverflow = false;
  }
  else
  {
   state.HasOverflow = true;
   this.DrawRowCells(ref state, row, height);
  }
  return state;
 }

 /// <summary>
 /// Draws the part of a tall row that fits and stores the leftover height in RowBreakHeight for the
 /// next page. Example: Y of 50, height 900 and page height 800 give a RowBreakHeight of 150.
 /// </summary>
 private void DrawRowWithBreak(ref RowLayoutState state, PdfGridRow row, float height)
 {
  PointF location = this.currentBounds.Location;
  state.Bounds = new RectangleF(location, SizeF.Empty);
  this.rowBreakPageHeight = (row.RowBreakHeight > 0f) ? this.currentPageSize.Height : 0f;
  row.RowBreakHeight = this.currentBounds.Y + height - this.currentPageSize.Height;
  foreach(PdfGridCell cell in row.Cells)
  {
   float cellHeight = cell.frs();
   // A cell exactly as tall as the row sets the leftover: zero if the cell holds a nested grid,
   // otherwise the same overflow amount.
   if(cellHeight == height)
   {
    if(cell.Value is PdfGrid)
    {
     row.RowBreakHeight = 0f;
    }
    else
    {
     row.RowBreakHeight = this.currentBounds.Y + height - this.currentPageSize.Height;
    }
   }
  }
  for(int i = this.startColumn; i <= this.endColumn; i++)
  {
   // A column span that reaches past the end of the range is cancelled; otherwise the cells it
   // covers are flagged as merge continuations.
   bool cancelSpans = row.Cells[i].ColumnSpan + i > this.endColumn + 1 && row.Cells[i].ColumnSpan > 1;
   if(!cancelSpans)
   {
    for(int j = 1; j < row.Cells[i].ColumnSpan; j++)
    {
     row.Cells[i + j].IsCellMergeContinue = true;
    }
   }
   SizeF size = new SizeF(this.Grid.Columns[i].Width, (this.rowBreakPageHeight > 0f) ? this.rowBreakPageHeight : this.currentPageSize.Height);
   // A column's non-default string format is applied to cells that still have the default one.
   if(!this.IsDefaultFormat(this.Grid.Columns[i].Format) && this.IsDefaultFormat(row.Cells[i].StringFormat))
   {
    row.Cells[i].StringFormat = this.Grid.Columns[i].Format;
   }
   PdfStringLayoutResult stringResult = row.Cells[i].fre(this.currentGraphics, new RectangleF(location, size), cancelSpans);
   // While the row still overflows, the cell is marked unfinished and keeps its undrawn text, or
   // an empty string if there is no remainder.
   if(row.RowBreakHeight > 0f && stringResult != null)
   {
    row.Cells[i].FinishedDrawingCell = false;
    row.Cells[i].RemainingString = (stringResult.Remainder == null) ? string.Empty : stringResult.Remainder;
   }
   // HasOverflow stays true only while every cell drawn so far reports FinishedDrawingCell.
   state.HasOverflow = state.HasOverflow ? row.Cells[i].FinishedDrawingCell : state.HasOverflow;
   location.X += this.Grid.Columns[i].Width;
  }
  // A continuing piece advances Y by one page height; the first piece advances it by the full row
  // height.
  this.currentBounds.Y += (this.rowBreakPageHeight > 0f) ? this.rowBreakPageHeight : height;
  state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
 }

 /// <summary>
 /// Draws a row in one piece across the current column range, at least as tall as any leftover text
 /// needs, then moves Y down by that height.
 /// </summary>
 private void DrawRowCells(ref RowLayoutState state, PdfGridRow row, float height)
 {
  PointF location = this.currentBounds.Location;
  state.Bounds = new RectangleF(location, SizeF.Empty);
  height = this.GetRowHeight(row, height);
  for(int i = this.startColumn; i <= this.endColumn; i++)
  {
   bool cancelSpans = i > this.endColumn + 1 && row.Cells[i].ColumnSpan > 1;
   if(!cancelSpans)
   {
    for(int j = 1; j < row.Cells[i].ColumnSpan; j++)
    {
     row.Cells[i + j].IsCellMergeContinue = true;
    }
   }
   SizeF size = new SizeF(this.Grid.Columns[i].Width, height);
   if(!this.IsDefaultFormat(this.Grid.Columns[i].Format) && this.IsDefaultFormat(row.Cells[i].StringFormat))
   {
    row.Cells[i].StringFormat = this.Grid.Columns[i].Format;
   }
   // When a spanning cell runs past the range end and more columns follow, the range end is
   // recorded. Text the cell could not show then moves into the next cell, with its format and
   // style, so it is drawn with the next range.
   if(row.Grid.Style.AllowHorizontalOverflow && row.Cells[i].ColumnSpan > this.endColumn && this.endColumn < row.Cells.Count - 1)
   {
    row.RowOverflowIndex = this.endColumn;
   }
   PdfStringLayoutResult stringResult = row.Cells[i].fre(this.currentGraphics, new RectangleF(location, size), cancelSpans);
   if(row.Grid.Style.AllowHorizontalOverflow && row.RowOverflowIndex > 0 && row.Cells[i].ColumnSpan > this.endColumn && stringResult != null && stringResult.cch != null)
   {
    row.Cells[row.RowOverflowIndex + 1].Value = stringResult.cch;
    row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
    row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
   }
   location.X += this.Grid.Columns[i].Width;
  }
  this.currentBounds.Y += height;
  state.Bounds = new RectangleF(state.Bounds.Location, new SizeF(location.X, location.Y));
 }

 /// <summary>
 /// Only cells with leftover text count. Example: a height of 20 and a cell whose leftover text
 /// measures 35 give 35; with no leftover text, the given height is returned.
 /// </summary>
 private float GetRowHeight(PdfGridRow row, float height)
 {
  float maxHeight = 0f;
  for(int i = this.startColumn; i <= this.endColumn; i++)
  {
   if(!string.IsNullOrEmpty(row.Cells[i].RemainingString))
   {
    maxHeight = Math.Max(maxHeight, row.Cells[i].frs());
   }
  }
  return Math.Max(height, maxHeight);
 }

 /// <summary>
 /// Returns true when the handler cancels; the handler may also move the bounds and change the
 /// start row, which are written back through the ref parameters.
 /// </summary>
 private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds, ref int startRow)
 {
  bool cancel = false;
  if(base.jcg().RaiseBeginPageLayout)
  {
   PdfGridBeginPageLayoutEventArgs args = new PdfGridBeginPageLayoutEventArgs(bounds, page, startRow);
   base.jcg().bhs(args);
   cancel = args.Cancel;
   bounds = args.Bounds;
   startRow = args.StartRowIndex;
  }
  return cancel;
 }

 /// <summary>
 /// The args are returned even when no handler is raised, and Cancel then keeps its default.
 /// </summary>
 private PdfGridEndPageLayoutEventArgs RaisePageLayouted(PdfLayoutResult result)
 {
  PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);
  if(base.jcg().RaiseEndPageLayout)
  {
   base.jcg().bhs(args);
  }
  return args;
 }

 /// <summary>
 /// Compares the format to a new PdfStringFormat property by property, so a different instance with
 /// default values still counts as default.
 /// </summary>
 private bool IsDefaultFormat(PdfStringFormat format)
 {
  PdfStringFormat defaultFormat = new PdfStringFormat();
  return format.Alignment == defaultFormat.Alignment
   && format.CharacterSpacing == defaultFormat.CharacterSpacing
   && format.ClipPath == defaultFormat.ClipPath
   && format.FirstLineIndent == defaultFormat.FirstLineIndent
   && format.HorizontalScalingFactor == defaultFormat.HorizontalScalingFactor
   && format.LineAlignment == defaultFormat.LineAlignment
   && format.LineLimit == defaultFormat.LineLimit
   && format.LineSpacing == defaultFormat.LineSpacing
   && format.MeasureTrailingSpaces == defaultFormat.MeasureTrailingSpaces
   && format.NoClip == defaultFormat.NoClip
   && format.ParagraphIndent == defaultFormat.ParagraphIndent
   && format.RightToLeft == defaultFormat.RightToLeft
   && format.SubSuperScript == defaultFormat.SubSuperScript
   && format.WordSpacing == defaultFormat.WordSpacing
   && format.WordWrap == defaultFormat.WordWrap;
 }

 /// <summary>
 /// Builds the column ranges greedily. Example: widths 100, 100, 100 with 250 available; at i = 2
 /// the total reaches 300, the inner loop stops with end 1, range [0,1] is added and the next range
 /// starts at 2. The final range is [2,2].
 /// </summary>
 private void DetermineColumnRanges()
 {
  int startIndex = 0;
  int endIndex = 0;
  float totalWidth = 0f;
  float availableWidth = this.currentBounds.Width;
  for(int i = 0; i < this.Grid.Columns.Count; i++)
  {
   totalWidth += this.Grid.Columns[i].Width;
   if(totalWidth > availableWidth)
   {
    float rangeWidth = 0f;
    for(int j = startIndex; j <= i; j++)
    {
     rangeWidth += this.Grid.Columns[j].Width;
     if(rangeWidth > availableWidth)
     {
      break;
     }
     endIndex = j;
    }
    this.columnRanges.Add(new int[] { startIndex, endIndex });
    startIndex = endIndex + 1;
    totalWidth = 0f;
   }
  }
  // The columns left after the last split always form the final range.
  this.columnRanges.Add(new int[] { startIndex, this.Grid.Columns.Count - 1 });
 }

 /// <summary>
 /// Moves to the page after the current one in its section, adding a page when the current one is
 /// last. It resets size, canvas and bounds for that page but not currentPage, which the caller
 /// assigns. Non-empty paginate bounds override position and height but not width.
 /// </summary>
 public PdfNewPage GetOrAddPage(PdfTextLayout format)
 {
  PdfSection section = this.currentPage.Section;
  PdfNewPage pdfNewPage = null;
  int index = section.cxp(this.currentPage);
  if(index == section.Count - 1)
  {
   pdfNewPage = section.Add();
  }
  else
  {
   pdfNewPage = section[index + 1];
  }
  this.currentPageSize = (pdfNewPage != null) ? pdfNewPage.GetClientSize() : this.currentGraphics.ClientSize;
  this.currentGraphics = pdfNewPage.Canvas;
  this.currentBounds = new RectangleF(PointF.Empty, pdfNewPage.GetClientSize());
  if(format.PaginateBounds != RectangleF.Empty)
  {
   this.currentBounds.X = format.PaginateBounds.X;
   this.currentBounds.Y = format.PaginateBounds.Y;
   this.currentBounds.Height = format.PaginateBounds.Size.Height;
  }
  return pdfNewPage;
 }

 private PdfGridLayoutFormat GetFormat(PdfTextLayout format)
 {
  // A null format stays null; any other non-grid layout format is wrapped in a
  // PdfGridLayoutFormat.
  PdfGridLayoutFormat pdfGridLayoutFormat = format as PdfGridLayoutFormat;
  if(format != null && pdfGridLayoutFormat == null)
  {
   pdfGridLayoutFormat = new PdfGridLayoutFormat(format);
  }
  return pdfGridLayoutFormat;
 }

 private PdfGridLayoutResult GetLayoutResult()
 {
  // The height is how far Y has moved from the start location on the current page.
  RectangleF bounds = new RectangleF(this.startLocation, new SizeF(this.currentBounds.Width, this.currentBounds.Y - this.startLocation.Y));
  return new PdfGridLayoutResult(this.currentPage, bounds);
 }

 /// <summary>
 /// Result of drawing one row: whether it was placed, and its bounds.
 /// </summary>
 internal class RowLayoutState
 {
  private bool hasOverflow;

  private RectangleF bounds = default(RectangleF);

  public bool HasOverflow
  {
   get
   {
    return this.hasOverflow;
   }
   set
   {
    this.hasOverflow = value;
   }
  }

  public RectangleF Bounds
  {
   get
   {
    return this.bounds;
   }
   set
   {
    this.bounds = value;
   }
  }
 }
}
