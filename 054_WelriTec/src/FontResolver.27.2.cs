/*
 * Measures text and pictures for layout and draws check box fields. Every text measurer follows
 * one pattern: measure with the font, and if the measured height equals the font's own height
 * within 0.005, use the cached line spacing for that font instead, filling the cache on a miss.
 * The width and scale variants start from MeasureText or MeasureTextWithBreaks, then narrow the
 * width by a scale factor, then pass the result through ScaleSize with a per-character width.
 * GetPictureSize works out a picture's drawn size from its scale factors, its aspect lock and any
 * page-relative percentages. DrawCheckBox strokes the box onto either a PDF canvas or a Graphics
 * surface.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Interface;
using LanvoDex;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
    /// <summary>
    /// Returns a new bitmap with the same pixel size as img, with the color matrix applied while
    /// drawing. In a GDI+ color matrix the diagonal scales each channel and the fifth row adds a
    /// constant. Here red, green and blue each become 0.85 times their value plus the offset, and
    /// alpha passes through unchanged.
    /// </summary>
    private Bitmap ApplyColorMatrix(Bitmap img, float level, RectangleF rect)
    {
        float offset = 0.84999996f;
        float transparency = 0.85f;

        float[][] colorMatrixElements = {
            new float[5] { transparency, 0, 0, 0, 0},
            new float[5] { 0, transparency, 0, 0, 0},
            new float[5] { 0, 0, transparency, 0, 0 },
            new float[5] { 0, 0, 0, 1, 0},
            new float[5] { offset, offset, offset, 0, 1 }
        };

        ColorMatrix newColorMatrix = new ColorMatrix(colorMatrixElements);

        // The matrix is registered for ColorAdjustType.Bitmap, so it takes effect when the bitmap
        // is drawn below.
        ImageAttributes imgAttributes = new ImageAttributes();
        imgAttributes.SetColorMatrix(
           newColorMatrix,
           ColorMatrixFlag.Default,
           ColorAdjustType.Bitmap);

        Bitmap bmp = new Bitmap(img.Width, img.Height);

        // The using block disposes the Graphics after img has been drawn into bmp through the
        // attributes.
        using (Graphics g = Graphics.FromImage(bmp))
            g.DrawImage(img, new Rectangle(0, 0, img.Width + 1, img.Height + 1), 0, 0, img.Width + 1, img.Height + 1, GraphicsUnit.Pixel, imgAttributes);

        return bmp;
    }

    /// <summary>
    /// Draws a square outline inset by the pen width on every side, plus both diagonals as a cross
    /// when the field is checked. For example, a 10 by 10 box at (0,0) with the 0.6 pen gives an
    /// inner rectangle at (0.6,0.6) sized 8.8 by 8.8.
    /// </summary>
    internal void DrawCheckBox(CheckBoxFormField field, LayoutItem lyout)
    {
        // The pen takes the field's text color, so the box matches the surrounding characters.
        Pen pen = new Pen(GetTextColor(field.CharacterFormat));
        pen.Width = 0.6f;

        RectangleF rectangleF = lyout.Box();

        float fieldleft = rectangleF.X + pen.Width;

        RectangleF rectangleFN = lyout.Box();
        float fieldTop = rectangleFN.Y + pen.Width;

        RectangleF rectangleF3 = lyout.Box();
        float fieldWidth = rectangleF3.Width - 2f * pen.Width;

        RectangleF rectangleF4 = lyout.Box();
        RectangleF rectangleF5 = new RectangleF(fieldleft, fieldTop, fieldWidth, rectangleF4.Height - 2f * pen.Width);

        // The PDF path draws the outline as four separate lines, while the Graphics path uses one
        // DrawRectangle call; both paths draw the same diagonals.
        if (UsesPdfCanvas())
        {
            GetPdfCanvas().DrawLine(pen, new PointF(rectangleF5.X, rectangleF5.Y), new PointF(rectangleF5.Right, rectangleF5.Y));

            GetPdfCanvas().DrawLine(pen, new PointF(rectangleF5.Right, rectangleF5.Y), new PointF(rectangleF5.Right, rectangleF5.Bottom));

            GetPdfCanvas().DrawLine(pen, new PointF(rectangleF5.Right, rectangleF5.Bottom), new PointF(rectangleF5.X, rectangleF5.Bottom));

            GetPdfCanvas().DrawLine(pen, new PointF(rectangleF5.X, rectangleF5.Bottom), new PointF(rectangleF5.X, rectangleF5.Y));

            if (field.Checked)
            {
                GetPdfCanvas().DrawLine(pen, new PointF(rectangleF5.X, rectangleF5.Y), new PointF(rectangleF5.Right, rectangleF5.Bottom));
                GetPdfCanvas().DrawLine(pen, new PointF(rectangleF5.Right, rectangleF5.Top), new PointF(rectangleF5.Left, rectangleF5.Bottom));
            }
        }
        else
        {
            GetGraphics().DrawRectangle(pen, rectangleF5.X, rectangleF5.Y, rectangleF5.Width, rectangleF5.Height);

            if (field.Checked)
            {
                GetGraphics().DrawLine(pen, new PointF(rectangleF5.X, rectangleF5.Y), new PointF(rectangleF5.Right, rectangleF5.Bottom));
                GetGraphics().DrawLine(pen, new PointF(rectangleF5.Right, rectangleF5.Top), new PointF(rectangleF5.Left, rectangleF5.Bottom));
            }
        }
    }

    /// <summary>
    /// Starts from the picture's size multiplied by WidthScale and HeightScale as percentages. For
    /// example, a width of 200 at a scale of 150 gives 300.
    /// </summary>
    internal SizeF GetPictureSize(DocPicture picture)
    {
        float width, height;
        SizeF size = picture.Size;
        width = size.Width * picture.WidthScale / 100f;
        size = picture.Size;
        height = size.Height * picture.HeightScale / 100f;
        // When the aspect ratio is locked, the scales differ, and either side would exceed 1584,
        // both sides are recomputed with the smaller scale. For example, 1200x800 at scales 150
        // and 100 first gives 1800x800, which is over the limit, so the size becomes 1200x800 at
        // 100.
        if (picture.LockAspectRatio)
        {
            if (picture.WidthScale != picture.HeightScale && (width > 1584f || height > 1584f))
            {
                float scale = Math.Min(picture.WidthScale, picture.HeightScale);
                size = picture.Size;
                width = size.Width * scale / 100f;
                size = picture.Size;
                height = size.Height * scale / 100f;
            }
        }

        // Percentages replace the scaled size, but only when the picture has an owner section;
        // without one this whole block is skipped.
        if (picture.WidthPercent > 0f || picture.HeightPercent > 0f)
        {
            Section section;
            if ((section = picture.GetOwnerSection()) != null)
            {
                float pageWidth = section.PageSetup.PageSize.Width;
                float pageHeight = section.PageSetup.PageSize.Height;
                float physicalWidth = section.PageSetup.ClientWidth;
                float physicalHeight = section.PageSetup.ClientHeight;

                // Margin takes the percentage of the client width and Page takes it of the page
                // width. For example, 50 percent of a 612 page width gives 306. Any other
                // RelationWidth leaves percentWidth at 0, and the scaled width is kept.
                if (picture.WidthPercent > 0f)
                {
                    float percentWidth = 0f;
                    switch (picture.RelationWidth)
                    {
                        case HorizontalOrigin.Margin:
                            percentWidth = physicalWidth * picture.WidthPercent / 100f;
                            break;
                        case HorizontalOrigin.Page:
                            percentWidth = pageWidth * picture.WidthPercent / 100f;
                            break;
                    }

                    if (percentWidth != 0f)
                    {
                        width = percentWidth;
                    }
                }

                if (picture.HeightPercent > 0f)
                {
                    float percentHeight = 0f;
                    switch (picture.RelationHeight)
                    {
                        case VerticalOrigin.Margin:
                            percentHeight = physicalHeight * picture.HeightPercent / 100f;
                            break;
                        case VerticalOrigin.Page:
                            percentHeight = pageHeight * picture.HeightPercent / 100f;
                            break;
                    }

                    if (percentHeight != 0f)
                    {
                        height = percentHeight;
                    }
                }
            }
        }

        // This cap runs after the percentage step as well, so neither returned side can exceed
        // 1584.
        if (width > 1584f)
        {
            width = 1584f;
        }

        if (height > 1584f)
        {
            height = 1584f;
        }

        return new SizeF(width, height);
    }


    /// <summary>
    /// Returns true only when the sibling two places back is a DocOleObject and the immediately
    /// previous sibling is a FieldMark. If there is no previous sibling, the result is false.
    /// </summary>
    private bool HasOleOrFieldPrefix(IDocumentObject paragraph)
    {
        if (
            (paragraph.PreviousSibling != null) &&
            (paragraph.PreviousSibling.PreviousSibling is DocOleObject))
        {
            if (paragraph.PreviousSibling.PreviousSibling != null)
            {
                return paragraph.PreviousSibling is FieldMark;
            }

            return false;
        }

        return false;
    }


    /// <summary>
    /// On a cache miss, QuerySymbolHeightFromDefaultFontFace runs first. The indexer lookup that
    /// follows depends on that call having stored metrics for this font.
    /// </summary>
    private double GetLineSpacing(FontHandle font)
    {
        if (!GetFontHandleMetrics().ContainsKey(font))
        {
            QuerySymbolHeightFromDefaultFontFace(font);
        }
        LineMetrics metrics = GetFontHandleMetrics()[font];
        return metrics.GetSpacing();
    }

    /// <summary>
    /// Get the real size of text string in such font.
    /// </summary>
    /// <param name="text">Text string.</param>
    /// <param name="font">Font to be used.</param>
    /// <returns>A System.Drawing.SizeF that represents width and height of the string.</returns>
    internal SizeF MeasureText(string text, FontHandle font, StringFormat format)
    {
        // A null string returns SizeF.Empty and an empty string returns a default SizeF; both are
        // zero sizes.
        SizeF result = SizeF.Empty;

        if (text == null)
        {
            return result;
        }
        else if (text.Length == 0)
        {
            return new SizeF();
        }

        // Control characters are stripped, and the 0x1E character and the soft hyphen are replaced
        // with PdfString.EmptyChar, all before measuring.
        text = StripControlChars(text);
        text = text.Replace('\x001E', PdfString.EmptyChar).Replace('\xad', PdfString.EmptyChar);
        result = font.MeasureString(text);

        // The line spacing replaces the height only when the measured height matches
        // font.GetHeight() within 0.005; any other measured height is kept.
        if (FloatComparer.Compare(result.Height, font.GetHeight(), 0.005) == 0)
        {
            result.Height = (float)GetLineSpacing(font);
        }

        return result;
    }

    /// <summary>
    /// When isBaseRanged is false, this works like MeasureText, except that only 0x1E is replaced:
    /// control characters and soft hyphens stay. When it is true, each character is measured on its
    /// own, the widths are summed and the tallest height wins.
    /// </summary>
    internal SizeF MeasureTextWithBreaks(string text, FontHandle font, StringFormat format, bool isBaseRanged)
    {
        if (string.IsNullOrEmpty(text))
        {
            return SizeF.Empty;
        }

        SizeF result = SizeF.Empty;

        if (text.Contains('\x001E'.ToString()))
        {
            text = text.Replace('\x001E', PdfString.EmptyChar);
        }

        if (!isBaseRanged)
        {
            result = font.MeasureString(text);
            if (FloatComparer.Compare(result.Height, font.GetHeight(), 0.005) == 0)
            {
                result.Height = (float)GetLineSpacing(font);
            }
            return result;
        }

        char[] array = text.ToCharArray();
        // The starting height comes from measuring a no-break space, so the result is never
        // shorter than that even if every character is shorter.
        char ch = '\xA0';
        string measuredChar = ch.ToString();
        SizeF textSize = MeasureText(measuredChar, font, format);
        result = new SizeF(0, textSize.Height);

        SizeF empty = SizeF.Empty;
        int num = 0;
        while (num < array.Length)
        {
            char c = array[num];
            string text2 = c.ToString();
            FontHandle font2 = font;
            // Lowercase letters, spaces and no-break spaces are uppercased and measured with the
            // font from CreateScaledTextFont. For example, in "Ab", "A" uses the original font and
            // "b" is measured as "B" in the scaled font.
            if (char.IsLower(c) || c == ' ' || c == '\xA0')
            {
                text2 = text2.ToUpper();
                font2 = CreateScaledTextFont(font);
            }

            empty = font2.MeasureString(text2);
            if (FloatComparer.Compare(empty.Height, font2.GetHeight(), 0.005) == 0)
            {
                empty.Height = (float)GetLineSpacing(font2);
            }

            result = new SizeF(result.Width + empty.Width, empty.Height > result.Height ? empty.Height : result.Height);
            num++;
        }
        return result;
    }

    /// <summary>
    /// Passes an lfWidth of 0, so only the scale step applies and ScaleSize is never reached.
    /// </summary>
    internal SizeF MeasureTextWithWidth(string text, FontHandle font, StringFormat format, float scale)
    {
        return MeasureTextWithWidthAndScale(text, font, format, 0f, scale);
    }

    /// <summary>
    /// Get the real size of text string in such font.
    /// </summary>
    /// <param name="text">Text string.</param>
    /// <param name="font">Font to be used.</param>
    /// <returns>A System.Drawing.SizeF that represents width and height of the string.</returns>
    internal SizeF MeasureTextWithWidthAndScale(string text, FontHandle font, StringFormat format, float lfWidth, float scale)
    {
        // The scale multiplies only the width, and only when it is positive and not 1. For
        // example, a width of 40 at scale 0.5 gives 20 with the height unchanged; a zero or
        // negative scale leaves the width as it is.
        SizeF result = MeasureText(text, font, format);

        if (scale != 1f && scale > 0)
        {
            result = new SizeF(result.Width * scale, result.Height);
        }

        // ScaleSize receives the character count and lfWidth. It is skipped for empty text or a
        // zero lfWidth, which leaves the scaled result as it is.
        if (string.IsNullOrEmpty(text) || lfWidth == 0)
        {
            return result;
        }

        result = ScaleSize(result, text.Length, lfWidth);

        return result;
    }

    /// <summary>
    /// Same as MeasureTextWithBreaksWidthScale but with no scale step: the break-aware size goes
    /// straight to ScaleSize.
    /// </summary>
    internal SizeF MeasureTextWithBreaksAndWidth(string text, FontHandle font, StringFormat format, bool isBaseRanged, float lfWidth)
    {
        SizeF result = MeasureTextWithBreaks(text, font, format, isBaseRanged);

        if (string.IsNullOrEmpty(text) || lfWidth == 0)
        {
            return result;
        }

        return ScaleSize(result, text.Length, lfWidth);
    }

    internal SizeF MeasureTextWithBreaksWidthScale(string text, FontHandle font, StringFormat format, bool isBaseRanged, float lfWidth, float scale)
    {
        SizeF result = MeasureTextWithBreaks(text, font, format, isBaseRanged);

        // The scale is applied before ScaleSize, in the same order as
        // MeasureTextWithWidthAndScale.
        if (scale != 1f && scale > 0)
        {
            result = new SizeF(result.Width * scale, result.Height);
        }

        if (string.IsNullOrEmpty(text) || lfWidth == 0)
        {
            return result;
        }

        result = ScaleSize(result, text.Length, lfWidth);

        return result;
    }

    /// <summary>
    /// Uses the same cache-then-query pattern as GetLineSpacing, but keyed by Font through
    /// GetFontMetrics.
    /// </summary>
    private double GetFontLineSpacing(Font font)
    {
        if (!GetFontMetrics().ContainsKey(font))
        {
            QuerySymbolHeightFromDefaultFontFace(font);
        }
        LineMetrics metrics = GetFontMetrics()[font];
        return metrics.GetSpacing();
    }



    /// <summary>
    /// Null and empty text both return SizeF.Empty; any other text goes to the MeasureText overload
    /// that takes a Font.
    /// </summary>
    internal SizeF MeasureTextWithFont(string text, Font font, StringFormat format)
    {
        if (text == null)
        {
            return System.Drawing.SizeF.Empty;
        }

        if (text.Length == 0)
        {
            return System.Drawing.SizeF.Empty;
        }

        return MeasureText(text, font, format);
    }
}
