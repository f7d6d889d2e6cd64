/*
 * Converts workbook sheets to PDF in two passes: the parameterless Convert first lays the sheets
 * out into a margin-free document sized in pixels, then each rendered page is redrawn into the
 * caller's template document, shifted by its margins, optionally shrunk by a fit-to-page factor,
 * and given header and footer text. Header and footer parts are built once per worksheet and kept
 * in headerFooterCache. The public Convert must set the document and settings fields before
 * calling the parameterless Convert, and puts the original template back afterwards. Helpers build
 * dashed border pens and fill cell backgrounds, and Dispose frees the workbook only when it was
 * loaded from a file.
 */
#region Using directive
using System;
using System.Text;
using System.Drawing;
using System.IO;

using LanvoDex;
using LanvoDex.Graphics;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Conversion.Element.HeaderFooter;

#endregion

namespace MellaRio.Converter
{
    /// <summary>
    /// Class that supports convert from Workbook to PDF file.
    /// </summary>
    public partial class ZalviTraer : IDisposable
    {
        #region Methods
        /// <summary>
        /// Convert to pdf use Converter setting
        /// </summary>
        /// <param name="converterSettings">Excel converter settings</param>
        [Obsolete("This methos is obsolete,please use Workbook.SaveToFile(string filename, Fileformat fileformat)")]
        public LanvoDex.PdfDocument Convert(ZalviTraerSettings converterSettings)
        {
            isConverting = false;

            if (converterSettings == null)
            {
                // A null settings argument falls back to ZalviTraerSettings.Default, so the rest
                // of the method never checks for null.
                converterSettings = ZalviTraerSettings.Default;
            }

            LanvoDex.PdfDocument pdfDocument = converterSettings.TemplateDocument;
            PdfMargins pageMargins = pdfDocument.PageSettings.Margins;
            float leftMargin = pageMargins.Left;
            float topMargin = pageMargins.Top;
            float rightMargin = pageMargins.Right;
            float bottomMargin = pageMargins.Bottom;

            // The printable area in points is converted to pixels, and the ratio maps pixels back
            // to points; for example, if 720 points convert to 960 pixels, yScaleFactor is 720 /
            // 960 = 0.75.
            float pageHeight = pdfDocument.PageSettings.Height - topMargin - bottomMargin;
            float totalHeight = unitConvertor.ConvertToPixels(pageHeight, PdfGraphicsUnit.Point);
            float yScaleFactor = pageHeight / totalHeight;
            float pageWidth = pdfDocument.PageSettings.Width - leftMargin - rightMargin;
            float totalWidth = unitConvertor.ConvertToPixels(pageWidth, PdfGraphicsUnit.Point);
            float xScaleFactor = pageWidth / totalWidth;

            // The first pass renders into a margin-free document whose page size equals the
            // printable area in pixels, so the layout fills the whole usable region.
            LanvoDex.PdfDocument rangeDocument = new LanvoDex.PdfDocument();
            rangeDocument.PageSettings.Margins.All = 0f;
            rangeDocument.PageSettings.Height = totalHeight;
            rangeDocument.PageSettings.Width = totalWidth;
            // The settings and the document and settings fields must point at the pixel document
            // before the parameterless Convert runs, because that call draws into them.
            converterSettings.TemplateDocument = rangeDocument;
            document = rangeDocument;
            settings = converterSettings;
            Convert();

            using (MemoryStream stream = new MemoryStream())
            {
                // Saving and reloading gives a loaded copy of the first-pass output whose pages
                // are each turned into a template and redrawn below.
                rangeDocument.SaveToStream(stream);
                LanvoDex.PdfDocument renderedDocument = new LanvoDex.PdfDocument(stream.ToArray());
                float scaleFactor = 1f;

                // One factor is shared by all pages: the smallest shrink ratio over every page,
                // never above 1. For example, a page 1200 px wide against 960 px gives 0.8, and
                // another page 2000 px tall against 1000 px gives 0.5, so every page is drawn at
                // 0.5.
                if (FitToPage == FitToPageType.ScaleWithSameFactor)
                {
                    foreach (PdfPageBase pdfPage in renderedDocument.Pages)
                    {
                        SizeF size = pdfPage.Size;
                        float pdfWidth = 1f;
                        float pdfHeight = 1f;
                        if (size.Width > totalWidth)
                        {
                            pdfWidth = totalWidth / size.Width;
                        }

                        if (size.Height > totalHeight)
                        {
                            pdfHeight = totalHeight / size.Height;
                        }

                        if (scaleFactor > pdfWidth)
                        {
                            scaleFactor = pdfWidth;
                        }

                        if (scaleFactor > pdfHeight)
                        {
                            scaleFactor = pdfHeight;
                        }
                    }
                }

                // k advances once per rendered page and indexes worksheets, while len feeds the
                // total-pages header and footer field.
                int k = 0;
                int len = renderedDocument.Pages.Count;
                foreach (PdfPageBase pdfPage in renderedDocument.Pages)
                {
                    PdfNewPage page;
                    PdfGraphicsState state;

                    switch (FitToPage)
                    {
                        // Without scaling, each section page is resized to the rendered page
                        // converted back to points, plus the section's margins as they stand
                        // before they are zeroed. The content is then offset by the template's
                        // left and top margins.
                        case FitToPageType.NoScale:
                            {
                                SizeF size = pdfPage.Size;

                                PdfSection section = pdfDocument.Sections.Add();

                                PdfPageSettings pageSettings = section.PageSettings;

                                float newPageWidth = size.Width * xScaleFactor + pageSettings.Margins.Left + pageSettings.Margins.Right;
                                float newPageHeight = size.Height * yScaleFactor + pageSettings.Margins.Top + pageSettings.Margins.Bottom;

                                pageSettings.Width = newPageWidth;
                                pageSettings.Height = newPageHeight;
                                pageSettings.Margins.All = 0f;

                                page = section.Pages.Add();
                                state = page.Canvas.Save();
                                page.Canvas.TranslateTransform(leftMargin, topMargin);
                                break;
                            }
                        case FitToPageType.ScaleWithSameFactor:
                            {
                                // The page keeps the section's default size, and the shared factor
                                // from the first loop shrinks the content about the margin-offset
                                // origin.
                                PdfSection section = pdfDocument.Sections.Add();
                                section.PageSettings.Margins.All = 0f;
                                page = section.Pages.Add();
                                state = page.Canvas.Save();
                                page.Canvas.TranslateTransform(leftMargin, topMargin);

                                if (scaleFactor != 1f)
                                {
                                    page.Canvas.ScaleTransform(scaleFactor, scaleFactor);
                                }
                                break;
                            }
                        // Each page gets its own factor, the smaller of its width and height
                        // ratios. For example, a page 1200×800 px against 960×1000 px gives
                        // min(0.8, 1) = 0.8.
                        case FitToPageType.ScaleWidthDifferentFactor:
                            {
                                SizeF size = pdfPage.Size;
                                PdfSection section = pdfDocument.Sections.Add();
                                section.PageSettings.Margins.All = 0f;
                                float pdfWidth = 1f;
                                float pdfHeight = 1f;
                                if (size.Width > totalWidth)
                                {
                                    pdfWidth = totalWidth / size.Width;
                                }

                                if (size.Height > totalHeight)
                                {
                                    pdfHeight = totalHeight / size.Height;
                                }
                                scaleFactor = System.Math.Min(pdfWidth, pdfHeight);

                                page = section.Pages.Add();
                                state = page.Canvas.Save();
                                page.Canvas.TranslateTransform(leftMargin, topMargin);

                                if (scaleFactor != 1f)
                                {
                                    page.Canvas.ScaleTransform(scaleFactor, scaleFactor);
                                }
                                break;
                            }
                        default:
                            {
                                // Any other FitToPage value draws the content unscaled on a
                                // default-sized page, with only the margin offset.
                                PdfSection section = pdfDocument.Sections.Add();
                                section.PageSettings.Margins.All = 0f;
                                page = section.Pages.Add();
                                state = page.Canvas.Save();
                                page.Canvas.TranslateTransform(leftMargin, topMargin);
                                break;
                            }
                    }

                    // This inner save and scale convert the template's pixel units into points.
                    // The plain Restore undoes only this scale, and Restore(state) then removes
                    // the margin translate and any fit scale from the switch.
                    page.Canvas.Save();
                    page.Canvas.ScaleTransform(xScaleFactor, yScaleFactor);
                    // The rectangle has the rendered page's pixel size at the origin; the x and y
                    // scale then make it cover the printable area in points.
                    RectangleF rectRA = new RectangleF(PointF.Empty, pdfPage.Size);
                    ((PdfLayoutWidget)pdfPage.CreateTemplate()).Draw(page, rectRA, null);
                    page.Canvas.Restore();
                    page.Canvas.Restore(state);

                    // Page k is paired with worksheets[k], so worksheets must have at least as
                    // many entries as there are rendered pages. scaleFactor is still 1 for the
                    // NoScale and default modes, because only the two scaling modes change it.
                    Worksheet sheet = worksheets[k];
                    DrawHeaderFooter(page, sheet, pageMargins, scaleFactor, k + 1, len);

                    k++;
                }
            }

            converterSettings.TemplateDocument = pdfDocument;
            if (converterSettings.ExportDocumentProperties)
            {
                SetDocumentInformation(pdfDocument);
            }

            // The license check and the release of conversion resources run after all drawing,
            // just before the finished document is returned.
            ValidateLicense(workbook, pdfDocument);
            ReleaseResources(true);
            return pdfDocument;
        }

        /// <summary>
        /// Gets the headerFooter
        /// </summary>
        /// <param name="sheet">Worksheet</param>
        private HeaderFooter2[] GetHeaderFooterParts(Worksheet sheet)
        {
            // HeaderFooter2.Create runs at most once per worksheet; later pages of the same sheet
            // reuse the cached array, in which index 0 holds the header parts and index 1 the
            // footer parts.
            if (headerFooterCache.ContainsKey(sheet))
                return headerFooterCache[sheet];

            HeaderFooter2[] result = HeaderFooter2.Create(sheet);
            headerFooterCache[sheet] = result;
            return result;
        }

        private void DrawHeaderFooter(PdfPageBase page, Worksheet sheet,
            PdfMargins pageMargins, float scaleFactor, int page_number, int page_count)
        {
            HeaderFooter2[] headerFooter = GetHeaderFooterParts(sheet);

            // The sheet's header and footer margins are given in inches and converted to points.
            // The header is placed that far below the page top, and the footer that far above the
            // page bottom.
            float topHeaderY =
                unitConvertor.ConvertUnits((float)((XlsPageSetupBase)sheet.PageSetup).HeaderMarginInch, PdfGraphicsUnit.Inch,
                PdfGraphicsUnit.Point);
            float topFooterY =
                unitConvertor.ConvertUnits((float)((XlsPageSetupBase)sheet.PageSetup).FooterMarginInch, PdfGraphicsUnit.Inch,
                PdfGraphicsUnit.Point);

            //left header
            if (headerFooter[0].Left != null)
            {
                // Left parts are anchored at the left page margin and right parts at the page
                // width minus the right margin.
                PointF point = new PointF(pageMargins.Left, topHeaderY);
                PdfStringFormat pFormat = new PdfStringFormat();
                pFormat.Alignment = PdfTextAlignment.Left;
                pFormat.LineAlignment = PdfVerticalAlignment.Top;

                DrawHeaderFooterText(page.Canvas, point, headerFooter[0].Left, scaleFactor, page_number, page_count, pFormat);
            }

            //center header
            if (headerFooter[0].Center != null)
            {
                // The center anchor is the midpoint between the margins; for a 612-point page with
                // 54-point margins, (612 − 108) / 2 + 54 = 306.
                float x = (page.Size.Width - pageMargins.Left - pageMargins.Right) / 2 + pageMargins.Left;
                float y = topHeaderY;

                PointF point = new PointF(x, y);
                PdfStringFormat pFormat = new PdfStringFormat();
                pFormat.Alignment = PdfTextAlignment.Center;
                pFormat.LineAlignment = PdfVerticalAlignment.Top;

                DrawHeaderFooterText(page.Canvas, point, headerFooter[0].Center, scaleFactor, page_number, page_count, pFormat);
            }

            //right header
            if (headerFooter[0].Right != null)
            {
                float x = page.Size.Width - pageMargins.Right;
                float y = topHeaderY;

                PointF point = new PointF(x, y);
                PdfStringFormat pFormat = new PdfStringFormat();
                pFormat.Alignment = PdfTextAlignment.Right;
                pFormat.LineAlignment = PdfVerticalAlignment.Top;

                DrawHeaderFooterText(page.Canvas, point, headerFooter[0].Right, scaleFactor, page_number, page_count, pFormat);
            }

            //left footer
            if (headerFooter[1].Left != null)
            {
                float x = pageMargins.Left;
                // Footer anchors use bottom line alignment, so the text ends on the footer line
                // instead of hanging below it.
                float y = page.Size.Height - topFooterY;

                PointF point = new PointF(x, y);
                PdfStringFormat pFormat = new PdfStringFormat();
                pFormat.Alignment = PdfTextAlignment.Left;
                pFormat.LineAlignment = PdfVerticalAlignment.Bottom;

                DrawHeaderFooterText(page.Canvas, point, headerFooter[1].Left, scaleFactor, page_number, page_count, pFormat);
            }

            //center footer
            if (headerFooter[1].Center != null)
            {
                float x = (page.Size.Width - pageMargins.Left - pageMargins.Right) / 2 + pageMargins.Left;
                float y = page.Size.Height - topFooterY;

                PointF point = new PointF(x, y);
                PdfStringFormat pFormat = new PdfStringFormat();
                pFormat.Alignment = PdfTextAlignment.Center;
                pFormat.LineAlignment = PdfVerticalAlignment.Bottom;

                DrawHeaderFooterText(page.Canvas, point, headerFooter[1].Center, scaleFactor, page_number, page_count, pFormat);
            }

            //right footer
            if (headerFooter[1].Right != null)
            {
                float x = page.Size.Width - pageMargins.Right;
                float y = page.Size.Height - topFooterY;

                PointF point = new PointF(x, y);
                PdfStringFormat pFormat = new PdfStringFormat();
                pFormat.Alignment = PdfTextAlignment.Right;
                pFormat.LineAlignment = PdfVerticalAlignment.Bottom;

                DrawHeaderFooterText(page.Canvas, point, headerFooter[1].Right, scaleFactor, page_number, page_count, pFormat);
            }
        }

        private void DrawHeaderFooterText(PdfCanvas canvas, PointF point, HeaderFooterSection part, float scaleFactor, int page_number, int page_count, PdfStringFormat format)
        {
            StringBuilder text = new StringBuilder();

            // Only HeaderFooterField elements add text; any other element type is skipped.
            // Page-number and page-count fields have their Text overwritten on each call, so the
            // cached field objects hold the values of the last page drawn.
            foreach (HeaderFooterElement piece in part.Elements)
            {
                HeaderFooterField field = piece as HeaderFooterField;

                if (field != null)
                {
                    switch (field.FieldType)
                    {
                        case HFFieldType.PageNumber:
                            {
                                field.Text = page_number.ToString();
                                break;
                            }
                        case HFFieldType.NumberOfPages:
                            {
                                field.Text = page_count.ToString();
                                break;
                            }
                    }

                    text.Append(field.Text);
                }
            }


            // For a scaled page, the canvas is moved to the anchor point and scaled there, and the
            // text is drawn at the origin. This way the text shrinks around its anchor rather than
            // around the page corner.
            if (scaleFactor != 1)
            {
                canvas.Save();
                canvas.TranslateTransform(point.X, point.Y);
                canvas.ScaleTransform(scaleFactor, scaleFactor);

                canvas.DrawString(text.ToString(),
                    DefaultPdfFont, PdfBrushes.Black, PointF.Empty, format);

                canvas.Restore();
            }
            else
            {
                // With no scaling, the text is drawn directly at the anchor in the default font
                // and black, with the caller's alignment.
                canvas.DrawString(text.ToString(),
                    DefaultPdfFont, PdfBrushes.Black, point, format);
            }
        }

        /// <summary>
        /// The pen's color is made opaque and its width comes from GetBorderWidth. Thin, medium,
        /// thick and double borders are drawn solid, and the dashed styles get custom dash and gap
        /// patterns. Any line style not listed keeps the pen's default dash style.
        /// </summary>
        private PdfPen CreateBorderPen(IBorder border)
        {
            #region get pdfpen

            PdfPen pen = new PdfPen((PdfRGBColor)ToOpaqueColor(border.Color), GetBorderWidth(border));
            LineStyleType lineStyle = border.LineStyle;

            switch (lineStyle)
            {
                case LineStyleType.Thin:
                case LineStyleType.Medium:
                case LineStyleType.Thick:
                case LineStyleType.Double:
                    {
                        pen.DashStyle = PdfDashStyle.Solid;
                        break;
                    }
                case LineStyleType.Dashed:
                    {
                        pen.DashStyle = PdfDashStyle.Custom;
                        // The pattern alternates dash and gap lengths, so { 4, 4 } means equal
                        // dashes and gaps, and longer arrays repeat dash, gap, dot, gap.
                        pen.DashPattern = new float[] { 4, 4 };
                        break;
                    }
                case LineStyleType.Dotted:
                    {
                        pen.DashStyle = PdfDashStyle.Custom;
                        pen.DashPattern = new float[] { 2, 4 };
                        break;
                    }
                case LineStyleType.Hair:
                    {
                        pen.DashStyle = PdfDashStyle.Custom;
                        pen.DashPattern = new float[] { 1, 4 };
                        break;
                    }
                case LineStyleType.MediumDashed:
                    {
                        pen.DashStyle = PdfDashStyle.Custom;
                        pen.DashPattern = new float[] { 6, 3 };
                        break;
                    }
                case LineStyleType.DashDot:
                    {
                        pen.DashStyle = PdfDashStyle.Custom;
                        pen.DashPattern = new float[] { 6, 4, 2, 4 };
                        break;
                    }
                case LineStyleType.MediumDashDot:
                    {
                        pen.DashStyle = PdfDashStyle.Custom;
                        pen.DashPattern = new float[] { 4, 2, 1, 2 };
                        break;
                    }
                case LineStyleType.DashDotDot:
                    {
                        pen.DashStyle = PdfDashStyle.Custom;
                        pen.DashPattern = new float[] { 6, 4, 2, 4, 2, 4 };
                        break;
                    }
                case LineStyleType.MediumDashDotDot:
                    {
                        pen.DashStyle = PdfDashStyle.Custom;
                        pen.DashPattern = new float[] { 4, 2, 1, 2, 1, 2 };
                        break;
                    }
            }

            return pen;
            #endregion
        }

        private void DrawCellBackground(ExtendedFormat2 background, RectangleF rect, PdfCanvas canvas)
        {
            PdfBrush brush = null;

            // Nothing is drawn for a rectangle with zero or negative width or height.
            if (rect.Height > 0 && rect.Width > 0)
            {
                // The fill pattern is compared as an integer. One code is filled with an opaque
                // solid brush, another is passed to converterContext.DrawGradientFill, and any
                // other is filled with the background color as given.
                int fillType = (int)background.FillPattern;

                if (fillType == 1)
                {
                    brush = new PdfSolidBrush((PdfRGBColor)ToOpaqueColor(background.Color));
                    canvas.DrawRectangle(brush, rect);
                }
                else if (fillType == 4000)
                {
                    converterContext.DrawGradientFill(background, rect, canvas);
                }
                else
                {
                    brush = new PdfSolidBrush((PdfRGBColor)background.Color);
                    canvas.DrawRectangle(brush, rect);
                }

                brush = null;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // The workbook is disposed only when isLoadedFromFile is set; otherwise it is left to
            // whoever supplied it.
            if (isLoadedFromFile && workbook != null)
                workbook.Dispose();
        }
        #endregion
    }
}
