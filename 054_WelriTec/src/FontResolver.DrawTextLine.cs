/*
 * Measures and draws one text run, either as a single string or one character at a time when the
 * RenderState asks for extra spacing (erw, esc) or for esb, where lowercase letters, spaces and
 * no-break spaces are drawn uppercase in a font scaled to 80% and lowered by the ascent
 * difference. Output goes to GetPsRenderer only while GetUsePsConversion is true, with an optional
 * matrix for 90 or 270 degree rotation. Gaps and scaled glyph boxes are filled by tiling
 * secondaryText or carriedText across a clipped rectangle. ScaleFont, ScaleFontDescriptor,
 * DecodeBigEndianUnicode and ApplyParagraphFormat are small helpers beside this path.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using WelriTec;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
    /// <summary>
    /// Returns the run's measured width, which can be halved for single punctuation marks and does
    /// not include per-character esc spacing, so callers advance by this value and not by the drawn
    /// extent.
    /// </summary>
    private float DrawTextLine(string A_0, RenderState A_1, ResolvedFont A_2, Color A_3, RectangleF A_4, System.Drawing.StringFormat A_5, bool A_6)
    {
        float unused_height = 0;
        float super_sub_extra_line_height = 0;

        // super_sub_extra_line_height comes back from here and is later used as an angle by
        // CreateTransformWithOffset, which acts only on 90 and 270.
        SetRotationAngles(A_1, ref unused_height, ref super_sub_extra_line_height);

        // Measurement happens before StripControlChars, so removed U+001F characters still count
        // toward the width.
        SizeF ext = MeasureTextWithWidth(A_0, A_2, A_5, A_1.ese);
        A_0 = StripControlChars(A_0);
        // A lone punctuation mark, when A_6 is set, takes half its width; an opening mark is also
        // moved left by that half. For example, a width of 10 becomes 5 and X moves back by 5.
        if (A_0.Length == 1 && A_6)
        {
            if (PunctuationRules.IsOpeningPunctuation(A_0[0]))
            {
                ext.Width = ext.Width / 2;
                A_4.X -= ext.Width;
            }
            else if (PunctuationRules.IsClosingPunctuation(A_0[0]))
            {
                ext.Width = ext.Width / 2;
            }
        }

        float total_width = A_4.X;
        float total_height = A_4.Y;

        // The per-character path runs only for a positive width; otherwise the whole string is
        // drawn at once below.
        if (ext.Width > 0 && (A_1.erw != 0 || A_1.esc != 0 || A_1.esb))
        {
            char[] array = A_0.ToCharArray();
            foreach (char c in array)
            {
                ResolvedFont font = A_2;
                string s = c.ToString();
                SizeF char_ext = MeasureTextWithWidth(s, font, A_5, A_1.ese);
                PointF point_super_sub = RotatePointQuarter(new PointF(total_width, total_height), 0, 0);

                // Each affected character is measured with MeasureTextLayout, and its box is
                // filled using the unscaled font before the uppercase glyph is drawn in the 80%
                // font.
                if (A_1.esb && (char.IsLower(c) || c == '\u00A0' || c == ' '))
                {
                    char_ext = MeasureTextLayout(s, font, A_5, A_1.esb);
                    s = s.ToUpper();
                    font = ScaleFontDescriptor(A_2);
                    DrawFormattedText(A_2, A_3, new RectangleF(total_width, total_height, char_ext.Width, A_4.Height), A_5);
                    double normal_ascent = GetRunFontMetrics(A_2).eqz();
                    double small_ascent = GetRunFontMetrics(font).eqz();
                    // Moving down by normal ascent minus small ascent puts the smaller glyph on
                    // the same baseline as full-size text.
                    point_super_sub = RotatePointQuarter(new PointF(total_width, total_height + (float)(normal_ascent - small_ascent)), 0, 0);
                }

                if (GetUsePsConversion())
                {
                    TransformMatrix matrix;
                    // Wide characters get the extra counter-rotation and shift by their height in
                    // CreateTransformWithOffset.
                    if (HasWideCharacter(s))
                    {
                        matrix = CreateTransformWithOffset(A_1, total_width, total_height, ref point_super_sub, super_sub_extra_line_height, true, char_ext.Height);
                    }
                    else
                    {
                        matrix = CreateTransform(A_1, total_width, total_height, ref point_super_sub, super_sub_extra_line_height);
                    }
                    GetPsRenderer().DrawString(s, font, A_3, point_super_sub, char_ext, matrix, A_5);
                }
                total_width += char_ext.Width;

                // Extra spacing of esc is added after every character, including the last, and its
                // gap is filled with the same tiled text.
                if (A_1.esc != 0)
                {
                    float spacing = A_1.esc;
                    RectangleF rec_super_sub = new RectangleF(total_width, total_height, spacing, A_4.Height);
                    DrawFormattedText(A_2, A_3, rec_super_sub, A_5);
                    total_width += spacing;
                }
            }
        }
        else
        {
            // A negative width moves the start right by its size when drawing is enabled; for
            // example, -4 moves the start right by 4.
            if (ext.Width < 0 && IsDrawingEnabled())
            {
                total_width -= ext.Width;
            }
            PointF point = RotatePointQuarter(new PointF(total_width, total_height), 0, 0);
            if (GetUsePsConversion())
            {
                TransformMatrix matrix = CreateTransform(A_1, total_width, total_height, ref point, super_sub_extra_line_height);
                GetPsRenderer().DrawString(A_0, A_2, A_3, point, ext, matrix, A_5);
            }
        }
        return ext.Width;
    }

    /// <summary>
    /// Removes every U+001F, then replaces each U+2002 with the result of BookmarkStart.b.
    /// </summary>
    private string StripControlChars(string A_0)
    {
        char[] chrs = "\x1f".ToCharArray();
        foreach (char chr in chrs)
        {
            while (A_0.IndexOf(chr) >= 0)
            {
                A_0 = A_0.Remove(A_0.IndexOf(chr), 1);
            }
        }
        A_0 = A_0.Replace('\u2002'.ToString(), BookmarkStart.b("", 13));
        return A_0;
    }

    /// <summary>
    /// Same as CreateTransformWithOffset without the wide-character adjustment.
    /// </summary>
    private TransformMatrix CreateTransform(RenderState A_0, float A_1, float A_2, ref PointF A_3, float A_4)
    {
        return CreateTransformWithOffset(A_0, A_1, A_2, ref A_3, A_4, false, 0);
    }

    /// <summary>
    /// Returns null when the angle A_4 is 0. Any other angle gets a matrix, but only 90 and 270 add
    /// steps, so a different angle gives a matrix with nothing applied. With an empty erx the
    /// rotation is set against pageSize; otherwise it uses erx's origin and size, and A_3 is
    /// replaced by ComputeAlignedPosition.
    /// </summary>
    private TransformMatrix CreateTransformWithOffset(RenderState A_0, float A_1, float A_2, ref PointF A_3, float A_4, bool A_5, float A_6)
    {
        TransformMatrix matrix = null;
        if (A_4 != 0)
        {
            matrix = new TransformMatrix();
            if (A_4 == 90)
            {
                if (A_0.erx.IsEmpty)
                {
                    matrix.Translate(0, 0);
                    matrix.Rotate(A_4);
                    matrix.Translate(0, -pageSize.Width);
                }
                else
                {
                    float a = A_0.erx.X;
                    float b = A_0.erx.Y;
                    matrix.Translate(a, b);
                    matrix.Rotate(A_4);
                    matrix.Translate(0, -A_0.erx.Width);
                    A_3 = ComputeAlignedPosition(A_0, A_1, A_2);
                }
            }
            else if (A_4 == 270)
            {
                if (A_0.erx.IsEmpty)
                {
                    matrix.Translate(0, 0);
                    matrix.Rotate(A_4);
                    matrix.Translate(0, pageSize.Height);
                }
                else
                {
                    float c = A_0.erx.X;
                    float d = A_0.erx.Y;
                    matrix.Translate(c, d);
                    matrix.Rotate(A_4);
                    matrix.Translate(-A_0.erx.Height, 0);
                    A_3 = ComputeAlignedPosition(A_0, A_1, A_2);
                }
            }
            // For wide characters at 90 degrees, a rotation by minus the angle around (A_1, A_2)
            // is added along with a shift of A_6 to the left.
            if (A_5 && A_4 == 90)
            {
                matrix.Translate(A_1, A_2);
                matrix.Rotate(-A_4);
                matrix.Translate(-A_6, 0);
            }
        }
        return matrix;
    }

    /// <summary>
    /// Does nothing outside PS conversion mode. Picks secondaryText for underlined fonts and
    /// carriedText otherwise, then tiles it across A_2.
    /// </summary>
    private void DrawFormattedText(ResolvedFont A_0, System.Drawing.Color A_1, RectangleF A_2, System.Drawing.StringFormat A_3)
    {
        if (!GetUsePsConversion())
        {
            return;
        }
        string s1;
        if ((A_0.__neb1e33e8a81b697b75855af6() & System.Drawing.FontStyle.Underline) != 0)
        {
            s1 = secondaryText;
        }
        else
        {
            s1 = carriedText;
        }
        SizeF ext = MeasureText(s1, A_0, A_3);
        float width = ext.Width;
        float width_reminder = A_2.Width % width;
        // The copy count is rounded up; for example, a 25 wide box with a 10 wide piece gets 3
        // copies, and the clip trims the third.
        int times = (int)(A_2.Width / width);
        if (width_reminder > 0)
        {
            times += 1;
        }
        // SaveState and SetClip are paired with ResetClip and RestoreState so the clip does not
        // leak into later drawing.
        GetPsRenderer().SaveState();
        GetPsRenderer().SetClip(A_2);
        float x_left = A_2.X;
        for (int i = 0; i < times; i++)
        {
            GetPsRenderer().DrawString(s1, A_0, A_1, x_left, A_2.Y, A_3);
            x_left += width;
        }
        GetPsRenderer().ResetClip();
        GetPsRenderer().RestoreState();
    }

    /// <summary>
    /// GDI+ counterpart of DrawFormattedText that draws on eml() with a brush disposed after the
    /// loop. Here x_left holds the width remainder, and A_2.X is the value that advances.
    /// </summary>
    private void DrawClippedText(System.Drawing.Font A_0, System.Drawing.Color A_1, RectangleF A_2, System.Drawing.StringFormat A_3)
    {
        string text;
        SizeF ext;
        float width;
        float x_left;
        int times;
        if (A_0.Underline)
        {
            text = secondaryText;
        }
        else
        {
            text = carriedText;
        }
        ext = MeasureFormattedText(text, A_0, A_3);
        width = ext.Width;
        x_left = A_2.Width % width;
        times = (int)(A_2.Width / width);

        if (x_left > 0)
        {
            times += 1;
        }

        System.Drawing.Drawing2D.GraphicsState state = eml().Save();
        eml().SetClip(A_2);
        using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(A_1))
        {
            for(int index = 0;index < times;index++)
            {
                eml().DrawString(text, A_0, brush, A_2.X, A_2.Y, A_3);
                A_2.X += width;
            }
        }
        eml().Restore(state);
    }

    /// <summary>
    /// Decodes the bytes as UTF-16 big-endian text; a null array throws ArgumentNullException.
    /// </summary>
    private string DecodeBigEndianUnicode(byte[] A_0)
    {
            string s = "";
            s = System.Text.Encoding.BigEndianUnicode.GetString(A_0);
            return s;
    }

    /// <summary>
    /// Makes an 80% sized copy rounded to two decimals with underline removed; for example, 12
    /// becomes 9.6 and 11 becomes 8.8.
    /// </summary>
    private System.Drawing.Font ScaleFont(System.Drawing.Font A_0)
    {
        string font_name = A_0.Name;
        float size = (float)Math.Round(A_0.Size * 0.8f, 2);
        FontStyle style = (A_0.Style & ~FontStyle.Underline);
        return CreateFontFromFamily(font_name, font_name, size, style);
    }

    /// <summary>
    /// ResolvedFont version of ScaleFont, fetched through GetOrCacheFont.
    /// </summary>
    private ResolvedFont ScaleFontDescriptor(ResolvedFont A_0)
    {
        string font_name = A_0.__n670671cd97404156226e5079();
        float size = (float)Math.Round(A_0.__n7a61b53701befdae0eeeffae() * 0.8f, 2);
        FontStyle style = (A_0.__neb1e33e8a81b697b75855af6() & ~FontStyle.Underline);
        return GetOrCacheFont(font_name, font_name, size, style);
    }

    /// <summary>
    /// Draws the paragraph border only when both the paragraph and the layout block are non-null;
    /// otherwise it does nothing.
    /// </summary>
    internal void ApplyParagraphFormat(WelriTec.Documents.Paragraph A_0, LayoutBlock A_1)
    {
        if (A_0 != null)
        {
            if (A_1 != null)
            {
                DrawParagraphBorder(A_0, A_0.Format, A_1);
            }
        }
    }
}
