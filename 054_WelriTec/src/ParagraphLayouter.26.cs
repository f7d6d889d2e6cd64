/*
 * Draws page and section borders and watermarks onto the current drawing surface, all routed
 * through DrawBorderSegment or the renderer's graphics. Border geometry comes from PageSetup: each
 * side's Space is an offset either from the text area or from the page edge, and a side is drawn
 * only when its BorderType is not None. Watermark helpers fit a text watermark's font size by
 * trial measurement, and draw a picture watermark after sizing it from its scale percentages.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    /// <summary>
    /// Draws the four page border sides from PageSetup, measured either from the text rectangle or
    /// from the page edge. Offset kinds other than Text and PageEdge draw nothing.
    /// </summary>
    internal void DrawPageBorders(PageSetup pageSetup, RectangleF layout, RectangleF scrollingArea)
    {
        float num = 5f;
        float num2 = 5f;
        float num3 = 5f;
        float num4 = 5f;
        // The initial 5f values are overwritten here, so each offset is always the border's own
        // Space.
        num = pageSetup.Borders.Left.Space;
        num2 = pageSetup.Borders.Right.Space;
        num3 = pageSetup.Borders.Top.Space;
        num4 = pageSetup.Borders.Bottom.Space;
        switch (pageSetup.PageBorderOffsetFrom)
        {
            case PageBorderOffsetFrom.Text:
                {
                    // Sides sit outside the text box by their Space, e.g. layout.X 72 and left
                    // Space 4 give x 68; ClientWidth 468 and right Space 4 give 72 + 468 + 4 =
                    // 544.
                    float num5 = layout.X - num;
                    float num6 = pageSetup.ClientWidth + layout.X + num2;
                    float num7;
                    // With the footer included, the bottom edge drops below scrollingArea;
                    // otherwise it rises above scrollingArea's top by the bottom Space.
                    if (pageSetup.PageBorderIncludeFooter)
                    {
                        num7 = scrollingArea.Bottom + num4;
                    }
                    else
                    {
                        num7 = scrollingArea.Y - num4;
                    }

                    float num8;
                    // Without the header, the top edge starts below the larger of layout.Bottom
                    // and the top margin. Both non-header branches give the same value.
                    if (pageSetup.PageBorderIncludeHeader)
                    {
                        num8 = layout.Y - num3;
                    }
                    else if (pageSetup.PageBorderIncludeFooter)
                    {
                        num8 = (layout.Bottom < pageSetup.Margins.Top ? pageSetup.Margins.Top : layout.Bottom) + num3;
                    }
                    else
                    {
                        num8 = (layout.Bottom < pageSetup.Margins.Top ? pageSetup.Margins.Top : layout.Bottom) + num3;
                    }

                    if (pageSetup.Borders.Left.BorderType != BorderStyle.None)
                    {
                        DrawBorderSegment(pageSetup.Borders.Left, new PointF(num5, num8), new PointF(num5, num7));
                        // Records the left border's x so later layout can read where the border
                        // lies.
                        LeftBound = num5;
                    }

                    if (pageSetup.Borders.Right.BorderType != BorderStyle.None)
                    {
                        DrawBorderSegment(pageSetup.Borders.Right, new PointF(num6, num8), new PointF(num6, num7));
                        TopBound = num6;
                    }

                    if (pageSetup.Borders.Top.BorderType != BorderStyle.None)
                    {
                        DrawBorderSegment(pageSetup.Borders.Top, new PointF(num5, num8), new PointF(num6, num8));
                    }

                    if (pageSetup.Borders.Bottom.BorderType != BorderStyle.None)
                    {
                        DrawBorderSegment(pageSetup.Borders.Bottom, new PointF(num5, num7), new PointF(num6, num7));
                    }

                    break;
                }
            case PageBorderOffsetFrom.PageEdge:
                {
                    // In page-edge mode each side is inset from the matching page edge by its
                    // Space, e.g. width 612 and right Space 24 put the right side at x 588.
                    float num14 = pageSetup.PageSize.Width - num2;
                    if (pageSetup.Borders.Left.BorderType != BorderStyle.None)
                    {
                        DrawBorderSegment(pageSetup.Borders.Left, new PointF(num, num3), new PointF(num, pageSetup.PageSize.Height - num4));
                    }

                    if (pageSetup.Borders.Right.BorderType != BorderStyle.None)
                    {
                        DrawBorderSegment(pageSetup.Borders.Right, new PointF(num14, num3), new PointF(num14, pageSetup.PageSize.Height - num4));
                    }

                    if (pageSetup.Borders.Top.BorderType != BorderStyle.None)
                    {
                        DrawBorderSegment(pageSetup.Borders.Top, new PointF(num, num3), new PointF(num14, num3));
                    }

                    if (pageSetup.Borders.Bottom.BorderType != BorderStyle.None)
                    {
                        DrawBorderSegment(pageSetup.Borders.Bottom, new PointF(num, pageSetup.PageSize.Height - num4), new PointF(num14, pageSetup.PageSize.Height - num4));
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Draws a section's borders from its own PageSetup, but only for the PageEdge offset. Any
    /// other offset, including Text, draws nothing here, and layout is not used.
    /// </summary>
    internal void DrawSectionBorders(Section section, System.Drawing.RectangleF layout)
    {
        float num = 0f;
        float num2 = 0f;
        float num3 = 0f;
        float num4 = 0f;
        num = section.PageSetup.Borders.Left.Space;
        num2 = section.PageSetup.Borders.Right.Space;
        num3 = section.PageSetup.Borders.Top.Space;
        num4 = section.PageSetup.Borders.Bottom.Space;
        switch (section.PageSetup.PageBorderOffsetFrom)
        {
            case PageBorderOffsetFrom.PageEdge:
                {
                    if (section.PageSetup.Borders.Left.BorderType != BorderStyle.None)
                    {
                        DrawBorderSegment(section.PageSetup.Borders.Left, new PointF(num, num3), new PointF(num, section.PageSetup.PageSize.Height - num4));
                    }

                    if (section.PageSetup.Borders.Right.BorderType != BorderStyle.None)
                    {
                        DrawBorderSegment(section.PageSetup.Borders.Right, new PointF(section.PageSetup.PageSize.Width - num2, num3), new PointF(section.PageSetup.PageSize.Width - num2, section.PageSetup.PageSize.Height - num4));
                    }

                    if (section.PageSetup.Borders.Top.BorderType != BorderStyle.None)
                    {
                        DrawBorderSegment(section.PageSetup.Borders.Top, new PointF(num, num3), new PointF(section.PageSetup.PageSize.Width - num2, num3));
                    }

                    if (section.PageSetup.Borders.Bottom.BorderType != BorderStyle.None)
                    {
                        DrawBorderSegment(section.PageSetup.Borders.Bottom, new PointF(num, section.PageSetup.PageSize.Height - num4), new PointF(section.PageSetup.PageSize.Width - num2, section.PageSetup.PageSize.Height - num4));
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Returns the largest font size, starting at 5 and growing in 0.5 steps, whose measured text
    /// width still fits a twentieth of the watermark shape's pixel width. If even size 5 is too
    /// wide, 5 is returned.
    /// </summary>
    private float FitTextWatermarkFontSize(TextWatermark textWatermark)
    {
        float num = 5f;
        float num2 = 0f;
        float num3 = 0f;
        float num4 = 5f;
        // The target width, e.g. ShapeWidthInPixels 6000 gives 300.
        num2 = textWatermark.ShapeWidthInPixels / 20f;
        // A 1x1 bitmap only supplies a Graphics object for MeasureString; nothing is drawn on it.
        Bitmap bitmap = new Bitmap(1, 1);
        try
        {
            Graphics graphics = Graphics.FromImage(bitmap);
            try
            {
                while (num3 <= num2)
                {
                    Font font = new Font(textWatermark.FontName, num4);
                    SizeF sizeF = graphics.MeasureString(textWatermark.Text, font);
                    font.Dispose();
                    // Widths are truncated to whole pixels before comparing, so fractional
                    // overshoot below one pixel still counts as fitting.
                    num3 = (int)sizeF.Width;
                    // A zero width would never exceed the target, so the loop stops here rather
                    // than growing the size without end.
                    if (num3 == 0f)
                    {
                        break;
                    }
                    // Keeps the size that fit and tries the next one. The first size that
                    // overshoots ends the loop, e.g. 298 at 24 and 304 at 24.5 return 24.
                    if (num3 <= num2)
                    {
                        num = num4;
                        num4 += 0.5f;
                    }
                }

                graphics.Dispose();
            }
            finally
            {
                if (graphics != null)
                {
                    ((IDisposable)graphics).Dispose();
                }
            }

            bitmap.Dispose();
        }
        finally
        {
            if (bitmap != null)
            {
                ((IDisposable)bitmap).Dispose();
            }
        }

        return num;
    }

    /// <summary>
    /// Scales and positions a picture watermark, optionally washes it out, then draws it on
    /// whichever canvas is active.
    /// </summary>
    private void DrawPictureWatermark(PictureWatermark shape, PageLayoutCalculator layoutCalculator, RectangleF rectangleF)
    {
        float num = 100f;
        // Auto scaling is resolved once and written back as fixed scales, so later calls reuse the
        // stored percentages.
        if (shape.ScalingAuto)
        {
            float num2 = shape.Document.LastSection.PageSetup.ClientWidth;
            // A picture 936 wide on a 468-wide client area gives 50 percent.
            num = num2 / shape.WordPicture.Width * 100f;
            // Taller-than-wide pictures are fitted to the client height instead, e.g. height 1300
            // against ClientHeight 650 gives 50 percent.
            if (shape.WordPicture.Width < shape.WordPicture.Height)
            {
                num2 = shape.Document.LastSection.PageSetup.ClientHeight;
                num = num2 / shape.WordPicture.Height * 100f;
            }

            shape.WordPicture.WidthScale = num;
            shape.WordPicture.HeightScale = num;
            shape.ScalingAuto = false;
        }

        // Drawing uses a separate Bitmap copy, which is disposed at the end, rather than
        // shape.Picture itself.
        Bitmap bitmap = new Bitmap(shape.Picture);
        rectangleF = ComputeWatermarkBounds(shape, rectangleF, layoutCalculator);
        // ComputeWatermarkBounds supplies the position, but the size is replaced with the picture
        // size times its scale percentages.
        rectangleF.Height = shape.WordPicture.Height * (shape.WordPicture.HeightScale / 100f);
        rectangleF.Width = shape.WordPicture.Width * (shape.WordPicture.WidthScale / 100f);
        if (shape.IsWashout)
        {
            Bitmap washed = ApplyColorMatrix(bitmap, 0.5f, rectangleF);
            // ApplyColorMatrix may return the same bitmap, so the source is disposed only when a
            // new one came back.
            if (washed != bitmap)
            {
                bitmap.Dispose();
            }

            bitmap = washed;
        }

        if (UseAlternateCanvas())
        {
            GetAlternateCanvas().DrawImage(bitmap, rectangleF);
        }
        else
        {
            GetGraphics().DrawImage(bitmap, rectangleF);
        }

        bitmap.Dispose();
    }
}
