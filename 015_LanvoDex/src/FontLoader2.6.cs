/*
 * Turns PDF text operands into decoded text and measures the width of each glyph for the current
 * font. ParseText and ParseTextDetailed accept three operand forms: a literal string in
 * parentheses, a hex string in angle brackets, or a bracketed array that mixes strings with
 * numeric adjustments. Each string piece goes through DecodeEscapeSequences or UnescapeHex, and
 * each number, given in thousandths of text space, becomes an offset. DecodeString then maps raw
 * codes through the Type0 encoding, the code-name table, the font aliases or the viewer encoding.
 * MeasureGlyphWidths prefers the CharWidths table, then glyph advances for symbolic fonts, and
 * otherwise measures with System.Drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;
using PDFGlyph = LanvoDex.General.Render.Font.PDFGlyph;
using PDFFontViewer = LanvoDex.General.Render.Font.PDFFontViewer;

internal partial class FontLoader2
{
    /// <summary>
    /// The form is chosen from the first character, so temp must not be empty. x and y start at
    /// zero and collect negated adjustments divided by 1000. Trace for "[(A)-500(B)]" with a space
    /// width of 0.5: "A" is decoded first. For "B", -500 parses and n = round(500/1000/0.5) = 1, so
    /// one filler is added when code 32 is absent. x ends at 0.5.
    /// </summary>
    public string ParseText(string str, string temp, out float x, out float y)
    {
        string result = string.Empty;
        string src = temp;
        int value = 5;
        // Filler text appended in place of wide gaps; fonts whose encoding Type is 1 use a
        // different filler.
        string charToFill = PdfNamedAction.b("∁", value);
        if (FontViewer != null && FontViewer.Encoding != null && FontViewer.Encoding.Type == 1)
        {
            charToFill = PdfNamedAction.b("ȁ␃", value);
        }
        x = 0;
        y = 0;
        // The space width is the unit for turning gaps into filler counts; the 0.4 fallback keeps
        // the division at the rounding step away from zero or negative values.
        float cws = GetCharWidth(' ');
        if (cws <= 0)
        {
            cws = 0.4f;
        }
        if (src[0] == '(')
        {
            // Only the first and last characters are dropped, so the closing delimiter is assumed
            // to be last.
            src = src.Substring(1, src.Length - 2);
            result = DecodeEscapeSequences(src, false);
        }
        else if (src[0] == '<')
        {
            string regStr = src.Substring(1, src.Length - 2);
            result = UnescapeHex(regStr);
        }
        else if (src[0] == '[')
        {
            // prefix is non-empty only when the first '<' sits at index 2 or later. Only then do
            // hex pieces read the text before them as a vertical offset.
            int index2 = src.IndexOf('<');
            string prefix = "";
            if (index2 - 1 > 0)
            {
                prefix = src.Substring(1, index2 - 1);
            }
            src = src.Substring(1, src.Length - 2);
            while (src.Length > 0)
            {
                bool isHex = false;
                int index1 = src.IndexOf('(');
                index2 = src.IndexOf('<');
                int index3 = src.IndexOf(')');
                // A piece is hex when there is no '(' or when a '<' comes before it; it then ends
                // at the next '>'.
                if (index1 < 0 || (index2 >= 0 && index2 < index1))
                {
                    index1 = src.IndexOf('<');
                    index3 = src.IndexOf('>');
                    if (index1 < 0)
                    {
                        break;
                    }
                    isHex = true;
                }
                else
                {
                    // A ')' preceded by a backslash is escaped, so the end moves to the next ')'.
                    // The search stops when the text up to the next marker parses as a number, or
                    // when no later ')' exists.
                    while (index3 > 0 && src[index3 - 1] == '\\')
                    {
                        int index4 = src.IndexOf(PdfNamedAction.b("⨁", value), index3);
                        float offset;
                        if (index4 >= 0 && float.TryParse(src.Substring(index3 + 1, index4 - index3 - 1), out offset))
                        {
                            break;
                        }
                        if (src.IndexOf(')', index3 + 1) < 0)
                        {
                            break;
                        }
                        index3 = src.IndexOf(')', index3 + 1);
                    }
                }

                string regStr = src.Substring(index1 + 1, index3 - index1 - 1);
                int index5 = regStr.IndexOf('(');
                // An unescaped '(' inside the piece means the first ')' closed a nested pair. The
                // end then extends to the following ')', or to the end of src when there is none.
                if (index5 == 0 || (index5 > 0 && regStr[index5 - 1] != '\\'))
                {
                    index3 = src.IndexOf(')', index3 + 1);
                    if (index3 < 0)
                    {
                        index3 = src.Length - 1;
                    }
                    regStr = src.Substring(index1 + 1, index3 - index1 - 1);
                }

                if (isHex)
                {
                    result += UnescapeHex(regStr);
                    if (prefix != "")
                    {
                        string offsetStr = src.Substring(0, index1);
                        offsetStr.Replace(PdfNamedAction.b("⨁", value), "");
                        offsetStr.Replace(PdfNamedAction.b("⬁", value), "");
                        // Hex pieces in arrays with a prefix move y by the preceding number
                        // divided by 1000, negated.
                        y = y + -(Convert.ToSingle(offsetStr) / 1000f);
                    }
                }
                else
                {
                    if (!IsSymbolic())
                    {
                        int index6 = src.IndexOf(PdfNamedAction.b("⨁", value));
                        string widthStr = src.Substring(0, index6);
                        float width = 0;
                        float.TryParse(widthStr, out width);
                        if (width / 1000f >= cws)
                        {
                            result += charToFill;
                        }
                    }
                    float a;
                    if (index1 > 0 && float.TryParse(src.Substring(0, index1), NumberStyles.Float, CultureInfo.InvariantCulture, out a))
                    {
                        string fill = "";
                        // Filler is added only when the code-name table has no entry for code 32,
                        // that is, no space. Example: a = -600 and cws = 0.25 give round(2.4) = 2
                        // fillers, and x grows by 0.6.
                        if (!CodeNames().ContainsKey(32d))
                        {
                            int n = (int)Math.Round(-a / 1000f / cws, 0);
                            for (int num = 0; num < n; num++)
                            {
                                fill += charToFill;
                            }
                        }
                        result = string.Concat(result, fill, DecodeEscapeSequences(regStr, false));
                        x = x + -(a / 1000f);
                    }
                    else
                    {
                        result += DecodeEscapeSequences(regStr, false);
                    }
                }
                // The consumed piece, including its closing delimiter, is dropped before the next
                // pass.
                src = src.Substring(index3 + 1, src.Length - index3 - 1);
            }
        }
        return result;
    }


    /// <summary>
    /// Splits operands the same way as ParseText but adds no filler and no vertical offset. Each
    /// piece's text, passed through NormalizeDelimiters, goes to yhList, and each parsed adjustment
    /// goes to margin. Only pieces preceded by a number add to margin, so margin can be shorter
    /// than yhList. For arrays, result joins the decoded pieces without normalizing them.
    /// </summary>
    public string ParseTextDetailed(string str, string temp, out float x, out List<string> yhList, out List<float> margin)
    {
        string result = string.Empty;
        string src = temp;
        int value = 16;
        x = 0;
        yhList = new List<string>();
        margin = new List<float>();
        if (src[0] == '(')
        {
            src = src.Substring(1, src.Length - 2);
            result = NormalizeDelimiters(DecodeEscapeSequences(src, false));
        }
        else if (src[0] == '<')
        {
            string regStr = src.Substring(1, src.Length - 2);
            result = NormalizeDelimiters(UnescapeHex(regStr));
        }
        else if (src[0] == '[')
        {
            src = src.Substring(1, src.Length - 2);
            while (src.Length > 0)
            {
                bool isHex = false;
                int index1 = src.IndexOf('(');
                int index2 = src.IndexOf('<');
                int index3 = src.IndexOf(')');
                if (index1 < 0 || (index2 >= 0 && index2 < index1))
                {
                    index1 = src.IndexOf('<');
                    index3 = src.IndexOf('>');
                    if (index1 < 0)
                    {
                        break;
                    }
                    isHex = true;
                }
                else
                {
                    while (index3 > 0 && src[index3 - 1] == '\\')
                    {
                        int index4 = src.IndexOf(PdfNamedAction.b("┌", value), index3);
                        float offset;
                        if (index4 >= 0 && float.TryParse(src.Substring(index3 + 1, index4 - index3 - 1), out offset))
                        {
                            break;
                        }
                        if (src.IndexOf(')', index3 + 1) < 0)
                        {
                            break;
                        }
                        index3 = src.IndexOf(')', index3 + 1);
                    }
                }

                string regStr = src.Substring(index1 + 1, index3 - index1 - 1);
                int index5 = regStr.IndexOf('(');
                if (index5 == 0 || (index5 > 0 && regStr[index5 - 1] != '\\'))
                {
                    index3 = src.IndexOf(')', index3 + 1);
                    if (index3 < 0)
                    {
                        index3 = src.Length - 1;
                    }
                    regStr = src.Substring(index1 + 1, index3 - index1 - 1);
                }

                float xx;
                // The number before a piece becomes a gap; for example, -250 adds 0.25 to x and
                // 0.25 to margin.
                if (index1 > 0 && float.TryParse(src.Substring(0, index1), NumberStyles.Float, CultureInfo.InvariantCulture, out xx))
                {
                    x = x + -(xx / 1000f);
                    margin.Add(-(xx / 1000f));
                }

                if (isHex)
                {
                    result += UnescapeHex(regStr);
                    yhList.Add(NormalizeDelimiters(UnescapeHex(regStr)));
                }
                else
                {
                    result += DecodeEscapeSequences(regStr, false);
                    yhList.Add(NormalizeDelimiters(DecodeEscapeSequences(regStr, false)));
                }
                src = src.Substring(index3 + 1, src.Length - index3 - 1);
            }
        }
        return result;
    }

    /// <summary>
    /// Stores the dictionary in resources first and only then runs LoadDescriptor.
    /// </summary>
    internal void AttachHost(PdfObjectDictionary aBackColor)
    {
        resources = aBackColor;
        LoadDescriptor();
    }

    /// <summary>
    /// Type0 fonts are decoded through their encoding first and may then pass through one of the
    /// branches below. The non-Type0 viewer encoding is used only when neither code names nor
    /// aliases are present. Symbolic fonts read name escapes; the others read escaped characters.
    /// </summary>
    internal string DecodeString(string temp, string str)
    {
        if (FontViewer != null && FontViewer.Subtype == "Type0")
        {
            temp = FontViewer.Encoding.GetDecodeString(FontViewer, temp);
        }
        if (FontViewer == null && FontAliases() != null && FontAliases().Count > 0)
        {
            if (IsSymbolic())
                temp = ReadNameEscapes(temp);
            else
                temp = ReadEscapedChars(temp, true);
        }
        else if (CodeNames() != null && CodeNames().Count > 0)
        {
            temp = ReadEscapedText(temp, true);
            // When code-name decoding of temp yields nothing, str is decoded instead with the flag
            // set to false.
            if (temp.Length == 0 && str.Length > 0)
            {
                temp = ReadEscapedText(str, false);
            }
        }
        else if (FontAliases() != null && FontAliases().Count > 0)
        {
            if (IsSymbolic())
                temp = ReadNameEscapes(temp);
            else
                temp = ReadEscapedChars(temp, true);
        }
        else if (FontViewer != null && FontViewer.Encoding != null && FontViewer.Subtype != "Type0")
        {
            temp = FontViewer.Encoding.GetDecodeString(FontViewer, temp);
        }
        return temp;
    }

    /// <summary>
    /// Table widths are scaled by font size and the absolute horizontal scaling, so a mirrored
    /// scaling still gives positive widths. Example: a width of 0.5 at size 12 with scaling -1
    /// gives 6.
    /// </summary>
    public List<float> MeasureGlyphWidths(string aDecodeText, string aText, float aFontSize, float aHScaling)
    {
        List<float> result = new List<float>();
        float scale = Math.Abs(aHScaling);

        bool flag = false;
        if (CharWidths != null)
        {
            for (int i = 0; i < aDecodeText.Length; i++)
            {
                float cw = GetCharWidth(aDecodeText[i]);
                // In a symbolic font, one non-positive width drops every table width and falls
                // through to glyph advances.
                if (cw <= 0 && IsSymbolic())
                {
                    flag = true;
                    break;
                }
                cw = cw * aFontSize * scale;
                result.Add(cw);
            }
            if (!flag)
            {
                return result;
            }
            result.Clear();
        }

        if (IsSymbolic())
        {
            IList<PDFGlyph> glyphes;
            try
            {
                // An out-of-range glyph lookup returns the cleared, empty list.
                glyphes = FontViewer.GetGlyphs(NormalizeDelimiters(aDecodeText));
            }
            catch (ArgumentOutOfRangeException)
            {
                return result;
            }
            foreach (PDFGlyph glyph in glyphes)
            {
                float cw = (float)glyph.Advance.X;
                cw *= aFontSize;
                cw *= scale;
                result.Add(cw);
            }
        }
        else
        {
            // Non-symbolic fonts measure aText rather than aDecodeText, one character at a time.
            // These widths are not multiplied by scale.
            WpfFont font = FindOrCreateFont(aFontSize);
            System.Drawing.Font fontUsed = ToDrawingFont(font);

            // The 1x1 bitmap exists only to supply a Graphics object for MeasureString.
            Bitmap bitmap = new Bitmap(1, 1);
            using (bitmap)
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    string text = aText;
                    for (int i = 0; i < text.Length; i++)
                    {
                        char c = text[i];
                        System.Drawing.SizeF wc = g.MeasureString(
                                  (c).ToString(),
                                  fontUsed,
                                  System.Drawing.PointF.Empty,
                                  new System.Drawing.StringFormat());
                        float wc1 = wc.Width;
                        result.Add(wc1);
                    }
                }
            }
        }
        return result;
    }
}
