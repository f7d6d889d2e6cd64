/*
 * Converts a worksheet into PDF drawing: ConvertSheet spreads the sheet's pictures across pages,
 * and the other methods draw header and footer images, pictures, borders, gridlines and cell
 * content onto a canvas. Row heights and column widths are read through PrefixSumTable instances,
 * so a row or column window becomes a pixel rectangle by subtracting running sums. The instance
 * fields document, currentSection and canvas are shared state: ConvertSheet reads page settings
 * from document or currentSection and returns document itself, and LayoutHeaderFooter draws onto
 * canvas rather than onto a canvas it is given.
 */
using System;
using System.Linq;
using MellaRio;
using System.Drawing;
using System.Drawing.Imaging;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using ImageType = System.Drawing.Imaging.ImageFormat;
using LanvoDex.Tables;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.General;
using System.IO;
namespace MellaRio.Converter
{
    public partial class ZalviTraer : IDisposable
    {
        #region Method

        /// <summary>
        /// Works out a page number for every picture, creates pages numbered 1 to the highest one,
        /// and on each page draws the pictures given that number at their position within a page.
        /// </summary>
        private LanvoDex.PdfDocument ConvertSheet(Worksheet worksheet)
        {
            // Both tables wrap the worksheet's pixel getters, so sums over rows or columns give
            // pixel distances.
            PrefixSumTable verticalCounter = new PrefixSumTable(new PrefixSumTable.ValueSelector(worksheet.GetRowHeightPixels));
            PrefixSumTable horizontalCounter = new PrefixSumTable(new PrefixSumTable.ValueSelector(worksheet.GetColumnWidthPixels));
            PdfPageSettings printsetup = document.PageSettings;
            CellRange range = (CellRange)worksheet.AllocatedRange;
            // A nonzero FitToPage narrows the range and switches to the current section's page
            // settings instead of the document's.
            if (FitToPage != 0)
            {
                range = GetPrintRange(worksheet, range, verticalCounter, horizontalCounter);
                printsetup = currentSection.PageSettings;
            }

            // The printable area is the page size minus both margins; for example, a height of 842
            // with 72-point top and bottom margins leaves 698.
            float pageHeight = printsetup.Height - (printsetup.Margins.Top + printsetup.Margins.Bottom);
            float pageWidth = printsetup.Width - (printsetup.Margins.Left + printsetup.Margins.Right);
            IPictures pictures = worksheet.Pictures;
            float offsetX = 0;
            float offsetY = 0;
            // The array has at least one slot so pageIndexes[0] can be read when there are no
            // pictures; lastPage is then 0 and no page is created.
            int[] pageIndexes = new int[Math.Max(pictures.Count, 1)];
            int count = pictures.Count;

            for (int i = 0; i < count; i++)
            {
                IPictureShape picture = pictures[i];
                Point location = GetShapeLocation(picture);
                // The page number is the picture's 1-based vertical page slot times one more than
                // the number of whole page widths in its width, all by integer division. For
                // example, Y 1500 and page height 698 give 1500/698+1 = 3, and width 300 with page
                // width 523 gives 0+1 = 1, so the picture goes on page 3. A printable width or
                // height under 1 makes the int divisor zero and throws.
                pageIndexes[i] = (location.Y / (int)pageHeight + 1) * (picture.Width / (int)pageWidth + 1);
            }

            int lastPage = pageIndexes[0];
            for (int i = 1; i < pictures.Count; i++)
            {
                if (lastPage < pageIndexes[i])
                {
                    lastPage = pageIndexes[i];
                }
            }

            // Every number from 1 to lastPage gets a page, including numbers that no picture maps
            // to.
            for (int pageIndex = 1; pageIndex <= lastPage; pageIndex++)
            {
                PdfPageBase page = CreatePage();
                PdfCanvas graphics = page.Canvas;
                int drawnCount = 0;

                for (int i = 0; i < pictures.Count; i++)
                {
                    IPictureShape picture = pictures[i];
                    Point location = GetShapeLocation(picture);
                    // This keeps the remainder of the position within one page; for example, X
                    // 1200 with page width 523 gives 1200 - 2*523 = 154.
                    offsetX = location.X - location.X / (int)pageWidth * (int)pageWidth;
                    offsetY = location.Y - location.Y / (int)pageHeight * (int)pageHeight;
                    PdfImage image = new PdfBitmap(picture.Picture);

                    if (pageIndexes[i] != pageIndex)
                        continue;

                    if (drawnCount == 0)
                    {
                        graphics = page.Canvas;
                    }
                    // The picture is drawn at its own width and height, offset into the page by
                    // the remainders above.
                    graphics.DrawImage(image, new RectangleF(offsetX, offsetY, picture.Width, picture.Height));
                    drawnCount++;
                }

                if (drawnCount == 0)
                {
                    page = CreatePage();
                }
            }

            return document;
        }

        /// <summary>
        /// Draws the sheet's header images along the top of canvas and its footer images so their
        /// bottoms sit at currY. A position can be drawn only when TopLeftValue and TopRightValue
        /// are both "", and a null string fails that test. The horizontal position x carries over
        /// from one image to the next, and its final value is returned.
        /// </summary>
        private float LayoutHeaderFooter(Worksheet sheet, float pageSize, float currY, PdfPageTemplateElement templateElement, string TopLeftValue, string TopRightValue)
        {
            // The default position is a third of pageSize. A left header image replaces it with
            // its own width, and that value is what the centre and right width tests compare
            // against.
            float x = pageSize / 3;
            int Y;

            if (TopLeftValue == "" && sheet.PageSetup.LeftHeaderImage != null && TopRightValue == "")
            {
                canvas.DrawImage(new PdfBitmap(sheet.PageSetup.LeftHeaderImage), new PointF(0, 0));
                x = sheet.PageSetup.LeftHeaderImage.Width;
            }

            if (TopLeftValue == "" && sheet.PageSetup.CenterHeaderImage != null && TopRightValue == "")
            {
                int width1 = sheet.PageSetup.CenterHeaderImage.Width;

                // The centre header goes to x = 0 only when it is wider than the current x and
                // wider than 590. Otherwise x is pageSize/2 minus its width; for example, pageSize
                // 600 and width 200 give 100.
                if (width1 > x && width1 > 590)
                {
                    x = 0;
                }
                else
                {
                    x = pageSize / 2 - width1;
                }

                canvas.DrawImage(new PdfBitmap(sheet.PageSetup.CenterHeaderImage), new PointF(x, 0));
            }

            if (TopLeftValue == "" && sheet.PageSetup.RightHeaderImage != null && TopRightValue == "")
            {
                int width2 = sheet.PageSetup.RightHeaderImage.Width;

                // Outside the same wide-image case, the right header sits flush right; for
                // example, 600 - 150 = 450.
                if (width2 > x && width2 > 590)
                {
                    x = 0;
                }
                else
                {
                    x = pageSize - width2;
                }

                canvas.DrawImage(new PdfBitmap(sheet.PageSetup.RightHeaderImage), new PointF(x, 0));
            }

            if (TopLeftValue == "" && sheet.PageSetup.LeftFooterImage != null && TopRightValue == "")
            {
                // Footer images hang above currY: their top is currY, truncated to int, minus the
                // image height.
                Y = (int)currY - sheet.PageSetup.LeftFooterImage.Height;
                canvas.DrawImage(new PdfBitmap(sheet.PageSetup.LeftFooterImage), new PointF(0, Y));
            }

            if (TopLeftValue == "" && sheet.PageSetup.CenterFooterImage != null && TopRightValue == "")
            {
                Y = (int)currY - sheet.PageSetup.CenterFooterImage.Height;
                int width1 = sheet.PageSetup.CenterFooterImage.Width;

                // Unlike the header, the centre footer's wide-image threshold is pageSize rather
                // than 590.
                if (width1 > x && width1 > pageSize)
                {
                    x = 0;
                }
                else
                {
                    x = pageSize / 2 - width1;
                }

                canvas.DrawImage(new PdfBitmap(sheet.PageSetup.CenterFooterImage), new PointF(x, Y));
            }

            if (TopLeftValue == "" && sheet.PageSetup.RightFooterImage != null && TopRightValue == "")
            {
                int width2 = sheet.PageSetup.RightFooterImage.Width;
                Y = (int)currY - sheet.PageSetup.RightFooterImage.Height;

                // The right footer either goes to 0 or doubles whatever x the earlier steps left;
                // for example, an x of 100 becomes 200.
                if (width2 > x)
                {
                    x = 0;
                }
                else
                {
                    x *= 2;
                }

                canvas.DrawImage(new PdfBitmap(sheet.PageSetup.RightFooterImage), new PointF(x, Y));
            }

            return x;
        }

        /// <summary>
        /// Draws every picture whose rectangle overlaps the pixel window spanned by rows
        /// firstRow..lastRow and columns firstCol..lastCol. Each one is shifted so the window's
        /// top-left corner becomes the canvas origin.
        /// </summary>
        private void DrawPictures(Worksheet worksheet, PdfCanvas graphics, int firstRow, int firstCol, int lastRow, int lastCol, PrefixSumTable verticalCounter, PrefixSumTable horizontalCounter)
        {
            if (worksheet.HasPictures)
            {
                IPictures pictures = worksheet.Pictures;

                // The left and top edges are the running sums up to the column and row before the
                // window, and the right and bottom edges are the sums through its last column and
                // row.
                int newLeft = horizontalCounter.CumulativeSum(firstCol - 1);
                int newTop = verticalCounter.CumulativeSum(firstRow - 1);
                int pictureRight = horizontalCounter.CumulativeSum(lastCol);
                int pictureBottom = verticalCounter.CumulativeSum(lastRow);

                int pictureIndex = 0, count = pictures.Count;

                while (pictureIndex < count)
                {
                    IPictureShape picture = pictures[pictureIndex];
                    Point location = GetShapeLocation(picture);

                    // The comparisons are inclusive, so a picture that only touches a window edge
                    // is still drawn.
                    if (location.Y <= pictureBottom
                        && location.Y + picture.Height >= newTop
                        && location.X <= pictureRight
                        && location.X + picture.Width >= newLeft)
                    {
                        RectangleF bounds = new RectangleF(location.X, location.Y, picture.Width, picture.Height);
                        PdfImage image;

                        // When either gradient colour is set, the picture is redrawn with a GDI+
                        // colour key built from ColorFrom alone, so pixels near that colour become
                        // transparent.
                        if (picture.ColorFrom != Color.Empty || picture.ColorTo != Color.Empty)
                        {
                            int delta = 24;
                            ImageAttributes attributes = new ImageAttributes();

                            // The key spans 24 either side of each channel, clamped to 0..255; for
                            // example, R = 10 gives a range of 0 to 34.
                            Color lowColor = Color.FromArgb(0,
                                picture.ColorFrom.R - delta >= 0 ? picture.ColorFrom.R - delta : 0,
                                picture.ColorFrom.G - delta >= 0 ? picture.ColorFrom.G - delta : 0,
                                picture.ColorFrom.B - delta >= 0 ? picture.ColorFrom.B - delta : 0);

                            Color highColor = Color.FromArgb(0,
                                picture.ColorFrom.R + delta <= 255 ? picture.ColorFrom.R + delta : 255,
                                picture.ColorFrom.G + delta <= 255 ? picture.ColorFrom.G + delta : 255,
                                picture.ColorFrom.B + delta <= 255 ? picture.ColorFrom.B + delta : 255);

                            attributes.SetColorKey(lowColor, highColor);

                            // The picture is redrawn through the key into a new bitmap of the same
                            // size. The PNG round trip through memory then produces the image
                            // passed to PdfBitmap, with the keyed pixels as alpha.
                            Image bitmap = new Bitmap(picture.Picture.Width, picture.Picture.Height);
                            Graphics bitmapGraphics = Graphics.FromImage(bitmap);
                            bitmapGraphics.DrawImage(picture.Picture, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attributes);

                            MemoryStream stream = new MemoryStream();
                            bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                            image = new PdfBitmap(Image.FromStream(stream));
                        }
                        else
                        {
                            image = new PdfBitmap(picture.Picture);
                        }

                        // This moves sheet coordinates into window coordinates, matching the edges
                        // computed above.
                        bounds.Offset(-newLeft, -newTop);
                        graphics.DrawImage(image, bounds);
                    }

                    pictureIndex++;
                }
            }
        }

        /// <summary>
        /// Draws one border line after adjusting both of its ends. GetPairedBorderTypes supplies
        /// two related border types, and CalculateBorderEdge is called once for the start and once
        /// for the end. The two calls differ only in the order of the paired types and the final
        /// flag. Both adjustments start from the offsets and are updated by ref.
        /// </summary>
        private void DrawBorder(PdfCanvas graphics, PdfPen pen, IBorders borders, BordersLineType borderType, float x1, float y1, float x2, float y2, int offsetX, int offsetY, XlsRange range)
        {
            BordersLineType firstType, secondType;
            GetPairedBorderTypes(borderType, out firstType, out secondType);

            int startX = offsetX;
            int endX = offsetX;
            int startY = offsetY;
            int endY = offsetY;
            int row = range.Row;
            int column = range.Column;
            IWorksheet sheet = range.Worksheet;

            CalculateBorderEdge(sheet, row, column, -offsetX, -offsetY, ref startX, ref startY, false, borders, secondType, firstType, true);
            CalculateBorderEdge(sheet, row, column, -offsetX, -offsetY, ref endX, ref endY, false, borders, firstType, secondType, false);

            // Each endpoint is moved back by its own adjustment.
            graphics.DrawLine(pen, x1 - startX, y1 - startY, x2 - endX, y2 - endY);
        }

        /// <summary>
        /// Draws gridlines only when the sheet shows them, using light grey or the sheet's palette
        /// gridline colour. The horizontal and vertical lines span the width and height passed in.
        /// </summary>
        private void DrawGridLines(Worksheet worksheet, int firstRow, int firstCol, int lastRow, int lastCol, PdfCanvas graphics, PrefixSumTable verticalCounter, PrefixSumTable horizontalCounter, float width, float height)
        {
            if (!worksheet.GridLinesVisible)
                return;

            PdfPen pen;
            if (worksheet.DefaultGridlineColor)
            {
                pen = PdfPens.LightGray;
            }
            else
            {
                pen = new PdfPen(new PdfRGBColor(worksheet.Workbook.GetPaletteColor(worksheet.GridLineColor)));
            }

            graphics.DrawLine(pen, 0, 0, width, 0);
            int y = 0;
            for (int row = firstRow; row <= lastRow; row++)
            {
                // y accumulates RangeSum(row) row by row, so each line sits at the running total.
                // For example, values of 20, 15 and 20 put lines at 20, 35 and 55 below the top
                // edge drawn at 0.
                y += verticalCounter.RangeSum(row);
                graphics.DrawLine(pen, 0, y, width, y);
            }

            graphics.DrawLine(pen, 0, 0, 0, height);
            int x = 0;
            for (int col = firstCol; col <= lastCol; col++)
            {
                x += horizontalCounter.RangeSum(col);
                graphics.DrawLine(pen, x, 0, x, height);
            }
        }

        /// <summary>
        /// Lays out the content of a merged region's top-left cell within the region's bounds,
        /// using the region's merged format.
        /// </summary>
        private void DrawCell(Worksheet worksheet, MergeCellsRecord.CellRange2 region, int firstRow, int firstCol, PdfCanvas graphics, PrefixSumTable verticalCounter, PrefixSumTable horizontalCounter)
        {
            ExtendedFormat2 format = worksheet.MergeCells.GetRangeFormat(region);
            Rectangle bounds = GetCellBounds(worksheet, region, firstRow, firstCol, verticalCounter, horizontalCounter);
            // Region coordinates are one lower than the worksheet indexer's, hence the +1 on each.
            CellRange cell = (CellRange)worksheet[region.GetTop() + 1, region.GetLeft() + 1];

            // Regions with no height or width are skipped.
            if (bounds.Height > 0 && bounds.Width > 0)
            {
                LayoutCellContent(format, cell, bounds, bounds, graphics);
            }
        }

        /// <summary>
        /// Fills a merged region's background. Its rectangle is built here from running sums rather
        /// than through GetCellBounds.
        /// </summary>
        private void DrawCellRange(Worksheet worksheet, MergeCellsRecord.CellRange2 region, int firstRow, int firstCol, PdfCanvas graphics, PrefixSumTable verticalCounter, PrefixSumTable horizontalCounter)
        {
            ExtendedFormat2 format = worksheet.MergeCells.GetRangeFormat(region);
            int top = verticalCounter.CumulativeSum(region.GetTop());
            int left = horizontalCounter.CumulativeSum(region.GetLeft());
            // Subtracting the sum before the window's first row makes top window-relative; for
            // example, running sums of 80 and 40 leave top at 40.
            top -= verticalCounter.CumulativeSum(firstRow - 1);
            left -= horizontalCounter.CumulativeSum(firstCol - 1);
            int height = verticalCounter.RangeSum(region.GetTop() + 1, region.GetBottom() + 1);
            int width = horizontalCounter.RangeSum(region.GetLeft() + 1, region.GetRight() + 1);
            Rectangle bounds = new Rectangle(left, top, width, height);

            // The background is drawn only when both sizes are positive.
            if (height > 0 && width > 0)
            {
                DrawCellBackground(format, bounds, graphics);
            }
        }

        #endregion
    }
}
