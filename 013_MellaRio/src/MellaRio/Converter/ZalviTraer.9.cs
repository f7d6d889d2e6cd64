/*
 * Geometry and licensing helpers for the workbook-to-PDF converter: they measure the inked part of
 * a rendered image, compute the box of a rotated rectangle, and tag the output PDF with license
 * data. GetImageBounds reads pixels from a bitmap copy and trims blank white columns according to
 * the text alignment. GetRotatedBounds works purely on numbers. ValidateLicense writes a custom
 * attribute onto the given PdfDocument. The static constructor builds a shared regular expression
 * for anchor tags once per type.
 */
using System;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using System.Drawing;
using System.ComponentModel;
using MellaRio;
using Spire.License;
using LanvoDex;
using LanvoDex.Widget;
using LanvoDex.Graphics;
using MellaRio.Core;
using LanvoDex.Fields;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using LanvoDex.Actions;
using LanvoDex.General;
using MellaRio.Converter;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;
using LanvoDex.Annotations;
using MellaRio.Conversion.Element.HeaderFooter;

namespace MellaRio.Converter
{
    public partial class ZalviTraer : IDisposable
    {
        #region 成员变量

        /// <summary>
        /// Runs once before the type is first used. The pattern captures an anchor's href value
        /// into the group link, up to the first quote followed by the closing angle bracket, and
        /// its inner text into the group name, up to the first closing tag.
        /// </summary>
        static ZalviTraer()
        {
            PrintTitleRowsRegex = new Regex(@"<a\s+.*href=""(?<link>.*?)""\s*>(?<name>.*?)<\/a>");
        }

        #endregion

        /// <summary>
        /// Signature for a routine that paints one cell range into a given rectangle on a PDF
        /// canvas.
        /// </summary>
        private delegate void CellDrawHandler(XlsRange range, RectangleF rect, PdfCanvas canvas);

        #region 方法
        /// <summary>
        /// Returns the horizontal span of the image that holds content and keeps the full height;
        /// any pixel that is not fully opaque pure white counts as content. Left alignment trims
        /// only the right edge, right alignment trims only the left edge, and center or justify
        /// trims both. Any other alignment returns an empty rectangle.
        /// </summary>
        private RectangleF GetImageBounds(Image image, PdfStringFormat stringFormat)
        {
            int right;
            int left;
            RectangleF rectF = new RectangleF();
            // Works on a Bitmap copy so pixels can be read with GetPixel; the finally block
            // disposes it on every exit path.
            Bitmap bmp = new Bitmap(image);
            Color color;
            try
            {
                // left starts one past the last column and right one before the first, so an image
                // with no content leaves left equal to the width and right equal to -1.
                left = bmp.Width;
                right = -1;
                PdfTextAlignment alignment = stringFormat.Alignment;
                switch (alignment)
                {
                    case PdfTextAlignment.Left:
                        for (int y = 0; y < bmp.Height; y++)
                        {
                            // Each row scans only the columns to the right of the best bound so
                            // far, so the work shrinks once far-right content is found. A
                            // 100-pixel-wide image whose rightmost content is at column 59 ends
                            // with right = 59, giving width 60; an all-white image gives width 0.
                            for (int x = bmp.Width - 1; x > right; x--)
                            {
                                color = bmp.GetPixel(x, y);
                                if (color.A != 255 || color.R != 255 || color.G != 255 || color.B != 255)
                                {
                                    right = x;
                                    break;
                                }
                            }
                        }
                        rectF = new RectangleF(0, 0, right + 1, bmp.Height);
                        break;
                    case PdfTextAlignment.Center:
                    case PdfTextAlignment.Justify:
                        for (int y = 0; y < bmp.Height; y++)
                        {
                            // Until the first content pixel appears, right is still below left and
                            // the whole row is scanned; after that only the margins outside the
                            // current span are searched.
                            if (right < left)
                            {
                                for (int x = 0; x < bmp.Width; x++)
                                {
                                    color = bmp.GetPixel(x, y);
                                    if (color.A != 255 || color.R != 255 || color.G != 255 || color.B != 255)
                                    {
                                        if (x < left)
                                        {
                                            left = x;
                                        }
                                        if (x > right)
                                        {
                                            right = x;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                for (int x = 0; x < left; x++)
                                {
                                    color = bmp.GetPixel(x, y);
                                    if (color.A != 255 || color.R != 255 || color.G != 255 || color.B != 255)
                                    {
                                        left = x;
                                        break;
                                    }
                                }
                                for (int x = bmp.Width - 1; x > right; x--)
                                {
                                    color = bmp.GetPixel(x, y);
                                    if (color.A != 255 || color.R != 255 || color.G != 255 || color.B != 255)
                                    {
                                        right = x;
                                        break;
                                    }
                                }
                            }
                        }
                        // For content spanning columns 20 to 79, this gives X = 20 and width 60.
                        rectF = new RectangleF(left, 0, right - left + 1, bmp.Height);
                        break;
                    case PdfTextAlignment.Right:
                        for (int y = 0; y < bmp.Height; y++)
                        {
                            for (int x = 0; x < left; x++)
                            {
                                color = bmp.GetPixel(x, y);
                                if (color.A != 255 || color.R != 255 || color.G != 255 || color.B != 255)
                                {
                                    left = x;
                                    break;
                                }
                            }
                        }
                        // The span runs from the leftmost content column to the image's right
                        // edge; an all-white image gives width 0.
                        rectF = new RectangleF(left, 0, bmp.Width - left, bmp.Height);
                        break;
                }
                return new RectangleF(rectF.X / 1, rectF.Y / 1, rectF.Width / 1, rectF.Height / 1);
            }
            finally
            {
                if (bmp != null)
                {
                    bmp.Dispose();
                }
            }
        }

        /// <summary>
        /// Rotates the four corners of rect by angle degrees about the origin with the standard
        /// rotation formulas, then returns the box spanned by chosen corners. Which corners supply
        /// left, top, width and height depends only on the sign of angle. For rect (0, 0, 10, 10)
        /// and angle 90, the corners become (0,0), (0,10), (-10,10) and (-10,0), giving a box at
        /// (-10, 0) with width 10 and height 10. An angle of 0 takes the else branch and returns
        /// rect unchanged.
        /// </summary>
        private RectangleF GetRotatedBounds(RectangleF rect, float angle)
        {
            double radianAngle = angle * Math.PI / 180;
            double sin = Math.Sin(radianAngle);
            double cos = Math.Cos(radianAngle);

            PointF[] vertices = new PointF[] {
                new PointF(rect.Left, rect.Top), 
                new PointF(rect.Right, rect.Top), 
                new PointF(rect.Right, rect.Bottom), 
                new PointF(rect.Left, rect.Bottom)
            };

            for (int i = 0; i < vertices.Length; i++)
            {
                float x = (float)(vertices[i].X * cos - vertices[i].Y * sin);
                float y = (float)(vertices[i].X * sin + vertices[i].Y * cos);
                vertices[i] = new PointF(x, y);
            }

            if (angle > 0)
            {
                PointF p = new PointF(vertices[3].X, vertices[0].Y);
                float width = vertices[1].X - vertices[3].X;
                float height = vertices[2].Y - vertices[0].Y;
                return new RectangleF(p.X, p.Y, width, height);
            }
            else
            {
                PointF p = new PointF(vertices[0].X, vertices[1].Y);
                float width = vertices[2].X - vertices[0].X;
                float height = vertices[3].Y - vertices[1].Y;
                return new RectangleF(p.X, p.Y, width, height);
            }
        }

        /// <summary>
        /// Looks up the license for the Workbook type and, when its type includes the Platform
        /// flag, attaches it to pdfDoc as an InternalLicense custom attribute. A null book returns
        /// without touching pdfDoc. Any exception during the lookup or the attachment is caught and
        /// discarded, so conversion goes on without the attribute.
        /// </summary>
        private void ValidateLicense(Workbook book, LanvoDex.PdfDocument pdfDoc)
        {
            if (book == null) return;

            try
            {
                System.ComponentModel.License lcs = null;
                System.ComponentModel.LicenseManager.IsValid(typeof(Workbook), book, out lcs);
                LicenseType type = LicenseHelper.GetLicenseType(lcs);
                // This is a bitwise test, so a license type that combines Platform with other
                // flags still passes.
                if ((type & LicenseType.Platform) == LicenseType.Platform)
                {
                    //license information
                    pdfDoc.SetCustomAttribute(new InternalLicense()
                    {
                        License = (LicenseInfo)lcs,
                        LicenseType = type,
                        ProductName = "Common.dll",
                        AssemblyList = new string[] { "Common.dll" }  // Relevant assemblies names
                    });
                }
            }
            catch (System.Exception)
            {
            }
        }
        #endregion
    }
}
