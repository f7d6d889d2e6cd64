// Written from its callers for the workbook-to-PDF converter (013 ZalviTraer), after its twin the
// sheet-to-image renderer WorksheetImageRenderer (SheetImageRenderer.2.cs DrawSheet, DrawDoubleBorder/DrawOuterLine,
// DrawSingleLine; WorksheetImageRenderer.ForEachMergedRange): the page of one block of cells (RenderSheet), the print range of a
// sheet fitted to a page (ConvertSheet, RenderSheet), the single, slanted and outer double border lines (DrawBorderSegment,
// DrawCellBorder) and the handler DrawMergedCells calls for each merged area.
using System.Drawing;
using LanvoDex.Graphics;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Converter
{
    public partial class ZalviTraer
    {
        private delegate void MergedCellHandler(Worksheet sheet, MergeCellsRecord.CellRange2 range, int firstRow, int firstColumn, PdfCanvas canvas, PrefixSumTable rowMetrics, PrefixSumTable columnMetrics);

        // Draws the block firstRow..lastRow x firstColumn..lastColumn on the current page (a new one when newPage):
        // grid lines, cell backgrounds, merged-area backgrounds, cell contents and borders, merged-area contents, pictures.
        // Every drawer measures from the block's first row and column, so offsetX/offsetY (the block's place in the
        // sheet) and the used range are not needed here.
        private LanvoDex.PdfDocument RenderPage(Worksheet sheet, int firstColumn, int lastColumn, int firstRow, int lastRow, CellRange usedRange, float offsetX, float offsetY, PrefixSumTable rowMetrics, PrefixSumTable columnMetrics, bool newPage)
        {
            if (newPage)
            {
                CreateCurrentPage();
            }
            PdfCanvas pageCanvas = currentPage.Canvas;
            float width = columnMetrics.RangeSum(firstColumn, lastColumn);
            float height = rowMetrics.RangeSum(firstRow, lastRow);
            DrawGridLines(sheet, firstRow, firstColumn, lastRow, lastColumn, pageCanvas, rowMetrics, columnMetrics, width, height);
            ForEachCellRect(sheet, firstRow, firstColumn, lastRow, lastColumn, pageCanvas, rowMetrics, columnMetrics, new CellDrawHandler(DrawCellBackground));
            DrawMergedCells(sheet, firstRow, firstColumn, lastRow, lastColumn, pageCanvas, rowMetrics, columnMetrics, new MergedCellHandler(DrawCellRange));
            DrawCellRange(sheet, firstRow, firstColumn, lastRow, lastColumn, pageCanvas, rowMetrics, columnMetrics);
            DrawMergedCells(sheet, firstRow, firstColumn, lastRow, lastColumn, pageCanvas, rowMetrics, columnMetrics, new MergedCellHandler(DrawCell));
            DrawPictures(sheet, pageCanvas, firstRow, firstColumn, lastRow, lastColumn, rowMetrics, columnMetrics);
            return document;
        }

        // The background of one cell: its own format with the table style applied over it.
        private void DrawCellBackground(XlsRange range, RectangleF rect, PdfCanvas canvas)
        {
            ExtendedFormat2 format = range.Workbook.InnerExtFormats[range.ExtendedFormatIndex];
            format = cellValueResolver.ApplyCellStyle(range, format);
            DrawCellBackground(format, rect, canvas);
        }

        // Fitting a sheet to a page: the whole range goes on one page of a new section sized to it (in pixels, no
        // margins); Convert(ZalviTraerSettings) scales those pages onto the template. The model keeps no print area,
        // so the range printed is the range given.
        private CellRange GetPrintRange(Worksheet sheet, CellRange range, PrefixSumTable rowMetrics, PrefixSumTable columnMetrics)
        {
            currentSection = document.Sections.Add();
            currentSection.PageSettings.Margins.All = 0f;
            currentSection.PageSettings.Width = columnMetrics.RangeSum(range.Column, range.LastColumn);
            currentSection.PageSettings.Height = rowMetrics.RangeSum(range.Row, range.LastRow);
            return range;
        }

        // A single border line in the border's pen (styles other than double and slanted dash-dot).
        private void DrawBorderLine(IBorder border, float x1, float y1, float x2, float y2, PdfCanvas canvas)
        {
            if (border.LineStyle == LineStyleType.None)
            {
                return;
            }
            PdfPen pen = CreateBorderPen(border);
            canvas.DrawLine(pen, x1, y1, x2, y2);
        }

        // The slanted dash-dot border: drawn as a dash-dot line in the border's (medium) width, as the image renderers do.
        private void DrawStyledBorderLine(IBorder border, float x1, float y1, float x2, float y2, PdfCanvas canvas)
        {
            PdfPen pen = CreateBorderPen(border);
            pen.DashStyle = PdfDashStyle.DashDot;
            canvas.DrawLine(pen, x1, y1, x2, y2);
        }

        // The outer line of a double border, drawn offset into the neighbour cell; its ends are shortened or lengthened
        // by the double borders meeting it there (the inner line is DrawBorder).
        private void DrawCellBorder(PdfCanvas canvas, PdfPen pen, IBorders borders, BordersLineType borderType, float x1, float y1, float x2, float y2, int offsetX, int offsetY, XlsRange range)
        {
            BordersLineType firstType, secondType;
            GetPairedBorderTypes(borderType, out firstType, out secondType);

            int startX = offsetX;
            int endX = offsetX;
            int startY = offsetY;
            int endY = offsetY;
            int row = range.Row + offsetY;
            int column = range.Column + offsetX;
            IWorksheet sheet = range.Worksheet;
            IBorders neighbourBorders = sheet[row, column].Borders;

            CalculateBorderEdge(sheet, row, column, offsetX, offsetY, ref startX, ref startY, true, neighbourBorders, secondType, firstType, true);
            CalculateBorderEdge(sheet, row, column, offsetX, offsetY, ref endX, ref endY, true, neighbourBorders, firstType, secondType, false);

            canvas.DrawLine(pen, x1 + startX, y1 + startY, x2 + endX, y2 + endY);
        }
    }
}
