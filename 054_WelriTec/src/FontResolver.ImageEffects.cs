/*
 * Image post-processing and text drawing for the renderer. ResizeImage first caps a bitmap at 300
 * dpi and then shrinks or stretches it to a size derived from the requested width and height. It
 * disposes each image it replaces, so callers must use only the returned image. ToGrayscaleImage,
 * ToBinarizedImage and ApplyTransparency each redraw the source onto a new white canvas through a
 * ColorMatrix. CreateContrastMatrix and MultiplyMatrices build and combine 5x5 colour matrices.
 * DrawTextWithStyle picks a font and string format, fills background and highlight, then draws the
 * text piece by piece.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
    internal Image ResizeImage(Image A_0, float A_1, float A_2)
    {
        var image = A_0;
        // Only bitmaps above 300 dpi on either axis are downsampled; each axis is scaled by 300
        // over its own resolution, so 2400x1200 pixels at 600 dpi becomes 1200x600 at 300 dpi.
        if (A_0 is Bitmap && (A_0.HorizontalResolution > 300f || A_0.VerticalResolution > 300f))
        {
            var num = (int)Math.Round(A_0.Width * (300f / A_0.HorizontalResolution));
            var num2 = (int)Math.Round(A_0.Height * (300f / A_0.VerticalResolution));
            var bitmap = new Bitmap(num, num2);
            bitmap.SetResolution(300f, 300f);
            var graphics = Graphics.FromImage(bitmap);
            try
            {
                graphics.DrawImage(A_0, new RectangleF(0f, 0f, num, num2));
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }

            // The source image is disposed once it is replaced, so the caller's reference must not
            // be used after this call.
            A_0.Dispose();
            A_0 = null;
            image = bitmap;
        }

        // The image is returned as is only when both axes already fit within the target of A_1 *
        // 6.25 by A_2 * 6.25. If either axis is larger, both axes are resampled to the target,
        // which may stretch the other axis or change the aspect ratio.
        if (A_1 * 6.25 >= image.Width && A_2 * 6.25 >= image.Height)
        {
            return image;
        }

        // Math.Round rounds halves to even, so A_1 = 100 and A_2 = 50 give 625 by 312 pixels, not
        // 313.
        var num3 = (int)Math.Round(A_1 * 6.25);
        var num4 = (int)Math.Round(A_2 * 6.25);
        var image2 = new Bitmap(num3, num4);
        // The resampled bitmap keeps the resolution of the image it was drawn from, which is at
        // most 300 dpi after the first step.
        image2.SetResolution(image.HorizontalResolution, image.VerticalResolution);
        var graphics2 = Graphics.FromImage(image2);
        try
        {
            graphics2.DrawImage(image, new RectangleF(0f, 0f, num3, num4));
        }
        finally
        {
            if (graphics2 != null)
            {
                graphics2.Dispose();
            }
        }

        image.Dispose();
        image = null;
        return image2;
    }

    private Image ToBinarizedImage(Image A_0)
    {
        // Produces black and white pixels by first converting to luminance and then applying a 0.5
        // threshold to the result.
        var bitmap = new Bitmap(A_0.Width, A_0.Height);
        var graphics = Graphics.FromImage(bitmap);
        try
        {
            // Clearing to white first means transparent areas of the source end up white rather
            // than transparent.
            graphics.Clear(Color.White);
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            // Every output channel gets the same weighted sum 0.299 R + 0.587 G + 0.114 B, so the
            // result is grey; alpha passes through unchanged.
            var array = new[]
            {
                new[]
                {
                    0.299f, 0.299f, 0.299f, 0f,
                    0f
                },
                new[]
                {
                    0.587f, 0.587f, 0.587f, 0f,
                    0f
                },
                new[]
                {
                    0.114f, 0.114f, 0.114f, 0f,
                    0f
                },
                new float[]
                {
                    0f, 0f, 0f, 1f, 0f
                },
                new float[]
                {
                    0f, 0f, 0f, 0f, 1f
                }
            };
            var newColorMatrix = array;
            var colorMatrix = new ColorMatrix(newColorMatrix);
            var imageAttributes = new ImageAttributes();
            imageAttributes.ClearColorMatrix();
            imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            // After the matrix, each component above 0.5 becomes full intensity and each one below
            // becomes zero, so a mid-grey pixel of 0.4 turns black.
            imageAttributes.SetThreshold(0.5f, ColorAdjustType.Bitmap);
            graphics.DrawImage(A_0, new Rectangle(0, 0, A_0.Width, A_0.Height), 0, 0, A_0.Width, A_0.Height,
                GraphicsUnit.Pixel, imageAttributes);
            graphics.Dispose();
            imageAttributes.Dispose();
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }

        return bitmap;
    }

    private Image ToGrayscaleImage(Image A_0)
    {
        // Same luminance matrix as ToBinarizedImage but without a threshold, so shades of grey are
        // kept.
        var bitmap = new Bitmap(A_0.Width, A_0.Height);
        var graphics = Graphics.FromImage(bitmap);
        try
        {
            graphics.Clear(Color.White);
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            var array = new[]
            {
                new[]
                {
                    0.299f, 0.299f, 0.299f, 0f,
                    0f
                },
                new[]
                {
                    0.587f, 0.587f, 0.587f, 0f,
                    0f
                },
                new[]
                {
                    0.114f, 0.114f, 0.114f, 0f,
                    0f
                },
                new float[]
                {
                    0f, 0f, 0f, 1f, 0f
                },
                new float[]
                {
                    0f, 0f, 0f, 0f, 1f
                }
            };
            var newColorMatrix = array;
            var colorMatrix = new ColorMatrix(newColorMatrix);
            var imageAttributes = new ImageAttributes();
            imageAttributes.ClearColorMatrix();
            imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            graphics.DrawImage(A_0, new Rectangle(0, 0, A_0.Width, A_0.Height), 0, 0, A_0.Width, A_0.Height,
                GraphicsUnit.Pixel, imageAttributes);
            graphics.Dispose();
            imageAttributes.Dispose();
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }

        return bitmap;
    }

    private Image ApplyTransparency(Image A_0)
    {
        // The output has the same pixel size as the source.
        var bitmap = new Bitmap(A_0.Width, A_0.Height);
        var graphics = Graphics.FromImage(bitmap);
        try
        {
            graphics.Clear(Color.White);
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            // Matrix33 scales alpha, so the source is drawn at half its opacity over the white
            // background, which lightens it rather than making the result transparent.
            var colorMatrix = new ColorMatrix { Matrix33 = 0.5f };
            var imageAttributes = new ImageAttributes();
            imageAttributes.ClearColorMatrix();
            imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            graphics.DrawImage(A_0, new Rectangle(0, 0, A_0.Width, A_0.Height), 0, 0, A_0.Width, A_0.Height,
                GraphicsUnit.Pixel, imageAttributes);
            graphics.Dispose();
            imageAttributes.Dispose();
            return bitmap;
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }
    }

    internal ColorMatrix CreateContrastMatrix(float A_0, float A_1)
    {
        // Maps A_0 to a channel gain. Values below 0.5 scale linearly, so 0.25 gives 0.5. From 0.5
        // up to 0.99 the gain follows a tangent curve capped at 500, so 0.5 gives 1 and 0.75 gives
        // 1.1 * tan(pi/4) + 1 = 2.1. Anything above 0.99 gives 500.
        var a = !(A_0 < 0.5f)
            ? A_0 > 0.99f ? 500f : Math.Min(1.1f * (float)Math.Tan(3.141592653589793 * (A_0 - 0.5f)) + 1f, 500f)
            : 2f * A_0;
        // The fifth row holds the offset added to each scaled channel, giving out = a * c + num.
        // When A_1 is 0.5, a channel value of 0.5 maps to itself for any gain: with a = 2.1, num
        // is -0.55 and 2.1 * 0.5 - 0.55 = 0.5. When A_0 and A_1 are both 0.5, the matrix is the
        // identity.
        var num = a * (A_1 - 1f) + A_1;
        var array = new[]
        {
            new[]
            {
                a, 0f, 0f, 0f,
                0f
            },
            new[]
            {
                0f, a, 0f, 0f,
                0f
            },
            new[]
            {
                0f, 0f, a, 0f,
                0f
            },
            new float[]
            {
                0f, 0f, 0f, 1f, 0f
            },
            new[]
            {
                num, num,
                num, 0f, 1f
            }
        };
        var newColorMatrix = array;
        return new ColorMatrix(newColorMatrix);
    }

    /// <summary>
    /// Returns the product A_1 x A_0, with the second argument on the left: each entry [l][j] is
    /// row l of A_1 dotted with column j of A_0. Both inputs must be at least 5x5.
    /// </summary>
    private float[][] MultiplyMatrices(float[][] A_0, float[][] A_1)
    {
        var array = new float[5][];
        for (var i = 0; i < 5; i++)
        {
            array[i] = new float[5];
        }

        // The column of A_0 is copied once per j and reused for all five rows of A_1.
        var column = new float[5];
        for (var j = 0; j < 5; j++)
        {
            for (var k = 0; k < 5; k++)
            {
                column[k] = A_0[k][j];
            }

            for (var l = 0; l < 5; l++)
            {
                var row = A_1[l];
                var num = 0f;
                for (var m = 0; m < 5; m++)
                {
                    num += row[m] * column[m];
                }

                array[l][j] = num;
            }
        }

        return array;
    }

    internal void DrawText(string A_0, WelriTec.Formatting.CharacterFormat A_1,
        WelriTec.Formatting.ParagraphFormat A_2, RectangleF A_3, float A_4, RenderState A_5)
    {
        // Forwards with the default character category, which only matters when UseListStyle
        // selects the style-font path.
        DrawTextWithStyle(A_0, A_1, A_2, A_3, A_4, A_5, default(WelriTec.CharacterCategory));
    }

    internal void DrawTextWithStyle(string A_0, WelriTec.Formatting.CharacterFormat A_1,
        WelriTec.Formatting.ParagraphFormat A_2, RectangleF A_3, float A_4, RenderState A_5, WelriTec.CharacterCategory A_6)
    {
        // Null text or a zero-height box draws nothing, and the RenderState flags are then left
        // untouched.
        if (A_0 == null || A_3.Height == 0f)
        {
            return;
        }

        var width = 0f;
        var formatAdapter = ((IContentProvider)A_1).Format as CharacterFormatAdapter;
        // The small caps and strikeout flags are written into the shared render state before
        // drawing, so the draw calls below read them from A_5.
        A_5.SmallCaps = formatAdapter.IsSmallCaps();
        A_5.Strikeout = formatAdapter.IsStrikeout();
        A_5.DoubleStrikeout = formatAdapter.IsDoubleStrikeout();
        Font font = null;
        StringFormat format = null;
        var color = Color.Black;
        ResolvedFont resolvedFont = null;
        // Two rendering paths exist. One uses a ResolvedFont with DrawTextLine and no
        // StringFormat; the other uses a GDI Font and StringFormat with DrawText.
        // GetUsePsConversion picks the path here and again at every measure and draw step below.
        if (GetUsePsConversion())
        {
            if (UseListStyle)
            {
                resolvedFont = ResolveFontForScript(A_1, A_6);
            }
            else
            {
                // A copy of the bounds is passed by ref, so whatever GetTextRangeFont does to it
                // does not move A_3.
                var bounds = A_3;
                resolvedFont = GetTextRangeFont(SelectedRange, A_1, ref bounds);
            }
        }
        else
        {
            if (UseListStyle)
            {
                font = CreateStyleFont(A_1, A_6);
            }
            else
            {
                var bounds = A_3;
                font = GetTextRangeFont(SelectedRange, A_1, ref bounds).GetFont();
            }

            format = CreateStringFormat(A_1);
            // Inside a hyperlink, the string format is taken from the paragraph style's character
            // format instead of the run's own format.
            if (IsWithinHyperlink(SelectedRange) && CurrentParagraph != null && CurrentParagraph.ParaStyle != null)
            {
                format = CreateStringFormat(CurrentParagraph.ParaStyle.CharacterFormat);
            }
        }

        color = ResolveTextColor(A_1);
        var height = A_3.Height;
        var top = A_3.Y;
        // Paragraph borders shrink the filled band. For example, Y = 100 and Height = 20 with a
        // 1pt top and 0.5pt bottom border give top 101 and height 18.5.
        if (A_2 != null)
        {
            height = A_3.Height - A_2.Borders.Bottom.LineWidth - A_2.Borders.Top.LineWidth;
            top = A_3.Y + A_2.Borders.Top.LineWidth;
        }

        // The background fill uses width A_4, while the highlight below spans A_3.Width.
        if (!A_1.TextBackgroundColor.IsEmpty && A_1.HasKey(9))
        {
            FillSolidRectangle(A_1.TextBackgroundColor, new RectangleF(A_3.X, top, A_4, height));
        }

        if (A_1.HighlightColor != Color.Empty && A_1.HasKey(20))
        {
            var highlightColor = A_1.HighlightColor;
            // Some named highlight colours are drawn as other RGB values: Green as pure (0, 255,
            // 0), Gold as (128, 128, 0), and the colour whose name matches the BookmarkStart
            // string as mid grey.
            if (highlightColor == Color.Green)
            {
                highlightColor = Color.FromArgb(255, 0, 255, 0);
            }

            if (highlightColor == Color.Gold)
            {
                highlightColor = Color.FromArgb(255, 128, 128, 0);
            }

            if (highlightColor.Name == WelriTec.BookmarkStart.GetString("", 15))
            {
                highlightColor = Color.FromArgb(255, 128, 128, 128);
            }

            FillSolidRectangle(highlightColor, new RectangleF(A_3.X, top, A_3.Width, height));
        }

        // The text is drawn in pieces. Each piece after the first starts where the previous one
        // ended, because A_3 is shifted right and narrowed by the width the last draw returned.
        var array = SplitTextByMatches(A_0, A_5);
        for (var i = 0; i < array.Length; i++)
        {
            A_0 = array[i];
            // A null piece ends the whole call, so any later pieces are not drawn.
            if (A_0 == null)
            {
                return;
            }

            // The flag is true for every piece except the last one.
            var flag = i != array.Length - 1;
            A_3 = new RectangleF(A_3.X + width, A_3.Y, A_3.Width - width, A_3.Height);
            // Characters U+001E and the soft hyphen U+00AD are replaced with the BookmarkStart
            // string, and U+0016 becomes a space.
            A_0 = A_0.Replace('\u001E'.ToString(), WelriTec.BookmarkStart.GetString("", 15))
                .Replace('\u00AD'.ToString(), WelriTec.BookmarkStart.GetString("", 15));
            A_0 = A_0.Replace('\u0016', ' ');
            if (formatAdapter.IsAllCaps())
            {
                // ToUpper uses the current culture.
                A_0 = A_0.ToUpper();
            }

            // In list-style mode the box width is set to the measured text width; small caps goes
            // through its own measurement so the smaller capitals are accounted for.
            if (UseListStyle)
            {
                if (formatAdapter.IsSmallCaps())
                {
                    A_3.Width = GetUsePsConversion()
                        ? MeasureTextLayout(A_0, resolvedFont, null, true).Width
                        : MeasureString6(A_0, font, null, true).Width;
                }
                else
                {
                    A_3.Width = GetUsePsConversion()
                        ? MeasureText(A_0, resolvedFont, null).Width
                        : MeasureFormattedText(A_0, font, null).Width;
                }
            }

            // Emboss and engrave each draw a black copy offset by 0.2 down-right or up-left before
            // the main text. Their returned widths are overwritten by the main draw.
            if (A_1.Emboss)
            {
                var embossBounds = new RectangleF(A_3.X + 0.2f, A_3.Y + 0.2f, A_3.Width, A_3.Height);
                width = GetUsePsConversion()
                    ? DrawTextLine(A_0, A_5, resolvedFont, Color.Black, embossBounds, format, flag)
                    : DrawText(A_0, A_5, font, Color.Black, embossBounds, format, flag);
            }

            if (A_1.Engrave)
            {
                var engraveBounds = new RectangleF(A_3.X - 0.2f, A_3.Y - 0.2f, A_3.Width, A_3.Height);
                width = GetUsePsConversion()
                    ? DrawTextLine(A_0, A_5, resolvedFont, Color.Black, engraveBounds, format, flag)
                    : DrawText(A_0, A_5, font, Color.Black, engraveBounds, format, flag);
            }

            // For an empty bookmark paragraph an empty string is drawn in place of the text, still
            // through the same draw call, so the width comes from that call.
            if (IsEmptyBookmarkParagraph(A_0))
            {
                width = GetUsePsConversion()
                    ? DrawTextLine("", A_5, resolvedFont, color, A_3, format, flag)
                    : DrawText("", A_5, font, color, A_3, format, flag);
            }
            else
            {
                width = GetUsePsConversion()
                    ? DrawTextLine(A_0, A_5, resolvedFont, color, A_3, format, flag)
                    : DrawText(A_0, A_5, font, color, A_3, format, flag);
            }

            // UseListStyle is cleared after the first piece, so later pieces and later calls skip
            // the list-style measurement. The font chosen before the loop is kept for all pieces.
            UseListStyle = false;
        }
    }
}
