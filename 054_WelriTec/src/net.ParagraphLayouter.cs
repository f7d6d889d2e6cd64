/*
 * Renders paragraph text runs and prepares image and colour effects for the layouter.
 * DrawTextWithCategory does the main work: it resolves a font for the run, paints shading and
 * highlight behind it, splits the text at positions stored on the line, and draws each piece left
 * to right. The image helpers each redraw a source image through a GDI+ ColorMatrix onto a new
 * white bitmap. SnapRectangleToGrid and GetCellContentWidth are geometry helpers that adjust a
 * rectangle or compute a width.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using WharfDocx = WelriTec;

partial class ParagraphLayouter : RendererBase, IDisposable
{
    /// <summary>
    /// Returns a new bitmap that the caller must dispose; the source image is left untouched.
    /// </summary>
    private System.Drawing.Image ToGrayscale(System.Drawing.Image image)
    {
        Bitmap result = new Bitmap(image.Width, image.Height);
        Graphics graphics = Graphics.FromImage(result);

        try
        {
            // Because the bitmap is cleared to white first, transparent source pixels come out
            // white rather than transparent.
            graphics.Clear(Color.White);
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            // Each input channel row feeds the same weight into the R, G and B output columns.
            // Every output channel therefore becomes 0.299R + 0.587G + 0.114B, while alpha passes
            // through unchanged.
            float[][] _p =
            {
                new float[]{0.299f,0.299f,0.299f,0,0},
                new float[]{0.587f,0.587f,0.587f,0,0},
                new float[]{0.114f,0.114f,0.114f,0,0},
                new float[]{0     ,0     ,0     ,1,0},
                new float[]{0     ,0     ,0     ,0,1}
            };

            ColorMatrix cm = new ColorMatrix(_p);
            ImageAttributes ia = new ImageAttributes();
            ia.ClearColorMatrix();
            ia.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

            graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, ia);

            graphics.Dispose();
            ia.Dispose();
        }
        finally
        {
            if (graphics != null) graphics.Dispose();
        }

        return result;
    }

    /// <summary>
    /// Returns a new bitmap with alpha halved, blended over white, so the image looks faded; the
    /// caller owns the result.
    /// </summary>
    private System.Drawing.Image ToTranslucent(System.Drawing.Image image)
    {
        Bitmap result = new Bitmap(image.Width, image.Height);
        Graphics graphics = Graphics.FromImage(result);

        try
        {
            graphics.Clear(Color.White);
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            ColorMatrix cm = new ColorMatrix();
            // Matrix33 scales the alpha channel, so a pixel with alpha 255 is drawn at about 128
            // over the white background.
            cm.Matrix33 = 0.5f;

            ImageAttributes ia = new ImageAttributes();
            ia.ClearColorMatrix();
            ia.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

            graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, ia);

            graphics.Dispose();
            ia.Dispose();
        }
        finally
        {
            if (graphics != null) graphics.Dispose();
        }

        return result;
    }

    /// <summary>
    /// Builds a matrix that scales R, G and B by a contrast-derived factor, then adds a
    /// brightness-derived offset through the translation row.
    /// </summary>
    internal System.Drawing.Imaging.ColorMatrix CreateAdjustmentMatrix(float contrast, float brightness)
    {
        float scale = 0;

        // Below 0.5 the scale is linear, so contrast 0.25 gives 0.5. Above 0.99 it is fixed at
        // 500, which keeps the tangent away from its pole at 1.0.
        if (contrast < 0.5f)
        {
            scale = (float)(2.0f * contrast);
        }
        else if (contrast > 0.99f)
        {
            scale = 500f;
        }
        else
        {
            // At contrast 0.5 the tangent is 0, giving a scale of 1. At 0.75 the tangent is 1,
            // giving 2.1. The result is capped at 500.
            scale = Math.Min(1.1f * (float)Math.Tan(Math.PI * (float)(contrast - 0.5f)) + 1f, 500f);
        }

        // With scale 1 and brightness 0.5 the offset is 0. With scale 2.1 and brightness 0.5 it is
        // 2.1 × -0.5 + 0.5 = -0.55.
        float offset = (float)(scale * (brightness - 1f)) + brightness;

        float[][] _p =
            {
                new float[]{scale ,0     ,0     ,0,0},
                new float[]{0     ,scale ,0     ,0,0},
                new float[]{0     ,0     ,scale ,0,0},
                new float[]{0     ,0     ,0     ,1,0},
                new float[]{offset,offset,offset,0,1}
            };

        return new System.Drawing.Imaging.ColorMatrix(_p);
    }

    /// <summary>
    /// Both inputs must be at least 5×5. Each result cell is the sum over k of right[row][k] ×
    /// left[k][col]. For GDI+ row vectors, this means the transform in right is applied first and
    /// left second.
    /// </summary>
    private float[][] MultiplyMatrices(float[][] left, float[][] right)
    {
        float[][] result = new float[5][];

        for (int row = 0; row < 5; row++)
        {
            result[row] = new float[5];
        }

        // Column col of left is copied into a scratch array before the dot product with row `row`
        // of right.
        for (int row = 0; row < 5; row++)
        {
            float[] rowValues = right[row];
            float[] column = new float[5];

            for (int col = 0; col < 5; col++)
            {
                for (int k = 0; k < 5; k++)
                {
                    column[k] = left[k][col];
                }

                float sum = 0;

                for (int k = 0; k < 5; k++)
                {
                    sum += rowValues[k] * column[k];
                }

                result[row][col] = sum;
            }
        }

        return result;
    }

    /// <summary>
    /// Draws the run using the Ascii character category.
    /// </summary>
    internal void DrawText(string text, WharfDocx.Formatting.CharacterFormat format, WharfDocx.Formatting.ParagraphFormat paraFormat, RectangleF bounds, float indent, sprᯯ line)
    {
        DrawTextWithCategory(text, format, paraFormat, bounds, indent, line, WharfDocx.CharacterCategory.Ascii);
    }

    /// <summary>
    /// The line object receives the run's flags from the format info and supplies the split
    /// positions. PendingFlush decides whether the font comes from the format alone, with the
    /// bounds width then measured, or from the current range. PendingFlush is cleared once the
    /// first piece has been drawn.
    /// </summary>
    internal void DrawTextWithCategory(string text, WharfDocx.Formatting.CharacterFormat format, WharfDocx.Formatting.ParagraphFormat paraFormat, RectangleF bounds, float indent, sprᯯ line, WharfDocx.CharacterCategory category)
    {
        // Null text or a zero-height box draws nothing, including no background.
        if (text == null)
        {
            return;
        }

        if (bounds.Height == 0f)
        {
            return;
        }

        float consumed = 0f;
        CharacterFormatInfo info = ((FormatHolder)format).ᜀ() as CharacterFormatInfo;

        line.ᜅ = info.ᜊ();
        line.ᜆ = info.ᜉ();
        line.ᜈ = info.ᜂ();
        _ = line.ᜀ;

        Font font = null;
        StringFormat stringFormat = null;
        Color textColor = Color.Black;
        __ndf9c5f253ebabc29df565b46 runFont = null;

        // byx() selects between two paths. One uses the run-font type with no StringFormat. The
        // other uses a System.Drawing Font and a StringFormat built from the format.
        if (byx())
        {
            if (PendingFlush)
            {
                runFont = ResolveFormat(format, category);
            }
            else
            {
                RectangleF rangeBounds = bounds;
                runFont = MeasureRangeWithFormat(CurrentRange, format, ref rangeBounds);
            }
        }
        else
        {
            if (PendingFlush)
            {
                font = GetFontForCategory(format, category);
            }
            else
            {
                RectangleF rangeBounds = bounds;
                font = GetRangeFontWithFormat(CurrentRange, format, ref rangeBounds);
            }

            stringFormat = BuildStringFormat(format);

            // Inside a hyperlink field, string layout follows the paragraph style's character
            // format instead of the run's own format.
            if (IsInHyperlinkField(CurrentRange) && CurrentParagraph != null && CurrentParagraph.ParaStyle != null)
            {
                stringFormat = BuildStringFormat(CurrentParagraph.ParaStyle.CharacterFormat);
            }
        }

        textColor = ResolveTextColor(format);

        float backgroundHeight = bounds.Height;
        float backgroundY = bounds.Y;

        // The background band is shrunk to lie inside the paragraph's top and bottom borders.
        if (paraFormat != null)
        {
            backgroundHeight = bounds.Height - paraFormat.Borders.Bottom.LineWidth - paraFormat.Borders.Top.LineWidth;
            backgroundY = bounds.Y + paraFormat.Borders.Top.LineWidth;
        }

        Color textBackground = format.TextBackgroundColor;

        // Text shading only covers a width of indent from bounds.X. Highlight, by contrast, spans
        // the full bounds.Width.
        if (!textBackground.IsEmpty && format.ᜇ(9))
        {
            FillSolidRectangle(format.TextBackgroundColor, new RectangleF(bounds.X, backgroundY, indent, backgroundHeight));
        }

        // Highlight is painted after shading, so it covers the shading wherever the two overlap.
        if (format.HighlightColor != Color.Empty && format.ᜇ(20))
        {
            Color highlight = format.HighlightColor;

            if (highlight == Color.Green)
            {
                highlight = Color.FromArgb(255, 0, 255, 0);
            }

            if (highlight == Color.Gold)
            {
                highlight = Color.FromArgb(255, 128, 128, 0);
            }

            // A colour whose name matches the string returned by BookmarkStart.b is drawn as mid
            // gray (128,128,128).
            if (highlight.Name == WharfDocx.BookmarkStart.b("", 7))
            {
                highlight = Color.FromArgb(255, 128, 128, 128);
            }

            FillSolidRectangle(highlight, new RectangleF(bounds.X, backgroundY, bounds.Width, backgroundHeight));
        }

        // The text is split so that each piece can be drawn and measured separately.
        string[] parts = SplitText(text, line);

        for (int index = 0; index < parts.Length; index++)
        {
            text = parts[index];

            // SplitText can leave trailing null slots when it stops early, and the first one ends
            // the drawing.
            if (text == null)
            {
                return;
            }

            bool hasMore = !(index == parts.Length - 1);

            // Bounds is reassigned on every pass, so each shift by the width just drawn
            // accumulates. Each piece therefore starts where the previous one ended, and the
            // remaining width shrinks to match.
            bounds = new RectangleF(bounds.X + consumed, bounds.Y, bounds.Width - consumed, bounds.Height);

            // Characters U+001E and U+00AD are replaced by the string from BookmarkStart.b. U+0016
            // becomes a space, so these characters are never drawn as-is.
            text = text.Replace('\u001E'.ToString(), WharfDocx.BookmarkStart.b("", 7));
            text = text.Replace('\u00AD'.ToString(), WharfDocx.BookmarkStart.b("", 7));
            text = text.Replace('\u0016', ' ');

            if (info.ᜆ())
            {
                text = text.ToUpper();
            }

            // Only on the first pass after a flush is the width set to the measured text width;
            // later pieces keep the shifted width. info.ᜊ() chooses the measuring overload that
            // takes an extra true argument.
            if (PendingFlush)
            {
                if (info.ᜊ())
                {
                    if (byx())
                        bounds.Width = MeasureString6(text, runFont, (StringFormat)null, true).Width;
                    else
                        bounds.Width = MeasureFormattedText(text, font, (StringFormat)null, true).Width;
                }
                else
                {
                    if (byx())
                        bounds.Width = MeasureString7(text, runFont, (StringFormat)null).Width;
                    else
                        bounds.Width = MeasureStringWithFont(text, font, (StringFormat)null).Width;
                }
            }

            // Emboss and engrave draw a black copy shifted 0.2 down-right or 0.2 up-left. The
            // coloured text is drawn afterwards, so it sits on top of that copy.
            if (format.Emboss)
            {
                RectangleF shadowBounds = new RectangleF(bounds.X + 0.2f, bounds.Y + 0.2f, bounds.Width, bounds.Height);

                if (byx())
                    consumed = DrawLineAndMeasure(text, line, runFont, Color.Black, shadowBounds, stringFormat, hasMore);
                else
                    consumed = DrawText(text, line, font, Color.Black, shadowBounds, stringFormat, hasMore);
            }

            if (format.Engrave)
            {
                RectangleF shadowBounds = new RectangleF(bounds.X - 0.2f, bounds.Y - 0.2f, bounds.Width, bounds.Height);

                if (byx())
                    consumed = DrawLineAndMeasure(text, line, runFont, Color.Black, shadowBounds, stringFormat, hasMore);
                else
                    consumed = DrawText(text, line, font, Color.Black, shadowBounds, stringFormat, hasMore);
            }

            // Text that MatchesEmptyBookmark accepts is drawn as an empty string, while the draw
            // call still returns a consumed width.
            if (MatchesEmptyBookmark(text))
            {
                if (byx())
                    consumed = DrawLineAndMeasure("", line, runFont, textColor, bounds, stringFormat, hasMore);
                else
                    consumed = DrawText("", line, font, textColor, bounds, stringFormat, hasMore);
            }
            else
            {
                if (byx())
                    consumed = DrawLineAndMeasure(text, line, runFont, textColor, bounds, stringFormat, hasMore);
                else
                    consumed = DrawText(text, line, font, textColor, bounds, stringFormat, hasMore);
            }

            PendingFlush = false;
        }
    }

    /// <summary>
    /// Returns pieces split at the positions in line.ᜉ. For example, "abcdef" with positions 2 and
    /// 4 yields "ab", "cd" and "ef".
    /// </summary>
    private string[] SplitText(string text, sprᯯ line)
    {
        if (line.ᜉ == null)
        {
            string[] single = new string[1];
            single[0] = text;
            return single;
        }

        // The array has one more slot than there are positions, to hold the tail after the last
        // split.
        string[] parts = new string[line.ᜉ.Count + 1];

        if (line.ᜉ.Count <= 0)
        {
            parts[0] = text;
            return parts;
        }

        int start = 0;
        int count = line.ᜉ.Count;

        for (int index = 0; index < count; index++)
        {
            Cell2 item = line.ᜉ[index];

            // If a position equals the current start, or reaches the second-to-last character or
            // beyond, only one character is emitted. The rest of the text follows it and splitting
            // stops. For example, "abc" with position 0 gives "a" and "bc".
            if (item.ᜂ() >= text.Length - 1 || item.ᜂ() == start)
            {
                parts[index] = text.Substring(start, 1);
                start++;

                parts[index + 1] = text.Substring(start);
                break;
            }

            parts[index] = text.Substring(start, item.ᜂ() - start);
            start = item.ᜂ();

            if (index == count - 1)
            {
                parts[index + 1] = text.Substring(start);
            }
        }

        return parts;
    }

    /// <summary>
    /// Returns true only for opaque white, meaning R, G, B and A are all 255.
    /// </summary>
    private bool IsFullyOpaque(System.Drawing.Color color)
    {
        if (color.R == 255)
        {
            if (color.B == 255)
            {
                if (color.G == 255)
                {
                    if (color.A == 255)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    private void ResetState()
    {
    }

    /// <summary>
    /// Moves X and the offset Y down to a multiple of 0.75, then grows width and height so the far
    /// edges stay put. For example, X 10.0 has remainder 0.25, so it snaps to 9.75 and the width
    /// grows by 0.25.
    /// </summary>
    private RectangleF SnapRectangleToGrid(RectangleF bounds, float width, float offsetY)
    {
        float x = bounds.X;
        float y = bounds.Y + offsetY;

        // Remainders of 0.02 or less after rounding are ignored. If the snapped value still has a
        // remainder of 0.03 or more, it steps a further 0.75 lower.
        if (x % 0.75 != 0 && Math.Round(x % 0.75, 2) > 0.02)
        {
            float snappedX = (float)(x - Math.Round(x % 0.75, 2));

            if (snappedX % 0.75 < 0.03)
            {
                x = (float)Math.Round(x - Math.Round(x % 0.75, 2), 2);
            }
            else
            {
                x = (float)Math.Round(x - Math.Round(x % 0.75, 2) - 0.75, 2);
            }
        }

        if (y % 0.75 != 0 && Math.Round(y % 0.75, 2) > 0.02)
        {
            float snappedY = (float)(y - Math.Round(y % 0.75, 2));

            if (snappedY % 0.75 < 0.03)
            {
                y = (float)Math.Round(y - Math.Round(y % 0.75, 2), 2);
            }
            else
            {
                y = (float)Math.Round(y - Math.Round(y % 0.75, 2) - 0.75, 2);
            }
        }

        // Height is measured from the snapped Y to the original bottom edge, so a positive offsetY
        // reduces it.
        width = width + (bounds.X - x);
        float height = (bounds.Height + bounds.Y - y);

        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Requires item to be a ParagraphBase whose paragraph lies in a TableCell. The result is the
    /// cell's LayoutWidth minus two padding sums taken from its layout info.
    /// </summary>
    private float GetCellContentWidth(WharfDocx.DocumentObject item)
    {
        var cell = (item as WharfDocx.Fields.ParagraphBase).OwnerParagraph.OwnerTextBody as WharfDocx.TableCell;

        float spacing = 0f;

        // When cell spacing is positive, twice that spacing is taken off each padding sum before
        // subtracting.
        if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            spacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
        }

        var width = cell.LayoutWidth;

        var firstPadding = (float)(((LayoutElement2)cell).GetLayoutInfo().ᜠ().ᜅ() + ((LayoutElement2)cell).GetLayoutInfo().ᜡ().ᜅ() - spacing);
        var secondPadding = (float)(((LayoutElement2)cell).GetLayoutInfo().ᜠ().ᜇ() + ((LayoutElement2)cell).GetLayoutInfo().ᜡ().ᜇ() - spacing);

        // For example, width 100 with padding sums 10 and 6 and spacing 1 becomes 100 - 8 - 4 =
        // 88.
        width = width - firstPadding - secondPadding;

        return width;
    }
}
