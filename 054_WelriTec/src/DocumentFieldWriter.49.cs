/*
 * Serializes document-wide default formatting through the shared writer and namespaceMap.
 * ExportDocumentDefaults writes a default character block and a default paragraph block, then
 * calls further style writers depending on which named styles document.Styles lacks.
 * ExportRunFonts turns the font keys of a CharacterFormat into attributes on a single element,
 * gated by HasFontProperties, and hands each written font name to RegisterFontName.
 * RegisterFontName records that name once, lowercased and tagged by bold and italic flags, in the
 * collection returned by klj(). WriteAllStyleEntries emits a fixed nested block that reads nothing
 * from the document, and each element started in these methods is closed by a matching EndElement
 * in the same method.
 */
using System;

internal partial class DocumentFieldWriter : IDisposable
{
    /// <summary>
    /// Writes an outer element holding a character block and a paragraph block, closes it, then
    /// adds latent styles and other style content according to what document.Styles already holds.
    /// </summary>
    private void ExportDocumentDefaults()
    {
        // fontSize is reused for both size lookups; 0f is also the value that means no size
        // element is written.
        float fontSize = 0f;
        // num is passed unchanged as the second argument of every BookmarkStart.b call in this
        // method.
        int num = 19;
        // Outer element; it stays open until the final EndElement after the paragraph block.
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
        // Character block; it is closed by the EndElement right after the if/else below.
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
        // An explicit default character format takes precedence: when present it is written whole,
        // and the Standard font names and the style font sizes are not consulted.
        if (document.DefCharFormat != null)
        {
            WriteCharacterProperties(document.DefCharFormat);
        }
        else
        {
            // Fallback path builds the character properties by hand inside this element, which is
            // closed just before the character block ends.
            writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
            // The font element appears only if at least one of the four standard font names is
            // non-empty, so an all-empty set yields no element rather than an empty one.
            if (!string.IsNullOrEmpty(document.StandardAsciiFont)
                || !string.IsNullOrEmpty(document.StandardFarEastFont)
                || !string.IsNullOrEmpty(document.StandardNonFarEastFont)
                || !string.IsNullOrEmpty(document.StandardBidiFont))
            {
                writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
                // Each attribute is written only for a non-empty name, so null and empty strings
                // are treated the same and skipped.
                if (!string.IsNullOrEmpty(document.StandardAsciiFont))
                {
                    writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], document.StandardAsciiFont);
                }
                if (!string.IsNullOrEmpty(document.StandardFarEastFont))
                {
                    writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], document.StandardFarEastFont);
                }
                if (!string.IsNullOrEmpty(document.StandardNonFarEastFont))
                {
                    writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], document.StandardNonFarEastFont);
                }
                if (!string.IsNullOrEmpty(document.StandardBidiFont))
                {
                    writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], document.StandardBidiFont);
                }
                writer.EndElement();
            }
            // The size from key 190 is doubled before writing, so 11 becomes 22 and 10.5 becomes
            // 21; a result of 0 skips the element entirely.
            fontSize = GetStyleFontSize(document, (short)190);
            if (fontSize != 0f)
            {
                writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
                writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], (fontSize * 2f).ToString());
                writer.EndElement();
            }
            // Same pattern for key 350 in its own element; the two checks are independent, so
            // zero, one or two size elements can appear.
            fontSize = GetStyleFontSize(document, (short)350);
            if (fontSize != 0f)
            {
                writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
                writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], (fontSize * 2f).ToString());
                writer.EndElement();
            }
            // Closes the element opened at the start of the fallback path.
            writer.EndElement();
        }
        // Closes the character block in both branches.
        writer.EndElement();
        // The paragraph block is always written, and stays empty when bfj is null.
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
        if (document.bfj != null)
        {
            writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
            // A null Paragraph is passed, so the format is written without any paragraph context.
            WriteParagraphFormat(document.bfj, (WelriTec.Documents.Paragraph)null);
            writer.EndElement();
        }
        writer.EndElement();
        // Closes the outer element, leaving the writer at the depth it had on entry.
        writer.EndElement();
        // Latent styles are written after the defaults are fully closed, so they follow the outer
        // element as a sibling rather than sitting inside it.
        WriteLatentStyles();
        // When Styles is empty the Count test short-circuits and FindByName is not called;
        // otherwise the runs are written only when the named style is absent.
        if (document.Styles.Count == 0 || document.Styles.FindByName(WelriTec.BookmarkStart.b("", num)) == null)
        {
            WriteShortRuns();
        }
        // Runs only when IsTableStyleOrMissing returns false.
        if (!IsTableStyleOrMissing())
        {
            WriteLongRuns();
        }
        // Both name lookups must fail for WriteRunsWithLabels to run; if either style exists it is
        // skipped.
        if (document.Styles.FindByName(WelriTec.BookmarkStart.b("", num)) == null
            && document.Styles.FindByName(WelriTec.BookmarkStart.b("", num)) == null)
        {
            WriteRunsWithLabels();
        }
        // Same rule for WriteAllStyleEntries: it runs only when neither of the two looked-up
        // styles exists.
        if (document.Styles.FindByName(WelriTec.BookmarkStart.b("", num)) == null
            && document.Styles.FindByName(WelriTec.BookmarkStart.b("", num)) == null)
        {
            WriteAllStyleEntries();
        }
    }

    /// <summary>
    /// Writes one element whose attributes come from font-related keys of characterFormat in a
    /// fixed order: four theme attributes, four font names, then the type hint.
    /// </summary>
    private void ExportRunFonts(WelriTec.Formatting.CharacterFormat characterFormat)
    {
        int num = 5;
        // Null or font-free formats return before any element is started, so no empty element is
        // written. The gate tests HasValue while the attributes below test HasKey on the same nine
        // keys.
        if (!HasFontProperties(characterFormat))
        {
            return;
        }
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
        // Theme attributes are written only for keys present in the format; absent keys produce no
        // attribute.
        if (characterFormat.HasKey(530))
        {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], characterFormat.AsciiTheme);
        }
        if (characterFormat.HasKey(550))
        {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], characterFormat.EastAsiaTheme);
        }
        if (characterFormat.HasKey(540))
        {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], characterFormat.HAnsiTheme);
        }
        if (characterFormat.HasKey(560))
        {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], characterFormat.CsTheme);
        }
        if (characterFormat.HasKey(230))
        {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], characterFormat.FontNameAscii);
            // Each written font name is also registered, with keys 60 and 70 supplying the bold
            // and italic flags.
            RegisterFontName(characterFormat.FontNameAscii, characterFormat.HasKey(60), characterFormat.HasKey(70));
        }
        if (characterFormat.HasKey(235))
        {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], characterFormat.FontNameFarEast);
            RegisterFontName(characterFormat.FontNameFarEast, characterFormat.HasKey(60), characterFormat.HasKey(70));
        }
        if (characterFormat.HasKey(240))
        {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], characterFormat.FontNameNonFarEast);
            RegisterFontName(characterFormat.FontNameNonFarEast, characterFormat.HasKey(60), characterFormat.HasKey(70));
        }
        if (characterFormat.HasKey(270))
        {
            writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], characterFormat.FontNameBidi);
            // The bidi name uses key 250 for both flags, so it is registered either with no suffix
            // or with the combined bold-and-italic suffix, never with a single-flag suffix.
            RegisterFontName(characterFormat.FontNameBidi, characterFormat.HasKey(250), characterFormat.HasKey(250));
        }
        // Only the three listed hint values write an attribute; any other value leaves the element
        // without a hint attribute.
        if (characterFormat.HasKey(400))
        {
            switch (characterFormat.FontTypeHint)
            {
                case WelriTec.Documents.FontTypeHint.Default:
                    writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
                    break;
                case WelriTec.Documents.FontTypeHint.EastAsia:
                    writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
                    break;
                case WelriTec.Documents.FontTypeHint.ComplexScript:
                    writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
                    break;
            }
        }
        // Closes the element on every path that got past the gate.
        writer.EndElement();
    }

    /// <summary>
    /// Builds a key from the lowercased font name plus a suffix chosen by the flags and adds it to
    /// the klj() collection unless already there. text must not be null, because ToLower is called
    /// on it.
    /// </summary>
    private void RegisterFontName(string text, bool hasBoldval, bool hasItalicval)
    {
        int num = 5;
        string text2 = text.ToLower();
        // Both flags select the combined suffix, and each single-flag branch runs only when the
        // other flag is false, so exactly one suffix or none is appended; "Arial" with bold only
        // becomes "arial" followed by the bold suffix.
        if (hasBoldval && hasItalicval)
        {
            text2 += WelriTec.BookmarkStart.b("", num);
        }
        else if (hasBoldval)
        {
            text2 += WelriTec.BookmarkStart.b("", num);
        }
        else if (hasItalicval)
        {
            text2 += WelriTec.BookmarkStart.b("", num);
        }
        // The Contains check keeps one entry per key: registering the same name and flags twice
        // adds nothing, while the same name with different flags gives separate entries.
        if (!klj().Contains(text2))
        {
            klj().Add(text2);
        }
    }

    /// <summary>
    /// Returns true as soon as any one of the nine font-related keys has a value, in the same set
    /// of keys ExportRunFonts writes; a null format returns false.
    /// </summary>
    private bool HasFontProperties(WelriTec.Formatting.CharacterFormat characterFormat)
    {
        if (characterFormat == null)
        {
            return false;
        }
        return characterFormat.HasValue(230)
            || characterFormat.HasValue(235)
            || characterFormat.HasValue(240)
            || characterFormat.HasValue(270)
            || characterFormat.HasValue(530)
            || characterFormat.HasValue(550)
            || characterFormat.HasValue(540)
            || characterFormat.HasValue(560)
            || characterFormat.HasValue(400);
    }

    /// <summary>
    /// Emits a fixed block whose element names and attribute values all come from BookmarkStart.b
    /// rather than the document, so the output is identical on every call.
    /// </summary>
    private void WriteAllStyleEntries()
    {
        int num = 5;
        // Root element opened with StartFullElement, which takes two name strings plus a
        // namespace; it is closed by the last EndElement.
        writer.StartFullElement(WelriTec.BookmarkStart.b("", num), WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        // Two childless children follow the root's two attributes, each carrying a single
        // attribute.
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.EndElement();
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.EndElement();
        // Opens a container that holds a two-attribute child and then a nested container of five
        // children.
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.EndElement();
        // Five sibling children follow, each with four attributes and each closed before the next
        // one opens.
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.EndElement();
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.EndElement();
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.EndElement();
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.EndElement();
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.WriteEncodedAttribute(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)], WelriTec.BookmarkStart.b("", num));
        writer.EndElement();
        // These three closes end, in order, the five-child container, the outer container and the
        // root.
        writer.EndElement();
        writer.EndElement();
        writer.EndElement();
    }
}
