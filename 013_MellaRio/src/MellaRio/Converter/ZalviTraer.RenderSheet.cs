/*
 * Renders one worksheet into PDF pages. RenderSheet builds prefix-sum tables of row heights and
 * column widths, splits the used range into row pages and column pages by the printable area and
 * the sheet's own page breaks, then draws each non-empty page through RenderPage, repeating
 * print-title rows on later pages. GetPrintTitleRows supplies the title row span. GetCellBounds
 * widens a cell's drawing rectangle when unwrapped text spills into blank neighbours, and
 * GetBorderWidth maps a border line style to a stroke width.
 */
using LanvoDex;
using LanvoDex.Graphics;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace MellaRio.Converter
{
    /// <summary>
    /// Excel to Pdf converter.
    /// </summary>
    public partial class ZalviTraer : IDisposable
    {
        #region Private Methods

        /// <summary>
        /// Stops at the first cell with either diagonal line set; an empty range yields false.
        /// </summary>
        private bool HasDiagonalBorder(CellRange range)
        {
            foreach (CellRange cell in range)
            {
                IBorders borders = cell.Style.Borders;
                if (borders[BordersLineType.DiagonalDown].LineStyle != LineStyleType.None
                    || borders[BordersLineType.DiagonalUp].LineStyle != LineStyleType.None)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only the left, right and bottom edges are tested, so a cell whose only border is the top
        /// edge does not count.
        /// </summary>
        private bool HasInnerBorder(CellRange range)
        {
            foreach (CellRange cell in range)
            {
                IBorders borders = cell.Style.Borders;
                if (borders[BordersLineType.EdgeLeft].LineStyle != LineStyleType.None
                    || borders[BordersLineType.EdgeRight].LineStyle != LineStyleType.None
                    || borders[BordersLineType.EdgeBottom].LineStyle != LineStyleType.None)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the specified page setup row definition. for example, "$1:$3"
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        private int[] GetPrintTitleRows(Worksheet worksheet)
        {
            // Any missing link in the chain means no title rows, and callers treat null as that
            // case.
            if (worksheet == null || worksheet.PageSetup == null || worksheet.PageSetup.PrintTitleRows == null)
                return null;

            Match m = PrintTitleRowsRegex.Match(worksheet.PageSetup.PrintTitleRows);
            if (m != null && m.Success)
            {
                // Element 0 is the first title row and element 1 the last, taken from the regex's
                // two groups; RenderSheet relies on that order.
                return new int[]
                {
                    Int32.Parse(m.Groups[1].Value),
                    Int32.Parse(m.Groups[2].Value)
				};
            }
            return null;
        }

        private LanvoDex.PdfDocument RenderSheet(Worksheet sheet, CellRange usedRange)
        {
            // Both tables answer single-index and range queries through RangeSum, in pixels taken
            // from the sheet's callbacks.
            PrefixSumTable rowHeightFunc = new PrefixSumTable(new PrefixSumTable.ValueSelector(sheet.GetRowHeightPixels));
            PrefixSumTable colWidthFunc = new PrefixSumTable(new PrefixSumTable.ValueSelector(sheet.GetColumnWidthPixels));
            PdfPageSettings pageSettings = this.document.PageSettings;
            // With fit-to-page on, the range and page settings come from GetPrintRange and the
            // current section instead of the document defaults.
            if (FitToPage != 0)
            {
                usedRange = GetPrintRange(sheet, usedRange, rowHeightFunc, colWidthFunc);
                pageSettings = this.currentSection.PageSettings;
            }
            float printableHeight = pageSettings.Height - (pageSettings.Margins.Top + pageSettings.Margins.Bottom);
            float printableWidth = pageSettings.Width - (pageSettings.Margins.Left + pageSettings.Margins.Right);
            int lastColIndex = usedRange.LastColumn;
            int lastRowIndex = usedRange.LastRow;
            rowHeightFunc.RangeSum(1, lastRowIndex);
            colWidthFunc.RangeSum(1, lastColIndex);
            List<int> horiPageBreakRow = new List<int>();
            List<int> verticPageBreakCol = new List<int>();
            if (EnableExcelPageBreak)
            {
                foreach (XlsHPageBreak pageBreak in sheet.HPageBreaks)
                {
                    horiPageBreakRow.Add(pageBreak.Row);
                }
                foreach (XlsVPageBreak pageBreak in sheet.VPageBreaks)
                {
                    verticPageBreakCol.Add(pageBreak.Column);
                }
            }

            // Entry 0 holds the first row of the first page; each later entry is the last row of
            // one page, so page k spans pageEndRows[k-1]+1 (row 1 for k=1) to pageEndRows[k].
            List<int> pageEndRows = new List<int>();
            pageEndRows.Add(1);
            int currentRowHeights = 0;
            int[] titleRows = GetPrintTitleRows(sheet);
            int titleRowsHeight = 0;
            if (titleRows != null)
                titleRowsHeight = rowHeightFunc.RangeSum(titleRows[0], titleRows[1]);

            for (int row = 1; row <= lastRowIndex; row++)
            {
                int rowHeight = rowHeightFunc.RangeSum(row);
                currentRowHeights += rowHeight;
                bool pageEnds;
                if (currentRowHeights > printableHeight)
                {
                    // If the overflowing row is not the current page's first row, the page ends at
                    // the previous row and the loop revisits this row as the next page's start; a
                    // single row taller than the page keeps a page of its own. Example: printable
                    // height 100 and rows of 40: row 3 brings the sum to 120, so the page ends at
                    // row 2 and row 3 starts the next.
                    if (row != pageEndRows[pageEndRows.Count - 1] + (pageEndRows.Count == 1 ? 0 : 1))
                        row--;
                    pageEnds = true;
                }
                else
                {
                    pageEnds = row == lastRowIndex || horiPageBreakRow.Contains(row);
                }
                if (pageEnds)
                {
                    pageEndRows.Add(row);
                    // Pages after the title rows start with the title height already used, because
                    // those rows are drawn again at the top of each such page.
                    currentRowHeights = titleRows == null || row < titleRows[1] ? 0 : titleRowsHeight;
                }
            }

            List<int> pageWidths = new List<int>();
            int currentColWidths = 0;
            List<int> pageEndCols = new List<int>();
            pageEndCols.Add(1);
            for (int col = 1; col <= lastColIndex; col++)
            {
                int colWidth = colWidthFunc.RangeSum(col);
                currentColWidths += colWidth;
                if (currentColWidths > printableWidth)
                {
                    // A column that is not alone on the page moves to the next page and the page
                    // width is what fitted; a lone over-wide column stays and is given the full
                    // printable width. Example: width 100 and columns of 30: column 4 makes 120,
                    // so the page ends at column 3 with width 90.
                    if (currentColWidths != colWidth)
                    {
                        currentColWidths -= colWidth;
                        col--;
                    }
                    else
                    {
                        currentColWidths = (int)Math.Ceiling(printableWidth);
                    }
                    pageWidths.Add(currentColWidths);
                    pageEndCols.Add(col);
                    currentColWidths = 0;
                }
                else if (col == lastColIndex || verticPageBreakCol.Contains(col))
                {
                    // The last column page reports the ceiling of the printable width, so the
                    // white mask drawn later has zero or negative width there.
                    pageWidths.Add(col == lastColIndex ? (int)Math.Ceiling(printableWidth) : currentColWidths);
                    pageEndCols.Add(col);
                    currentColWidths = 0;
                }
            }

            float offsetX = 0f;
            // Column pages form the outer loop, so every row page of one column strip is emitted
            // before moving right.
            for (int colPage = 1; colPage < pageEndCols.Count; colPage++)
            {
                int startCol = colPage == 1 ? pageEndCols[0] : pageEndCols[colPage - 1] + 1;
                if (startCol == 0)
                    startCol = 1;
                int endCol = pageEndCols[colPage];
                float offsetY = 0f;
                for (int rowPage = 1; rowPage < pageEndRows.Count; rowPage++)
                {
                    int startRow = rowPage == 1 ? pageEndRows[0] : pageEndRows[rowPage - 1] + 1;
                    if (startRow == 0)
                        startRow = 1;
                    int endRow = pageEndRows[rowPage];
                    this.currentRange = (CellRange)sheet.Range[startRow, startCol, endRow, endCol];
                    // Pages with no values and no pictures are skipped, yet offsetY still advances
                    // below so later pages keep their sheet position.
                    if (!this.currentRange.IsBlank || this.currentRange.HasPictures)
                    {
                        PdfGraphicsState state = null;
                        bool newPage = true;
                        // Title rows are drawn first on a new page, then the body goes onto that
                        // same page with the canvas shifted down by the title height; restoring
                        // the saved state keeps the shift out of later drawing.
                        if (titleRows != null && startRow > titleRows[1])
                        {
                            this.document = RenderPage(sheet, startCol, endCol, titleRows[0], titleRows[1], usedRange, offsetX, offsetY, rowHeightFunc, colWidthFunc, true);
                            newPage = false;
                            offsetY += titleRowsHeight;
                            state = this.currentPage.Canvas.Save();
                            this.currentPage.Canvas.TranslateTransform(0f, titleRowsHeight);
                        }
                        this.document = RenderPage(sheet, startCol, endCol, startRow, endRow, usedRange, offsetX, offsetY, rowHeightFunc, colWidthFunc, newPage);
                        if (state != null)
                            this.currentPage.Canvas.Restore(state);
                        // The worksheet bookmark is added once, on the first rendered page; the
                        // setting is switched off afterwards and bookmarksCleared records that.
                        if (this.settings.ExportBookmarks)
                        {
                            AddWorksheetBookmark();
                            this.settings.ExportBookmarks = false;
                            this.bookmarksCleared = true;
                        }
                        int pageWidth = pageWidths[colPage - 1];
                        if (pageWidth != 0)
                        {
                            // Paints white over the strip right of this page's columns, hiding
                            // anything drawn past the last column that fitted.
                            RectangleF blankArea = new RectangleF(pageWidth + 1, 0f, printableWidth - pageWidth, printableHeight);
                            this.currentPage.Canvas.DrawRectangle(PdfBrushes.White, blankArea);
                        }
                    }
                    offsetY += printableHeight;
                }
                offsetX += printableWidth;
            }
            return this.document;
        }

        private RectangleF GetCellBounds(XlsRange range, RectangleF rect, PrefixSumTable columnWidthFunc, int startColumn, MigratedRange adjacentCell)
        {
            //When cell range text is empty,Return the original range.
            if (range.IsBlank)
                return rect;

            //Return the original range if the content of the range is wrapped.
            if (range.IsWrapText)
                return rect;

            // Only string content or a formula's string result can spill over; other values keep
            // the cell's own rectangle.
            if (!range.HasString && range.FormulaStringValue == null)
                return rect;

            int row = range.Row;
            int column = range.Column;
            if (column == 0)
                column = 1;
            int dataEndCol = column;

            Worksheet sheet = range.Worksheet as Worksheet;

            int lastColIndex = sheet.ParentWorkbook.MaxColumnCount;
            SizeF size = SizeF.Empty;

            long key = range.Row | range.Column;

            // A cached metafile supplies its bounds as the size; otherwise the text is measured
            // from the sheet.
            if (metafileCache.ContainsKey(key))
            {
                GraphicsUnit unit = GraphicsUnit.Pixel;
                size = metafileCache[key].GetBounds(ref unit).Size;
            }
            else
            {
                size = sheet.MeasureText(range, false, false);
            }

            int totalWidth = columnWidthFunc.RangeSum(column);
            int textWidth = (int)size.Width;
            if (textWidth <= totalWidth)
                return rect;

            // Right-aligned text spills leftwards, everything else rightwards.
            int direction = 1;
            if (range.Style.HorizontalAlignment == HorizontalAlignType.Right)
                direction = -1;

            // adjacentCell is one reused cursor, repositioned by ResetRowColumn at each step.
            adjacentCell.ResetRowColumn(row, dataEndCol + direction);
            // Neighbours are absorbed while blank, inside the workbook's column bounds and while
            // the text is still wider than the span. Example: column 3 is 50 wide, text 120,
            // columns 4 and 5 blank and 50 wide: the span grows to 100 at column 4 and 150 at
            // column 5, then stops.
            while (adjacentCell.IsBlank && dataEndCol < lastColIndex && dataEndCol > 0 && textWidth > totalWidth)
            {
                int nextColumn = adjacentCell.Column;
                if (nextColumn == 0)
                    nextColumn = 1;
                totalWidth += columnWidthFunc.RangeSum(nextColumn);
                dataEndCol += direction;
                adjacentCell.ResetRowColumn(row, dataEndCol + direction);
            }

            int startCol = Math.Min(dataEndCol, range.Column);
            if (startCol == 0)
                startCol = 1;
            int endCol = Math.Max(dataEndCol, range.Column);
            // left is measured from startColumn, the page's first column, so the rectangle is
            // page-relative; Y and height stay as the caller gave them.
            int left = columnWidthFunc.RangeSum(startColumn, startCol - 1);
            int width = columnWidthFunc.RangeSum(startCol, endCol);
            return new RectangleF(left, rect.Y, width, rect.Height);
        }

        /// <summary>
        /// Stores the chosen width in the borderWidth field and returns it; a style not listed,
        /// such as None, returns whatever the field last held.
        /// </summary>
        private float GetBorderWidth(MellaRio.Core.IBorder borders)
        {
            switch (borders.LineStyle)
            {
                case LineStyleType.Thin:
                case LineStyleType.Dashed:
                case LineStyleType.Dotted:
                case LineStyleType.Hair:
                case LineStyleType.DashDot:
                case LineStyleType.DashDotDot:
                    {
                        this.borderWidth = 0.75f;
                        break;
                    }

                case LineStyleType.Medium:
                case LineStyleType.MediumDashed:
                case LineStyleType.MediumDashDot:
                case LineStyleType.MediumDashDotDot:
                case LineStyleType.SlantedDashDot:
                    {
                        this.borderWidth = 1.5f;
                        break;
                    }

                case LineStyleType.Thick:
                    {
                        this.borderWidth = 2f;
                        break;
                    }

                case LineStyleType.Double:
                    {
                        this.borderWidth = 0.5f;
                        break;
                    }
            }
            return this.borderWidth;
        }
        #endregion

    }
}
