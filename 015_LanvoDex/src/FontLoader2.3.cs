/*
 * Measures glyph advance widths for a string and copies the glyphs that a string uses into a
 * target TrueType font. GetGlyphWidths scales each glyph's advance by the font size and by the
 * horizontal scaling. BuildCharMapping records each new character in the shared ActiveChars list
 * and CharMap. It then resolves the character to a glyph index or name through a chain of
 * fallbacks, and adds the glyph's page to the target font when that font has no mapping for the
 * character. The Type3 helpers give Resources to the Type3 font before asking FontViewer for
 * glyphs.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

internal partial class FontLoader2
{
    /// <summary>
    /// 得到文字集每个文字的长度
    /// </summary>
    public List<float> GetGlyphWidths(float horizontalScaling, int fontSize, string text)
    {
        // Horizontal scaling is a percentage and its sign is dropped: -150 gives 1.5, so an
        // advance of 0.5 at size 12 becomes 0.5 * 12 * 1.5 = 9.
        float scale = Math.Abs(horizontalScaling / 100f);
        List<float> widths = new List<float>();
        IList<PDFGlyph> glyphs = null;
        try
        {
            glyphs = FontViewer.GetGlyphs(NormalizeDelimiters(text));
        }
        catch (ArgumentOutOfRangeException)
        {
            // An out-of-range error during glyph lookup gives an empty list, not a partial one.
            return widths;
        }
        foreach (PDFGlyph glyph in glyphs)
        {
            float width = (float)glyph.Advance.X;
            width *= fontSize;
            width *= scale;
            widths.Add(width);
        }
        return widths;
    }

    /// <summary>
    /// chars, codes and decoded are all read at the same index i, so codes and decoded must be at
    /// least as long as chars.
    /// </summary>
    public void BuildCharMapping(string chars, string codes, FontCache3 cache)
    {
        if (ActiveChars == null)
            ActiveChars = new List<char>();
        if (CharMap == null)
            CharMap = new Dictionary<char, char>();

        TrueTypeFont2 targetFont = null;
        if (FontViewer != null)
        {
            // The target font comes from the given cache, or else from the global FontResolver
            // instance, keyed by DefaultEntry().Value.
            if (cache != null)
                targetFont = (TrueTypeFont2)cache.GetEntryValue(DefaultEntry().Value);
            else
                targetFont = (TrueTypeFont2)global::FontResolver.GetInstance().GetEntryValue(DefaultEntry().Value);
        }
        if (targetFont == null)
            return;

        string decoded = string.Empty;
        if (FontViewer.Subtype == PdfNamedAction.b("", 5) && FontViewer.Encoding != null)
            decoded = FontViewer.Encoding.GetDecodeString(FontViewer, codes);

        ValueBase value = null;
        for (int i = 0; i < chars.Length; i++)
        {
            // Characters already in ActiveChars are skipped, so duplicates and repeated calls
            // handle each character once.
            if (ActiveChars.IndexOf(chars[i]) >= 0)
                continue;
            ActiveChars.Add(chars[i]);

            if (FontViewer != null && FontViewer.Encoding != null && FontViewer.Encoding.Type == 0)
            {
                // A code already in CharMap skips the character, but the character stays in
                // ActiveChars.
                if (CharMap.ContainsKey(codes[i]))
                    continue;
                CharMap.Add(codes[i], chars[i]);
            }

            // Each fallback below runs only while IsUnresolved holds, so the first source giving a
            // nonzero index or a non-empty name wins.
            value = new ZeroValue(0);
            if (FontViewer is TTFFont)
                value = new ZeroValue(((TTFFont)FontViewer).GetGlyphIndex(codes[i]));

            if (FontViewer.Subtype == PdfNamedAction.b("", 5) && IsUnresolved(value))
            {
                CIDFontType2 cidFont = ((Type0Font)FontViewer).GetDescendantFont(0) as CIDFontType2;
                if (cidFont != null)
                {
                    char code = decoded[i];
                    if (FontViewer.Encoding != null)
                        code = FontViewer.Encoding.DecodeChar(decoded[i]);
                    int glyphIndex = cidFont.GetGlyphIndex(code);
                    // A -1 from the descendant font skips the character but leaves it in
                    // ActiveChars.
                    if (glyphIndex == -1)
                        continue;
                    value = new ZeroValue(glyphIndex);
                }
                if (IsUnresolved(value))
                    value = new ZeroValue(decoded[i]);
            }

            if (IsUnresolved(value) && FontViewer is Type1CFont)
                value = new ZeroValue(((Type1CFont)FontViewer).GetGlyphIndex(codes[i]));

            if ((Program is DocumentFont || Program is Type1Font || Program is PdfFont2) && IsUnresolved(value))
            {
                // The name for the code is tried first, and the name for the character is used
                // only when the code's name has no glyph page.
                value = new NameValue(SharedInstanceHolder.GetInstance().GetName(codes[i]));
                if (Program.GetGlyphPage(value) == null)
                    value = new NameValue(SharedInstanceHolder.GetInstance().GetName(chars[i]));
            }

            if (IsUnresolved(value))
                value = Program.Glyph().Map(chars[i]);

            if (IsUnresolved(value))
            {
                // When chars and codes have equal length, the code is tried as the map key.
                if (chars.Length != codes.Length)
                    value = Program.Glyph().Map(chars[i]);
                else
                    value = Program.Glyph().Map(codes[i]);
            }

            if (IsUnresolved(value))
                value = Program.Glyph().Store(chars[i]);

            // Characters that stay unresolved are removed from ActiveChars and CharMap, so a later
            // call can try them again.
            if (IsUnresolved(value) || (value is NameValue && ((NameValue)value).Name() == null))
            {
                ActiveChars.Remove(chars[i]);
                CharMap.Remove(codes[i]);
                continue;
            }

            GlyphPage page = Program.GetGlyphPage(value);
            // If the resolved value has no glyph page, Store is tried again, and its page is used
            // only when it returns a non-null name.
            if (page == null)
            {
                value = Program.Glyph().Store(chars[i]);
                if (value is NameValue && ((NameValue)value).Name() != null)
                    page = Program.GetGlyphPage(value);
            }

            if (page == null)
            {
                ActiveChars.Remove(chars[i]);
                CharMap.Remove(codes[i]);
                continue;
            }

            ValueBase existing = targetFont.Glyph().Map(chars[i]);
            // A glyph is added only when the target font has no mapping for the character, and its
            // new id is then mapped back to that character.
            if (IsUnresolved(existing))
            {
                ushort glyphId = targetFont.AddGlyph(page);
                targetFont.Glyph().Map(glyphId, chars[i]);
            }
        }
    }

    /// <summary>
    /// Null, ZeroValue.Zero and NameValue.Empty all count as unresolved, so a glyph index of 0 is
    /// treated as missing.
    /// </summary>
    private static bool IsUnresolved(ValueBase value)
    {
        return ValueBase.IsEqualTo(value, null)
            || ValueBase.IsEqualTo(value, ZeroValue.Zero)
            || ValueBase.IsEqualTo(value, NameValue.Empty);
    }

    internal void ConfigureType3Font(AppearanceWriter writer, TextElement element, PdfGraphicsCanvas canvas)
    {
        // Resources and character spacing are set before GetGlyphs runs. The glyphs it returns are
        // discarded and out-of-range errors are ignored.
        if (FontViewer is Type3Font)
        {
            Type3Font a = FontViewer as Type3Font;
            a.Resources = Resources;
            a.CharacterSpacing = writer.CharSpacing();
            try
            {
                FontViewer.GetGlyphs(NormalizeDelimiters(element.GetFontName()));
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }
    }

    internal void PrepareType3Glyphs(string A_0)
    {
        (FontViewer as Type3Font).Resources = Resources;
        // GetGlyphs is called only for its effect on the Type3 font, and an out-of-range error
        // ends the method quietly.
        try
        {
            FontViewer.GetGlyphs(NormalizeDelimiters(A_0));
        }
        catch (ArgumentOutOfRangeException)
        {
            return;
        }
    }
}
