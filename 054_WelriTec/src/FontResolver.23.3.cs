/*
 * Draws page border lines and picture watermarks, and finds a font size for text watermarks.
 * Border positions come from each side's Space value. They are measured either from the header and
 * footer rectangles passed in or from the page edges. Every side whose style is not None is drawn
 * through DrawBorderLine. The text-relative path also stores the drawn left and right x positions
 * in leftBorderX and rightBorderX. Picture watermarks are scaled, optionally washed out, and then
 * drawn through one of two outputs chosen by UsePsCoversion.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class FontResolver : PageLayouter, IDisposable {
    /// <summary>
    /// The top rectangle gives the horizontal origin and the header edges, and the bottom rectangle
    /// gives the footer edges; an offset mode other than Text or PageEdge draws nothing.
    /// </summary>
    internal void DrawPageBorders(PageSetup pageSetup, RectangleF topBounds, RectangleF bottomBounds) {
        float left = pageSetup.Borders.Left.Space;
        float right = pageSetup.Borders.Right.Space;
        float top = pageSetup.Borders.Top.Space;
        float bottom = pageSetup.Borders.Bottom.Space;
        PageBorderOffsetFrom offsetFrom = pageSetup.PageBorderOffsetFrom;

        if (offsetFrom == PageBorderOffsetFrom.Text) {
            bool includeHeader = pageSetup.PageBorderIncludeHeader;
            bool includeFooter = pageSetup.PageBorderIncludeFooter;
            float leftX = topBounds.X - left;
            // The right line sits Space beyond the client width measured from the same origin,
            // e.g. X 72, ClientWidth 468 and right Space 4 give 544.
            float rightX = pageSetup.ClientWidth + topBounds.X + right;

            float bodyTop;
            if (includeFooter) {
                // With the footer included, a header ending above the top margin puts the body
                // start at the margin; otherwise the header's bottom is used.
                bodyTop = topBounds.Bottom < pageSetup.Margins.Top ? pageSetup.Margins.Top : topBounds.Bottom;
            } else {
                // Without the footer, the header's bottom edge is compared with the top margin too.
                bodyTop = topBounds.Bottom < pageSetup.Margins.Top ? pageSetup.Margins.Top : topBounds.Bottom;
            }
            // With the header included, the top line sits Space above the header's top, e.g. Y 36
            // and Space 24 give 12; otherwise it sits Space below the body start found above.
            float startY = includeHeader ? topBounds.Y - top : bodyTop + top;
            // With the footer included, the bottom line sits Space below the footer's bottom;
            // otherwise it sits Space above the footer's top.
            float endY = includeFooter ? bottomBounds.Bottom + bottom : bottomBounds.Y - bottom;

            if (pageSetup.Borders.Left.BorderType != BorderStyle.None) {
                DrawBorderLine(pageSetup.Borders.Left, new PointF(leftX, startY), new PointF(leftX, endY));
                // Only sides that are drawn update these fields, so a side with no border leaves
                // the earlier value in place.
                leftBorderX = leftX;
            }
            if (pageSetup.Borders.Right.BorderType != BorderStyle.None) {
                DrawBorderLine(pageSetup.Borders.Right, new PointF(rightX, startY), new PointF(rightX, endY));
                rightBorderX = rightX;
            }
            if (pageSetup.Borders.Top.BorderType != BorderStyle.None) {
                DrawBorderLine(pageSetup.Borders.Top, new PointF(leftX, startY), new PointF(rightX, startY));
            }
            if (pageSetup.Borders.Bottom.BorderType != BorderStyle.None) {
                DrawBorderLine(pageSetup.Borders.Bottom, new PointF(leftX, endY), new PointF(rightX, endY));
            }
        } else if (offsetFrom == PageBorderOffsetFrom.PageEdge) {
            // Page-edge mode measures every side inward from the page, e.g. width 612 and right
            // Space 24 give x 588.
            float pageRight = pageSetup.PageSize.Width - right;
            float pageBottom = pageSetup.PageSize.Height - bottom;

            if (pageSetup.Borders.Left.BorderType != BorderStyle.None) {
                DrawBorderLine(pageSetup.Borders.Left, new PointF(left, top), new PointF(left, pageBottom));
            }
            if (pageSetup.Borders.Right.BorderType != BorderStyle.None) {
                DrawBorderLine(pageSetup.Borders.Right, new PointF(pageRight, top), new PointF(pageRight, pageBottom));
            }
            if (pageSetup.Borders.Top.BorderType != BorderStyle.None) {
                DrawBorderLine(pageSetup.Borders.Top, new PointF(left, top), new PointF(pageRight, top));
            }
            if (pageSetup.Borders.Bottom.BorderType != BorderStyle.None) {
                DrawBorderLine(pageSetup.Borders.Bottom, new PointF(left, pageBottom), new PointF(pageRight, pageBottom));
            }
        }
    }

    /// <summary>
    /// Only page-edge borders are drawn here, with the same geometry as DrawPageBorders;
    /// text-relative borders return at once.
    /// </summary>
    internal void DrawSectionBorders(Section section, RectangleF bounds) {
        PageSetup pageSetup = section.PageSetup;
        if (pageSetup.PageBorderOffsetFrom != PageBorderOffsetFrom.PageEdge) {
            return;
        }

        float left = pageSetup.Borders.Left.Space;
        float right = pageSetup.Borders.Right.Space;
        float top = pageSetup.Borders.Top.Space;
        float bottom = pageSetup.Borders.Bottom.Space;
        float pageRight = pageSetup.PageSize.Width - right;
        float pageBottom = pageSetup.PageSize.Height - bottom;

        if (pageSetup.Borders.Left.BorderType != BorderStyle.None) {
            DrawBorderLine(pageSetup.Borders.Left, new PointF(left, top), new PointF(left, pageBottom));
        }
        if (pageSetup.Borders.Right.BorderType != BorderStyle.None) {
            DrawBorderLine(pageSetup.Borders.Right, new PointF(pageRight, top), new PointF(pageRight, pageBottom));
        }
        if (pageSetup.Borders.Top.BorderType != BorderStyle.None) {
            DrawBorderLine(pageSetup.Borders.Top, new PointF(left, top), new PointF(pageRight, top));
        }
        if (pageSetup.Borders.Bottom.BorderType != BorderStyle.None) {
            DrawBorderLine(pageSetup.Borders.Bottom, new PointF(left, pageBottom), new PointF(pageRight, pageBottom));
        }
    }

    private float FitTextWatermarkFontSize(TextWatermark watermark) {
        float fittingSize = 5f;
        // The shape width is divided by 20 to get the measuring limit, e.g. 2000 gives 100.
        float maxWidth = watermark.ShapeWidthInPixels / 20f;
        float textWidth = 0f;
        float fontSize = 5f;

        // The 1x1 bitmap only supplies a Graphics for MeasureString; nothing is drawn on it.
        using (Bitmap bitmap = new Bitmap(1, 1)) {
            using (Graphics graphics = Graphics.FromImage(bitmap)) {
                // The loop ends only once a measurement exceeds maxWidth, so it relies on text
                // width growing with font size; empty or blank text keeps the starting size.
                if (string.IsNullOrWhiteSpace(watermark.Text)) {
                    return fittingSize;
                }
                while (textWidth <= maxWidth) {
                    using (Font font = new Font(watermark.FontName, fontSize)) {
                        SizeF size = graphics.MeasureString(watermark.Text, font);
                        // The width is truncated before the comparison, so 100.9 counts as 100 and
                        // still fits a limit of 100.
                        textWidth = (int)size.Width;
                    }
                    // fittingSize keeps the last size that fit, and the first size that overflows
                    // ends the loop without being recorded; if 5 already overflows, 5 is still
                    // returned.
                    if (textWidth <= maxWidth) {
                        fittingSize = fontSize;
                        fontSize += 0.5f;
                    }
                }
            }
        }
        return fittingSize;
    }

    private void DrawPictureWatermark(PictureWatermark watermark, PageItem page, RectangleF bounds) {
        // Auto scaling runs once, because the flag is cleared at the end and later calls reuse the
        // stored scales.
        if (watermark.ScalingAuto) {
            float clientWidth = watermark.Document.LastSection.PageSetup.ClientWidth;
            // The scale is a percentage that fits the picture width to the last section's client
            // width, e.g. 468 / 312 * 100 = 150; portrait pictures are fitted to the client height
            // instead.
            float scale = clientWidth / watermark.WordPicture.Width * 100f;
            if (watermark.WordPicture.Width < watermark.WordPicture.Height) {
                float clientHeight = watermark.Document.LastSection.PageSetup.ClientHeight;
                scale = clientHeight / watermark.WordPicture.Height * 100f;
            }
            watermark.WordPicture.WidthScale = scale;
            watermark.WordPicture.HeightScale = scale;
            watermark.ScalingAuto = false;
        }

        // The new bitmap built from the picture belongs to this method and is disposed in the
        // finally block below.
        Bitmap image = new Bitmap(watermark.Picture);
        bounds = CalculateWatermarkBounds(watermark, bounds, page);
        // The position comes from CalculateWatermarkBounds, but the size is replaced by the scaled
        // picture size, e.g. 312 wide at 150 percent gives 468.
        bounds.Height = watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
        bounds.Width = watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);

        if (watermark.IsWashout) {
            Bitmap original = image;
            image = ApplyColorMatrix(image, 0.5f, bounds);
            // When ApplyColorMatrix returns a different bitmap, the one before it is disposed;
            // when it returns the same instance, that instance is kept.
            if (!ReferenceEquals(image, original)) {
                original.Dispose();
            }
        }

        // The finally block disposes the image whichever output draws it, even if drawing throws.
        try {
            if (UsePsCoversion()) {
                elf().hfb(image, bounds);
            } else {
                elw().DrawImage(image, bounds);
            }
        } finally {
            image.Dispose();
        }
    }
}
