/*
 * Holds the content and style of one run of PDF text and draws it onto a PDFCanvas. DrawText
 * chooses a path from the font: embedded Type0 fonts draw their own glyphs; other embedded fonts
 * with outlines are decoded to glyph characters first; everything else passes raw text that
 * RenderText decodes through the font's ToUnicode. RenderText draws either the whole string in one
 * call or, when Offset or Scale is nonzero, word by word or character by character. Baseline acts
 * as a running horizontal pen offset that each draw advances. The private decodeWithFont flag
 * carries DrawText's choice into RenderText, which only DrawText calls.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using LanvoDex.General.Render.Font;
using LanvoDex.General.Render.Graphics;

/// <summary>
/// Public state lives in internal fields that the properties below read and write directly with no
/// checks; only the FontFamily setter does extra work.
/// </summary>
internal class StyledText
{
    #region font property

    internal Color FillColor;
    internal string FamilyName;
    internal float FontSizeValue;
    internal FontStyle FontStyleValue;
    internal string Content;
    internal float SpacingValue;
    internal float OffsetValue;
    internal float ScaleValue;
    internal float BaselineValue;
    internal bool ClippedFlag;
    internal FontHolder Font;
    internal Matrix Transform;
    internal bool VisibleFlag;
    internal bool FilledFlag;
    internal Color ShadowTint;

    /// <summary>
    /// When true, RenderText runs Text through DecodeText and ToUnicode. DrawText sets it false
    /// once Text already holds decoded glyph characters, so the text is not decoded twice.
    /// </summary>
    private bool decodeWithFont = true;
    /// <summary>
    /// Starts at 1, while the other numeric fields start at zero.
    /// </summary>
    private float opacityValue = 1f;

    internal bool IsVisible
    {
        get { return VisibleFlag; }
        set { VisibleFlag = value; }
    }

    internal bool IsFilled
    {
        get { return FilledFlag; }
        set { FilledFlag = value; }
    }

    internal Color ShadowColor
    {
        get { return ShadowTint; }
        set { ShadowTint = value; }
    }

    internal FontStyle Style
    {
        get { return FontStyleValue; }
        set { FontStyleValue = value; }
    }

    internal Color TextColor
    {
        get { return FillColor; }
        set { FillColor = value; }
    }

    internal string FontFamily
    {
        get { return FamilyName; }
        // ApplyStyleFromName must see the raw name before NormalizeFamily rewrites it, because
        // normalizing may remove the parts the style check looks for.
        set
        {
            ApplyStyleFromName(value);
            FamilyName = NormalizeFamily(value);
        }
    }

    internal float FontSize
    {
        get { return FontSizeValue; }
        set { FontSizeValue = value; }
    }

    internal string Text
    {
        get { return Content; }
        set { Content = value; }
    }

    internal float Spacing
    {
        get { return SpacingValue; }
        set { SpacingValue = value; }
    }

    /// <summary>
    /// Extra horizontal gap added after each word except the last, on the word-by-word path of
    /// RenderText.
    /// </summary>
    internal float Offset
    {
        get { return OffsetValue; }
        set { OffsetValue = value; }
    }

    internal FontHolder Font2
    {
        get { return Font; }
        set { Font = value; }
    }

    /// <summary>
    /// Used as a horizontal advance rather than a vertical line: RenderText adds it to the x
    /// position and grows it after every draw, so it keeps accumulating across calls until the
    /// caller resets it.
    /// </summary>
    internal float Baseline
    {
        get { return BaselineValue; }
        set { BaselineValue = value; }
    }

    /// <summary>
    /// Extra advance added after every character. When both this and Offset are zero, RenderText
    /// draws the text in a single call.
    /// </summary>
    internal float Scale
    {
        get { return ScaleValue; }
        set { ScaleValue = value; }
    }

    internal bool IsClipped
    {
        get { return ClippedFlag; }
        set { ClippedFlag = value; }
    }

    internal float Opacity
    {
        get { return opacityValue; }
        set { opacityValue = value; }
    }

    #endregion

    #region method

    /// <summary>
    /// Only the text is set; every other field keeps its default (FontSize 0, flags false) until
    /// the caller assigns it.
    /// </summary>
    internal StyledText(string text)
    {
        Content = text;
    }

    /// <summary>
    /// Splits the name into pieces, rejoins them with a separator, then replaces or strips fixed
    /// substrings and trims. A null name throws at the first Contains call.
    /// </summary>
    internal static string NormalizeFamily(string name)
    {
        string source = name;
        if (source.Contains(LanvoDex.Actions.PdfNamedAction.b("", 15)))
        {
            source = source.Replace(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
        }

        string[] parts = new string[] { "" };
        int index = 0;
        // A new piece starts at a character from the marker set only when the character before it
        // is not in that set, so a run of such characters stays together at the front of one
        // piece.
        for (int i = 0; i < source.Length; i++)
        {
            string current = source.Substring(i, 1);
            if (LanvoDex.Actions.PdfNamedAction.b("", 15).Contains(current) && i > 0
                && !LanvoDex.Actions.PdfNamedAction.b("", 15).Contains(source[i - 1].ToString()))
            {
                index++;
                // Grows the array by one slot and copies the existing pieces, keeping earlier
                // pieces intact.
                string[] grown = new string[index + 1];
                Array.Copy(parts, 0, grown, 0, index);
                parts = grown;
            }
            parts[index] = parts[index] + current;
        }

        name = string.Empty;
        foreach (string part in parts)
        {
            // The separator is appended after every piece, including the last, so the joined name
            // ends with it until Trim runs.
            name = name + part + LanvoDex.Actions.PdfNamedAction.b("", 15);
        }

        // These two checks can replace the whole name with a fixed value, discarding everything
        // built above.
        if (name.Contains(LanvoDex.Actions.PdfNamedAction.b("", 15)))
        {
            name = LanvoDex.Actions.PdfNamedAction.b("", 15);
        }
        if (name == LanvoDex.Actions.PdfNamedAction.b("", 15))
        {
            name = LanvoDex.Actions.PdfNamedAction.b("", 15);
        }

        // Only the first branch that matches removes its substring; the later branches are tried
        // only when the earlier ones do not match.
        if (name.Contains(LanvoDex.Actions.PdfNamedAction.b("", 15)))
        {
            name = name.Replace(LanvoDex.Actions.PdfNamedAction.b("", 15), "");
        }
        else if (name.Contains(LanvoDex.Actions.PdfNamedAction.b("", 15)))
        {
            name = name.Replace(LanvoDex.Actions.PdfNamedAction.b("", 15), "");
        }
        else if (name.Contains(LanvoDex.Actions.PdfNamedAction.b("", 15)))
        {
            name = name.Replace(LanvoDex.Actions.PdfNamedAction.b("", 15), "");
        }

        return name.Trim();
    }

    /// <summary>
    /// The first match wins, so a name containing both ",Petite" and "Italic" becomes Normal. A
    /// name with none of these leaves Style unchanged. The matches are case-sensitive.
    /// </summary>
    internal void ApplyStyleFromName(string text)
    {
        if (text.Contains(",Petite"))
        {
            this.Style = FontStyles.Normal;
        }
        else if (text.Contains("Oblique"))
        {
            this.Style = FontStyles.Oblique;
        }
        else if (text.Contains("Italic"))
        {
            this.Style = FontStyles.Italic;
        }
    }

    /// <summary>
    /// Builds a System.Drawing font from the given family, size and style.
    /// </summary>
    private System.Drawing.Font CreateFont(string familyName, float size, System.Drawing.FontStyle style)
    {
        return new System.Drawing.Font(familyName, size, style);
    }

    internal void DrawText(PDFCanvas canvas, GraphicsState page, bool check)
    {
        // Embedded Type0 fonts render their own glyphs through the font holder, and nothing else
        // in this method runs.
        if (Font2 != null && Font2.IsEmbedded() && Font2.PdfFont != null && Font2.PdfFont.Subtype == "Type0")
        {
            Font2.DrawGlyphs(page, this, canvas);
            return;
        }

        if (Font2.IsEmbedded())
        {
            Matrix tm = page.GetGraphics().GetMatrix();
            // A matrix with positive x scale, negative y scale and no rotation or shear is
            // replaced by a vertical flip combined with the base matrix. The current matrix is not
            // kept.
            if (tm.M11 > 0 && tm.M22 < 0 && tm.M12 == 0 && tm.M21 == 0)
            {
                page.GetGraphics().SetMatrix(PageTransParent.TransMatrix(new Matrix(1, 0, 0, -1, 0, 0), page.GetGraphics().GetBaseMatrix()));
            }

            bool drawGlyphs = true;
            // Only a Type0Font whose first descendant is a TTFFont can switch glyph drawing off,
            // and only when that font has no outlines. Any other font keeps drawGlyphs true.
            if (Font2.PdfFont != null && Font2.PdfFont is Type0Font)
            {
                TTFFont descendant = (Font2.PdfFont as Type0Font).GetDescendantFont(0) as TTFFont;
                if (descendant != null)
                {
                    drawGlyphs = descendant.HasOutlines;
                }
            }

            // Without outlines there is nothing to draw from glyph shapes, so the raw text is
            // decoded and drawn as characters instead.
            if (!drawGlyphs)
            {
                decodeWithFont = true;
                RenderText(canvas, page, check);
                return;
            }

            // A negative size is made positive, and the start point moves up by that size. For
            // example, a position of (100, 700) with FontSize -12 gives (100, 688).
            float offset = Math.Abs(this.FontSize);
            this.FontSize = Math.Abs(this.FontSize);
            Point textPos = new Point(page.GetPosition().X, page.GetPosition().Y - offset);

            IList<PDFGlyph> gis = Font2.DecodeGlyphs(page, this, canvas, new Point(textPos.X, textPos.Y));
            // A null glyph list aborts drawing entirely, and Text keeps its old value.
            if (gis == null)
                return;

            string text = string.Empty;
            // Text is overwritten with the decoded glyph characters, replacing the original
            // content.
            foreach (PDFGlyph gi in gis)
            {
                text = text + gi.Char.ToString();
            }

            this.Text = text;
            decodeWithFont = false;
            RenderText(canvas, page, check);
        }
        else if (!Font2.IsEmbedded())
        {
            Matrix tm = page.GetGraphics().GetMatrix();
            if (tm.M11 > 0 && tm.M22 < 0 && tm.M12 == 0 && tm.M21 == 0)
            {
                page.GetGraphics().SetMatrix(PageTransParent.TransMatrix(new Matrix(1, 0, 0, -1, 0, 0), page.GetGraphics().GetBaseMatrix()));
            }

            decodeWithFont = true;
            RenderText(canvas, page, check);
        }
    }

    private void RenderText(PDFCanvas canvas, GraphicsState page, bool check)
    {
        // The size is made positive again because RenderText can be reached without passing the
        // normalization above.
        this.FontSize = Math.Abs(this.FontSize);
        FontMetrics metrics = Font2.GetMetrics(this.FontSize);
        Point textPos = new Point(page.GetPosition().X, page.GetPosition().Y - this.FontSize);

        string text = this.Text;
        // Empty text returns here, after FontSize has already been changed. The check uses Text,
        // not the decoded string.
        if (this.Text.Length <= 0)
            return;

        if (decodeWithFont)
        {
            text = Font2.ToUnicode(Font2.DecodeText(this.Text), string.Empty, false);
        }

        canvas.GetMatrix();
        Matrix matrix = Transform;
        // When both scale factors are negative on a flipped page, the canvas is rotated 180
        // degrees before drawing.
        if (matrix.M11 < 0 && matrix.M22 < 0 && page.Flipped)
        {
            canvas.RotateTransform(180d);
        }

        if (this.Offset == 0f && this.Scale == 0f)
        {
            WPFStringFormat format = new WPFStringFormat();
            format.Alignment = WPFStringAlignment.Near;
            format.LineAlignment = WPFLineAlignment.Near;
            format.FormatFlags = WPFStringFormatFlags.FitBlackBox | WPFStringFormatFlags.NoWrap | WPFStringFormatFlags.LineLimit | WPFStringFormatFlags.NoClip;

            // Leading or trailing text matching this value would otherwise be left out of the
            // measured width, so trailing spaces are measured.
            if (this.Text.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 12)) || this.Text.EndsWith(LanvoDex.Actions.PdfNamedAction.b("", 12)))
            {
                format.FormatFlags |= WPFStringFormatFlags.MeasureTrailingSpaces;
            }

            Size size = canvas.MeasureText(text, metrics, format);
            // When the text measures zero wide and is not one of the excluded values, the raw Text
            // is remapped through ToWinAnsi and measured again.
            if (size.Width == 0d && text != LanvoDex.Actions.PdfNamedAction.b("", 12) && text != LanvoDex.Actions.PdfNamedAction.b("", 12))
            {
                text = ToWinAnsi(this.Text);
                size = canvas.MeasureText(text, metrics, format);
            }

            // Width is scaled by Spacing as a percentage. For example, a measured width of 200
            // with Spacing 50 gives 100, and Spacing 0 gives 0. The layout box gets 2 extra units
            // in each direction.
            double width = Math.Abs(size.Width / 100d * this.Spacing);
            canvas.DrawString(CleanText(text), metrics, new SolidColorBrush(this.TextColor), new Rect(textPos, new Size(width + 2d, size.Height + 2d)), format);
            // The pen advances by the scaled width, not the measured one.
            this.Baseline = this.Baseline + (float)width;
            return;
        }

        int wordIndex = 0;
        WPFStringFormat wordFormat = new WPFStringFormat();
        wordFormat.Alignment = WPFStringAlignment.Near;
        wordFormat.LineAlignment = WPFLineAlignment.Near;
        wordFormat.FormatFlags = WPFStringFormatFlags.FitBlackBox | WPFStringFormatFlags.NoWrap | WPFStringFormatFlags.LineLimit | WPFStringFormatFlags.NoClip;

        WPFStringFormat measureFormat = new WPFStringFormat();
        measureFormat.FormatFlags = WPFStringFormatFlags.MeasureTrailingSpaces;

        // Splitting on single spaces means consecutive spaces produce empty words, and each one
        // still adds a space advance.
        string[] words = CleanText(text).Split(new char[] { ' ' });
        // The space width is measured once with MeasureTrailingSpaces so the space itself counts
        // toward the width.
        double spaceWidth = canvas.MeasureText(LanvoDex.Actions.PdfNamedAction.b("", 12), metrics, measureFormat).Width;

        // At 90 degrees of rotation, with a nonzero base x scale, the x and y coordinates swap.
        if (canvas.Rotation == 90 && canvas.GetBaseMatrix().M11 != 0d)
        {
            double x = textPos.X;
            textPos.X = textPos.Y;
            textPos.Y = x;
        }

        foreach (string word in words)
        {
            // For example, with Scale 1, Baseline 0 and character widths 6 and 7, Baseline becomes
            // 7 and then 15.
            if (this.Scale == 0f)
            {
                Size size = canvas.MeasureText(word, metrics, wordFormat);
                canvas.DrawString(word, metrics, new SolidColorBrush(this.TextColor), textPos.X + this.Baseline, textPos.Y, wordFormat);
                this.Baseline = this.Baseline + (float)size.Width;
            }
            else
            {
                foreach (char ch in word)
                {
                    Size size = canvas.MeasureText(ch.ToString(), metrics, wordFormat);
                    canvas.DrawString(ch.ToString(), metrics, new SolidColorBrush(this.TextColor), textPos.X + this.Baseline, textPos.Y, wordFormat);
                    this.Baseline = this.Baseline + ((float)size.Width + this.Scale);
                }
            }

            // The pre-increment skips the last word, so three words add the space advance twice.
            if (++wordIndex != words.Length)
            {
                this.Baseline = this.Baseline + (this.Offset + (float)spaceWidth);
            }
        }
    }

    /// <summary>
    /// Each character inside the encoding table is replaced by the glyph name its index points to,
    /// which may be several characters long. Characters outside either table are kept as they are.
    /// </summary>
    private string ToWinAnsi(string text)
    {
        string result = string.Empty;
        foreach (char ch in text)
        {
            int code = ch;
            if (code >= FontSupport.winAnsiEncoding.Length)
            {
                result = string.Concat(result, ch);
                continue;
            }

            int index = FontSupport.winAnsiEncoding[code];
            if (index >= FontSupport.GlyphNames.Length)
            {
                result = string.Concat(result, ch);
            }
            else
            {
                result += FontSupport.GlyphNames[index];
            }
        }
        return result;
    }

    /// <summary>
    /// Same lookup as ToWinAnsi, but a glyph name is substituted only when it is at most one
    /// character long. Otherwise the original character is kept.
    /// </summary>
    private string ToWinAnsiSingle(string text)
    {
        string result = string.Empty;
        foreach (char ch in text)
        {
            int code = ch;
            if (code >= FontSupport.winAnsiEncoding.Length)
            {
                result = string.Concat(result, ch);
                continue;
            }

            int index = FontSupport.winAnsiEncoding[code];
            if (index >= FontSupport.GlyphNames.Length)
            {
                result = string.Concat(result, ch);
            }
            else if (FontSupport.GlyphNames[index].Length <= 1)
            {
                result += FontSupport.GlyphNames[index];
            }
            else
            {
                result = string.Concat(result, ch);
            }
        }
        return result;
    }

    private string CleanText(string text)
    {
        int i = -1;
        while (true)
        {
            // Each search resumes one past the last match. After a removal, the character that
            // shifted into position i is therefore not re-examined.
            i = text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 4), i + 1);
            if (i < 0)
                break;

            // A marker at the very end of the string is removed, and the scan stops.
            if (text.Length <= i + 1)
            {
                text = text.Remove(i, 1);
                break;
            }

            string next = text[i + 1].ToString();
            if (next == LanvoDex.Actions.PdfNamedAction.b("", 4) || next == LanvoDex.Actions.PdfNamedAction.b("", 4)
                || next == LanvoDex.Actions.PdfNamedAction.b("", 4) || next == LanvoDex.Actions.PdfNamedAction.b("", 4))
            {
                text = text.Remove(i, 1);
            }
        }

        // Any marker occurrences still left after the scan are removed here.
        if (text.Contains(LanvoDex.Actions.PdfNamedAction.b("", 4)))
        {
            text = text.Replace(LanvoDex.Actions.PdfNamedAction.b("", 4), "");
        }

        // NUL and carriage-return characters are stripped, but line feeds are kept.
        if (text.Contains('\0'.ToString()))
        {
            text = text.Replace('\0'.ToString(), string.Empty);
        }

        if (text.Contains('\r'.ToString()))
        {
            text = text.Replace('\r'.ToString(), string.Empty);
        }

        return text;
    }

    #endregion
}
