/*
 * Lays out the rows of a PdfTable on one or more pages or on a single canvas, drawing cell
 * backgrounds, borders and text, and reports where layout stopped. LayoutAtPoint and
 * LayoutOnCanvas wrap a location or rectangle in PdfLayoutParams and pass it on to dch.
 * LayoutTable checks the column range and sizes the columns once. It then loops page by page over
 * LayoutOnPage, which draws the optional header and then body rows through LayoutRow, MeasureRow
 * and DrawCell. Text that did not fit is kept in CurrentRowTexts and LastRemainders, so the next
 * page resumes the same row. Begin and end events for pages, rows and cells are raised only when
 * the matching Raise flag is set.
 */
using LanvoDex.Annotations;

using System;
using System.Drawing;
using System.Data.Common;
using Spire.License;

using LanvoDex.Graphics.Layer;
using LanvoDex.Widget;
using LanvoDex.Graphics;
using LanvoDex.Barcode;

using LanvoDex.Graphics.Fonts;
using LanvoDex;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General.Paper.Xpsvp;
using LanvoDex.Security;
using LanvoDex.Xml;
using LanvoDex.Lists;

using LanvoDex.Exporting.AltXPS;
using LanvoDex.Graphics.PdfGraphicsStructure;
using LanvoDex.Exporting.XPS.Heaps;
using LanvoDex.Exporting.XPS;

using LanvoDex.Exporting.XPS.Resources.ColorProfiles;
using LanvoDex.Actions;
using LanvoDex.Grid;
using LanvoDex.HtmlConverter;
using LanvoDex.HtmlConverter.CSSParser.Document;
using LanvoDex.Fields;
using LanvoDex.Conversion;

using LanvoDex.Security.Extensions;
using LanvoDex.Sections;
using System.Linq;
using LanvoDex.Exceptions;
using LanvoDex.Declarations;
using System.Runtime.CompilerServices;
using LanvoDex.IO;
using LanvoDex.Graphics.Internal.Drawing;
using LanvoDex.Tables;
using Spire.Common;


internal partial class PdfTableLayouter : ListLayoutBase
{
    /// <summary>
    /// Casts the widget returned by dce() to PdfTable; the result is null if it is not one.
    /// </summary>
    public PdfTable GetTable()
    {
        return dce() as PdfTable;
    }
    internal PdfTableLayouter(PdfTable baseWidget)
        : base(baseWidget)
    {
    }
    /// <summary>
    /// Lays out widget.
    /// </summary>
    /// <param name="canvas">Graphics context for layout.</param>
    /// <param name="location">Location where widget has to be laid out.</param>
    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        // An empty size means zero width and height. LayoutTable then stretches the width to the
        // client area, and LayoutOnPage takes the height from the page when one is set.
        RectangleF layoutRectangle = new RectangleF(location, SizeF.Empty);
        this.LayoutOnCanvas(canvas, layoutRectangle);
    }
    /// <summary>
    /// Lays out widget.
    /// </summary>
    /// <param name="canvas">Graphics context for layout.</param>
    /// <param name="layoutRectangle">Rectangle where widget has to be laid out.</param>
    public void LayoutOnCanvas(PdfCanvas canvas, RectangleF layoutRectangle)
    {
        #region Require

        if (canvas == null)
            throw new ArgumentNullException("canvas");

        #endregion

        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = layoutRectangle;

        // CurrentCanvas must be set before layout: without a page in the params, LayoutTable uses
        // its ClientSize and drawing goes to it.
        CurrentCanvas = canvas;
        dch(param);
    }
    protected override PdfLayoutResult LayoutTable(PdfLayoutParams param)
    {
        #region Require

        if (param == null)
            throw new ArgumentNullException("param");

        #endregion

        // A plain layout format is wrapped in a PdfTableLayoutFormat so its column indices can be
        // read. A null format keeps the current StartColumn and EndColumn.
        PdfTableLayoutFormat format = this.GetTableLayoutFormat(param.Format);
        if (format != null)
        {
            StartColumn = format.StartColumnIndex;
            EndColumn = format.EndColumnIndex;
        }

        // EndColumn 0 is read as "through the last column"; for example, with 5 columns it becomes
        // 4. A request for StartColumn 0 and EndColumn 0 therefore lays out every column.
        if (EndColumn == 0)
        {
            EndColumn = GetTable().Columns.Count - 1;
        }

        if (EndColumn < StartColumn)
            throw new PdfTableException(Pdf3DActivation.b("", 18));

        // Both ends of the range must be valid indices into the table's columns; otherwise
        // PdfTableException is thrown.
        int columnCount = GetTable().Columns.Count;
        if (StartColumn < 0 || StartColumn >= columnCount || EndColumn >= columnCount)
            throw new PdfTableException(Pdf3DActivation.b("", 18));

        if ((EndColumn - StartColumn) > columnCount)
            throw new PdfTableException(Pdf3DActivation.b("", 18));

        // Resets the per-layout state. The value -2 matches no row index (column headers use -1),
        // so the first cut row can be moved to the next page once.
        CachedRowIndex = -2;
        CurrentRowTexts = null;
        LastRemainders = null;
        Page2 = param.Page;
        // Without a page, the canvas client size bounds the layout.
        PageClientSize = (Page2 != null) ? Page2.GetClientSize() : CurrentCanvas.ClientSize;
        CurrentBounds = param.Bounds;

        PdfTableLayoutResult result = null;
        LayoutState state = null;

        if (format != null && param.Format.UsePaginateBounds)
        {
            CurrentBounds = dce(param);
        }

        // A non-positive width stretches the table from X to the right edge of the client area;
        // for example, client width 500 and X 40 give 460. An X beyond the client width throws.
        if (CurrentBounds.Width <= 0)
        {
            float width = PageClientSize.Width - CurrentBounds.X;
            if (width < 0)
            {
                throw new PdfTableException(Pdf3DActivation.b("", 18));
            }
            CurrentBounds.Width = width;
        }

        // Writes the adjusted bounds back so that CalculateColumnWidths sizes the columns to the
        // final width.
        param.Bounds = CurrentBounds;

        PdfTableStyle style = GetTable().Style;
        CellSpacing = style.CellSpacing;

        // When header rows come from the data rows, body layout starts after them.
        int startRow;
        if (style.HeaderSource == PdfHeaderSource.Rows)
            startRow = style.HeaderRowCount;
        else
            startRow = 0;

        // Column widths are computed once from the first page's bounds and reused on every later
        // page.
        ColumnWidths = CalculateColumnWidths(param.Bounds);
        bool firstPage = true;

        // Each pass handles one page. The begin-page event may cancel or change the bounds and
        // start row, then the page is laid out, and the end-page event may cancel.
        while (true)
        {
            bool cancel = BeginPageLayout(Page2, ref CurrentBounds, ref startRow);
            LightTableEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(startRow, param, firstPage);
                endArgs = EndPageLayout(state);
                cancel = (endArgs != null) ? endArgs.Cancel : false;
            }

            // Layout stops on cancel, or when LayoutOnPage reports that no rows are left or that
            // the layout is one-page. Otherwise it continues on the page returned by dch(Page2),
            // at the row where the last page stopped.
            if (cancel || state.FitsOnePage)
            {
                result = CreateLayoutResult(state);
                break;
            }

            Page2 = dch(Page2);
            PageClientSize = (Page2 != null) ? Page2.GetClientSize() : CurrentCanvas.ClientSize;
            firstPage = false;
            startRow = state.StartRow;
            CurrentBounds = dce(param);
            // A zero height means the height comes from the page, so the continued table starts at
            // Y 0.
            if (CurrentBounds.Height == 0)
            {
                CurrentBounds.Y = 0;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns null for no layout, the same object if it is already a table format, or a new table
    /// format built from it.
    /// </summary>
    private PdfTableLayoutFormat GetTableLayoutFormat(PdfTextLayout layout)
    {
        if (layout == null)
            return null;

        PdfTableLayoutFormat format = layout as PdfTableLayoutFormat;
        if (format == null)
            format = new PdfTableLayoutFormat(layout);

        return format;
    }

    /// <summary>
    /// Without a state, the result uses this layouter's page, empty bounds and row 0.
    /// LastRemainders carries the text left over from the last measured row.
    /// </summary>
    private PdfTableLayoutResult CreateLayoutResult(LayoutState state)
    {
        PdfPageBase page;

        if (state != null)
        {
            page = state.Page2;
        }
        else
        {
            page = this.Page2;
        }

        RectangleF bounds = RectangleF.Empty;

        if (state != null)
        {
            bounds = state.Bounds2;
        }

        int lastRow = (state != null) ? state.StartRow : 0;

        PdfTableLayoutResult result = new PdfTableLayoutResult(page, bounds, lastRow, LastRemainders);
        return result;
    }

    /// <summary>
    /// Lays out the rows of the table on the current page.
    /// </summary>
    private LayoutState LayoutOnPage(int startRow, PdfLayoutParams param, bool firstPage)
    {
        int rowIndex = startRow;
        RectangleF bounds = CurrentBounds;

        if (bounds.Height == 0 && Page2 != null)
        {
            bounds.Height = PageClientSize.Height - bounds.Y;
        }

        // startBounds keeps the full area so that the reported bounds and the outer border cover
        // the whole table.
        RectangleF startBounds = bounds;
        PdfTableStyle style = GetTable().Style;
        PdfPen borderPen = style.BorderPen;

        if (borderPen != null)
        {
            bounds = ShrinkByBorder(bounds, borderPen, style.BorderOverlapStyle);
        }

        // Cells go inside the table border. Spacing is taken off once at the right and bottom
        // here, because each row and each cell adds one spacing before itself.
        bounds.Height = bounds.Height - CellSpacing;
        bounds.Width = bounds.Width - CellSpacing;

        float rowHeight = 0;
        LayoutState state = new LayoutState();
        bool noProgress = false;

        // The header is drawn on the first page, and on later pages only when RepeatHeader is set.
        bool drawHeader = style.ShowHeader && (firstPage || style.RepeatHeader);
        bool headerFromColumns = style.HeaderSource != PdfHeaderSource.Rows;
        int headerRowCount = style.HeaderRowCount;

        // Header rows taken from the data start at row 0. If there are no header rows, there is
        // nothing to draw.
        if (drawHeader && !headerFromColumns)
        {
            if (headerRowCount > 0)
                rowIndex = 0;
            else
                drawHeader = false;
        }

        // Text left from a row split on the previous page is held back while the header draws,
        // then restored so the body resumes that row.
        string[] pendingTexts = CurrentRowTexts;
        if (drawHeader)
        {
            CurrentRowTexts = null;
        }

        PdfCanvas canvas = (Page2 != null) ? Page2.Canvas : CurrentCanvas;

        while (true)
        {
            string[] rowTexts;
            if (drawHeader && headerFromColumns)
            {
                // Column header texts use row index -1 and are cut to the selected columns. If
                // there is no column header text, layout goes straight to the body rows.
                rowIndex = -1;
                rowTexts = GetTable().ajji();
                if (rowTexts == null)
                {
                    drawHeader = false;
                    rowIndex = startRow;
                    CurrentRowTexts = pendingTexts;
                    continue;
                }
                rowTexts = SelectColumns(rowTexts);
            }
            else
            {
                rowTexts = GetRowTexts(rowIndex, param);
            }

            // Null texts mean no rows are left, so the table ends on this page.
            bool stop = rowTexts == null;
            if (rowTexts == null)
            {
                state.FitsOnePage = true;
            }
            else
            {
                // Each row is preceded by one cell spacing; the row's height then moves the top
                // edge down.
                bounds.Y += CellSpacing;
                bounds.Height -= CellSpacing;
                bool pageFull = LayoutRow(param, ref rowIndex, rowTexts, bounds, out rowHeight, drawHeader, out stop);
                bounds.Y += rowHeight;
                bounds.Height -= rowHeight;
                stop |= pageFull;
                // noProgress marks a header, or a first row, that took no height. It ends the
                // page, and the check below then throws, so LayoutTable does not retry the same
                // start row without end.
                noProgress |= rowHeight <= 0 && (startRow == rowIndex || drawHeader);
                stop |= noProgress;
            }

            if (stop)
                break;

            /* the header is done, continue with the rows of this page */
            if (drawHeader && (headerFromColumns || rowIndex >= headerRowCount))
            {
                // Column headers are a single row. Data-row headers end once rowIndex reaches
                // HeaderRowCount; with 2 header rows, that is after rows 0 and 1.
                drawHeader = false;
                rowIndex = startRow;
                CurrentRowTexts = pendingTexts;
            }
        }

        // Adds a closing spacing below the last row and then the border width, so the reported
        // height covers the whole table.
        if (rowHeight > 0)
        {
            bounds.Y += CellSpacing;
        }

        if (borderPen != null)
        {
            bounds.Y += borderPen.Width;
        }

        state.Page2 = Page2;
        // LayoutParams holds the page's first row and StartRow the row to continue from;
        // EndPageLayout passes both to its event.
        state.LayoutParams = startRow;
        state.StartRow = rowIndex;
        state.Bounds2 = startBounds;
        state.Bounds2.Height = bounds.Y - startBounds.Y;

        // The border rectangle is inset by half the pen width so its stroke stays inside the table
        // area. Overlap takes off a further half pen from the height.
        RectangleF borderRect = state.Bounds2;
        if (borderPen != null)
        {
            if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap)
            {
                borderRect.Height -= borderPen.Width / 2;
            }
            borderRect = ShrinkByBorder(borderRect, borderPen, PdfBorderOverlapStyle.Overlap);
        }

        // The border is skipped when its bottom passes the client height. Its transparency comes
        // from the pen colour's alpha; for example, A 128 gives about 0.5.
        if (borderPen != null && borderRect.Bottom < PageClientSize.Height)
        {
            float alpha = borderPen.Color.A / 255f;
            canvas.Save();
            canvas.SetTransparency(alpha);
            canvas.DrawRectangle(borderPen, borderRect);
            canvas.Restore();
        }

        // A missing format, or the OnePage layout type, ends layout after this page.
        bool onePage = (param.Format == null) ? true : param.Format.Layout == PdfLayoutType.OnePage;
        state.FitsOnePage |= onePage;

        // Throws when nothing made progress, or when the header could not finish and left text
        // pending.
        if (noProgress || (CurrentRowTexts != null && drawHeader))
        {
            throw new PdfTableException(Pdf3DActivation.b("", 3));
        }

        return state;
    }

    #region Layout/Draw helper methods

    private partial class LayoutState
    {
        public LayoutState()
        {
        }
    }
    /// <summary>
    /// A 0 to 0 range returns the row as is. Otherwise this copies StartColumn through EndColumn;
    /// for example, 1 to 3 gives 3 values.
    /// </summary>
    private string[] SelectColumns(string[] values)
    {
        if (values == null)
            return null;

        if (EndColumn == 0
            && StartColumn == 0)
        {
            return values;
        }
        else
        {
            int length = EndColumn - StartColumn + 1;
            string[] colRemainders = new string[length];
            System.Array.Copy(values, StartColumn, colRemainders, 0, length);

            return colRemainders;
        }
    }

    /// <summary>
    /// Overlap insets by half the pen width on each side, Inside by the full width; a 2-point pen
    /// on a 100-wide rectangle gives 98 or 96. Any other style throws ArgumentException.
    /// </summary>
    private static RectangleF ShrinkByBorder(RectangleF bounds, PdfPen pen, PdfBorderOverlapStyle style)
    {
        if (pen == null)
            return bounds;

        float borderWidth = pen.Width;
        switch (style)
        {
            case PdfBorderOverlapStyle.Overlap:
                bounds.X += borderWidth / 2;
                bounds.Y += borderWidth / 2;
                bounds.Width -= borderWidth;
                bounds.Height -= borderWidth;
                break;
            case PdfBorderOverlapStyle.Inside:
                bounds.X += borderWidth;
                bounds.Y += borderWidth;
                bounds.Width -= borderWidth * 2;
                bounds.Height -= borderWidth * 2;
                break;
            default:
                throw new ArgumentException(Pdf3DActivation.b("", 14));
        }
        return bounds;
    }

    /// <summary>
    /// Lays out one row and returns whether the page is full.
    /// </summary>
    private bool LayoutRow(PdfLayoutParams param, ref int rowIndex, string[] texts,
        RectangleF bounds, out float actualHeight, bool isHeader, out bool isCancel)
    {
        // Returns true when the row left text for the next page or the page ran out. rowIndex
        // advances only when the whole row is drawn, and each entry of texts is overwritten with
        // that cell's remainder.
        int columnCount = ColumnWidths.Length;
        PdfStringLayoutResult[] results = null;
        bool headerStyle;
        PdfCellStyle cellStyle = GetCellStyle(rowIndex, isHeader, out headerStyle);
        BeginRowLayoutEventArgs arg = BeginRowLayout(rowIndex, cellStyle);
        bool isSkip = false;
        ColumnSpanMap = null;
        actualHeight = 0;

        // The begin-row event may cancel, skip, set column spans, replace the cell style and set a
        // minimal height.
        if (arg == null)
        {
            isCancel = false;
        }
        else
        {
            isCancel = arg.Cancel;
            isSkip = arg.Skip;
            ColumnSpanMap = arg.ColumnSpanMap;
            cellStyle = arg.CellStyle;
            CheckColumnSpans();
            actualHeight = Math.Max(arg.MinimalHeight, actualHeight);
        }

        if (!isCancel)
        {
            // A positive measured height is raised to at least the event's minimal height. Zero or
            // less is kept as is, so the row counts as not fitting.
            float measuredHeight = MeasureRow(param, rowIndex, texts, bounds, out results, cellStyle);
            if (measuredHeight > 0)
                actualHeight = Math.Max(measuredHeight, actualHeight);
            else
                actualHeight = measuredHeight;
            LastRemainders = results;
        }

        // Nothing is drawn in this case. The page counts as full when text is pending, nothing was
        // measured, or the top has already reached the client bottom.
        if (actualHeight <= 0 || isCancel)
        {
            bool isWithoutDraw = HasRemainder(results);
            isWithoutDraw |= PageClientSize.Height - bounds.Y <= 0;
            return isWithoutDraw;
        }

        // A row whose bottom passes the page's client height is not drawn and moves to the next
        // page.
        bounds.Height = actualHeight;
        float y = bounds.Y + bounds.Height;
        if (y > PageClientSize.Height && Page2 != null)
            return true;

        bool hasRemainder = false;
        RectangleF updateRect = bounds;
        PdfCanvas g = (Page2 != null) ? Page2.Canvas : CurrentCanvas;
        int skippedCells = 0;

        if (isSkip)
        {
            // A skipped row takes no height.
            actualHeight = 0;
        }
        else
        {
            for (int j = 0; j < columnCount; j++)
            {
                updateRect.Width = GetColumnWidth(j);
                /* Skip Columns that are part of spanned rows */
                bool spanned = ColumnSpanMap != null && ColumnSpanMap[j] < 0;
                string text = texts[j];
                bool skipCell = false;

                // Covered cells get no events and no spacing; GetColumnWidth has already added
                // their width to the spanning cell.
                if (!spanned)
                {
                    updateRect.X += CellSpacing;
                    BeginCellLayoutEventArgs beginCellEventArgs = BeginCellLayout(g, rowIndex, j, updateRect, text);
                    if (beginCellEventArgs != null)
                        skipCell = beginCellEventArgs.Skip;
                    if (skipCell)
                        skippedCells++;
                }

                // Skipped or empty cells keep their measured result, so their remainder still
                // carries over.
                PdfStringLayoutResult result = results[j];
                if (!skipCell && !result.Empty)
                {
                    bool ignoreColumnFormat = (arg != null) ? arg.IgnoreColumnFormat : false;
                    // Header rows drawn with the header style ignore the column's string format.
                    if (isHeader && headerStyle)
                        ignoreColumnFormat = true;
                    result = DrawCell(result, updateRect, rowIndex, j, cellStyle, ignoreColumnFormat);
                }

                if (!spanned)
                    EndCellLayout(g, rowIndex, j, updateRect, text);

                string remainder = result.Remainder;
                if (remainder != null && remainder != string.Empty)
                    hasRemainder = true;
                // The remainder replaces the cell text, so the next page continues where the text
                // was cut.
                texts[j] = remainder;

                if (!spanned)
                    updateRect.X += updateRect.Width;
            }

            // When every cell was skipped, the row takes no height.
            if (skippedCells == columnCount)
                actualHeight = 0;
        }

        // A row with leftover text stays current and keeps its index; otherwise the next row is
        // due.
        if (hasRemainder)
        {
            CurrentRowTexts = texts;
        }
        else
        {
            CurrentRowTexts = null;
            rowIndex = rowIndex + 1;
        }

        // A cancel from the end-row event stops the row loop in LayoutOnPage.
        isCancel = EndRowLayout(rowIndex, !hasRemainder, bounds);
        return hasRemainder;
    }

    /// <summary>
    /// Marks the columns covered by each span with -1; for example, [3,1,1,1] becomes [3,-1,-1,1],
    /// clipped at the map's end. A negative value given by the event handler throws.
    /// </summary>
    private void CheckColumnSpans()
    {
        if (ColumnSpanMap == null)
            return;

        int length = ColumnSpanMap.Length;
        for (int i = 0; i < length; i++)
        {
            int span = ColumnSpanMap[i];
            if (span > 1)
            {
                /* Mark the columns covered by the span */
                int end = span + i;
                i++;
                while (i < end && i < length)
                {
                    ColumnSpanMap[i] = -1;
                    i++;
                }
                i--;
            }
            else if (span < 0)
            {
                throw new PdfTableException(Pdf3DActivation.b("", 5));
            }
        }
    }
    /// <summary>
    /// No results, as when the row was cancelled before measuring, count as pending text.
    /// </summary>
    private bool HasRemainder(PdfStringLayoutResult[] results)
    {
        if (results == null)
            return true;

        foreach (PdfStringLayoutResult result in results)
        {
            if (result.Remainder != null && result.Remainder != string.Empty)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Lays out each cell's text in its column width minus border and padding, and returns the
    /// tallest cell with padding and border added back. 0 means the row was deferred or did not
    /// fit.
    /// </summary>
    private float MeasureRow(PdfLayoutParams param, int rowIndex, string[] values,
        RectangleF rect, out PdfStringLayoutResult[] results, PdfCellStyle cellStyle)
    {
        int lenght = values.Length;
        float height = 0;

        // With a page, the available height is capped by the space left above its client bottom.
        if (Page2 != null)
            height = Math.Min(PageClientSize.Height - rect.Y, rect.Height);

        SizeF realSize = new SizeF(ColumnWidths[0], height);
        float borderWidth = cellStyle.BorderPen.Width;
        float cellpadding = GetTable().Style.CellPadding;
        bool borderOverlap = GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        height = 0;

        // Shrink with once false takes the amount twice. For example, height 100 with a 1-point
        // non-overlapping border and padding 2 gives 98, then 94.
        realSize.Height = Shrink(realSize.Height, borderWidth, borderOverlap);
        if (cellpadding > 0)
            realSize.Height = Shrink(realSize.Height, cellpadding, false);

        results = new PdfStringLayoutResult[lenght];
        PdfColumnCollection columns = GetTable().Columns;

        for (int columnIndex = 0; columnIndex < lenght; columnIndex++)
        {
            PdfStringLayoutResult result = null;

            /* Cells that are covered by spans get an empty result */
            if (ColumnSpanMap != null && ColumnSpanMap[columnIndex] < 0)
            {
                result = new PdfStringLayoutResult();
                result.amsl = SizeF.Empty;
            }
            else
            {
                string currentText = values[columnIndex];
                realSize.Width = GetColumnWidth(columnIndex);
                realSize.Width = Shrink(realSize.Width, borderWidth, borderOverlap);
                if (cellpadding > 0)
                    realSize.Width = Shrink(realSize.Width, cellpadding, false);

                // Null text becomes empty, and an already empty text is replaced by a fixed string
                // from Pdf3DActivation.b.
                if (currentText == null)
                    currentText = String.Empty;
                else if (currentText.Equals(string.Empty))
                    currentText = Pdf3DActivation.b("", 12);

                PdfStringLayouter layouter = new PdfStringLayouter();

                // The column's string format comes first, with the cell style's format as
                // fallback.
                PdfStringFormat currentStringFormat = columns[columnIndex].StringFormat;
                if (currentStringFormat == null)
                    currentStringFormat = cellStyle.StringFormat;

                result = layouter.Layout(currentText, cellStyle.Font,
                    currentStringFormat, realSize);

                // A row is moved whole only when its text is cut and either the table does not
                // allow crossing pages or the break type is FitElement.
                bool moveRow = (param.Format != null) ? param.Format.Break == PdfLayoutBreakType.FitElement : false;
                string remainder = result.Remainder;
                if (!GetTable().AllowCrossPages)
                    moveRow = !string.IsNullOrEmpty(remainder);
                else
                    moveRow &= !string.IsNullOrEmpty(remainder);

                /* the row does not fit: move it as a whole to the next page */
                if (moveRow && CachedRowIndex != rowIndex)
                {
                    // Every cell keeps its full text and the height is 0. CachedRowIndex makes
                    // this happen once per row, so on the next page the same row is laid out even
                    // if it is cut again.
                    ResetResults(results, lenght, values);
                    CachedRowIndex = rowIndex;
                    height = 0;
                    break;
                }

                // With no room left on the page, the cell keeps its whole text as a remainder and
                // has no size.
                if (realSize.Height <= 0 && Page2 != null)
                {
                    result = new PdfStringLayoutResult();
                    result.amsj = currentText;
                    result.amsl = SizeF.Empty;
                }
                else
                {
                    height = Math.Max(result.ActualSize.Height, height);
                }
            }

            results[columnIndex] = result;
        }

        // Turns text height into outer cell height. For example, text 20 with padding 2 and a
        // 1-point non-overlapping border gives 24, then 26; with a page, the height is first
        // capped by rect.Height.
        if (height > 0)
        {
            if (Page2 != null)
                height = Math.Min(rect.Height, height);

            if (cellpadding > 0)
                height = Shrink(height, -cellpadding, false);

            height = Shrink(height, -borderWidth, borderOverlap);
        }

        return height;
    }
    /// <summary>
    /// Gives every cell its full text as remainder and no size, so HasRemainder reports the row as
    /// pending.
    /// </summary>
    private void ResetResults(PdfStringLayoutResult[] results, int colCount,
        string[] texts)
    {
        for (int i = 0; i < colCount; i++)
        {
            PdfStringLayoutResult psr = new PdfStringLayoutResult();
            psr.amsj = texts[i];
            psr.amsl = SizeF.Empty;
            results[i] = psr;
        }
    }
    /// <summary>
    /// Adds the widths of the spanned columns plus one spacing each, and marks those columns -1.
    /// For example, span 2 over widths 50 and 60 with spacing 5 gives 115. A map of another length
    /// is ignored.
    /// </summary>
    private float GetColumnWidth(int column)
    {
        float remainingWidth = ColumnWidths[column];

        if (ColumnSpanMap != null && ColumnSpanMap.Length == ColumnWidths.Length)
        {
            int columnSpan = ColumnSpanMap[column];

            /* Is it spanning more than one column */
            if (columnSpan > 1)
            {
                int length = ColumnSpanMap.Length;
                int end = columnSpan + column;
                float cellSpacing = GetTable().Style.CellSpacing;
                for (int i = column + 1; i < end && i < length; i++)
                {
                    remainingWidth += ColumnWidths[i] + cellSpacing;
                    /* Mark those columns that are spanned */
                    ColumnSpanMap[i] = -1;
                }
            }
        }

        return remainingWidth;
    }

    /// <summary>
    /// once subtracts subValue one time, otherwise twice, once for each side. Negative results
    /// clamp to 0, and a negative subValue grows the value.
    /// </summary>
    private static float Shrink(float value, float subValue, bool once)
    {
        if (once)
            value -= subValue;
        else
            value -= subValue * 2;

        /* might it not end up in zero size? */
        if (value < 0)
            value = 0;
        return value;
    }

    /// <summary>
    /// Fills the background, strokes the border, then draws the text inside border and padding.
    /// Cells covered by a span draw nothing and return an empty result.
    /// </summary>
    private PdfStringLayoutResult DrawCell(PdfStringLayoutResult result, RectangleF bounds, int rowIndex,
        int columnIndex, PdfCellStyle cellStyle, bool ignoreColumnFormat)
    {
        PdfCanvas g = (Page2 != null) ? Page2.Canvas : CurrentCanvas;
        bool borderOverlap = GetTable().Style.BorderOverlapStyle == PdfBorderOverlapStyle.Overlap;
        float cellPadding = GetTable().Style.CellPadding;
        PdfPen pen = cellStyle.BorderPen;
        PdfBrush brush = cellStyle.BackgroundBrush;

        if (ColumnSpanMap != null && ColumnSpanMap[columnIndex] == -1)
            return new PdfStringLayoutResult();

        // Without overlap, the cell is first inset by half a pen. The second inset after drawing
        // keeps the text area half a pen inside the stroked rectangle.
        if (!borderOverlap)
            bounds = ShrinkByBorder(bounds, pen, PdfBorderOverlapStyle.Overlap);

        /* if defined a background brush draw it */
        if (brush != null)
        {
            float alpha = GetBrushAlpha(brush);
            g.Save();
            g.SetTransparency(alpha);
            g.DrawRectangle(null, brush, bounds);
            g.Restore();
        }

        if (pen != null)
        {
            float alpha = pen.Color.A / 255f;
            g.Save();
            g.SetTransparency(alpha);
            g.DrawRectangle(pen, null, bounds);
            g.Restore();
        }

        bounds = ShrinkByBorder(bounds, pen, PdfBorderOverlapStyle.Overlap);
        if (cellPadding > 0)
        {
            bounds.X += cellPadding;
            bounds.Y += cellPadding;
            bounds.Width -= cellPadding * 2;
            bounds.Height -= cellPadding * 2;
        }

        if (result.Empty)
            return result;

        PdfColumn column = GetTable().Columns[columnIndex];
        PdfStringFormat format = ignoreColumnFormat ? cellStyle.StringFormat : column.StringFormat;
        if (format == null)
            format = cellStyle.StringFormat;

        RectangleF textBounds = bounds;
        // ammt gets the text size, the top-left corner and the format; its rectangle supplies any
        // width or height of the text area that is not positive.
        RectangleF alignedBounds = g.ammt(result.ActualSize, textBounds.X, textBounds.Y, format);
        if (textBounds.Width <= 0)
        {
            textBounds.X = alignedBounds.X;
            textBounds.Width = alignedBounds.Width;
        }
        if (textBounds.Height <= 0)
        {
            textBounds.Y = alignedBounds.Y;
            textBounds.Height = alignedBounds.Height;
        }

        g.ammt(result, cellStyle.Font, cellStyle.TextPen, cellStyle.TextBrush, textBounds, format);
        return result;
    }

    private PdfCellStyle GetCellStyle(int rowIndex, bool isHeader, out bool headerStyle)
    {
        PdfTableStyle style = GetTable().Style;
        PdfCellStyle cellStyle;
        headerStyle = false;

        if (isHeader)
        {
            cellStyle = style.HeaderStyle;
            headerStyle = true;
        }
        else if ((rowIndex & 1) > 0)
        {
            cellStyle = style.AlternateStyle;
        }
        else
        {
            cellStyle = style.DefaultStyle;
        }

        if (cellStyle == null)
        {
            cellStyle = style.DefaultStyle;
            headerStyle = false;
        }
        return cellStyle;
    }

    /// <summary>
    /// The usable width removes one spacing per gap, including both outer edges, plus the border.
    /// For example, width 500, 4 columns, spacing 2 and a 1-point Inside border give 500 - 10 - 2 =
    /// 488, which goes to ajkj with the column range.
    /// </summary>
    private float[] CalculateColumnWidths(RectangleF bounds)
    {
        int columnCount = EndColumn - StartColumn + 1;
        PdfTableStyle style = GetTable().Style;
        PdfPen borderPen = style.BorderPen;
        float borderWidth = 0;
        if (borderPen != null)
            borderWidth = borderPen.Width;
        else
            borderWidth = 0;
        if (style.BorderOverlapStyle == PdfBorderOverlapStyle.Inside)
        {
            borderWidth = borderWidth * 2;
        }

        /* size the used columns to fit the currentArea */
        float width = bounds.Width - style.CellSpacing * (columnCount + 1) - borderWidth;
        return GetTable().Columns.ajkj(width, StartColumn, EndColumn);
    }

    private string[] GetRowTexts(int rowIndex, PdfLayoutParams param)
    {
        /* texts left over from the previous page are reused */
        if (CurrentRowTexts != null)
            return CurrentRowTexts;

        string[] result;
        // ajjh takes rowIndex by ref; the texts it returns are cut to the selected columns.
        result = this.GetTable().ajjh(ref rowIndex);

        result = this.SelectColumns(result);
        return result;
    }
    /// <summary>
    /// Solid brushes use their colour's alpha, and other brushes are opaque. Linear gradients use
    /// the first colour's alpha, falling back to the first interpolation colour when both linear
    /// colours are empty or fully transparent.
    /// </summary>
    private float GetBrushAlpha(PdfBrush brush)
    {
        PdfSolidBrush scB = brush as PdfSolidBrush;
        PdfLinearGradientBrush drawingBrush = brush as PdfLinearGradientBrush;

        float alpha = 1f;

        if (scB != null)
        {
            alpha = scB.Color.A / (float)255;
        }
        else if (drawingBrush != null)
        {
            PdfRGBColor result1 = new PdfRGBColor(0, 0, 0);
            PdfRGBColor result2 = new PdfRGBColor(0, 0, 0);

            PdfRGBColor[] linearColors = drawingBrush.LinearColors;
            if (linearColors != null)
            {
                result1 = linearColors[0];
                result2 = linearColors[1];
            }

            /* use the interpolation colors if no linear colors are defined */
            if ((result1.IsEmpty && result2.IsEmpty) || (result1.A == 0 && result2.A == 0))
            {
                PdfColorBlend bl = drawingBrush.InterpolationColors;
                result1 = bl.Colors[0];
            }

            alpha = result1.A / (float)255;
        }

        return alpha;
    }
    /// <summary>
    /// The handler may cancel and may change the bounds and start row, which return to the caller
    /// through the ref parameters.
    /// </summary>
    private bool BeginPageLayout(PdfPageBase page, ref RectangleF bounds,
        ref int startRowIndex)
    {
        if (this.dce().RaiseBeginPageLayout)
        {
            LightTableBeginPageLayoutEventArgs args =
                new LightTableBeginPageLayoutEventArgs(bounds, page, startRowIndex);
            this.dce().bkm(args);

            bool isCancel = args.Cancel;
            bounds = args.Bounds;
            startRowIndex = args.StartRowIndex;
            return isCancel;
        }
        return false;
    }

    private LightTableEndPageLayoutEventArgs EndPageLayout(LayoutState state)
    {
        if (this.dce().RaiseEndPageLayout)
        {
            PdfTableLayoutResult res = CreateLayoutResult(state);

            // When the row at StartRow finished here, the last row on this page is the one before
            // it; a split row counts as on this page.
            int lastRowOnPage = state.StartRow;

            /* the last row was finished on this page */
            if (CurrentRowTexts == null)
                lastRowOnPage--;

            LightTableEndPageLayoutEventArgs result = new LightTableEndPageLayoutEventArgs(res,
                state.LayoutParams, lastRowOnPage);

            this.dce().bkm(result);
            return result;
        }
        return null;
    }

    /// <summary>
    /// Raised through the table's ajjh only when RaiseBeginRowLayout is set. Otherwise null is
    /// returned, and LayoutRow keeps its own style and settings.
    /// </summary>
    private BeginRowLayoutEventArgs BeginRowLayout(int row_index, PdfCellStyle style)
    {
        if (this.GetTable().RaiseBeginRowLayout)
        {
            BeginRowLayoutEventArgs args =
                new BeginRowLayoutEventArgs(row_index, style);

            this.GetTable().ajjh(args);
            return args;
        }
        return null;
    }

    /// <summary>
    /// Passes whether the row was completed. Without RaiseEndRowLayout the result is false, so
    /// layout goes on.
    /// </summary>
    private bool EndRowLayout(int row_index, bool cancel, RectangleF bounds)
    {
        if (this.GetTable().RaiseEndRowLayout)
        {
            EndRowLayoutEventArgs args = new EndRowLayoutEventArgs(row_index, cancel, bounds);
            this.GetTable().ajjh(args);
            return args.Cancel;
        }
        return false;
    }

    /// <summary>
    /// Without RaiseBeginCellLayout this returns null, and the cell is not skipped.
    /// </summary>
    private BeginCellLayoutEventArgs BeginCellLayout(PdfCanvas g,
        int row_index, int cell_index, RectangleF bounds, string value)
    {
        if (this.GetTable().RaiseBeginCellLayout)
        {
            BeginCellLayoutEventArgs args =
                new BeginCellLayoutEventArgs(g, row_index, cell_index, bounds, value);

            this.GetTable().ajjh(args);
            return args;
        }
        return null;
    }

    /// <summary>
    /// Raised after the cell is drawn, with the same bounds and original text that the begin event
    /// got.
    /// </summary>
    private void EndCellLayout(PdfCanvas g, int row_index, int cell_index,
        RectangleF bounds, string value)
    {
        if (this.GetTable().RaiseEndCellLayout)
        {
            EndCellLayoutEventArgs args = new EndCellLayoutEventArgs(g, row_index, cell_index, bounds, value);
            this.GetTable().ajjh(args);
        }
    }
    #endregion

}
