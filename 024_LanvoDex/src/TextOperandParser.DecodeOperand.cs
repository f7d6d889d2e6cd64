/*
 * Turns PDF text operands into decoded strings and measures how wide each character is.
 * ParseTextOperand splits a literal, hex or array operand into its text pieces and its numeric
 * offsets. DecodeText, DecodeOperand and NormalizeOperand then choose a decoding path from
 * whichever font data is present (a font viewer, a character map or a width table), checked in a
 * fixed order. ReadEncodedChars reads the font dictionary that BindFontContext stores.
 * MeasureGlyphAdvances takes widths from the glyph width table, then from loaded glyphs, and
 * otherwise from GDI+ string measurement.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Render.Font;
using LanvoDex.Actions;
using System.Drawing;
using System.Globalization;
using System.Drawing.Text;

/// <summary>
/// Parses pdf text operands and decodes them with the current font.
/// </summary>
internal partial class TextOperandParser
{
    #region Public Methods
    /// <summary>
    ///  Internal method to seperate text and positions.
    /// </summary>
    /// <param name="fontResourceName">Name of the font resource.</param>
    /// <param name="txtStr">The text and positions.</param>
    /// <param name="diffx">The returned diff x value.</param>
    /// <param name="positions">The returned positions</param>
    /// <param name="seperatedPositions">Text postions</param>
    public string ParseTextOperand(string fontResourceName, string txtStr, out float diffx, out List<string> positions, out List<float> seperatedPositions)
    {
        // Stays empty and is returned unchanged when the operand starts with none of '(', '<' or
        // '['.
        string retStr = string.Empty;
        string text = txtStr;
        diffx = 0; //Set the position value to 0

        positions = new List<string>();//Stores positions

        seperatedPositions = new List<float>();
        // Reading index 0 throws on an empty operand; the first character alone selects the
        // literal, hex or array form.
        char c = text[0];
        if (c == '(')//if string altogether without numbers
        {
            // Drops the first and last characters and assumes the last one closes the string, e.g.
            // "(Hi)" becomes "Hi".
            text = text.Substring(1, text.Length - 2);
            retStr = ReplaceSpecialSequence(UnescapeValue(text, false));
            return retStr;
        }
        if (c == '<')//if string altogether without numbers in hex format
        {
            // The hex form works the same way, so "<4869>" passes "4869" to DecodeHexChars.
            string strHex = text.Substring(1, text.Length - 2);
            retStr = ReplaceSpecialSequence(DecodeHexChars(strHex));
            return retStr;
        }
        if (c != '[')
            return retStr;

        // Once the brackets are removed, each loop pass consumes one optional number and the
        // string element that follows it.
        text = text.Substring(1, text.Length - 2);
        while (text.Length > 0)
        {
            bool bHex = false;
            int start = text.IndexOf('(');
            int hextStart = text.IndexOf('<');
            int end = text.IndexOf(')');
            // The element is read as hex when there is no '(' or when a '<' comes first; if
            // neither bracket is left, whatever has been collected is returned.
            if (start < 0 || (hextStart >= 0 && hextStart < start))
            {
                start = text.IndexOf('<');
                end = text.IndexOf('>');
                if (start < 0)
                    return retStr;
                bHex = true;
            }
            else if (end > 0)
            {
                //Skip escaped closing brackets
                while (text[end - 1] == '\\')
                {
                    // If the text between this ')' and the next match of the looked-up marker
                    // parses as a float, this ')' is taken as the real close and the search stops.
                    int minus = text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("400df", 14), end);
                    if (minus >= 0 && float.TryParse(text.Substring(end + 1, minus - end - 1), out float res))
                        break;
                    // With no later ')', the current one is kept.
                    if (text.IndexOf(')', end + 1) < 0)
                        break;
                    end = text.IndexOf(')', end + 1);
                }
            }

            string strText = text.Substring(start + 1, end - start - 1);
            int minusstart = strText.IndexOf('(');
            // An unescaped '(' inside the piece means nested parentheses. For "(a(b)c)" the first
            // end is index 4, giving "a(b"; the end then moves to index 6 and the piece becomes
            // "a(b)c". With no later ')', the end moves to the last character.
            if (minusstart == 0 || (minusstart > 0 && strText[minusstart - 1] != '\\'))
            {
                end = text.IndexOf(')', end + 1);
                if (end < 0)
                    end = text.Length - 1;
                strText = text.Substring(start + 1, end - start - 1);
            }

            if (start > 0)
            {
                // Whatever text lies before the element is parsed as a number in thousandths of a
                // unit and negated. For example, -250 adds 0.25 to diffx and records 0.25. A piece
                // that does not parse records nothing, so seperatedPositions can hold fewer
                // entries than positions.
                string strNum = text.Substring(0, start);
                if (float.TryParse(strNum, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float num1))
                {
                    diffx += -(num1 / 1000);
                    seperatedPositions.Add(-(num1 / 1000));
                }
            }

            if (bHex)
            {
                // The combined result receives the decoded text without ReplaceSpecialSequence,
                // while each entry in positions has it applied.
                retStr += DecodeHexChars(strText);
                positions.Add(ReplaceSpecialSequence(DecodeHexChars(strText)));
            }
            else
            {
                retStr += UnescapeValue(strText, false);
                positions.Add(ReplaceSpecialSequence(UnescapeValue(strText, false)));
            }

            // Removes everything up to and including the closing character; when that character
            // ends the text, the remainder is empty and the loop stops.
            text = text.Substring(end + 1, text.Length - end - 1);
        }
        return retStr;
    }
    /// <summary>
    /// Sets the font dictionary.
    /// </summary>
    /// <param name="fontDictionary">The font dictionary.</param>
    internal void BindFontContext(PdfDictionary fontDictionary)
    {
        // The dictionary is stored before LoadFontData runs.
        this.fontSource = fontDictionary;
        LoadFontData();
    }
    /// <summary>
    /// Decodes the text with the font.
    /// </summary>
    /// <param name="text">The text</param>
    /// <param name="rawText">The raw text</param>
    internal string DecodeText(string text, string rawText)
    {
        // A font viewer with a matching subtype is decoded through its encoding first; the checks
        // below still run on the result.
        if (this.FontViewer != null)
        {
            if (FontViewer.Subtype == LanvoDex.Actions.PdfNamedAction.b("400ea", 7))
            {
                text = FontViewer.Encoding.GetDecodeString(FontViewer, text);
            }
        }
        // Paths are tried in order: character map without a viewer, then width table, then
        // character map, then viewer encoding. Only the first path that applies returns.
        if (FontViewer == null && CharacterMap() != null && CharacterMap().Count > 0)
        {
            if (GetIsLoaded())
                return UnescapeText(text);
            return DecodeStringLiteral(text, true);
        }
        if (WidthTable() != null && WidthTable().Count > 0)
        {
            text = ConvertEscapes(text, true);
            // When converting the decoded text yields nothing but raw text exists, the raw text is
            // converted instead, with the flag set to false.
            if (text.Length == 0 && rawText.Length > 0)
                text = ConvertEscapes(rawText, false);
            return text;
        }
        if (CharacterMap() != null && CharacterMap().Count > 0)
        {
            if (GetIsLoaded())
                return UnescapeText(text);
            return DecodeStringLiteral(text, true);
        }
        if (FontViewer != null && FontViewer.Encoding != null)
        {
            // The encoding is applied here only for subtypes not already decoded at the top, so it
            // never runs twice.
            if (FontViewer.Subtype != LanvoDex.Actions.PdfNamedAction.b("400ea", 7))
            {
                text = FontViewer.Encoding.GetDecodeString(FontViewer, text);
            }
        }
        return text;
    }
    /// <summary>
    /// Calculate the text length.
    /// </summary>
    /// <param name="text">The text</param>
    /// <param name="sentence">The sentence</param>
    /// <param name="fontSize">The font size</param>
    /// <param name="txcScale">The tetx scale</param>
    /// <returns>The text length</returns>
    public List<float> MeasureGlyphAdvances(string text, string sentence, float fontSize, float txcScale)
    {
        List<float> lengths = new List<float>();
        float absTxcScale = Math.Abs(txcScale);
        bool useGlyphs = false;
        // Each width from the table is scaled by the font size and the absolute text scale; a
        // width of 0.5 at size 12 with scale -1 gives 6.
        if (GlyphWidths != null)
        {
            int i = 0;
            while (i < text.Length)
            {
                float charwidth = MapToPrivateChar(text[i]);
                // A non-positive width with a loaded font discards the table results, and the
                // glyph path is used instead.
                if (charwidth <= 0 && GetIsLoaded())
                {
                    useGlyphs = true;
                    break;
                }
                charwidth = charwidth * fontSize * absTxcScale;
                lengths.Add(charwidth);
                i++;
            }
            if (!useGlyphs)
                return lengths;
            lengths.Clear();
        }
        if (GetIsLoaded())
        {
            IList<PDFGlyph> glyphs = null;
            try
            {
                // The number of glyphs returned can differ from the number of characters, so the
                // list length follows the glyphs.
                glyphs = FontViewer.GetGlyphs(ReplaceSpecialSequence(text));
            }
            catch (ArgumentOutOfRangeException)
            {

                // An out-of-range failure returns the list as it stands, which is empty here.
                return lengths;
            }
            using (IEnumerator<PDFGlyph> e = glyphs.GetEnumerator())
            {

                while (e.MoveNext())
                {
                    PDFGlyph glyph = e.Current;
                    float width = (float)glyph.Advance.X;

                    // A zero advance is replaced by 1 before scaling, so such a glyph measures
                    // fontSize times the absolute scale.
                    if (width == 0)
                    {
                        width = 1;
                    }
                    width *= fontSize;
                    width *= absTxcScale;
                    lengths.Add(width);
                }
            }
            return lengths;
        }

        // The last fallback measures each character of sentence, not text, on a 1x1 bitmap's
        // Graphics. These widths are not multiplied by txcScale.
        Font f = GetOrCreateFont(fontSize);
        using (Bitmap bm = new Bitmap(1, 1))
        {
            using (Graphics G = Graphics.FromImage(bm))
            {
                for (int k = 0; k < sentence.Length; k++)
                {
                    char c = sentence[k];
                    var s = G.MeasureString(c.ToString(), f, PointF.Empty, new StringFormat());

                    var a = s.Width;
                    lengths.Add(a);
                }
            }
        }
        return lengths;
    }
    /// <summary>
    /// Decodes the operand text with the font.
    /// </summary>
    /// <param name="text">The text</param>
    /// <param name="rawText">The raw text</param>
    /// <param name="processTextflag">The text process flag</param>
    /// <returns>The processed text</returns>
    internal string DecodeOperand(string text, string rawText, bool processTextflag)
    {
        if (FontViewer != null)
        {
            // This subtype check passes a different argument to the lookup than DecodeText does.
            if (FontViewer.Subtype == LanvoDex.Actions.PdfNamedAction.b("400ea", 3))
            {
                text = FontViewer.Encoding.GetDecodeString(FontViewer, text);
            }
        }
        // Uses the same order as DecodeText but as one chain; when nothing else applies,
        // ResolveGlyphName replaces the encoding step.
        if (FontViewer == null && CharacterMap() != null && CharacterMap().Count > 0)
        {
            if (GetIsLoaded())
                text = UnescapeText(text);
            else
                text = DecodeStringLiteral(text, true);
        }
        else if (WidthTable() != null && WidthTable().Count > 0)
        {
            text = ConvertEscapes(text, true);
            if (text.Length == 0 && rawText.Length > 0)
                text = ConvertEscapes(rawText, false);
        }
        else if (CharacterMap() != null && CharacterMap().Count > 0)
        {
            if (GetIsLoaded())
                text = UnescapeText(text);
            else
                text = DecodeStringLiteral(text, true);
        }
        else
        {
            text = ResolveGlyphName(text);
        }
        // DecodeString runs on any path's result when the flag is set.
        if (processTextflag)
            text = DecodeString(text);
        return text;
    }
    /// <summary>
    /// Reads two-byte characters when the font encoding requires it.
    /// </summary>
    /// <param name="text">The text</param>
    /// <param name="rawText">The raw text</param>
    /// <param name="processTextflag">The text process flag</param>
    /// <returns>The processed text</returns>
    internal string ReadEncodedChars(string text, string rawText, bool processTextflag)
    {
        if (FontViewer != null)
        {
            if (FontViewer.Subtype == LanvoDex.Actions.PdfNamedAction.b("", 14))
            {
                text = FontViewer.Encoding.GetDecodeString(FontViewer, text);
            }
        }
        // When a font viewer exists, the text is returned right after the optional viewer decode,
        // and the pairing below is skipped.
        if (FontViewer != null)
            return text;

        string subtype = "";
        // Pairing happens only when the dictionary's subtype entry and its name-typed encoding
        // entry both equal the looked-up values.
        if (fontSource.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 14)))
        {
            subtype = (fontSource.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 14)) as PdfName).GetValue();
        }
        if (subtype != LanvoDex.Actions.PdfNamedAction.b("", 14))
            return text;

        IStatusHolder encodingEntry = fontSource.GetItem(LanvoDex.Actions.PdfNamedAction.b("", 14));
        if (!(encodingEntry is PdfName))
            return text;
        string encodingName = (encodingEntry as PdfName).GetValue();
        if (encodingName != LanvoDex.Actions.PdfNamedAction.b("", 14))
            return text;

        string source = text;
        text = string.Empty;
        for (int i = 0; i < source.Length; i++)
        {
            char dChar = source[i];
            if (i < source.Length - 1)
            {
                // Casting to char keeps only 16 bits, so only the first character's low byte
                // survives as the high byte. The pair 0x01, 0x41 becomes 0x0141, and with an odd
                // length the last character is kept as it is.
                dChar = (char)(dChar << 8);
                dChar = (char)(dChar | (source[++i] & 0xFF));
            }
            text += dChar.ToString();
        }
        return text;
    }
    /// <summary>
    /// Normalizes the operand text.
    /// </summary>
    /// <param name="text">The text</param>
    /// <param name="rawText">The raw text</param>
    /// <param name="processTextflag">The text process flag</param>
    /// <returns>The processed text</returns>
    internal string NormalizeOperand(string text, string rawText, bool processTextflag)
    {
        // Pairing runs first, so the map and table steps below see the combined characters.
        text = ReadEncodedChars(text, rawText, processTextflag);
        if (CharacterMap() != null && CharacterMap().Count > 0)
        {
            // The single-argument DecodeText overload handles character-map fonts here.
            text = DecodeText(text);
        }
        else if (WidthTable() != null && WidthTable().Count > 0)
        {
            text = ConvertEscapesWithEncoding(text, true);
            if (text.Length == 0 && rawText.Length > 0)
                text = ConvertEscapesWithEncoding(rawText, false);
        }
        else
        {
            text = ResolveGlyphName(text);
        }
        // Unlike DecodeOperand, DecodeString also requires the font to be loaded.
        if (processTextflag && GetIsLoaded())
            text = DecodeString(text);
        return text;
    }

    #endregion

    #region Private methods
    /// <summary>
    /// Combines the bytes of the string into a single character.
    /// </summary>
    /// <param name="hexString">The byte string.</param>
    /// <returns>The character.</returns>
    internal char BytesToChar(string hexString)
    {
        char retChar = '\0';
        // A single character is returned unchanged, and an empty string yields '\0'.
        if (hexString.Length == 1)
            return hexString[0];
        if (hexString.Length <= 1)
            return retChar;
        int start = 0;
        while (start < hexString.Length)
        {
            // Low bytes are placed most significant first, so 0xAB, 0xCD gives 0xABCD.
            int val = (hexString[start] & 0xFF) << (8 * (hexString.Length - start - 1));
            // With three or more characters, a non-zero leading byte is shifted past 16 bits and
            // then zeroed. Only the last two bytes can contribute.
            if (val > 0xFFFF)
                val = 0;
            char dChar = Convert.ToChar(val);
            retChar |= dChar;
            start++;
        }
        return retChar;
    }

    #endregion
}
