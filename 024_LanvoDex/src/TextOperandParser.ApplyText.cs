/*
 * Maps characters of a text string to glyphs in a target font, works out bold and italic flags
 * from the font's name, and feeds text to Type3 fonts. MapCharacters resolves each new character
 * through a chain of lookups and adds the glyph found to the target font's char map. It records
 * progress in the shared SourceChars and CharMap, so work builds up across calls. The Style getter
 * caches the result of ParseStyle, which reads the name entry of fontSource. ApplyType3Font and
 * ApplyText copy GlyphSource into the Type3 font before asking it for glyphs.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

internal partial class TextOperandParser
{
    /// <summary>
    /// Characters are paired by position: sourceText[i] goes with mappedText[i].
    /// </summary>
    public void MapCharacters(string sourceText, string mappedText, PdfFontCache resources)
    {
        // Both collections are created only when missing, so entries stay between calls and a
        // character handled earlier is skipped later.
        if (SourceChars == null)
        {
            SourceChars = new List<char>();
        }
        if (CharMap == null)
        {
            CharMap = new Dictionary<char, char>();
        }

        // The target font comes from the current pair's value, taken from resources when they are
        // given and otherwise from the shared factory instance. With no FontViewer or no font
        // found, nothing changes.
        OpenTypeFace font = null;
        if (FontViewer != null)
        {
            if (resources != null)
            {
                KeyValuePair<string, string> pair = GetCurrentPair();
                font = (OpenTypeFace)resources.GetFontTag(pair.Value);
            }
            else
            {
                FontFactory2 factory = FontFactory2.GetInstance();
                KeyValuePair<string, string> pair = GetCurrentPair();
                font = (OpenTypeFace)factory.GetFontTag(pair.Value);
            }
        }
        if (font == null)
        {
            return;
        }

        // decoded is built once for the whole mappedText, and only for the matching subtype with
        // an encoding. It is read at index i only in that same subtype branch below.
        string decoded = string.Empty;
        if (FontViewer.Subtype == PdfNamedAction.b("", 16) && FontViewer.Encoding != null)
        {
            decoded = FontViewer.Encoding.GetDecodeString(FontViewer, ReplaceSpecialSequence(mappedText));
        }

        for (int i = 0; i < sourceText.Length; i++)
        {
            char sourceChar = sourceText[i];
            // Each distinct character is handled once. It is recorded before it is resolved so
            // that a later failure can remove it and let a future call try again.
            if (SourceChars.IndexOf(sourceChar) >= 0)
            {
                continue;
            }
            SourceChars.Add(sourceChar);

            // For encoding type 0, a reverse entry from mapped to source character is recorded. If
            // the mapped character already has one, this character is skipped but stays in
            // SourceChars.
            if (FontViewer != null && FontViewer.Encoding != null && FontViewer.Encoding.Type == 0)
            {
                if (CharMap.ContainsKey(mappedText[i]))
                {
                    continue;
                }
                CharMap.Add(mappedText[i], sourceChar);
            }

            // The code starts as a placeholder that IsUnresolvedCode treats as unresolved. Each
            // later stage runs only while the code is still unresolved.
            ValueBase code = new ZeroValue(0);
            if (FontViewer is TTFFont)
            {
                int glyphIndex = (FontViewer as TTFFont).MapCharToGlyphId(mappedText[i]);
                code = new ZeroValue(glyphIndex);
            }

            if (FontViewer.Subtype == PdfNamedAction.b("", 16) && IsUnresolvedCode(code))
            {
                // Descendant font 0 is used only when it is a CIDFontType2. The decoded character
                // goes through the encoding to Unicode and then to a glyph id, and an id of -1
                // skips the character, leaving it recorded.
                CIDFontType2 cidFont = (FontViewer as Type0Font).GetDescendantFont(0) as CIDFontType2;
                if (cidFont != null)
                {
                    char decodedChar = decoded[i];
                    if (FontViewer.Encoding != null)
                    {
                        decodedChar = FontViewer.Encoding.MapCharToUnicode(decoded[i]);
                    }
                    int cid = cidFont.MapCharToGlyphId(decodedChar);
                    if (cid == -1)
                    {
                        continue;
                    }
                    code = new ZeroValue(cid);
                }
                // If the CID lookup gives nothing, the raw decoded character is used as the code.
                if (IsUnresolvedCode(code))
                {
                    code = new ZeroValue(decoded[i]);
                }
            }

            if (IsUnresolvedCode(code) && FontViewer is Type1CFont)
            {
                int glyphIndex = (FontViewer as Type1CFont).GetGlyphIndex(mappedText[i]);
                code = new ZeroValue(glyphIndex);
            }

            // For these font classes, the glyph name of the mapped character is tried first. The
            // source character's name is used when no glyph page exists for the first name.
            if ((CurrentFont is FontCore || CurrentFont is DocumentFont || CurrentFont is FontInstance) && IsUnresolvedCode(code))
            {
                code = new NameValue(SharedInstanceHolder.GetInstance().GetName(mappedText[i]));
                if (CurrentFont.GetGlyphPage(code) == null)
                {
                    code = new NameValue(SharedInstanceHolder.GetInstance().GetName(sourceChar));
                }
            }

            if (IsUnresolvedCode(code))
            {
                code = CurrentFont.Glyph().GetGlyph(sourceChar);
            }

            if (IsUnresolvedCode(code))
            {
                // The mapped character is tried only when both strings have the same length;
                // otherwise the source character is looked up again.
                if (sourceText.Length != mappedText.Length)
                {
                    code = CurrentFont.Glyph().GetGlyph(sourceChar);
                }
                else
                {
                    code = CurrentFont.Glyph().GetGlyph(mappedText[i]);
                }
            }

            if (IsUnresolvedCode(code))
            {
                code = CurrentFont.Glyph().FindGlyph(sourceChar);
            }

            // On failure, both records are undone so a later call can try this character again.
            if (IsUnresolvedCode(code) || (code is NameValue && (code as NameValue).Name() == null))
            {
                SourceChars.Remove(sourceChar);
                CharMap.Remove(mappedText[i]);
                continue;
            }

            GlyphPage glyph = CurrentFont.GetGlyphPage(code);
            // When the code has no glyph page, a FindGlyph result is tried as well, but only if it
            // is a name that is not null.
            if (glyph == null)
            {
                code = CurrentFont.Glyph().FindGlyph(sourceChar);
                if (code is NameValue && (code as NameValue).Name() != null)
                {
                    glyph = CurrentFont.GetGlyphPage(code);
                }
            }

            if (glyph == null)
            {
                SourceChars.Remove(sourceChar);
                CharMap.Remove(mappedText[i]);
                continue;
            }

            // A glyph is added only when the target font has no entry yet for this source
            // character. The id returned by AddGlyph is then mapped to that character.
            ValueBase existing = font.GetCharMap().Lookup(sourceChar);
            if (IsUnresolvedCode(existing))
            {
                ushort glyphId = font.AddGlyph(glyph);
                font.GetCharMap().Add(glyphId, sourceChar);
            }
        }
    }

    /// <summary>
    /// Null, the zero value and the empty name all count as "no code found".
    /// </summary>
    private static bool IsUnresolvedCode(ValueBase code)
    {
        return ValueBase.IsEqualTo(code, null)
            || ValueBase.IsEqualTo(code, ZeroValue.Zero)
            || ValueBase.IsEqualTo(code, NameValue.Empty);
    }

    public System.Drawing.FontStyle Style
    {
        get
        {
            // Regular also means "not yet parsed", so a font whose name carries no style is parsed
            // again on every read.
            if (style == System.Drawing.FontStyle.Regular)
            {
                style = ParseStyle();
            }
            return style;
        }
    }

    private System.Drawing.FontStyle ParseStyle()
    {
        System.Drawing.FontStyle result = System.Drawing.FontStyle.Regular;
        if (!fontSource.ContainsKey(PdfNamedAction.b("", 15)))
        {
            return result;
        }

        // The name entry is read through ExtractDestination, and hex escapes are decoded before
        // the markers are searched.
        PdfName baseFont = FontNameUtility.ExtractDestination(fontSource.GetItem(PdfNamedAction.b("", 15)));
        string fontName = baseFont.GetValue();
        fontName = FontNameUtility.DecodeHexEscapes(fontName);

        if (!fontName.Contains(PdfNamedAction.b("", 15))
            && !fontName.Contains(PdfNamedAction.b("", 15))
            && !fontName.Contains(PdfNamedAction.b("", 15)))
        {
            // With none of the separator markers present, the whole name, after one replacement,
            // is searched for the italic and bold markers.
            string name = fontName;
            name = name.Replace(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
            if (name.Contains(PdfNamedAction.b("", 15)) || name.Contains(PdfNamedAction.b("", 15)))
            {
                result |= System.Drawing.FontStyle.Italic;
            }
            if (name.Contains(PdfNamedAction.b("", 15)) || name.Contains(PdfNamedAction.b("", 15)))
            {
                result |= System.Drawing.FontStyle.Bold;
            }
            return result;
        }

        // The style suffix is taken after a separator: the second piece of a split on '-' or ',',
        // or the text starting three characters after the found marker. For example, "A-B-C" split
        // on '-' gives "B".
        string styleName = string.Empty;
        if (fontName.Contains(PdfNamedAction.b("", 15)))
        {
            styleName = fontName.Split(new char[] { '-' })[1];
        }
        else if (fontName.Contains(PdfNamedAction.b("", 15)))
        {
            styleName = fontName.Split(new char[] { ',' })[1];
        }
        else if (fontName.Contains(PdfNamedAction.b("", 15)))
        {
            int index = fontName.IndexOf(PdfNamedAction.b("", 15));
            styleName = fontName.Substring(index + 3);
        }

        string suffix = styleName;
        if (suffix == null)
        {
            return result;
        }
        // The italic and bold checks are separate, so both flags can be set together.
        if (suffix.Contains(PdfNamedAction.b("", 15)) || suffix.Contains(PdfNamedAction.b("", 15)))
        {
            result |= System.Drawing.FontStyle.Italic;
        }
        if (suffix.Contains(PdfNamedAction.b("", 15))
            || suffix.Contains(PdfNamedAction.b("", 15))
            || suffix.Contains(PdfNamedAction.b("", 15))
            || suffix.Contains(PdfNamedAction.b("", 15)))
        {
            result |= System.Drawing.FontStyle.Bold;
        }
        return result;
    }

    internal void ApplyType3Font(GraphicsRenderer renderer, StyledText segment, System.Drawing.Graphics graphics)
    {
        // Only Type3 fonts are handled. GlyphSource and the renderer's character spacing are set
        // before GetGlyphs so that the call uses them, and an ArgumentOutOfRangeException it
        // throws is ignored.
        if (FontViewer is Type3Font)
        {
            Type3Font type3Font = FontViewer as Type3Font;
            type3Font.GlyphSource = GlyphSource;
            type3Font.CharacterSpacing = renderer.GetCharacterSpacing();
            try
            {
                FontViewer.GetGlyphs(ReplaceSpecialSequence(segment.GetText()));
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }
    }

    internal void ApplyText(string text)
    {
        (FontViewer as Type3Font).GlyphSource = GlyphSource;
        try
        {
            FontViewer.GetGlyphs(ReplaceSpecialSequence(text));
        }
        catch (ArgumentOutOfRangeException)
        {
        }
    }
}
