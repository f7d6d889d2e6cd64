/*
 * Draws single text runs onto a PDF canvas, and the helpers that place them. DrawLineAndMeasure
 * measures a run and may halve punctuation width. Runs that need per-glyph handling are drawn one
 * character at a time; the others are drawn in a single call. ComputeRunPosition supplies a
 * rotation matrix for 90° and 270° runs. Fill helpers repeat a mark across a clipped rectangle.
 * DeriveSubscriptFont yields the reduced font used for small caps.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using WelriTec;
using WelriTec.Documents;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    private float DrawLineAndMeasure(string text, TextRenderInfo info, FontRun font, Color color, RectangleF bounds, StringFormat format, bool compressPunctuation)
    {
        float baseAngle = 0f;
        float angle = 0f;
        GetRotationAngles(info, ref baseAngle, ref angle);

        // The size is measured before control characters are stripped, and this whole-string width
        // is what both paths return, even when character spacing advances x further.
        SizeF size = MeasureString3(text, font, format, info.Scaling);
        text = StripControlChars(text);
        // With compression on, a lone opening mark keeps half its width and moves left by that
        // half. For example, width 10 becomes 5 and X moves back 5. A closing mark only loses half
        // its width, so the next run starts earlier.
        if (text.Length == 1 && compressPunctuation)
        {
            if (PunctuationRules.IsOpeningPunctuation(text[0]))
            {
                size.Width = size.Width / 2f;
                bounds.X -= size.Width;
            }
            else if (PunctuationRules.IsClosingPunctuation(text[0]))
            {
                size.Width = size.Width / 2f;
            }
        }

        float x = bounds.X;
        float y = bounds.Y;

        // Glyphs are drawn one by one when alignment, spacing or small caps change each
        // character's position or font. A run with zero or negative width never takes this path.
        if (size.Width > 0f && (info.VerticalAlignment != TextVerticalAlignment.Top || info.CharacterSpacing != 0f || info.SmallCaps))
        {
            foreach (char ch in text.ToCharArray())
            {
                FontRun charFont = font;
                string charText = ch.ToString();
                SizeF charSize = MeasureString3(charText, charFont, format, info.Scaling);
                PointF charOrigin = RotatePointByRightAngle(new PointF(x, y), 0f, 0);
                // Lowercase letters and spaces in small caps are uppercased and drawn in the 80%
                // font. The full-size fill is painted across their cell first.
                if (info.SmallCaps && (char.IsLower(ch) || ch == '\u00a0' || ch == ' '))
                {
                    charSize = MeasureString6(charText, charFont, format, info.SmallCaps);
                    charText = charText.ToUpper();
                    charFont = DeriveSubscriptFont(font);
                    DrawDecoratedText(font, color, new RectangleF(x, y, charSize.Width, bounds.Height), format);
                    FontMetrics fullMetrics = GetRunMetrics(font);
                    double fullAscent = fullMetrics.GetAscent();
                    FontMetrics smallMetrics = GetRunMetrics(charFont);
                    // The smaller glyph is lowered by the difference in ascents so baselines
                    // match. A full ascent of 10 and a small ascent of 8 shift y down by 2.
                    charOrigin = RotatePointByRightAngle(new PointF(x, y + (float)(fullAscent - smallMetrics.GetAscent())), 0f, 0);
                }

                bool isWide = ContainsWideChars(charText);
                if (HasCanvas())
                {
                    // Wide characters get the extra counter-rotation that ComputeRunPosition
                    // applies to 90° runs.
                    TransformMatrix charMatrix = isWide
                        ? ComputeRunPosition(info, x, y, ref charOrigin, angle, true, charSize.Height)
                        : ComputeRunPosition(info, x, y, ref charOrigin, angle);
                    PdfCanvas.DrawString(charText, charFont, color, charOrigin, charSize, charMatrix, format);
                }

                x += charSize.Width;
                if (info.CharacterSpacing != 0f)
                {
                    float spacing = info.CharacterSpacing;
                    // The spacing gap gets the same fill as the glyphs, so decoration continues
                    // across it.
                    DrawDecoratedText(font, color, new RectangleF(x, y, spacing, bounds.Height), format);
                    x += spacing;
                }
            }
            return size.Width;
        }

        // A negative width moves the start right by its magnitude, but only while drawing is
        // enabled.
        if (size.Width < 0f && IsDrawingEnabled())
        {
            x -= size.Width;
        }

        PointF origin = RotatePointByRightAngle(new PointF(x, y), 0f, 0);
        if (HasCanvas())
        {
            TransformMatrix matrix = ComputeRunPosition(info, x, y, ref origin, angle);
            PdfCanvas.DrawString(text, font, color, origin, size, matrix, format);
        }
        return size.Width;
    }

    private string StripControlChars(string text)
    {
        // Each occurrence of every listed control character is removed. After that, en spaces are
        // replaced by the string that BookmarkStart.b returns.
        char[] controlChars = new char[] { '\u001F' };
        foreach (char controlChar in controlChars)
        {
            while (text.IndexOf(controlChar) >= 0)
            {
                text = text.Remove(text.IndexOf(controlChar), 1);
            }
        }
        char enSpace = '\u2002';
        return text.Replace(enSpace.ToString(), BookmarkStart.b("", 16));
    }

    private TransformMatrix ComputeRunPosition(TextRenderInfo info, float x, float y, ref PointF origin, float angle)
    {
        return ComputeRunPosition(info, x, y, ref origin, angle, false, 0f);
    }

    private TransformMatrix ComputeRunPosition(TextRenderInfo info, float x, float y, ref PointF origin, float angle, bool isWideText, float textHeight)
    {
        // A null matrix means an unrotated run, and DrawString receives it as is. Angles other
        // than 0, 90 and 270 get a matrix with no steps added.
        if (angle == 0f)
        {
            return null;
        }

        TransformMatrix matrix = new TransformMatrix();
        if (angle == 90f)
        {
            // Without run bounds, the rotation is about the page origin and is shifted by the page
            // width. With bounds, it pivots at their top-left corner and is shifted by their
            // width. In that case the caller's origin is replaced with the aligned origin.
            if (info.Bounds.IsEmpty)
            {
                matrix.Translate(0f, 0f);
                matrix.Rotate(angle);
                matrix.Translate(0f, -PageSize.Width);
            }
            else
            {
                float left = info.Bounds.X;
                float top = info.Bounds.Y;
                matrix.Translate(left, top);
                matrix.Rotate(angle);
                matrix.Translate(0f, -info.Bounds.Width);
                origin = GetAlignedTextOrigin(info, x, y);
            }
        }
        else if (angle == 270f)
        {
            if (info.Bounds.IsEmpty)
            {
                matrix.Translate(0f, 0f);
                matrix.Rotate(angle);
                matrix.Translate(0f, PageSize.Height);
            }
            else
            {
                float left = info.Bounds.X;
                float top = info.Bounds.Y;
                matrix.Translate(left, top);
                matrix.Rotate(angle);
                matrix.Translate(-info.Bounds.Height, 0f);
                origin = GetAlignedTextOrigin(info, x, y);
            }
        }

        // Wide text at 90° is moved to (x, y), turned back upright and shifted left by its height,
        // so the glyph stays unrotated within the rotated run.
        if (isWideText && angle == 90f)
        {
            matrix.Translate(x, y);
            matrix.Rotate(-angle);
            matrix.Translate(-textHeight, 0f);
        }
        return matrix;
    }

    private void DrawDecoratedText(FontRun font, Color color, RectangleF bounds, StringFormat format)
    {
        if (!HasCanvas())
        {
            return;
        }

        string mark = (font.GetStyle() & FontStyle.Underline) != 0 ? NoBreakSpaceText : LeadingText;
        SizeF markSize = MeasureString7(mark, font, format);
        float markWidth = markSize.Width;
        // The mark count is rounded up. A width of 25 with a 10-wide mark gives 3 marks, and the
        // clip trims the last one.
        float remainder = bounds.Width % markWidth;
        int count = (int)(bounds.Width / markWidth);
        if (remainder > 0f)
        {
            count = count + 1;
        }

        // Saving state before clipping lets RestoreState drop the clip, so later drawing is not
        // confined to this rectangle.
        PdfCanvas.SaveState();
        PdfCanvas.SetClip(bounds);
        float x = bounds.X;
        for (int i = 0; i < count; i++)
        {
            PdfCanvas.DrawString(mark, font, color, x, bounds.Y, format);
            x += markWidth;
        }
        PdfCanvas.ResetClip();
        PdfCanvas.RestoreState();
    }

    /// <summary>
    /// Does the same as DrawDecoratedText, but on the GDI+ Graphics with a standard Font. The state
    /// is restored to undo the clip, and the brush is disposed after the loop.
    /// </summary>
    private void DrawUnderlinedText(Font font, Color color, RectangleF bounds, StringFormat format)
    {
        string mark = font.Underline ? NoBreakSpaceText : LeadingText;
        SizeF markSize = MeasureStringWithFont(mark, font, format);
        float markWidth = markSize.Width;
        float remainder = bounds.Width % markWidth;
        int count = (int)(bounds.Width / markWidth);
        if (remainder > 0f)
        {
            count = count + 1;
        }

        GraphicsState state = CurrentGraphics().Save();
        CurrentGraphics().SetClip(bounds);
        using (SolidBrush brush = new SolidBrush(color))
        {
            float x = bounds.X;
            for (int i = 0; i < count; i++)
            {
                CurrentGraphics().DrawString(mark, font, brush, x, bounds.Y, format);
                x += markWidth;
            }
        }
        CurrentGraphics().Restore(state);
    }

    private string DecodeBigEndianUnicode(byte[] data)
    {
        return Encoding.BigEndianUnicode.GetString(data);
    }

    /// <summary>
    /// Returns a cached font at 80% size, rounded to two decimals, with underline removed. An 11pt
    /// font gives 8.8pt.
    /// </summary>
    private Font DeriveSubscriptFont(Font font)
    {
        string name = font.Name;
        float size = (float)Math.Round(font.Size * 0.8f, 2);
        FontStyle style = font.Style & ~FontStyle.Underline;
        return ResolveCachedFont2(name, name, size, style);
    }

    private FontRun DeriveSubscriptFont(FontRun font)
    {
        string name = font.GetName();
        float size = (float)Math.Round(font.GetSize() * 0.8f, 2);
        FontStyle style = font.GetStyle() & ~FontStyle.Underline;
        return ResolveCachedFont(name, name, size, style);
    }

    internal void RenderParagraph(Paragraph paragraph, LayoutBlock block)
    {
        // If either argument is null, nothing is drawn.
        if (paragraph != null && block != null)
        {
            DrawParagraphBorders(paragraph, paragraph.Format, block);
        }
    }
}
