/*
 * Holds the settings of one run of text (color, font, size, style, spacing, offsets, transform)
 * and draws it onto a graphics target passed to RenderText. RenderText chooses one of three paths
 * from the font: a direct draw through the font object, a glyph path that rebuilds the stored text
 * from glyph characters, or a plain path; the last two end in DrawTextRun. DrawTextRun draws the
 * text whole, word by word, or character by character, adding each drawn width to XOffset, which
 * is never reset here and so keeps growing across calls. RenderText sets decodeText just before
 * DrawTextRun to tell it whether the stored text still has to be decoded through the font.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using LanvoDex.Actions;
using LanvoDex.General.Render.Graphics;
using LanvoDex.General.Render.Font;

/// <summary>
/// Mostly a bag of values with paired get/set methods; the drawing logic lives in RenderText and
/// DrawTextRun.
/// </summary>
internal class TextElement2
{

    #region 设置变量

    internal Color TextColorValue;
    internal string FontFamilyValue;
    internal float FontSizeValue;
    internal FontStyle FontStyleValue;
    internal string TextValue;
    /// <summary>
    /// Horizontal advance that DrawTextRun adds to the start X before drawing each piece and then
    /// increases by that piece's width.
    /// </summary>
    internal float XOffsetValue;
    /// <summary>
    /// Used as a percentage on the measured width in the single-string path: a measured width of 80
    /// with LineSpacing 50 gives an advance of 40.
    /// </summary>
    internal float LineSpacingValue;
    /// <summary>
    /// Extra gap added after every word except the last in the word-by-word path; any nonzero value
    /// forces that path.
    /// </summary>
    internal float OffsetValue;
    /// <summary>
    /// When nonzero, words are drawn one character at a time and this value is added after each
    /// character.
    /// </summary>
    internal float WordSpacingValue;
    internal bool EnabledValue;
    internal PdfFont FontValue;

    internal bool IsOutlined()
    {
        return OutlinedValue;
    }

    internal void IsOutlined(bool A_0)
    {
        OutlinedValue = A_0;
    }


    internal bool IsClipped()
    {
        return ClippedValue;
    }

    internal void IsClipped(bool A_0)
    {
        ClippedValue = A_0;
    }



    internal Color BackgroundColor()
    {
        return BackgroundColorValue;
    }

    internal void BackgroundColor(Color A_0)
    {
        BackgroundColorValue = A_0;
    }




    /// <summary>
    /// Read by DrawTextRun: when both M11 and M22 are negative and the renderer's luu flag is set,
    /// the target gets a 180 degree rotation.
    /// </summary>
    internal Matrix Transform;
    /// <summary>
    /// True means DrawTextRun passes Text() through the font before measuring; the glyph path in
    /// RenderText clears it because the text it stores is already built from glyph characters.
    /// </summary>
    private bool decodeText = true;
    internal bool OutlinedValue;
    
    internal bool ClippedValue;
    
    internal Color BackgroundColorValue;
    /// <summary>
    /// Stored and returned only; no drawing code in this class reads it.
    /// </summary>
    private float scaleFactor = 1f;
    #endregion

    internal TextElement2(string A_0)
    {
        TextValue = A_0;
    }

    /// <summary>
    /// Splits the input into pieces, starting a new piece where a character from a marker set
    /// follows a character outside that set, then joins the pieces with a separator, applies
    /// replacements and trims surrounding whitespace.
    /// </summary>
    internal static string NormalizeText(string A_0)
    {
        string source = A_0;
        if (source.Contains(PdfNamedAction.b("", 12)))
        {
            source = source.Replace(PdfNamedAction.b("", 12), PdfNamedAction.b("", 12));
        }

        string[] array = new string[] { "" };
        int num = 0;
        for (int i = 0; i < source.Length; i++)
        {
            string str = source.Substring(i, 1);
            // A split happens only at the first marker of a run and never at index 0, so
            // consecutive markers stay in one piece.
            if (PdfNamedAction.b("", 12).Contains(str) && i > 0 && !PdfNamedAction.b("", 12).Contains(source[i - 1].ToString()))
            {
                num++;
                // The array grows by one slot per split; the new slot starts null, and null plus a
                // string in C# yields just that string.
                string[] array2 = new string[num + 1];
                Array.Copy(array, 0, array2, 0, num);
                array = array2;
            }
            array[num] = array[num] + str;
        }

        A_0 = string.Empty;
        string[] array3 = array;
        for (int i = 0; i < array3.Length; i++)
        {
            string item = array3[i];
            // The separator is appended after every piece, including the last.
            A_0 = A_0 + item + PdfNamedAction.b("", 12);
        }

        if (A_0.Contains(PdfNamedAction.b("", 12)))
        {
            A_0 = PdfNamedAction.b("", 12);
        }
        if (A_0 == PdfNamedAction.b("", 12))
        {
            A_0 = PdfNamedAction.b("", 12);
        }

        if (A_0.Contains(PdfNamedAction.b("", 12)))
        {
            A_0 = A_0.Replace(PdfNamedAction.b("", 12), "");
        }
        else if (A_0.Contains(PdfNamedAction.b("", 12)))
        {
            A_0 = A_0.Replace(PdfNamedAction.b("", 12), "");
        }
        else if (A_0.Contains(PdfNamedAction.b("", 12)))
        {
            A_0 = A_0.Replace(PdfNamedAction.b("", 12), "");
        }
        A_0 = A_0.Trim();
        return A_0;
    }

    /// <summary>
    /// Tests the name three times in order and the first match sets the style; if none match, the
    /// current style is left as it is.
    /// </summary>
    internal void ApplyFontStyle(string A_0)
    {
        if (A_0.Contains(PdfNamedAction.b("", 7)))
        {
            TextFontStyle(FontStyles.Normal);
            return;
        }
        if (A_0.Contains(PdfNamedAction.b("", 7)))
        {
            TextFontStyle(FontStyles.Oblique);
            return;
        }
        if (A_0.Contains(PdfNamedAction.b("", 7)))
        {
            TextFontStyle(FontStyles.Italic);
        }
    }

    internal FontStyle TextFontStyle()
    {
        return FontStyleValue;
    }

    internal void TextFontStyle(FontStyle A_0)
    {
        FontStyleValue = A_0;
    }

    /// <summary>
    /// A_0 is the drawing target, A_1 supplies the current position and matrices, and A_2 is only
    /// passed on to DrawTextRun.
    /// </summary>
    internal void RenderText(sprự A_0, ContentRenderer A_1, bool A_2)
    {
        // Only this check guards against a null Font(); every later branch calls Font() directly,
        // so a font must be set before calling.
        if (Font() != null && Font().kjj() && Font().kit != null && Font().kit.Subtype == PdfNamedAction.b("", 3))
        {
            Font().ᜀ(A_1, this, A_0);
            return;
        }

        if (Font().kjj())
        {
            Matrix matrix = A_1.lxi().CombineTransforms();
            // A transform with positive x scale, negative y scale and no shear gets the flip
            // matrix (1,0,0,-1) combined with the current matrix through sprṇ.ᜀ, and the result
            // becomes the current matrix.
            if (matrix.M11 > 0.0 && matrix.M22 < 0.0 && matrix.M12 == 0.0 && matrix.M21 == 0.0)
            {
                A_1.lxi().SetCurrentMatrix(sprṇ.ᜀ(new Matrix(1.0, 0.0, 0.0, -1.0, 0.0, 0.0), A_1.lxi().CurrentMatrix()));
            }

            // Stays true unless the font is a Type0 font whose first descendant is a TTFFont whose
            // ᜃ value is false; false sends the text down the decode path instead of the glyph
            // path.
            bool flag = true;
            if (Font().kit is Type0Font)
            {
                TTFFont tTFFont = (Font().kit as Type0Font).GetDescendantFont(0) as TTFFont;
                if (tTFFont != null)
                {
                    flag = tTFFont.ᜃ;
                }
            }

            if (!flag)
            {
                decodeText = true;
                DrawTextRun(A_0, A_1, A_2);
                return;
            }

            double num = Math.Abs(FontSize());
            FontSize(Math.Abs(FontSize()));
            // The start point is the renderer position raised by the size: Y 700 with size 12
            // gives 688.
            Point point = new Point(A_1.lxe().X, A_1.lxe().Y - num);
            IList<PDFGlyph> list = Font().ᜀ(A_1, this, A_0, new Point(point.X, point.Y));
            // A null glyph list ends rendering with nothing drawn and the stored text unchanged.
            if (list == null)
            {
                return;
            }

            string text2 = string.Empty;
            // The glyph characters replace Text(), so later calls on this element see the rebuilt
            // text rather than the original.
            foreach (PDFGlyph pDFGlyph in list)
            {
                text2 += pDFGlyph.Char.ToString();
            }
            Text(text2);
            decodeText = false;
            DrawTextRun(A_0, A_1, A_2);
            return;
        }

        Matrix matrix2 = A_1.lxi().CombineTransforms();
        if (matrix2.M11 > 0.0 && matrix2.M22 < 0.0 && matrix2.M12 == 0.0 && matrix2.M21 == 0.0)
        {
            A_1.lxi().SetCurrentMatrix(sprṇ.ᜀ(new Matrix(1.0, 0.0, 0.0, -1.0, 0.0, 0.0), A_1.lxi().CurrentMatrix()));
        }
        decodeText = true;
        DrawTextRun(A_0, A_1, A_2);
    }

    /// <summary>
    /// Draws the text as one string when Offset and WordSpacing are both zero, otherwise piece by
    /// piece, and in both cases advances XOffset by what was drawn.
    /// </summary>
    private void DrawTextRun(sprự A_0, ContentRenderer A_1, bool A_2)
    {
        FontSize(Math.Abs(FontSize()));
        FontInfo2 font = Font().ᜂ(FontSize());
        Point point = new Point(A_1.lxe().X, A_1.lxe().Y - FontSize());
        string text = Text();
        // Empty text returns here, after the size has already been made positive; Text() must not
        // be null.
        if (Text().Length <= 0)
        {
            return;
        }
        if (decodeText)
        {
            text = Font().ᜀ(Font().ᜐ(Text()), string.Empty, false);
        }

        A_0.CombineTransforms();
        Matrix matrix = Transform;
        if (matrix.M11 < 0.0 && matrix.M22 < 0.0 && A_1.luu)
        {
            A_0.PrependRotation(180.0);
        }

        if (Offset() == 0f && WordSpacing() == 0f)
        {
            WPFStringFormat wPFStringFormat = new WPFStringFormat();
            wPFStringFormat.Alignment = WPFStringAlignment.Near;
            wPFStringFormat.LineAlignment = WPFLineAlignment.Near;
            wPFStringFormat.FormatFlags = (WPFStringFormatFlags.FitBlackBox | WPFStringFormatFlags.NoWrap | WPFStringFormatFlags.LineLimit | WPFStringFormatFlags.NoClip);
            // Trailing-space measurement is switched on only when the raw text starts or ends with
            // a given string, so that edge width counts in the measured size.
            if (Text().StartsWith(PdfNamedAction.b("", 13)) || Text().EndsWith(PdfNamedAction.b("", 13)))
            {
                wPFStringFormat.FormatFlags |= WPFStringFormatFlags.MeasureTrailingSpaces;
            }

            Size size = A_0.MeasureText(text, font, wPFStringFormat);
            // A zero width for text other than the two excluded values triggers a second
            // measurement after mapping through MapWinAnsiText; the mapping starts from Text(),
            // not the decoded text.
            if (size.Width == 0.0 && text != PdfNamedAction.b("", 13) && text != PdfNamedAction.b("", 13))
            {
                text = MapWinAnsiText(Text());
                size = A_0.MeasureText(text, font, wPFStringFormat);
            }

            // The drawing rectangle is 2 units wider and taller than the measured and scaled size.
            double width = Math.Abs(size.Width / 100.0 * LineSpacing());
            A_0.DrawText(UnescapeText(text), font, new SolidColorBrush(TextColor()), new Rect(point, new Size(width + 2.0, size.Height + 2.0)), wPFStringFormat);
            XOffset(XOffset() + (float)width);
            return;
        }

        int num = 0;
        WPFStringFormat format2 = new WPFStringFormat();
        format2.Alignment = WPFStringAlignment.Near;
        format2.LineAlignment = WPFLineAlignment.Near;
        format2.FormatFlags = (WPFStringFormatFlags.FitBlackBox | WPFStringFormatFlags.NoWrap | WPFStringFormatFlags.LineLimit | WPFStringFormatFlags.NoClip);
        WPFStringFormat format = new WPFStringFormat();
        format.FormatFlags = WPFStringFormatFlags.MeasureTrailingSpaces;
        // Splitting on single spaces turns double spaces into empty words, and each empty word
        // still counts toward the gaps added between words.
        string[] array = UnescapeText(text).Split(new char[] { ' ' });
        // Width of one measured separator string, added together with Offset between words.
        double num2 = A_0.MeasureText(PdfNamedAction.b("", 13), font, format).Width;

        // When the target's pageNumber is 90 and M11 is nonzero, the X and Y of the start point
        // are swapped before drawing.
        if (A_0.pageNumber == 90 && A_0.CurrentMatrix().M11 != 0.0)
        {
            double num3 = point.X;
            point.X = point.Y;
            point.Y = num3;
        }

        foreach (string word in array)
        {
            if (WordSpacing() == 0f)
            {
                Size size2 = A_0.MeasureText(word, font, format2);
                A_0.DrawText(word, font, new SolidColorBrush(TextColor()), point.X + XOffset(), point.Y, format2);
                XOffset(XOffset() + (float)size2.Width);
            }
            else
            {
                foreach (char c in word)
                {
                    Size size3 = A_0.MeasureText(c.ToString(), font, format2);
                    A_0.DrawText(c.ToString(), font, new SolidColorBrush(TextColor()), point.X + XOffset(), point.Y, format2);
                    XOffset(XOffset() + ((float)size3.Width + WordSpacing()));
                }
            }

            num++;
            // Gaps go after every word but the last, so three words get two gaps.
            if (num != array.Length)
            {
                XOffset(XOffset() + (Offset() + (float)num2));
            }
        }
    }

    /// <summary>
    /// Each character code indexes FontSupport.winAnsiEncoding and that entry indexes
    /// FontSupport.ᜀ; a code beyond either table keeps the original character.
    /// </summary>
    private string MapWinAnsiText(string A_0)
    {
        string result = string.Empty;
        for (int i = 0; i < A_0.Length; i++)
        {
            char c = A_0[i];
            int num = (int)c;
            if (num < FontSupport.winAnsiEncoding.Length)
            {
                int num2 = FontSupport.winAnsiEncoding[num];
                if (num2 < FontSupport.ᜀ.Length)
                {
                    result += FontSupport.ᜀ[num2];
                }
                else
                {
                    result += c;
                }
            }
            else
            {
                result += c;
            }
        }
        return result;
    }

    /// <summary>
    /// Removes a marker character that precedes one of the listed characters, keeping the character
    /// after it, then strips any remaining markers, NUL and carriage returns.
    /// </summary>
    private string UnescapeText(string A_0)
    {
        int num = -1;
        do
        {
            num = A_0.IndexOf(PdfNamedAction.b("", 15), num + 1);
            if (num < 0)
            {
                break;
            }
            if (A_0.Length <= num + 1)
            {
                A_0 = A_0.Remove(num, 1);
                // Setting -1 ends the loop, because its condition needs a non-negative index;
                // later markers are removed by the blanket Replace below.
                num = -1;
            }
            else
            {
                string str = A_0[num + 1].ToString();
                if (str == PdfNamedAction.b("", 15) || str == PdfNamedAction.b("", 15) || str == PdfNamedAction.b("", 15) || str == PdfNamedAction.b("", 15))
                {
                    // After the removal the index points at the kept character, so the next search
                    // starts past it and an escaped marker is not treated as a new escape.
                    A_0 = A_0.Remove(num, 1);
                }
            }
        }
        while (num >= 0);

        if (A_0.Contains(PdfNamedAction.b("", 15)))
        {
            A_0 = A_0.Replace(PdfNamedAction.b("", 15), "");
        }
        char c = '\0';
        if (A_0.Contains(c.ToString()))
        {
            A_0 = A_0.Replace(c.ToString(), string.Empty);
        }
        c = '\r';
        if (A_0.Contains(c.ToString()))
        {
            A_0 = A_0.Replace(c.ToString(), string.Empty);
        }
        return A_0;
    }

    #region 系统属性

    internal Color TextColor()
    {
        return TextColorValue;
    }

    internal void TextColor(Color A_0)
    {
        TextColorValue = A_0;
    }


    internal string FontFamily()
    {
        return FontFamilyValue;
    }

    /// <summary>
    /// The style is taken from the raw name before it is normalized and stored, so setting the
    /// family can also change FontStyle.
    /// </summary>
    internal void FontFamily(string A_0)
    {
        ApplyFontStyle(A_0);
        FontFamilyValue = NormalizeText(A_0);
    }


    internal float FontSize()
    {
        return FontSizeValue;
    }

    internal void FontSize(float A_0)
    {
        FontSizeValue = A_0;
    }


    internal string Text()
    {
        return TextValue;
    }

    internal void Text(string A_0)
    {
        TextValue = A_0;
    }

    internal float LineSpacing()
    {
        return LineSpacingValue;
    }

    internal void LineSpacing(float A_0)
    {
        LineSpacingValue = A_0;
    }


    internal float Offset()
    {
        return OffsetValue;
    }

    internal void Offset(float A_0)
    {
        OffsetValue = A_0;
    }

    internal PdfFont Font()
    {
        return FontValue;
    }

    internal void Font(PdfFont A_0)
    {
        FontValue = A_0;
    }


    internal float XOffset()
    {
        return XOffsetValue;
    }

    /// <summary>
    /// DrawTextRun calls this after every drawn piece; the caller has to set it back to start a
    /// fresh run.
    /// </summary>
    internal void XOffset(float A_0)
    {
        XOffsetValue = A_0;
    }


    internal float WordSpacing()
    {
        return WordSpacingValue;
    }

    /// <summary>
    /// Switches DrawTextRun between its single-string and per-character paths, together with
    /// Offset.
    /// </summary>
    internal void WordSpacing(float A_0)
    {
        WordSpacingValue = A_0;
    }


    internal bool IsEnabled()
    {
        return EnabledValue;
    }

    internal void IsEnabled(bool A_0)
    {
        EnabledValue = A_0;
    }



    internal float ScaleFactor()
    {
        return scaleFactor;
    }

    /// <summary>
    /// Only stored here; RenderText and DrawTextRun do not read it.
    /// </summary>
    internal void ScaleFactor(float A_0)
    {
        scaleFactor = A_0;
    }

    #endregion

}
