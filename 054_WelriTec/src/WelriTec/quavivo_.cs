/*
 * Draws page borders and picture watermarks and sizes watermark text for the renderer. Each border
 * side whose style is not None becomes one straight segment, and its end points are handed to ᜀ
 * along with that side's border settings. Segments are placed either in from the physical page
 * edges or around the text area, which is found from the header and footer bounds.
 * GetWatermarkFontSize finds the largest font, in half-point steps, whose measured text fits a
 * width limit. DrawPictureWatermark settles the picture's scale once, sizes and optionally washes
 * out a copy of the image, then draws it by one of two paths.
 */
using System;
using WelriTec.Formatting;
using WelriTec.Documents;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Fields.Shapes;
using WelriTec.Fields;
using System.Drawing.Imaging;

using WelriTec;
    internal partial class spr᪼ : RendererBase, IDisposable

    {
        #region private

        /// <summary>
        /// Sides are tested one at a time, so any mix of sides can be drawn. In PageEdge mode each
        /// line is inset from the page edge by its side's Space; for example, a page 612 wide with
        /// a right Space of 24 puts the right line at x = 588.
        /// </summary>
        internal void DrawPageBorders(PageSetup pageSetup, RectangleF headerBounds, RectangleF footerBounds)
        {
            float leftSpace = pageSetup.Borders.Left.Space;
            float rightSpace = pageSetup.Borders.Right.Space;
            float topSpace = pageSetup.Borders.Top.Space;
            float bottomSpace = pageSetup.Borders.Bottom.Space;
            PageBorderOffsetFrom pageBorderOffsetFrom = pageSetup.PageBorderOffsetFrom;

            if (pageBorderOffsetFrom == PageBorderOffsetFrom.PageEdge)
            {
                float edgeRight = pageSetup.PageSize.Width - rightSpace;
                float edgeBottom = pageSetup.PageSize.Height - bottomSpace;
                if (pageSetup.Borders.Left.BorderType != BorderStyle.None)
                {
                    ᜀ(pageSetup.Borders.Left, new PointF(leftSpace, topSpace), new PointF(leftSpace, edgeBottom));
                }
                if (pageSetup.Borders.Right.BorderType != BorderStyle.None)
                {
                    ᜀ(pageSetup.Borders.Right, new PointF(edgeRight, topSpace), new PointF(edgeRight, edgeBottom));
                }
                if (pageSetup.Borders.Top.BorderType != BorderStyle.None)
                {
                    ᜀ(pageSetup.Borders.Top, new PointF(leftSpace, topSpace), new PointF(edgeRight, topSpace));
                }
                if (pageSetup.Borders.Bottom.BorderType != BorderStyle.None)
                {
                    ᜀ(pageSetup.Borders.Bottom, new PointF(leftSpace, edgeBottom), new PointF(edgeRight, edgeBottom));
                }
                return;
            }

            // Offset modes other than PageEdge and Text draw nothing.
            if (pageBorderOffsetFrom != PageBorderOffsetFrom.Text)
            {
                return;
            }

            bool includeHeader = pageSetup.PageBorderIncludeHeader;
            bool includeFooter = pageSetup.PageBorderIncludeFooter;
            // The horizontal extent is taken from the header's X and the client width. With X =
            // 72, ClientWidth = 468 and both spaces 4, left is 68 and right is 544.
            float left = headerBounds.X - leftSpace;
            float right = pageSetup.ClientWidth + headerBounds.X + rightSpace;
            float top;
            if (includeHeader)
            {
                // When the header is included, the border starts above the header's top.
                top = headerBounds.Y - topSpace;
            }
            else if (includeFooter)
            {
                // When only the footer is included, the choice between the top margin and the
                // header's bottom is made by comparing the header's height, not its bottom, with
                // the top margin.
                top = ((headerBounds.Height < pageSetup.Margins.Top) ? pageSetup.Margins.Top : headerBounds.Bottom) + topSpace;
            }
            else
            {
                // With neither included, the border starts below whichever of the top margin or
                // the header bottom is lower. For Margins.Top = 72, header Bottom = 60 and
                // topSpace = 4, top is 76.
                top = ((headerBounds.Bottom < pageSetup.Margins.Top) ? pageSetup.Margins.Top : headerBounds.Bottom) + topSpace;
            }
            // Including the footer puts the line below the footer's bottom; otherwise it sits
            // above the footer's top.
            float bottom = includeFooter ? (footerBounds.Bottom + bottomSpace) : (footerBounds.Y - bottomSpace);

            if (pageSetup.Borders.Left.BorderType != BorderStyle.None)
            {
                ᜀ(pageSetup.Borders.Left, new PointF(left, top), new PointF(left, bottom));
                // The left border's x position is kept in lastPageWidth, and the right one's in
                // lastPageHeight.
                lastPageWidth = left;
            }
            if (pageSetup.Borders.Right.BorderType != BorderStyle.None)
            {
                ᜀ(pageSetup.Borders.Right, new PointF(right, top), new PointF(right, bottom));
                lastPageHeight = right;
            }
            if (pageSetup.Borders.Top.BorderType != BorderStyle.None)
            {
                ᜀ(pageSetup.Borders.Top, new PointF(left, top), new PointF(right, top));
            }
            if (pageSetup.Borders.Bottom.BorderType != BorderStyle.None)
            {
                ᜀ(pageSetup.Borders.Bottom, new PointF(left, bottom), new PointF(right, bottom));
            }
        }

        /// <summary>
        /// Only PageEdge mode draws anything here, and bounds is not read. The geometry matches the
        /// PageEdge branch of the overload above.
        /// </summary>
        internal void DrawPageBorders(Section section, RectangleF bounds)
        {
            PageSetup pageSetup = section.PageSetup;
            if (pageSetup.PageBorderOffsetFrom != PageBorderOffsetFrom.PageEdge)
            {
                return;
            }
            float leftSpace = pageSetup.Borders.Left.Space;
            float rightSpace = pageSetup.Borders.Right.Space;
            float topSpace = pageSetup.Borders.Top.Space;
            float bottomSpace = pageSetup.Borders.Bottom.Space;
            if (pageSetup.Borders.Left.BorderType != BorderStyle.None)
            {
                ᜀ(pageSetup.Borders.Left, new PointF(leftSpace, topSpace), new PointF(leftSpace, pageSetup.PageSize.Height - bottomSpace));
            }
            if (pageSetup.Borders.Right.BorderType != BorderStyle.None)
            {
                ᜀ(pageSetup.Borders.Right, new PointF(pageSetup.PageSize.Width - rightSpace, topSpace), new PointF(pageSetup.PageSize.Width - rightSpace, pageSetup.PageSize.Height - bottomSpace));
            }
            if (pageSetup.Borders.Top.BorderType != BorderStyle.None)
            {
                ᜀ(pageSetup.Borders.Top, new PointF(leftSpace, topSpace), new PointF(pageSetup.PageSize.Width - rightSpace, topSpace));
            }
            if (pageSetup.Borders.Bottom.BorderType != BorderStyle.None)
            {
                ᜀ(pageSetup.Borders.Bottom, new PointF(leftSpace, pageSetup.PageSize.Height - bottomSpace), new PointF(pageSetup.PageSize.Width - rightSpace, pageSetup.PageSize.Height - bottomSpace));
            }
        }

        /// <summary>
        /// Text is measured on a 1x1 bitmap, starting at 5 points. The limit is ShapeWidthInPixels
        /// / 20, and the loop stops at the first size that is too wide. If 20 points measures 98
        /// and 20.5 measures 101 against a limit of 100, the result is 20. If even 5 points is too
        /// wide, 5 is returned.
        /// </summary>
        private float GetWatermarkFontSize(TextWatermark watermark)
        {
            float fontSize = 5f;
            float maxWidth = 0f;
            float textWidth = 0f;
            float candidateSize = 5f;
            maxWidth = watermark.ShapeWidthInPixels / 20f;
            using (Bitmap bitmap = new Bitmap(1, 1))
            {
                using (Graphics graphics = Graphics.FromImage((Image)bitmap))
                {
                    while (textWidth <= maxWidth)
                    {
                        using (Font font = new Font(watermark.FontName, candidateSize))
                        {
                            SizeF size = graphics.MeasureString(watermark.Text, font);
                            // The measured width is truncated to a whole number before the
                            // comparison, so fractional overflow below 1 still counts as fitting.
                            textWidth = (int)size.Width;
                        }
                        if (textWidth <= maxWidth)
                        {
                            fontSize = candidateSize;
                            candidateSize += 0.5f;
                        }
                    }
                }
            }
            return fontSize;
        }

        private void DrawPictureWatermark(PictureWatermark watermark, sprⅻ context, RectangleF bounds)
        {
            // Auto scaling fits the picture to the client width, or to the client height when the
            // picture is taller than wide. A 234-wide picture in a 468 client width gives 200
            // percent. Clearing the flag makes later calls reuse that scale.
            if (watermark.ScalingAuto)
            {
                float clientWidth = watermark.Document.LastSection.PageSetup.ClientWidth;
                float scale = clientWidth / watermark.WordPicture.Width * 100f;
                if (watermark.WordPicture.Width < watermark.WordPicture.Height)
                {
                    float clientHeight = watermark.Document.LastSection.PageSetup.ClientHeight;
                    scale = clientHeight / watermark.WordPicture.Height * 100f;
                }
                watermark.WordPicture.WidthScale = scale;
                watermark.WordPicture.HeightScale = scale;
                watermark.ScalingAuto = false;
            }
            // Work is done on a new Bitmap built from Picture, so disposing it here leaves the
            // watermark's own image alone.
            Bitmap bitmap = new Bitmap(watermark.Picture);
            bounds = ᜀ(watermark, bounds, context);
            // After ᜀ adjusts bounds, the size is replaced by the scaled picture size; for
            // example, a width of 200 at a WidthScale of 150 gives 300.
            bounds.Height = watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
            bounds.Width = watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
            if (watermark.IsWashout)
            {
                Bitmap washed = ᜀ(bitmap, 0.5f, bounds);
                // The original is disposed only when washout returned a different bitmap, so the
                // same object is not disposed twice.
                if (!ReferenceEquals(washed, bitmap))
                {
                    bitmap.Dispose();
                }
                bitmap = washed;
            }
            // byr() chooses between the ᜍ() path and plain DrawImage on ᜐ(); both dispose the
            // working bitmap after drawing.
            if (byr())
            {
                ᜍ().ᜀ((Image)bitmap, bounds);
                bitmap.Dispose();
                return;
            }
            ᜐ().DrawImage((Image)bitmap, bounds);
            bitmap.Dispose();
        }

        #endregion

    }
