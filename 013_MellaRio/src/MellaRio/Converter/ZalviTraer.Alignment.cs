/*
 * Helpers for a spreadsheet-to-PDF converter: they measure the default font, map alignment values,
 * create PDF pages, hand merged ranges to a callback, raise progress and sheet events, add
 * hyperlink annotations and work out border geometry. They share the converter's fields. The
 * cached averageCharWidth, the current worksheet and the page-settings dictionary feed page
 * creation. CreateCurrentPage sets currentPage and canvas, and AddHyperLinkAnnotations writes to
 * currentPage, so a page must exist before links are added. Event helpers call a handler only when
 * one is attached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Graphics;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Converter
{
    public partial class ZalviTraer : IDisposable
    {
        /// <summary>
        /// Marker for "no paired edge", made by casting -1 to the enum. GetPairedBorderTypes
        /// returns it for edges it does not pair, and CalculateBorderEdge checks for it.
        /// </summary>
        private const BordersLineType NoBorderLine = (BordersLineType)(-1);

        /// <summary>
        /// The average width is computed once, while the cached field is still zero or negative,
        /// and reused on every later call, whatever range is passed. It uses the workbook's default
        /// extended format font. For example, 52 letters measuring 364 in total give 7, so
        /// charCount 10 returns 70.
        /// </summary>
        private float MeasureAverageCharWidth(XlsRange range, int charCount)
        {
            if (averageCharWidth <= 0f)
            {
                IFont font = range.Workbook.InnerExtFormats[range.Workbook.DefaultXFIndex].GetFont();
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    Graphics graphics = Graphics.FromImage(bitmap);
                    Font generatedFont = font.GenerateNativeFont();
                    // A second Font is built from the family, size and style so the generated font
                    // can be disposed straight away.
                    Font nativeFont = new Font(generatedFont.FontFamily, generatedFont.Size, generatedFont.Style);
                    generatedFont.Dispose();
                    float totalWidth = 0f;
                    int letterCount = 26;

                    for (int i = 0; i < letterCount; i++)
                    {
                        string letter = new string((char)(i + 'a'), 1);
                        totalWidth += graphics.MeasureString(letter, nativeFont).Width;
                    }

                    for (int i = 0; i < letterCount; i++)
                    {
                        string letter = new string((char)(i + 'A'), 1);
                        totalWidth += graphics.MeasureString(letter, nativeFont).Width;
                    }

                    averageCharWidth = totalWidth / (2 * letterCount);
                    // The result is rounded to a whole number, with halves going up, so 6.5
                    // becomes 7.
                    averageCharWidth = (float)Math.Round(averageCharWidth, MidpointRounding.AwayFromZero);
                    nativeFont.Dispose();
                    graphics.Dispose();
                }
            }
            return averageCharWidth * charCount;
        }

        /// <summary>
        /// Maps a vertical edge to the top and bottom edges, and a horizontal edge to the left and
        /// right edges. Any other border type leaves both outputs as NoBorderLine.
        /// </summary>
        private void GetPairedBorderTypes(BordersLineType borderType, out BordersLineType firstPaired, out BordersLineType secondPaired)
        {
            firstPaired = NoBorderLine;
            secondPaired = NoBorderLine;
            switch (borderType)
            {
                case BordersLineType.EdgeLeft:
                case BordersLineType.EdgeRight:
                    firstPaired = BordersLineType.EdgeTop;
                    secondPaired = BordersLineType.EdgeBottom;
                    return;
                case BordersLineType.EdgeTop:
                case BordersLineType.EdgeBottom:
                    firstPaired = BordersLineType.EdgeLeft;
                    secondPaired = BordersLineType.EdgeRight;
                    return;
            }
        }

        /// <summary>
        /// Any horizontal alignment other than Left, Center or Right becomes Justify.
        /// </summary>
        private PdfTextAlignment ConvertTextAlignment(MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase textBox)
        {
            switch (textBox.HAlignment)
            {
                case CommentHAlignType.Left:
                    return PdfTextAlignment.Left;
                case CommentHAlignType.Center:
                    return PdfTextAlignment.Center;
                case CommentHAlignType.Right:
                    return PdfTextAlignment.Right;
                default:
                    return PdfTextAlignment.Justify;
            }
        }

        /// <summary>
        /// Only Top and Center are mapped directly; every other vertical alignment falls back to
        /// Bottom.
        /// </summary>
        private PdfVerticalAlignment ConvertCellVerticalAlignment(IExtendedFormat format)
        {
            switch (format.VerticalAlignment)
            {
                case VerticalAlignType.Top:
                    return PdfVerticalAlignment.Top;
                case VerticalAlignType.Center:
                    return PdfVerticalAlignment.Middle;
                default:
                    return PdfVerticalAlignment.Bottom;
            }
        }

        /// <summary>
        /// Unlike cells, text boxes fall back to Top for any value other than Center or Bottom.
        /// </summary>
        private PdfVerticalAlignment ConvertTextBoxVerticalAlignment(MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase textBox)
        {
            switch (textBox.VAlignment)
            {
                case CommentVAlignType.Center:
                    return PdfVerticalAlignment.Middle;
                case CommentVAlignType.Bottom:
                    return PdfVerticalAlignment.Bottom;
                default:
                    return PdfVerticalAlignment.Top;
            }
        }

        /// <summary>
        /// When Excel page setup is used, each worksheet's settings are built once and cached in
        /// pageSettingsByWorksheet. Every page in this branch still opens a new section. Otherwise
        /// the page joins currentSection when FitToPage is non-zero, or else the document's default
        /// page list. Each call appends the worksheet to worksheets, so that list follows page
        /// order.
        /// </summary>
        private PdfPageBase CreatePage()
        {
            PdfPageBase page = null;

            if (settings != null && settings.IsUsingExcelPageSetup)
            {
                PdfPageSettings pageSettings = null;
                if (pageSettingsByWorksheet.ContainsKey(worksheet))
                {
                    pageSettings = pageSettingsByWorksheet[worksheet];
                }
                else
                {
                    pageSettings = new PdfPageSettings();
                    XlsPageSetupBase pageSetup = (XlsPageSetupBase)worksheet.PageSetup;
                    if (pageSetup != null)
                    {
                        pageSettings.Width = (float)pageSetup.PageWidth;
                        pageSettings.Height = (float)pageSetup.PageHeight;
                        // Margins are stored in inches and PDF uses 72 points per inch, so 0.75
                        // becomes 54.
                        float left = unitConvertor.ConvertUnits((float)pageSetup.LeftMargin, PdfGraphicsUnit.Inch, PdfGraphicsUnit.Point);
                        float top = unitConvertor.ConvertUnits((float)pageSetup.TopMargin, PdfGraphicsUnit.Inch, PdfGraphicsUnit.Point);
                        float right = unitConvertor.ConvertUnits((float)pageSetup.RightMargin, PdfGraphicsUnit.Inch, PdfGraphicsUnit.Point);
                        float bottom = unitConvertor.ConvertUnits((float)pageSetup.BottomMargin, PdfGraphicsUnit.Inch, PdfGraphicsUnit.Point);
                        pageSettings.SetMargins(left, top, right, bottom);
                    }
                    else
                    {
                        // With no page setup, A4 and fixed point margins are used, and these are
                        // cached for the sheet too.
                        pageSettings.Size = PdfPageSize.A4;
                        pageSettings.SetMargins(51f, 54f, 51f, 54f);
                    }
                    pageSettingsByWorksheet[worksheet] = pageSettings;
                }
                page = document.Sections.Add(pageSettings).Pages.Add();
            }
            else if (FitToPage != 0 && currentSection != null)
            {
                page = currentSection.Pages.Add();
            }
            else
            {
                page = document.Pages.Add();
            }

            // A non-unit pageScale scales everything drawn afterwards. The canvas state is saved
            // first, leaving an unscaled state to restore to.
            if (pageScale != 1f)
            {
                page.Canvas.Save();
                page.Canvas.ScaleTransform(pageScale, pageScale);
            }

            worksheets.Add(worksheet);
            return page;
        }

        /// <summary>
        /// Keeps currentPage, canvas and pageIndex in step; callers rely on these fields rather
        /// than on a returned page.
        /// </summary>
        private void CreateCurrentPage()
        {
            currentPage = CreatePage();
            canvas = currentPage.Canvas;
            pageIndex++;
        }

        /// <summary>
        /// Returns early if the sheet has no merges. Otherwise it gathers the merged areas that
        /// touch the given block and calls the handler once per area. The block's first row and
        /// column and the row and column prefix-sum tables are passed along so the handler can
        /// place each area.
        /// </summary>
        private void DrawMergedCells(Worksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, PdfCanvas targetCanvas, PrefixSumTable rowMetrics, PrefixSumTable columnMetrics, MergedCellHandler handler)
        {
            XlsWorksheet xlsSheet = sheet;
            if (!xlsSheet.HasMergedCells)
            {
                return;
            }

            List<MergeCellsRecord.CellRange2> mergedAreas = new List<MergeCellsRecord.CellRange2>();
            xlsSheet.MergeCells.CollectMergedCells(sheet[firstRow, firstColumn, lastRow, lastColumn], mergedAreas);
            for (int i = 0, count = mergedAreas.Count; i < count; i++)
            {
                handler(sheet, mergedAreas[i], firstRow, firstColumn, targetCanvas, rowMetrics, columnMetrics);
            }
        }

        /// <summary>
        /// Drops any transparency by forcing alpha to 255 while keeping the RGB values.
        /// </summary>
        private Color ToOpaqueColor(Color color)
        {
            return Color.FromArgb(255, color.R, color.G, color.B);
        }

        internal void OnProgress(int current, int total)
        {
            if (progressHandler != null)
            {
                ProgressEventArgs args = new ProgressEventArgs(current, total, this);
                progressHandler(this, args);
            }
        }

        internal void OnSheetFinished(int sheetIndex)
        {
            if (sheetFinishedHandler != null)
            {
                SheetFinishedEventArgs args = new SheetFinishedEventArgs(sheetIndex, this);
                sheetFinishedHandler(this, args);
            }
        }

        internal void OnSheetStart(SheetStartEventArgs args)
        {
            if (sheetStartHandler != null)
            {
                sheetStartHandler(this, args);
            }
        }

        /// <summary>
        /// Without a sheet-start subscriber no sheet is ever skipped. Otherwise the subscriber
        /// decides by setting Skip on the arguments.
        /// </summary>
        private bool ShouldSkipSheet(int sheetIndex)
        {
            bool skip = false;
            if (sheetStartHandler != null)
            {
                SheetStartEventArgs args = new SheetStartEventArgs(sheetIndex, this);
                OnSheetStart(args);
                skip = args.Skip;
            }
            return skip;
        }

        /// <summary>
        /// Corners run from the origin to bottom-left, bottom-right and top-right, then turn about
        /// the origin by angle degrees. For size 10 by 20 at 90, corner (0,20) becomes (-20,0).
        /// </summary>
        private PointF[] GetRotatedCorners(SizeF size, int angle)
        {
            Matrix matrix = new Matrix();
            PointF[] corners = new PointF[4];
            corners[0] = new PointF(0f, 0f);
            corners[1] = new PointF(0f, size.Height);
            corners[2] = new PointF(size.Width, size.Height);
            corners[3] = new PointF(size.Width, 0f);
            matrix.Rotate(angle);
            matrix.TransformPoints(corners);
            matrix.Dispose();
            return corners;
        }

        /// <summary>
        /// Falls back to the worksheet's parent workbook when no workbook field is set. The company
        /// is written as Producer. ModificationDate is set to the current time even when there are
        /// no properties.
        /// </summary>
        private void SetDocumentInformation(LanvoDex.PdfDocument pdfDocument)
        {
            Workbook book = workbook;
            if (book == null && worksheet != null)
            {
                book = worksheet.ParentWorkbook.InnerWorkBook;
            }

            if (book != null && book.DocumentProperties != null)
            {
                pdfDocument.DocumentInformation.Author = book.DocumentProperties.Author;
                pdfDocument.DocumentInformation.Creator = book.DocumentProperties.ApplicationName;
                pdfDocument.DocumentInformation.Producer = book.DocumentProperties.Company;
                pdfDocument.DocumentInformation.Title = book.DocumentProperties.Title;
                pdfDocument.DocumentInformation.Subject = book.DocumentProperties.Subject;
                pdfDocument.DocumentInformation.Keywords = book.DocumentProperties.Keywords;
                pdfDocument.DocumentInformation.CreationDate = book.DocumentProperties.CreatedTime;
            }

            pdfDocument.DocumentInformation.ModificationDate = DateTime.Now;
        }

        /// <summary>
        /// Only the first entry in the worksheet's hyperlink collection is examined. A URL becomes
        /// a URI annotation, a file becomes a launch action, and other link types add nothing. Zero
        /// border width keeps the clickable area invisible.
        /// </summary>
        private void AddHyperLinkAnnotations(XlsRange range, RectangleF bounds)
        {
            XlsHyperLinksCollection links = worksheet.InnerHyperLinks;
            if (links.Count <= 0)
            {
                return;
            }

            IHyperLink firstLink = links[0];
            if (firstLink.Type == HyperLinkType.Url)
            {
                PdfUriAnnotation uriAnnotation = new PdfUriAnnotation(bounds, firstLink.Address);
                uriAnnotation.Border.Width = 0f;
                currentPage.AnnotationsWidget.Add(uriAnnotation);
            }
            else if (firstLink.Type == HyperLinkType.File)
            {
                PdfActionAnnotation fileAnnotation = new PdfActionAnnotation(bounds, new LanvoDex.Actions.PdfLaunchAction(firstLink.Address));
                fileAnnotation.Border.Width = 0f;
                currentPage.AnnotationsWidget.Add(fileAnnotation);
            }
        }

        /// <summary>
        /// Looks at the neighbour at the given offset. Rows and columns are 1-based, so an offset
        /// that leaves the sheet, such as row 1 with rowOffset -1, returns without changing either
        /// shift. A double line on either the cell's edge or the neighbour's facing edge counts as
        /// double, and invert flips that test.
        /// </summary>
        private void CalculateBorderEdge(IWorksheet sheet, int row, int column, int rowOffset, int columnOffset, ref int horizontalShift, ref int verticalShift, bool invert, IBorders borders, BordersLineType neighbourBorderType, BordersLineType borderType, bool isStart)
        {
            int neighbourRow = row + rowOffset;
            int neighbourColumn = column + columnOffset;
            IWorkbook book = sheet.Workbook;
            int maxRow = book.MaxRowCount;
            int maxColumn = book.MaxColumnCount;

            if (neighbourRow <= 0 || neighbourRow > maxRow || neighbourColumn <= 0 || neighbourColumn > maxColumn)
            {
                return;
            }

            IBorders neighbourBorders = sheet[neighbourRow, neighbourColumn].Borders;
            bool isDouble = borders[borderType].LineStyle == LineStyleType.Double
                || neighbourBorders[neighbourBorderType].LineStyle == LineStyleType.Double;
            if (invert)
            {
                isDouble = !isDouble;
            }

            int shift;
            // A real, double edge moves the start by -1 and the end by +1. Otherwise the start
            // moves +1 and the end -1.
            if (borderType != NoBorderLine && isDouble)
            {
                shift = isStart ? -1 : 1;
            }
            else
            {
                shift = isStart ? 1 : -1;
            }

            // A column offset writes only the horizontal shift, and a row offset writes only the
            // vertical one; if both are zero, nothing is written.
            if (columnOffset != 0)
            {
                horizontalShift = shift;
            }
            else if (rowOffset != 0)
            {
                verticalShift = shift;
            }
        }

        /// <summary>
        /// Left and top borders grow the rectangle outward by moving its origin; right and bottom
        /// borders only extend its size. With all four edges, (10,10,50,20) becomes (9,9,52,22).
        /// </summary>
        private RectangleF AdjustBoundsForBorders(RectangleF bounds, IBorders borders)
        {
            if (borders[BordersLineType.EdgeLeft].LineStyle != LineStyleType.None)
            {
                bounds.Offset(-1f, 0f);
                bounds.Width += 1f;
            }
            if (borders[BordersLineType.EdgeTop].LineStyle != LineStyleType.None)
            {
                bounds.Offset(0f, -1f);
                bounds.Height += 1f;
            }
            if (borders[BordersLineType.EdgeBottom].LineStyle != LineStyleType.None)
            {
                bounds.Height += 1f;
            }
            if (borders[BordersLineType.EdgeRight].LineStyle != LineStyleType.None)
            {
                bounds.Width += 1f;
            }
            return bounds;
        }

        /// <summary>
        /// Scales the point size by 96/72, so 12 becomes 16, then wraps a new native font with the
        /// same name, style and Unicode flag.
        /// </summary>
        private PdfTrueTypeFont CreateScaledFont(PdfTrueTypeFont font)
        {
            float size = font.Size * 96f / 72f;
            Font nativeFont = new Font(font.Name, size, (FontStyle)font.Style);
            return new PdfTrueTypeFont(nativeFont, font.Unicode);
        }
    }
}
