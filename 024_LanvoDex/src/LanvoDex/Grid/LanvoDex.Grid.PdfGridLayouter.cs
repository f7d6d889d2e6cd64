/*
 * Lays out a PdfGrid onto a canvas or onto a chain of section pages. Rows are drawn top to bottom,
 * and layout moves on to a following page when a row does not fit. LayoutAt and LayoutIn store the
 * canvas and hand the bounds to the base class. The Layout override measures the columns and
 * splits them into column ranges. LayoutProcess then walks each range, drawing header and body
 * rows through DrawRow. AddNewPage moves the shared cursor state (m_page, m_GraphicsTemp,
 * m_pageSize, m_currentBounds) to the next page, and begin/end page events let handlers cancel the
 * layout or adjust the bounds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Utilities;
using LanvoDex.General.Find;
namespace LanvoDex.Grid
{
    class PdfGridLayouter : GridLayoutBase
    {
        #region Constructors And Properties

        /// <summary>
        /// Casts the element given to the base constructor; because of the "as" cast this is null
        /// when that element is not a PdfGrid.
        /// </summary>
        internal PdfGrid Grid
        {
            get { return Element as PdfGrid; }
        }

        internal PdfGridLayouter(PdfGrid grid):base(grid)
        {
            // Starts empty; Layout appends the column ranges here before LayoutProcess iterates
            // them.
            m_startEndIndexes = new List<int[]>();
        }

        public void LayoutAt(PdfCanvas graphics, PointF location)
        {
            // The zero size is intended: because its width is not above zero, Layout later
            // replaces it with the canvas client width.
            RectangleF bounds = new RectangleF(location, SizeF.Empty);
            LayoutIn(graphics, bounds);
        }

        /// <summary>
        /// The canvas must be stored before layout runs, because when the params carry no page,
        /// Layout takes the page size and drawing surface from it; only Bounds is set, so Page and
        /// Format stay at their defaults.
        /// </summary>
        public void LayoutIn(PdfCanvas graphics, RectangleF layoutRectangle)
        {
            if(graphics == null)
                throw new ArgumentNullException("graphics");

            PdfLayoutParams layoutParams = new PdfLayoutParams();
            layoutParams.Bounds = layoutRectangle;
            m_GraphicsTemp = graphics;
            
            ExecuteLayout(layoutParams);
        }
        #endregion
        #region Overrides

        /// <summary>
        /// Sets up the page size, the canvas and the drawing cursor, then picks the column ranges
        /// and delegates the drawing to LayoutProcess; a null param throws.
        /// </summary>
        protected override PdfLayoutResult Layout(PdfLayoutParams param)
        {
            PdfGridLayoutResult result = null;
            if (param != null)
            {
                //Setup local variables.
                this.SetFormat(param.Format);
                this.m_page = param.Page;
                this.m_pageSize = this.m_page != null ? this.m_page.GetClientSize() : this.m_GraphicsTemp.ClientSize;

                this.m_GraphicsTemp = this.m_page != null ? this.m_page.Canvas : m_GraphicsTemp;

                // Bounds start at the requested location with the canvas client size, and only a
                // positive requested width overrides it; e.g. Bounds (10,20,300,0) on a 500x700
                // canvas gives (10,20,300,700), the height not reduced by Y.
                this.m_currentBounds = new RectangleF(param.Bounds.Location, m_GraphicsTemp.ClientSize);
                this.m_currentBounds.Width = param.Bounds.Width > 0 ? param.Bounds.Width : this.m_currentBounds.Width;
                // Remembers where this page's part of the grid starts, so Draw can report the
                // height used as current Y minus this Y.
                this.m_currentLocation = param.Bounds.Location;
                // With horizontal overflow, columns keep their natural widths and are split into
                // ranges that each fit the width; otherwise they are measured to fit the bounds,
                // and a single range covers every column.
                if (Grid.Style.AllowHorizontalOverflow)
                {
                    this.Grid.MeasureColumnsWidth();
                    PaginateOverflow();
                }
                else
                {
                    this.Grid.MeasureColumnsWidth(m_currentBounds);
                    m_startEndIndexes.Add(new int[] { 0, (this.Grid.Columns.Count - 1) });
                }


                result = LayoutProcess(param);
            }
            else
                throw new ArgumentNullException("param");

            return result;
        }
        /// <summary>
        /// For each column range, runs the begin-page event, draws the headers and then every body
        /// row, handling rows that need another page. After all ranges it builds the final result,
        /// reorders pages for next-page overflow and raises the end-page event.
        /// </summary>
        private PdfGridLayoutResult LayoutProcess(PdfLayoutParams param)
        {
            PdfGridLayoutFormat layoutFormat = SetFormat(param.Format);
            PdfGridEndPageLayoutEventArgs argue = null;
            PdfGridLayoutResult result = null;

            // Maps each page on which a body row is drawn to the column range first drawn on it;
            // later ranges on the same page are not recorded.
            Dictionary<PdfPageBase, int[]> orghash = new Dictionary<PdfPageBase, int[]>();

            foreach (var item in m_startEndIndexes)
            {
                m_startColumnIndex = item[0];
                m_endColumnIndex = item[1];
                // A begin-page handler may replace the bounds and the start row index through
                // these refs; cancelling stops all remaining ranges.
                if (this.PaginateGrid(m_page, ref m_currentBounds, ref m_startRowIndex))
                {
                    break;
                }
                foreach (PdfGridRow row in Grid.Headers)
                {
                    this.DrawRow(row);
                }
                int rowIndex = 0;
                int rowCount = this.Grid.Rows.Count;
                
                foreach (PdfGridRow row in Grid.Rows)
                {
                    rowIndex++;
                    // DrawRow moves Y only when it actually draws, so an unchanged Y means the row
                    // was not placed on this page at all.
                    float originalY = m_currentBounds.Y;
                    if (m_page != null && !orghash.ContainsKey(m_page))
                    {
                        orghash.Add(m_page, item);
                    }
                    RowLayoutState rowResult = this.DrawRow(row);
                    bool isSameLocation = originalY == m_currentBounds.Y;

                    // Runs only when laying out onto a page; on a bare canvas an unfinished row is
                    // simply left as DrawRow returned it.
                    while (!rowResult.Finished && param.Page != null)
                    {
                        // Captures this page's result before any page switch, since Draw reads the
                        // current page and cursor.
                        PdfGridLayoutResult pageResult = Draw();
                        // For a nested grid that has moved past the starting page, the parent
                        // row's cell borders are drawn on the new page. Each cell is as wide as
                        // the larger of cell and column width, and column spans skip the covered
                        // cells.
                        if (param.Page != m_page && row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                        {
                            RectangleF parentBounds = new RectangleF(layoutFormat.PaginateBounds.Location, new SizeF(param.Bounds.Width, pageResult.Bounds.Height));
                            parentBounds.X += param.Bounds.X;
                            for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                            {
                                PdfGridCell cell = row.Cells[cellIndex];
                                float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                cell.DrawCellBorders(ref m_GraphicsTemp, new RectangleF(parentBounds.Location, new SizeF(cellWidth, parentBounds.Height)));
                                parentBounds.X += cellWidth;
                                cellIndex += cell.ColumnSpan - 1;
                            }
                        }
                        argue = this.OnPageLayout(pageResult);
                        // Stops when a handler cancels or when nothing was drawn; the unplaced
                        // case is then handled below by moving the whole row.
                        if (argue.Cancel || isSameLocation)
                        {
                            break;
                        }
                        // A row drawn but reported unfinished (taller than a page with cross-page
                        // off) is not drawn again. rowIndex is 1-based, so a new page is added
                        // only when rows remain, and the next row starts there.
                        if (!this.Grid.AllowCrossPages)
                        {
                            if (rowIndex < rowCount)
                            {
                                m_page = AddNewPage(layoutFormat);
                            }
                            break;
                        }
                        // With cross-page rows, DrawRow on the new page draws the remainder using
                        // the RowBreakHeight left by the previous break.
                        m_page = AddNewPage(layoutFormat);
                        rowResult = this.DrawRow(row);
                    }

                    // A row that did not fit anywhere on this page is moved whole: new page,
                    // begin-page event, optional header repeat, then the row. OnePage layout skips
                    // this.
                    if (!rowResult.Finished && param.Page != null && layoutFormat.Layout != PdfLayoutType.OnePage && isSameLocation)
                    {
                        // Saves the grid's X before AddNewPage resets the bounds, then re-adds it;
                        // e.g. X=40 with PaginateBounds.X=0 keeps the columns at 40.
                        m_currentLocation.X = m_currentBounds.X;
                        m_page = AddNewPage(layoutFormat);
                        this.PaginateGrid(m_page, ref m_currentBounds, ref m_startRowIndex);
                        // The new page's top becomes the start point, so Draw measures only the
                        // height used on this page.
                        m_currentLocation.Y = m_currentBounds.Y;
                        m_currentBounds.X += m_currentLocation.X;
                        if (this.Grid.RepeatHeader)
                        {
                            foreach (PdfGridRow header in Grid.Headers)
                            {
                                this.DrawRow(header);
                            }
                        }
                        this.DrawRow(row);
                    }

                    // When the row held a nested grid that ended elsewhere, layout continues from
                    // that grid's page, canvas and bottom edge.
                    if (row.NestedGridLayoutResult != null)
                    {
                        m_page = row.NestedGridLayoutResult.Page;
                        m_GraphicsTemp = m_page.Canvas;
                        m_currentLocation = row.NestedGridLayoutResult.Bounds.Location;
                        m_currentBounds.Y = row.NestedGridLayoutResult.Bounds.Bottom;
                        if (param.Page != m_page)
                        {
                            PdfSection section = m_page.Section;
                            // Pages strictly after the starting page up to the nested grid's page
                            // get the row's cell borders. E.g. start at index 2 and end at 4 gives
                            // pages 3 and 4, with page 4 using the nested grid's bottom as the
                            // height.
                            int firstIndex = section.IndexOf(param.Page) + 1;
                            int lastIndex = section.IndexOf(m_page);
                            for (int pageIndex = firstIndex; pageIndex < lastIndex + 1; pageIndex++)
                            {
                                PdfCanvas canvas = section[pageIndex].Canvas;
                                PointF location = layoutFormat.PaginateBounds.Location;
                                float height = pageIndex == lastIndex ? row.NestedGridLayoutResult.Bounds.Bottom : m_currentBounds.Height;
                                if (row.Grid.IsChildGrid && row.Grid.ParentCell != null)
                                {
                                    location.X += param.Bounds.X;
                                }
                                for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
                                {
                                    PdfGridCell cell = row.Cells[cellIndex];
                                    float cellWidth = Math.Max(cell.Width, row.Grid.Columns[cellIndex].Width);
                                    cell.DrawCellBorders(ref canvas, new RectangleF(location, new SizeF(cellWidth, height)));
                                    location.X += cellWidth;
                                    cellIndex += cell.ColumnSpan - 1;
                                }
                            }
                        }
                    }
                }

                // List IndexOf compares arrays by reference, so this finds the current range.
                // Every range but the last starts a fresh page, unless there is no page or the
                // layout is OnePage.
                if (m_startEndIndexes.IndexOf(item) < m_startEndIndexes.Count - 1
                    && param.Page != null && layoutFormat.Layout != PdfLayoutType.OnePage)
                {
                    m_page = AddNewPage(layoutFormat);
                }
            }
            result = Draw();
            if (this.Grid.Style.AllowHorizontalOverflow && this.Grid.Style.HorizontalOverflowType == PdfHorizontalOverflowType.NextPage)
            {
                UpdateGridAfterHorizontalMerge(orghash);
            }
            this.OnPageLayout(result);
            return result;
        }

        /// <summary>
        /// Removes every recorded page from the document, then re-adds them in a stride order.
        /// count is the page total divided by the range total (at least 1), and pass i adds entries
        /// i, i+count, i+2·count. E.g. [A,B,C,D] with 2 ranges gives A,C,B,D, placing pages of the
        /// same rows for successive ranges next to each other.
        /// </summary>
        private void UpdateGridAfterHorizontalMerge(Dictionary<PdfPageBase, int[]> orghash)
        {
            PdfDocumentBase document = m_page.Document;
            var pageList = new List<PdfPageBase>();
            foreach(var page in orghash.Keys)
            {
                // Each page's section link is cleared before it is removed from the document's
                // pages.
                page.Section = null; //clear page section
                pageList.Add(page);
                document.Pages.Remove(page);
            }
            int count;
            for (int i = 0; i < orghash.Count; i++)
            {
                count = Math.Max(1, orghash.Count / m_startEndIndexes.Count);
                for (int start = i; start < orghash.Count; start += count)
                {
                    PdfPageBase spage = pageList[start];
                    // A page already re-added on an earlier pass is skipped, and only PdfNewPage
                    // instances are added back.
                    if (document.Pages.IndexOf(spage) == -1 && spage is PdfNewPage)
                    {
                        document.Pages.Add(spage as PdfNewPage);
                    }
                }
            }
        }

        /// <summary>
        /// Splits row-spanning cells that would cross the page bottom, then decides whether the row
        /// fits and draws it. Finished tells LayoutProcess whether more space is needed.
        /// </summary>
        private RowLayoutState DrawRow(PdfGridRow row)
        {
            RowLayoutState result = new RowLayoutState();
            float tHeight = 0;
            if (row.RowSpanExists)
            {
                int maxSpan = 0;
                int currRowIndex = this.Grid.Rows.IndexOf(row);
                foreach (PdfGridCell cell in row.Cells)
                {
                    maxSpan = Math.Max(maxSpan, cell.RowSpan);
                }
                // tHeight becomes the total height of the rows covered by the row's largest
                // RowSpan.
                for (int i = currRowIndex; i < currRowIndex + maxSpan; i++)
                {
                    tHeight += this.Grid.Rows[i].Height;
                }
                // Too tall for the bounds: for each cell, rows are added until the running bottom
                // passes the page height, and every start-row cell with that same span is cut
                // there. E.g. span 4 from row 10, rows 50 high, Y=600, page 700: 650, 700, then
                // 750 at row 12, so the start keeps 2 rows and row 12's cell takes 2 with copied
                // value, style and format, marked as a new merge start.
                if (tHeight > m_currentBounds.Height)
                {
                    tHeight = 0;
                    foreach (PdfGridCell cell in row.Cells)
                    {
                        int cellSpan = cell.RowSpan;
                        for (int i = currRowIndex; i < currRowIndex + cellSpan; i++)
                        {
                            tHeight += this.Grid.Rows[i].Height;
                            if (m_currentBounds.Y + tHeight > m_pageSize.Height)
                            {
                                for (int j = 0; j < this.Grid.Rows[currRowIndex].Cells.Count; j++)
                                {
                                    if (this.Grid.Rows[currRowIndex].Cells[j].RowSpan == cellSpan)
                                    {
                                        int spanOnPage = i - currRowIndex;
                                        this.Grid.Rows[currRowIndex].Cells[j].RowSpan = spanOnPage == 0 ? 1 : spanOnPage;
                                        this.Grid.Rows[i].Cells[j].RowSpan = cellSpan - spanOnPage;
                                        this.Grid.Rows[i].Cells[j].StringFormat = this.Grid.Rows[currRowIndex].Cells[j].StringFormat;
                                        this.Grid.Rows[i].Cells[j].Style = this.Grid.Rows[currRowIndex].Cells[j].Style;
                                        this.Grid.Rows[i].Cells[j].ColumnSpan = this.Grid.Rows[currRowIndex].Cells[j].ColumnSpan;
                                        this.Grid.Rows[i].Cells[j].Value = this.Grid.Rows[currRowIndex].Cells[j].Value;
                                        this.Grid.Rows[i - 1].RowSpanExists = false;
                                        this.Grid.Rows[i].Cells[j].IsRowMergeContinue = false;
                                        this.Grid.Rows[i].Cells[j].IsRowMergeStart = true;
                                    }
                                }
                                break;
                            }
                        }
                        // Reset per cell, so after this pass tHeight is 0 and the span total no
                        // longer affects the fit test below.
                        tHeight = 0;
                    }
                }
            }

            // RowBreakHeight, when positive, is the part of a broken row still left to draw, and
            // it replaces the full height.
            float rowHeight = row.RowBreakHeight > 0 ? row.RowBreakHeight : row.Height;
            if (rowHeight > m_pageSize.Height)
            {
                if (this.Grid.AllowCrossPages)
                {
                    // Set true first because DrawRowWithBreak ANDs each cell's finished flag into
                    // it.
                    result.Finished = true;
                    DrawRowWithBreak(ref result, row, rowHeight);
                }
                else
                {
                    // Without cross-page rows, a row taller than a page is drawn once at its full
                    // height but reported unfinished.
                    result.Finished = false;
                    DrawRow(ref result, row, rowHeight);
                }
            }
            else if (m_currentBounds.Y + rowHeight > m_pageSize.Height
                || m_currentBounds.Y + tHeight > m_pageSize.Height)
            {
                // Nothing is drawn and Y stays put, which LayoutProcess reads as "move the row to
                // a new page".
                result.Finished = false;
            }
            else
            {
                result.Finished = true;
                DrawRow(ref result, row, rowHeight);
            }
            return result;
        }

        /// <summary>
        /// Draws one page's slice of a row taller than the page. It records in row.RowBreakHeight
        /// how much lies past the page bottom. E.g. Y=100, height 1500, page 700 gives 900; the
        /// next page, continuing from Y 0, gives 0+900-700=200; then 200 fits and the normal
        /// DrawRow finishes it.
        /// </summary>
        private void DrawRowWithBreak(ref RowLayoutState result, PdfGridRow row, float tHeight)
        {
            PointF location = m_currentBounds.Location;
            result.Bounds = new RectangleF(location, SizeF.Empty);
            // Nonzero only when continuing an already broken row; then each slice is a full page
            // tall.
            m_rowBreakPageHeight = row.RowBreakHeight > 0 ? m_pageSize.Height : 0;
            row.RowBreakHeight = m_currentBounds.Y + tHeight - m_pageSize.Height;

            // A cell as tall as the whole row that holds a nested grid clears the break height;
            // other such cells set the same overflow value again.
            foreach (PdfGridCell cell in row.Cells)
            {
                float cellHeight = cell.CellHeight();
                if (cellHeight == tHeight)
                {
                    if (cell.Value is PdfGrid)
                    {
                        row.RowBreakHeight = 0;
                    }
                    else
                    {
                        row.RowBreakHeight = m_currentBounds.Y + tHeight - m_pageSize.Height;
                    }
                }
            }

            for (int i = m_startColumnIndex; i <= m_endColumnIndex; i++)
            {
                // A span that would run past the range's last column is cancelled; otherwise the
                // covered cells are flagged as merge continuations.
                bool cancelSpans = row.Cells[i].ColumnSpan + i > m_endColumnIndex + 1 && row.Cells[i].ColumnSpan > 1;
                if (!cancelSpans)
                {
                    for (int r = 1; r < row.Cells[i].ColumnSpan; r++)
                    {
                        row.Cells[i + r].IsCellMergeContinue = true;
                    }
                }
                SizeF size = new SizeF(this.Grid.Columns[i].Width, m_rowBreakPageHeight > 0 ? m_rowBreakPageHeight : m_pageSize.Height);
                // The column's format is copied only when it differs from a default
                // PdfStringFormat and the cell's own format does not.
                if (this.ShouldFormat(this.Grid.Columns[i].Format) && !this.ShouldFormat(row.Cells[i].StringFormat))
                {
                    row.Cells[i].StringFormat = this.Grid.Columns[i].Format;
                }
                PdfStringLayoutResult stringResult = row.Cells[i].Draw(m_GraphicsTemp, new RectangleF(location, size), cancelSpans);
                // While part of the row is still pending, text that did not fit is kept on the
                // cell so the next slice continues from it.
                if (row.RowBreakHeight > 0 && stringResult != null)
                {
                    row.Cells[i].FinishedDrawingCell = false;
                    row.Cells[i].RemainingString = stringResult.Remainder == null ? string.Empty : stringResult.Remainder;
                }
                result.Finished = result.Finished && row.Cells[i].FinishedDrawingCell;
                location.X += this.Grid.Columns[i].Width;
            }
            m_currentBounds.Y += m_rowBreakPageHeight > 0 ? m_rowBreakPageHeight : tHeight;
            result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(location.X, location.Y));
        }

        /// <summary>
        /// Draws a row that fits, at the given height raised by any leftover text. It then advances
        /// the cursor Y by that height.
        /// </summary>
        private void DrawRow(ref RowLayoutState result, PdfGridRow row, float tHeight)
        {
            PointF location = m_currentBounds.Location;
            result.Bounds = new RectangleF(location, SizeF.Empty);
            tHeight = CheckTableHeightFitPage(row, tHeight);

            for (int i = m_startColumnIndex; i <= m_endColumnIndex; i++)
            {
                bool cancelSpans = i > m_endColumnIndex + 1 && row.Cells[i].ColumnSpan > 1;
                if (!cancelSpans)
                {
                    for (int rSpan = 1; rSpan < row.Cells[i].ColumnSpan; rSpan++)
                    {
                        row.Cells[i + rSpan].IsCellMergeContinue = true;
                    }
                }
                SizeF size = new SizeF(this.Grid.Columns[i].Width, tHeight);
                if (this.ShouldFormat(this.Grid.Columns[i].Format) && !this.ShouldFormat(row.Cells[i].StringFormat))
                {
                    row.Cells[i].StringFormat = this.Grid.Columns[i].Format;
                }
                // With horizontal overflow, a cell whose span goes past the range end while more
                // columns follow records the range end as the row's overflow index.
                if (row.Grid.Style.AllowHorizontalOverflow
                    && row.Cells[i].ColumnSpan > m_endColumnIndex
                    && m_endColumnIndex < row.Cells.Count - 1)
                {
                    row.RowOverflowIndex = m_endColumnIndex;
                }
                PdfStringLayoutResult stringResult = row.Cells[i].Draw(m_GraphicsTemp, new RectangleF(location, size), cancelSpans);
                // Text that overflowed such a cell moves, with its format and style, into the
                // first cell after the range, so the next column range draws it.
                if (row.Grid.Style.AllowHorizontalOverflow
                    && row.RowOverflowIndex > 0
                    && row.Cells[i].ColumnSpan > m_endColumnIndex
                    && stringResult != null
                    && stringResult.OverflowValue != null)
                {
                    row.Cells[row.RowOverflowIndex + 1].Value = stringResult.OverflowValue;
                    row.Cells[row.RowOverflowIndex + 1].StringFormat = row.Cells[i].StringFormat;
                    row.Cells[row.RowOverflowIndex + 1].Style = row.Cells[i].Style;
                }

                location.X += this.Grid.Columns[i].Width;
            }
            m_currentBounds.Y += tHeight;
            result.Bounds = new RectangleF(result.Bounds.Location, new SizeF(location.X, location.Y));
        }

        /// <summary>
        /// Returns the larger of the given height and the tallest cell in the current range that
        /// still has leftover text; with none, the height is unchanged.
        /// </summary>
        private float CheckTableHeightFitPage(PdfGridRow row, float tHeight)
        {
            float maxHeight = 0;
            for (int i = m_startColumnIndex; i <= m_endColumnIndex; i++)
            {
                if (!string.IsNullOrEmpty(row.Cells[i].RemainingString))
                {
                    maxHeight = Math.Max(maxHeight, row.Cells[i].CellHeight());
                }
            }

            return Math.Max(tHeight, maxHeight);
        }

        /// <summary>
        /// Returns true only when a begin-page handler cancels; without the event the refs are left
        /// unchanged.
        /// </summary>
        private bool PaginateGrid(PdfPageBase currentPage, ref RectangleF currentBounds, ref int currentStartRowIndex)
        {
            bool ret = false;
            if (this.Element.RaiseBeginPageLayout)
            {
                var argue = new PdfGridBeginPageLayoutEventArgs(currentBounds, currentPage, currentStartRowIndex);
                this.Element.OnBeginPageLayout(argue);

                ret = argue.Cancel;
                currentBounds = argue.Bounds;
                currentStartRowIndex = argue.StartRowIndex;
            }
            return ret;
        }

        private PdfGridEndPageLayoutEventArgs OnPageLayout(PdfLayoutResult result)
        {
            // The args are returned whether or not the event was raised, so callers can always
            // read Cancel.
            PdfGridEndPageLayoutEventArgs args = new PdfGridEndPageLayoutEventArgs(result);

            if (this.Element.RaiseEndPageLayout) {
                this.Element.OnEndPageLayout(args);
            }

            return args;
        }

        /// <summary>
        /// True when any listed property differs from a freshly constructed PdfStringFormat, that
        /// is, when the format carries non-default settings.
        /// </summary>
        private bool ShouldFormat(PdfStringFormat format)
        {
            PdfStringFormat f = new PdfStringFormat();
            return format.Alignment != f.Alignment || format.ParagraphIndent != f.ParagraphIndent || format.MeasureTrailingSpaces != f.MeasureTrailingSpaces || 
                format.FirstLineIndent != f.FirstLineIndent || format.SubSuperScript != f.SubSuperScript || format.ClipPath != f.ClipPath || 
                format.RightToLeft != f.RightToLeft || format.LineSpacing != f.LineSpacing || format.HorizontalScalingFactor != f.HorizontalScalingFactor || 
                format.WordSpacing != f.WordSpacing || format.NoClip != f.NoClip || format.LineAlignment != f.LineAlignment || format.CharacterSpacing != f.CharacterSpacing || 
                format.LineLimit != f.LineLimit || format.WordWrap != f.WordWrap;
        }

        /// <summary>
        /// 检查此表是否能放在当前页，若不能放完，将此表分页
        /// </summary>
        private void PaginateOverflow()
        {
            // Greedy split by the bounds width. E.g. width 500 with four 200-wide columns: at
            // column 2 the total is 600, the inner loop ends the range at column 1, and [0,1] is
            // added. Counting restarts, and the tail [2,3] is added after the loop.
            int startIndex = 0;
            int endIndex = 0;
            float currentWidth = 0;
            float pageWdith = m_currentBounds.Width;
            for (int i = 0; i < Grid.Columns.Count; i++)
            {
                currentWidth += Grid.Columns[i].Width;
                //if current width greater than 'pageWidth' then paginate columns
                if (currentWidth > pageWdith)
                {
                    float rangeWidth = 0;
                    for (int k = startIndex; k <= i; k++)
                    {
                        rangeWidth += Grid.Columns[k].Width;
                        if (rangeWidth > pageWdith)
                            break;
                        endIndex = k;
                    }
                    m_startEndIndexes.Add(new int[] { startIndex, endIndex });
                    startIndex = endIndex + 1;
                    currentWidth = 0;
                }
            }
            m_startEndIndexes.Add(new int[] { startIndex, Grid.Columns.Count - 1 });
        }
        #endregion
        #region helper Functions

        /// <summary>
        /// Moves to the page after the current one in its section, appending a page when the
        /// current one is last. It switches size and canvas and resets the bounds to the origin,
        /// taking X, Y and height from PaginateBounds when that is non-empty. m_page must be set.
        /// </summary>
        public PdfNewPage AddNewPage(PdfTextLayout format)
        {
            PdfSection section = this.m_page.Section;
            PdfNewPage nPage = null;
            int pIndex = section.IndexOf(this.m_page);
            if (pIndex != section.Count - 1)
            {
                nPage = section[pIndex + 1];
            }
            else
            {
                nPage = section.Add();
            }

            m_pageSize = nPage == null ? this.m_GraphicsTemp.ClientSize : nPage.GetClientSize();
            this.m_GraphicsTemp = nPage.Canvas;

            this.m_currentBounds = new RectangleF(PointF.Empty, nPage.GetClientSize());

            if (format.PaginateBounds != RectangleF.Empty)
            {
                this.m_currentBounds.X = format.PaginateBounds.X;
                this.m_currentBounds.Y = format.PaginateBounds.Y;
                this.m_currentBounds.Height = format.PaginateBounds.Size.Height ;
            }
            return nPage;
        }
        /// <summary>
        /// Null stays null, and a PdfGridLayoutFormat is returned as is; any other text layout is
        /// wrapped in a new PdfGridLayoutFormat.
        /// </summary>
        private PdfGridLayoutFormat SetFormat(PdfTextLayout textFormat)
        {
            PdfGridLayoutFormat format = null;
            if (textFormat != null)
            {
                format = textFormat as PdfGridLayoutFormat;
                if (format == null)
                    format = new PdfGridLayoutFormat(textFormat);
            }
            return format;
        }

        private PdfGridLayoutResult Draw()
        {
            // The height is the Y advanced since the part's start; e.g. start Y 20 and current Y
            // 320 give 300.
            RectangleF bounds = new RectangleF(m_currentLocation, new SizeF(this.m_currentBounds.Width, (this.m_currentBounds.Y - m_currentLocation.Y)));
            return new PdfGridLayoutResult(this.m_page, bounds);
        }
        #endregion
        #region Fields

        /// <summary>
        /// The canvas drawn on now; replaced whenever layout moves to another page.
        /// </summary>
        private PdfCanvas m_GraphicsTemp;
        private PdfPageBase m_page;
        /// <summary>
        /// Client size of the current page; its height is the bottom limit for every fit test.
        /// </summary>
        private SizeF m_pageSize;
        /// <summary>
        /// Y acts as the drawing cursor, advanced by each drawn row.
        /// </summary>
        private RectangleF m_currentBounds;
        /// <summary>
        /// Column ranges as {first, last}, both inclusive.
        /// </summary>
        public List<int[]> m_startEndIndexes;
        private int m_startColumnIndex;
        private int m_endColumnIndex;
        /// <summary>
        /// Written only through the begin-page event refs.
        /// </summary>
        private int m_startRowIndex;
        private PointF m_currentLocation;
        /// <summary>
        /// Full page height while a broken row is being continued, otherwise 0.
        /// </summary>
        private float m_rowBreakPageHeight;
        #endregion

        /// <summary>
        /// Outcome of drawing one row; Finished false means the row still needs room on another
        /// page.
        /// </summary>
        internal class RowLayoutState
        {
            private bool m_finished;
            private RectangleF m_bounds;

            public bool Finished
            {
                get { return m_finished; }
                set { m_finished = value; }
            }

            public RectangleF Bounds
            {
                get { return m_bounds; }
                set { m_bounds = value; }
            }

            public RowLayoutState()
            {
                m_bounds = new RectangleF();
            }
        }
    }
}
