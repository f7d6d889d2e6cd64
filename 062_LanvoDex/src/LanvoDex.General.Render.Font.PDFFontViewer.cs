/*
 * Decodes PDF text-showing operands into readable text: a literal string in parentheses, a hex
 * string in angle brackets, or an array that mixes both with numeric spacing adjustments.
 * ParseTextSegments splits an operand into pieces flagged as hex or literal, and the two
 * DecodeTextOperand overloads join the decoded pieces and also report the adjustments. All three
 * use the same array scanner: find the next opening delimiter, find its closing one while stepping
 * past escaped parentheses, cut the piece out, then continue after it. DecodeFontText then maps
 * character codes through the font's encoding, glyph-name map or font-name map, chosen by which of
 * these is present.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LanvoDex.Actions;

internal partial class PdfFontHelper
{
    /// <summary>
    /// The first character of A_2 selects the operand form, and the last character is dropped as
    /// the closing delimiter without being checked. An empty A_2 makes result[0] throw
    /// IndexOutOfRangeException.
    /// </summary>
    public List<TextSegment> ParseTextSegments(PageContentRenderer A_0, string A_1, string A_2)
    {
        List<TextSegment> list = new List<TextSegment>();
        string emptyString = string.Empty;
        string result = A_2;
        char c = result[0];
        if (c == '(')
        {
            // A literal is decoded by DecodeLiteral using the renderer's IsSuppressed flag, and
            // the result becomes a single segment flagged false.
            result = result.Substring(1, result.Length - 2);
            emptyString = DecodeLiteral(result, A_0.IsSuppressed());
            list.Add(new TextSegment(false, emptyString));
            emptyString = "";
        }
        else if (c == '<')
        {
            // The hex digits between the angle brackets go to DecodeHexPairs, and the result
            // becomes a single segment flagged true.
            string text = result.Substring(1, result.Length - 2);
            emptyString = DecodeHexPairs(text);
            list.Add(new TextSegment(true, emptyString));
            emptyString = "";
        }
        else if (c == '[')
        {
            result = result.Substring(1, result.Length - 2);
            while (result.Length > 0)
            {
                bool isHex = false;
                int num = result.IndexOf('(');
                int num2 = result.IndexOf('<');
                int num3 = result.IndexOf(')');
                // The hex path is taken when no '(' remains or a '<' comes first. For
                // "<0041>-250(B)", '<' is at 0 and '(' is at 7, so the piece is hex and ends at
                // the '>' at index 5.
                if (num < 0 || (num2 >= 0 && num2 < num))
                {
                    num = result.IndexOf('<');
                    num3 = result.IndexOf('>');
                    if (num < 0)
                    {
                        // When no opening delimiter is left, scanning stops and any trailing
                        // numbers are ignored.
                        break;
                    }
                    isHex = true;
                }
                else if (num3 > 0)
                {
                    while (result[num3 - 1] == '\\')
                    {
                        int num4 = result.IndexOf(PdfNamedAction.DecryptString("", 1), num3);
                        float value;
                        if (num4 >= 0 && float.TryParse(result.Substring(num3 + 1, num4 - num3 - 1), out value))
                        {
                            break;
                        }
                        if (result.IndexOf(')', num3 + 1) < 0)
                        {
                            break;
                        }
                        num3 = result.IndexOf(')', num3 + 1);
                    }
                }
                string text = result.Substring(num + 1, num3 - num - 1);
                int num5 = text.IndexOf('(');
                // An unescaped '(' inside the piece means a nested pair, so the end is moved once
                // to the next ')'. For "(a(b)c)" the first cut is "a(b"; the '(' at 1 is
                // unescaped, the end moves from 4 to 6, and the piece becomes "a(b)c".
                if (num5 == 0 || (num5 > 0 && text[num5 - 1] != '\\'))
                {
                    num3 = result.IndexOf(')', num3 + 1);
                    if (num3 < 0)
                    {
                        // With no further ')' the end is taken as the last character, which is
                        // left out of the piece.
                        num3 = result.Length - 1;
                    }
                    text = result.Substring(num + 1, num3 - num - 1);
                }
                // emptyString is reset after every add, so each segment holds exactly one decoded
                // piece.
                if (isHex)
                {
                    emptyString += DecodeHexPairs(text);
                    list.Add(new TextSegment(true, emptyString));
                    emptyString = "";
                }
                else
                {
                    emptyString += DecodeLiteral(text, A_0.IsSuppressed());
                    list.Add(new TextSegment(false, emptyString));
                    emptyString = "";
                }
                // The remainder starts just past the closing delimiter, so numbers between pieces
                // are discarded here.
                result = result.Substring(num3 + 1, result.Length - num3 - 1);
            }
        }

        return list;
    }
    /// <summary>
    /// Returns the decoded text. A_2 collects the negated adjustments divided by 1000, but only for
    /// literal pieces; hex pieces add nothing to it.
    /// </summary>
    public string DecodeTextOperand(string A_0, string A_1, out float A_2)
    {
        string emptyString = string.Empty;
        string result = A_1;
        // This key-17 string is used as the filler appended for wide gaps and as the token that
        // ends a number in the escaped-parenthesis and IsResolved checks.
        string text = PdfNamedAction.DecryptString("", 17);
        A_2 = 0f;
        float num = this.GetCharWidth(' ');
        if (num <= 0f)
        {
            num = 0.4f;
        }
        char c = result[0];
        if (c == '(')
        {
            result = result.Substring(1, result.Length - 2);
            emptyString = DecodeLiteral(result, false);
        }
        else if (c == '<')
        {
            string text2 = result.Substring(1, result.Length - 2);
            emptyString = DecodeHexPairs(text2);
        }
        else if (c == '[')
        {
            result = result.Substring(1, result.Length - 2);
            while (result.Length > 0)
            {
                bool isHex = false;
                int num2 = result.IndexOf('(');
                int num3 = result.IndexOf('<');
                int num4 = result.IndexOf(')');
                if (num2 < 0 || (num3 >= 0 && num3 < num2))
                {
                    num2 = result.IndexOf('<');
                    num4 = result.IndexOf('>');
                    if (num2 < 0)
                    {
                        break;
                    }
                    isHex = true;
                }
                else if (num4 > 0)
                {
                    while (result[num4 - 1] == '\\')
                    {
                        int num5 = result.IndexOf(PdfNamedAction.DecryptString("", 17), num4);
                        float value;
                        if (num5 >= 0 && float.TryParse(result.Substring(num4 + 1, num5 - num4 - 1), out value))
                        {
                            break;
                        }
                        if (result.IndexOf(')', num4 + 1) < 0)
                        {
                            break;
                        }
                        num4 = result.IndexOf(')', num4 + 1);
                    }
                }
                string text2 = result.Substring(num2 + 1, num4 - num2 - 1);
                int num6 = text2.IndexOf('(');
                if (num6 == 0 || (num6 > 0 && text2[num6 - 1] != '\\'))
                {
                    num4 = result.IndexOf(')', num4 + 1);
                    if (num4 < 0)
                    {
                        num4 = result.Length - 1;
                    }
                    text2 = result.Substring(num2 + 1, num4 - num2 - 1);
                }
                if (isHex)
                {
                    emptyString += DecodeHexPairs(text2);
                }
                else
                {
                    // When not resolved, the text before the first key-17 token is parsed in the
                    // current culture. If that value divided by 1000 reaches the space width, one
                    // filler is added. For "500(x)" with width 0.4, 0.5 >= 0.4 adds a filler.
                    if (!IsResolved())
                    {
                        int num7 = result.IndexOf(PdfNamedAction.DecryptString("", 17));
                        string s = result.Substring(0, num7);
                        float num8 = 0f;
                        float.TryParse(s, out num8);
                        if (num8 / 1000f >= num)
                        {
                            emptyString += text;
                        }
                    }
                    float num9;
                    // Everything before the '(' is parsed in the invariant culture. A negative
                    // adjustment becomes a count of fillers: for -1000 and a width of 0.25,
                    // round(1000/1000/0.25) = 4. A positive value gives a count below one, so
                    // nothing is added.
                    if (num2 > 0 && float.TryParse(result.Substring(0, num2), NumberStyles.Float, CultureInfo.InvariantCulture, out num9))
                    {
                        string text3 = "";
                        int num10 = (int)Math.Round(-num9 / 1000f / num, 0);
                        for (int i = 0; i < num10; i++)
                        {
                            text3 += text;
                        }
                        emptyString = string.Concat(emptyString, text3, DecodeLiteral(text2, false));
                        // For example, -250 adds 0.25 to A_2.
                        A_2 += -(num9 / 1000f);
                    }
                    else
                    {
                        emptyString += DecodeLiteral(text2, false);
                    }
                }
                result = result.Substring(num4 + 1, result.Length - num4 - 1);
            }
        }

        return emptyString;
    }
    /// <summary>
    /// A_3 receives each piece after NormalizeWhitespace. A_4 receives an adjustment only for
    /// pieces preceded by a parsable number, so its entries do not line up index by index with A_3.
    /// A single string comes back normalized; in the array case the joined text is returned as
    /// decoded.
    /// </summary>
    public string DecodeTextOperand(string A_0, string A_1, out float A_2, out List<string> A_3, out List<float> A_4)
    {
        string emptyString = string.Empty;
        string result = A_1;
        A_2 = 0f;
        A_3 = new List<string>();
        A_4 = new List<float>();
        char c = result[0];
        if (c == '(')
        {
            result = result.Substring(1, result.Length - 2);
            emptyString = NormalizeWhitespace(DecodeLiteral(result, false));
        }
        else if (c == '<')
        {
            string text = result.Substring(1, result.Length - 2);
            emptyString = NormalizeWhitespace(DecodeHexPairs(text));
        }
        else if (c == '[')
        {
            result = result.Substring(1, result.Length - 2);
            while (result.Length > 0)
            {
                bool isHex = false;
                int num = result.IndexOf('(');
                int num2 = result.IndexOf('<');
                int num3 = result.IndexOf(')');
                if (num < 0 || (num2 >= 0 && num2 < num))
                {
                    num = result.IndexOf('<');
                    num3 = result.IndexOf('>');
                    if (num < 0)
                    {
                        break;
                    }
                    isHex = true;
                }
                else if (num3 > 0)
                {
                    while (result[num3 - 1] == '\\')
                    {
                        int num4 = result.IndexOf(PdfNamedAction.DecryptString("", 19), num3);
                        float value;
                        if (num4 >= 0 && float.TryParse(result.Substring(num3 + 1, num4 - num3 - 1), out value))
                        {
                            break;
                        }
                        if (result.IndexOf(')', num3 + 1) < 0)
                        {
                            break;
                        }
                        num3 = result.IndexOf(')', num3 + 1);
                    }
                }
                string text = result.Substring(num + 1, num3 - num - 1);
                int num5 = text.IndexOf('(');
                if (num5 == 0 || (num5 > 0 && text[num5 - 1] != '\\'))
                {
                    num3 = result.IndexOf(')', num3 + 1);
                    if (num3 < 0)
                    {
                        num3 = result.Length - 1;
                    }
                    text = result.Substring(num + 1, num3 - num - 1);
                }
                if (isHex)
                {
                    emptyString += DecodeHexPairs(text);
                    A_3.Add(NormalizeWhitespace(DecodeHexPairs(text)));
                }
                else
                {
                    emptyString += DecodeLiteral(text, false);
                    A_3.Add(NormalizeWhitespace(DecodeLiteral(text, false)));
                }
                float num6;
                // Unlike the other overload, adjustments here are recorded for hex pieces as well
                // as literal ones.
                if (num > 0 && float.TryParse(result.Substring(0, num), NumberStyles.Float, CultureInfo.InvariantCulture, out num6))
                {
                    A_2 += -(num6 / 1000f);
                    A_4.Add(-(num6 / 1000f));
                }
                result = result.Substring(num3 + 1, result.Length - num3 - 1);
            }
        }

        return emptyString;
    }
    /// <summary>
    /// A_0 is the text to map. A_1 is a fallback source used only when glyph decoding of A_0 yields
    /// nothing.
    /// </summary>
    internal string DecodeFontText(string A_0, string A_1)
    {
        // For the subtype matching the key-18 string, the encoding is applied first, and the maps
        // below may then process its output.
        if (fontViewer != null && fontViewer.Subtype == PdfNamedAction.DecryptString("", 18))
        {
            A_0 = fontViewer.Encoding.GetDecodeString(fontViewer, A_0);
        }

        // With no font viewer, a non-empty font-name map decides the result. IsResolved picks
        // between ApplyFontNameMap and DecodeCharacters.
        if (fontViewer == null && FontNameMap() != null && FontNameMap().Count > 0)
        {
            if (IsResolved())
            {
                A_0 = ApplyFontNameMap(A_0);
            }
            else
            {
                A_0 = DecodeCharacters(A_0, true);
            }
            return A_0;
        }

        // When a font viewer exists, a non-empty glyph-name map takes precedence over the
        // font-name map.
        if (GlyphNameMap() != null && GlyphNameMap().Count > 0)
        {
            A_0 = DecodeGlyphs(A_0, true);
            // An empty first pass is retried on A_1 with the flag set to false.
            if (A_0.Length == 0 && A_1.Length > 0)
            {
                A_0 = DecodeGlyphs(A_1, false);
            }
            return A_0;
        }

        if (FontNameMap() != null && FontNameMap().Count > 0)
        {
            if (IsResolved())
            {
                A_0 = ApplyFontNameMap(A_0);
            }
            else
            {
                A_0 = DecodeCharacters(A_0, true);
            }
            return A_0;
        }

        // The encoding is the last resort, and only for other subtypes, so the key-18 subtype
        // never has it applied twice.
        if (fontViewer != null && fontViewer.Encoding != null && fontViewer.Subtype != PdfNamedAction.DecryptString("", 18))
        {
            A_0 = fontViewer.Encoding.GetDecodeString(fontViewer, A_0);
        }
        return A_0;
    }
}
