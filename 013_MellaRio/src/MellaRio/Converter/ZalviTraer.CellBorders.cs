/*
 * Renders worksheet cells onto a PDF canvas. ForEachCellRect walks a block of rows and columns,
 * builds each cell's rectangle from prefix sums of row heights and column widths, and hands each
 * cell to a callback. DrawCellBorders draws a cell's edges and diagonals through
 * DrawBorderSegment, which picks a drawing routine by line style; at the right and bottom edges of
 * currentRange it can borrow the facing edge of the neighbouring cell. DrawCellText2 draws rich
 * text as a scaled metafile or hands plain text to DrawAlignedText, which places it by alignment,
 * wrapping and shrink-to-fit. Both text paths work inside a clip bracketed by Save and Restore on
 * the canvas.
 */
using System;
using System.Drawing;
using LanvoDex.Graphics;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Converter
{
	public partial class ZalviTraer : IDisposable
    {
        /// <summary>
        /// Coordinates are relative to startRow and startCol, so the first cell of the block sits
        /// at 0,0. For example, with row heights 20, 0 and 15 from startRow, the first row is drawn
        /// at y 0 with height 20, the second is skipped, and the third is drawn at y 20 (the sum of
        /// the heights before it) with height 15.
        /// </summary>
        private void ForEachCellRect(Worksheet wSheet, int startRow, int startCol, int lastRow, int lastCol, PdfCanvas currentSheet, PrefixSumTable rows, PrefixSumTable columns, CellDrawHandler drawCellDelegate)
        {
            int posY = 0;

            RectangleF cellBounds;
            int curHeight;
            int curWidth;
            // One range object is moved to each cell with ResetRowColumn rather than being created
            // per cell, so a callback must not keep the reference after it returns.
            MigratedRange cell = new MigratedRange((AppHost)wSheet.AppImplementation, wSheet);
            for (int row = startRow; row <= lastRow; row++)
            {
                posY = rows.RangeSum(startRow, row - 1);
                curHeight = rows.RangeSum(row);
                // Rows with zero or negative height are skipped entirely, but columns get no such
                // check, so zero-width cells still reach the callback.
                if (curHeight <= 0)
                    continue;

                for (int col = startCol; col <= lastCol; col++)
                {
                    int posX = columns.RangeSum(startCol, col - 1);
                    cell.ResetRowColumn(row, col);
                    curWidth = columns.RangeSum(col);
                    // The integer Rectangle converts implicitly to RectangleF, so positions stay
                    // whole units.
                    cellBounds = new Rectangle(posX, posY, curWidth, curHeight);
                    drawCellDelegate(cell, cellBounds, currentSheet);
                }
            }
        }


        /// <summary>
        /// A None style returns before the switch, so no routine is called for absent edges. Double
        /// lines go to DrawCellBorder, which also receives the whole borders collection and the
        /// cell. SlantedDashDot and every other style take their own routines.
        /// </summary>
        private void DrawBorderSegment(IBorders borders, IBorder border, float x1, float y1, float x2, float y2, PdfCanvas currentSheet, XlsRange cell)
        {
            if (border.LineStyle == LineStyleType.None)
                return;

            LineStyleType line = border.LineStyle;
            switch (line)
            {
                case LineStyleType.Double:
                    DrawCellBorder(borders, border, x1, y1, x2, y2, currentSheet, cell);
                    break;
                case LineStyleType.SlantedDashDot:
                    DrawStyledBorderLine(border, x1, y1, x2, y2, currentSheet);
                    break;
                
                default:
                    DrawBorderLine(border, x1, y1, x2, y2, currentSheet);
                    break;
            }
        }


        /// <summary>
        /// Edges are drawn in a fixed order: left, right, top, bottom, then the two diagonals.
        /// </summary>
        private void DrawCellBorders(IBorders borders, RectangleF rectangle, PdfCanvas currentSheet, XlsRange cell)
        {
            IBorder mainBorder;

            //Left
            mainBorder = borders[BordersLineType.EdgeLeft];
            DrawBorderSegment(borders, mainBorder, rectangle.Left, rectangle.Top, rectangle.Left, rectangle.Bottom, currentSheet, cell);

            //Right
            mainBorder = borders[BordersLineType.EdgeRight];
            // When the cell is in the last column of currentRange and has no right edge of its
            // own, it takes the left edge of the cell just outside the range. That edge is read
            // after ApplyCellStyle, so a border defined only on the outside neighbour still
            // appears on the boundary.
            if (mainBorder.LineStyle == LineStyleType.None && cell.Column == currentRange.LastColumn)
            {
                XlsRange rightCell = (XlsRange)worksheet.Range[cell.Row, cell.Column + 1];
                int rightStyleIndex = rightCell.ExtendedFormatIndex;
                ExtendedFormat2 format = rightCell.Workbook.InnerExtFormats[rightStyleIndex];
                format = cellValueResolver.ApplyCellStyle(rightCell, format);
                IBorder rightBorder = format.GetBorders()[BordersLineType.EdgeLeft];
                if (rightBorder.LineStyle != LineStyleType.None)
                {
                    mainBorder = rightBorder;
                }
            }
            DrawBorderSegment(borders, mainBorder, rectangle.Right, rectangle.Top, rectangle.Right, rectangle.Bottom, currentSheet, cell);

            //Top
            mainBorder = borders[BordersLineType.EdgeTop];
            DrawBorderSegment(borders, mainBorder, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Top, currentSheet, cell);

            // The bottom edge is skipped when the cell below has a Double top edge. That top edge
            // is read from the raw format without ApplyCellStyle.
            bool isMergeBorder = true;
            IXLSRange mergeRange = cell.MergeArea;
            // For a merged cell the row below the whole merge area is checked. For example, a
            // merge over rows 3 to 5 looks at row 6.
            int lastRow = mergeRange == null ? cell.LastRow : cell.MergeArea.LastRow;

            // In the last row of currentRange there is no cell below inside the range, so the
            // bottom edge stays enabled.
            if (lastRow < currentRange.LastRow)
            {
                XlsRange belowCell = (XlsRange)worksheet.Range[lastRow + 1, cell.Column];
                int belowStyleIndex = belowCell.ExtendedFormatIndex;
                ExtendedFormat2 belowFormat = belowCell.Workbook.InnerExtFormats[belowStyleIndex];
                IBorder belowBorder = belowFormat.GetBorders()[BordersLineType.EdgeTop];
                if (belowBorder.LineStyle == LineStyleType.Double)
                {
                    isMergeBorder = false;
                }
            }

            //Bottom
            if (isMergeBorder)
            {
                mainBorder = borders[BordersLineType.EdgeBottom];
                // This borrowing works like the right-edge case above. It applies only when the
                // cell has no bottom edge and its row is the last row of currentRange, and it
                // takes the top edge of the row after lastRow.
                if (mainBorder.LineStyle == LineStyleType.None && cell.Row == currentRange.LastRow)
                {
                    XlsRange belowCell = (XlsRange)worksheet.Range[lastRow + 1, cell.Column];
                    int belowStyleIndex = belowCell.ExtendedFormatIndex;
                    ExtendedFormat2 belowFormat = belowCell.Workbook.InnerExtFormats[belowStyleIndex];
                    belowFormat = cellValueResolver.ApplyCellStyle(belowCell, belowFormat);
                    IBorder belowBorder = belowFormat.GetBorders()[BordersLineType.EdgeTop];
                    if (belowBorder.LineStyle != LineStyleType.None)
                    {
                        mainBorder = belowBorder;
                    }
                }
                DrawBorderSegment(borders, mainBorder, rectangle.Left, rectangle.Bottom, rectangle.Right, rectangle.Bottom, currentSheet, cell);
            }

            //Diagonal down
            mainBorder = borders[BordersLineType.DiagonalDown];
            // Diagonals are drawn only when ShowDiagonalLine is set. The down line runs from
            // top-left to bottom-right, and the up line below runs from bottom-left to top-right.
            if (mainBorder.ShowDiagonalLine)
            {
                DrawBorderSegment(borders, mainBorder, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom, currentSheet, cell);
            }

            //Diagonal up
            mainBorder = borders[BordersLineType.DiagonalUp];
            if (mainBorder.ShowDiagonalLine)
            {
                DrawBorderSegment(borders, mainBorder, rectangle.Left, rectangle.Bottom, rectangle.Right, rectangle.Top, currentSheet, cell);
            }
        }



        private void DrawCellContent(MigratedRange cell, RectangleF bounds, RectangleF rectMod, PdfCanvas currentSheet)
        {
            // A null cell or canvas throws ArgumentNullException without a parameter name.
            if (cell == null || currentSheet == null)
            {
                throw new ArgumentNullException();
            }
            // The cell's format index selects its entry in the workbook's InnerExtFormats. That
            // format drives LayoutCellContent.
            int styleIndex = cell.ExtendedFormatIndex;
            ExtendedFormat2 format = cell.Workbook.InnerExtFormats[styleIndex];
            LayoutCellContent(format, cell, bounds, rectMod, currentSheet);
        }



        private void DrawCellText2(ExtendedFormat2 format, XlsRange cell, string str, PdfTrueTypeFont font, PdfBrush brush,
           RectangleF bounds, RectangleF rectMod, PdfStringFormat stringFormat, PdfCanvas currentSheet)
        {
            // A null or empty string draws nothing and leaves the canvas state untouched.
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            // If FontRegistry reports that the font cannot render this string, Times New Roman at
            // the same size takes its place.
            if (!FontRegistry.CanRender(font.Name, (FontStyle)font.Style, str))
            {
                font = new PdfTrueTypeFont(new System.Drawing.Font("Times New Roman", (font as PdfFontBase).Size), true);
            }

            // Rich text made only of whitespace falls through to the plain-text path.
            if (cell.HasRichText && str.Trim().Length > 0)
            {
                PdfMetafile image = null;
                // The row goes in the high 32 bits and the column in the low bits. For example,
                // row 3 and column 5 give 3 × 2^32 + 5.
                long key = ((long)cell.Row << 32) + cell.Column;
                // Without a cached entry the RTF is rendered to a new metafile. This method does
                // not add that metafile to metafileCache.
                if (!metafileCache.ContainsKey(key))
                {
                    image = new PdfMetafile(RtfMetafileRenderer.RenderRtfToMetafile(cell.RichText.RtfText));
                }
                else
                {
                    image = (PdfMetafile)PdfImage.FromImage(metafileCache[key]);
                }

                PdfMetafileLayoutFormat metaFileFormat = new PdfMetafileLayoutFormat();
                metaFileFormat.SplitTextLines = true;


                currentSheet.Save();

                currentSheet.SetClip(rectMod);

                currentSheet.TranslateTransform(rectMod.X, rectMod.Y);

                // The metafile is drawn under a 96/72 (about 1.333) scale, which maps 96-per-inch
                // units onto the 72-per-inch page.
                float multer = 96.0f / 72.0f;
                currentSheet.ScaleTransform(multer, multer);

                float posX = 0;
                float posY = 0;

                format.IsShrinkToFit();

                #region alignmengt

                // Left and Justify leave posX at 0.
                switch (stringFormat.Alignment)
                {
                    case PdfTextAlignment.Center:
                        posX = (rectMod.Width - image.Width) / 2;
                        break;
                    case PdfTextAlignment.Right:
                        posX = rectMod.Width - image.Width;
                        break;
                }

                #endregion

                #region line alignment

                switch (stringFormat.LineAlignment)
                {
                    case PdfVerticalAlignment.Middle:
                        posY = (rectMod.Height - image.Height) / 2;
                        break;
                    case PdfVerticalAlignment.Bottom:
                        posY = (rectMod.Height - image.Height);
                        break;
                }
                #endregion

                // The offsets are worked out in page units but applied under the 96/72 scale, so
                // they are multiplied by 72/96 first. For example, centring a 40-wide image in a
                // 100-wide area gives posX 30, which becomes 22.5 and scales back to 30.
                posY = posY * 72.0f / 96;
                posX = posX * 72.0f / 96;
                image.Draw(currentSheet, posX, posY);
                // This Restore matches the Save above and undoes the clip, translation and scale.
                currentSheet.Restore();

                return;
            }

            // Only the plain-text path scales the font through CreateScaledFont.
            font = CreateScaledFont(font);
            DrawAlignedText(format, cell, str, font, brush, bounds, rectMod, stringFormat, currentSheet);
        }



        /// <summary>
        /// Text is placed by one of three routes. Wrapped text is measured against the area's width
        /// and boxed inside it. Non-wrapping shrink-to-fit text that is too wide is drawn under a
        /// scale transform. All other text is drawn at an anchor point.
        /// </summary>
        private void DrawAlignedText(ExtendedFormat2 format, XlsRange cell, string str, PdfTrueTypeFont font, PdfBrush brush,
           RectangleF bounds, RectangleF rectMod, PdfStringFormat stringFormat, PdfCanvas currentSheet)
        {
            PdfFontBase pdfScaledFont = font;

            currentSheet.Save();
            currentSheet.SetClip(rectMod);

            if (stringFormat.WordWrap != PdfWordWrapType.None)
            {
                // Measuring with rectMod.Width as the limit gives the wrapped block's size. For
                // example, a 60×12 block centred both ways in a 100×20 area at 10,5 is boxed at
                // 30,9.
                SizeF stringSize1 = pdfScaledFont.MeasureString(str, rectMod.Width, stringFormat);
                float posX = 0;
                float posY = 0;

                #region alignmengt

                switch (stringFormat.Alignment)
                {
                    case PdfTextAlignment.Left:
                    case PdfTextAlignment.Justify:
                        posX = 0;
                        break;
                    case PdfTextAlignment.Center:
                        posX = (rectMod.Width - stringSize1.Width) / 2;
                        break;
                    case PdfTextAlignment.Right:
                        posX = rectMod.Width - stringSize1.Width;
                        break;
                }

                #endregion

                #region line alignment

                switch (stringFormat.LineAlignment)
                {
                    case PdfVerticalAlignment.Top:
                        posY = 0;
                        break;
                    case PdfVerticalAlignment.Middle:
                        posY = (rectMod.Height - stringSize1.Height) / 2;
                        break;
                    case PdfVerticalAlignment.Bottom:
                        posY = rectMod.Height - stringSize1.Height;
                        break;
                }
                #endregion

                RectangleF newBounds = new RectangleF(posX + rectMod.X, posY + rectMod.Y, stringSize1.Width, stringSize1.Height);
                currentSheet.DrawString(str, pdfScaledFont, brush, newBounds, stringFormat);
            }
            else
            {
                bool shrink = false;
                SizeF stringSize = SizeF.Empty;
                // The available width is the full cell width less MeasureFontAscent(format). It
                // shrinks further by however far rectMod starts to the right of bounds.
                float availableWidth = bounds.Width - MeasureFontAscent(format);

                if (format.IsShrinkToFit())
                {
                    stringSize = pdfScaledFont.MeasureString(str, stringFormat);
                    if (bounds.Left < rectMod.Left)
                    {
                        availableWidth -= rectMod.Left - bounds.Left;
                    }
                    // Text is shrunk only when the format asks for shrink-to-fit and the unwrapped
                    // width is more than the available width.
                    if (stringSize.Width > availableWidth)
                    {
                        shrink = true;
                    }
                }

                if (shrink)
                {
                    // The scale factor is the ratio of available to measured width. For example,
                    // 50 available and 80 measured give 0.625, so a 16-high line is drawn 10 high.
                    float point = availableWidth / stringSize.Width;
                    float multerY = stringSize.Height * point;

                    RectangleF bounds1 = new RectangleF(PointF.Empty, stringSize);
                    // Bottom alignment is the default: the scaled text ends at the bottom of the
                    // area. Top resets the offset to 0, and Middle halves it.
                    float posY = rectMod.Height - multerY;

                    #region line alignment

                    switch (stringFormat.LineAlignment)
                    {
                        case PdfVerticalAlignment.Top:
                            posY = 0;
                            break;
                        case PdfVerticalAlignment.Middle:
                            posY /= 2;
                            break;
                    }
                    #endregion

                    posY = rectMod.Top + posY;

                    // The translation moves the origin to the area's left edge at the chosen
                    // height before scaling. The text is therefore drawn at 0,0 in its unscaled
                    // box and always starts at the left, whatever the horizontal alignment.
                    currentSheet.TranslateTransform(rectMod.Left, posY);
                    currentSheet.ScaleTransform(point, point);
                    currentSheet.DrawString(str, pdfScaledFont, brush, bounds1);
                }
                else
                {
                    float posX = 0, posY = 0;

                    #region alignmengt

                    switch (stringFormat.Alignment)
                    {
                        case PdfTextAlignment.Left:
                        case PdfTextAlignment.Justify:
                            posX = 0;
                            break;
                        case PdfTextAlignment.Center:
                            // In this route the position is a point, not a box: left, middle or
                            // right of the area and top, middle or bottom, passed with
                            // stringFormat. The centre uses half the cell width (bounds), while
                            // right uses rectMod's width.
                            posX = bounds.Width / 2;
                            break;
                        case PdfTextAlignment.Right:
                            posX = rectMod.Width;
                            break;
                    }

                    #endregion

                    #region line alignment

                    switch (stringFormat.LineAlignment)
                    {
                        case PdfVerticalAlignment.Top:
                            posY = 0;
                            break;
                        case PdfVerticalAlignment.Middle:
                            posY = rectMod.Height / 2;
                            break;
                        case PdfVerticalAlignment.Bottom:
                            posY = rectMod.Height;
                            break;
                    }
                    #endregion

                    PointF p = new PointF(rectMod.X + posX, rectMod.Y + posY);
                    currentSheet.DrawString(str, pdfScaledFont, brush, p, stringFormat);
                }
            }

            // Restore undoes the clip and any translation or scale set by the shrink route.
            currentSheet.Restore();
        }
    }
}
