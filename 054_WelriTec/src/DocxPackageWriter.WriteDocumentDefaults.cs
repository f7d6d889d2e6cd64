/*
 * Writes the document's default formatting and some style definitions as XML through the shared
 * writer and tagNames fields of DocxPackageWriter. WriteDocumentDefaults opens a defaults element
 * holding run defaults and paragraph defaults. The run defaults come from DefCharFormat when it is
 * set, or else are built from the four Standard font names and two style font sizes. It then calls
 * WriteLatentStyles and, depending on which named styles are missing from Styles, further block
 * writers that include WriteStyleDefinitions. WriteCharacterFormat2 writes a font element from a
 * CharacterFormat and records each font name it writes through RegisterFontName. Every start call
 * must be matched by exactly one WriteEndElement, in order, because the nesting of the output
 * depends only on that pairing.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Collections;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Element nesting here: the element opened first wraps two children, the run-defaults element
    /// closed just before the paragraph block and the paragraph-defaults element closed right after
    /// it, and the outer element is closed last, before the latent styles are written.
    /// </summary>
    private void WriteDocumentDefaults()
    {
        // The first start call opens the outer element and the second opens the run-defaults
        // child, which is closed after the if/else so that both branches share one closing call.
        writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 19), tagNames[WelriTec.BookmarkStart.b("", 19)]);
        writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 19), tagNames[WelriTec.BookmarkStart.b("", 19)]);
        // A non-null DefCharFormat takes priority, and WriteRunProperties then writes all run
        // defaults, so the Standard font names and style sizes below are ignored.
        if (document.DefCharFormat != null)
        {
            WriteRunProperties(document.DefCharFormat);
        }
        else
        {
            // Fallback path: the element opened here holds at most one font element and two size
            // elements, and it is still written, with no children, when no font name or size is
            // found.
            writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 19), tagNames[WelriTec.BookmarkStart.b("", 19)]);
            // The font element is written only when at least one of the four names is non-empty,
            // so a document with no Standard fonts gets no empty font element.
            if (!string.IsNullOrEmpty(document.StandardAsciiFont) ||
                !string.IsNullOrEmpty(document.StandardFarEastFont) ||
                !string.IsNullOrEmpty(document.StandardNonFarEastFont) ||
                !string.IsNullOrEmpty(document.StandardBidiFont))
            {
                writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 19), tagNames[WelriTec.BookmarkStart.b("", 19)]);
                // Each attribute is checked again on its own, so a document with only a far-east
                // font gets a font element with that single attribute.
                if (!string.IsNullOrEmpty(document.StandardAsciiFont))
                    writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 19), tagNames[WelriTec.BookmarkStart.b("", 19)], document.StandardAsciiFont);
                if (!string.IsNullOrEmpty(document.StandardFarEastFont))
                    writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 19), tagNames[WelriTec.BookmarkStart.b("", 19)], document.StandardFarEastFont);
                if (!string.IsNullOrEmpty(document.StandardNonFarEastFont))
                    writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 19), tagNames[WelriTec.BookmarkStart.b("", 19)], document.StandardNonFarEastFont);
                if (!string.IsNullOrEmpty(document.StandardBidiFont))
                    writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 19), tagNames[WelriTec.BookmarkStart.b("", 19)], document.StandardBidiFont);
                writer.WriteEndElement();
            }

            // GetStyleFontSize is asked for two different keys, and each result becomes its own
            // size element.
            float value = GetStyleFontSize(document, 190);
            // A result of 0 is treated as no size, and the element is left out.
            if (value != 0f)
            {
                writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 19), tagNames[WelriTec.BookmarkStart.b("", 19)]);
                // The value is written doubled; for example, a size of 10.5 is written as 21 and a
                // size of 11 as 22.
                writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 19), tagNames[WelriTec.BookmarkStart.b("", 19)], (value * 2f).ToString());
                writer.WriteEndElement();
            }

            value = GetStyleFontSize(document, 350);
            if (value != 0f)
            {
                writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 19), tagNames[WelriTec.BookmarkStart.b("", 19)]);
                writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 19), tagNames[WelriTec.BookmarkStart.b("", 19)], (value * 2f).ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        // Closes the run-defaults element opened at the top, in both branches.
        writer.WriteEndElement();

        // The paragraph-defaults element is always written, and it stays empty when DefParaFormat
        // is null.
        writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 19), tagNames[WelriTec.BookmarkStart.b("", 19)]);
        if (document.DefParaFormat != null)
        {
            writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 19), tagNames[WelriTec.BookmarkStart.b("", 19)]);
            // A null second argument is passed to WriteParagraph, and its output is wrapped in an
            // extra element opened just above.
            WriteParagraph(document.DefParaFormat, null);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        // Closes the outer element, so the latent styles below are written as its sibling.
        writer.WriteEndElement();

        WriteLatentStyles();

        // The Count check short-circuits, so FindByName is not called when the collection is
        // empty, and WriteBlockTwo runs either when there are no styles or when the named style is
        // absent.
        if (document.Styles.Count == 0 || document.Styles.FindByName(WelriTec.BookmarkStart.b("", 19)) == null)
            WriteBlockTwo();
        // The double negative means WriteBlockFive runs only when HasNoNonTableStyle returns
        // false.
        if (!HasNoNonTableStyle())
            WriteBlockFive();
        // WriteBlockEight runs only when neither of the two names is found in Styles, and a match
        // on either name suppresses it.
        if (document.Styles.FindByName(WelriTec.BookmarkStart.b("", 19)) == null &&
            document.Styles.FindByName(WelriTec.BookmarkStart.b("", 19)) == null)
            WriteBlockEight();
        // WriteStyleDefinitions follows the same rule of two absent names, and because it writes
        // after the blocks above, its output always comes last.
        if (document.Styles.FindByName(WelriTec.BookmarkStart.b("", 19)) == null &&
            document.Styles.FindByName(WelriTec.BookmarkStart.b("", 19)) == null)
            WriteStyleDefinitions();
    }

    /// <summary>
    /// Writes one font element from a CharacterFormat, with attributes in a fixed order: the four
    /// theme attributes, then the four font names, then the type hint.
    /// </summary>
    private void WriteCharacterFormat2(CharacterFormat format)
    {
        // Leaving early here means a format with none of the nine font-related keys produces no
        // element at all, rather than an empty one.
        if (!HasAnyFontProperty(format))
            return;

        writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)]);
        // Each attribute is gated by its own HasKey check, so only properties set on this format
        // are written.
        if (format.HasKey(530))
            writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], format.AsciiTheme);
        if (format.HasKey(550))
            writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], format.EastAsiaTheme);
        if (format.HasKey(540))
            writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], format.HAnsiTheme);
        if (format.HasKey(560))
            writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], format.CsTheme);

        // Write out the font identifiers
        if (format.HasKey(230))
        {
            writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], format.FontNameAscii);
            // Each font name written is also registered, and whether keys 60 and 70 are present is
            // passed as the bold and italic flags.
            RegisterFontName(format.FontNameAscii, format.HasKey(60), format.HasKey(70));
        }
        if (format.HasKey(235))
        {
            writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], format.FontNameFarEast);
            RegisterFontName(format.FontNameFarEast, format.HasKey(60), format.HasKey(70));
        }
        if (format.HasKey(240))
        {
            writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], format.FontNameNonFarEast);
            RegisterFontName(format.FontNameNonFarEast, format.HasKey(60), format.HasKey(70));
        }
        if (format.HasKey(270))
        {
            writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], format.FontNameBidi);
            RegisterFontName(format.FontNameBidi, format.HasKey(250), format.HasKey(250));
        }

        // Only the three listed FontTypeHint values produce an attribute; any other value leaves
        // the element without a hint, and it is still closed below.
        if (format.HasKey(400))
        {
            FontTypeHint ft = format.FontTypeHint;

            switch (ft)
            {
                case FontTypeHint.Default:
                    writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], WelriTec.BookmarkStart.b("", 2));
                    break;
                case FontTypeHint.EastAsia:
                    writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], WelriTec.BookmarkStart.b("", 2));
                    break;
                case FontTypeHint.ComplexScript:
                    writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], WelriTec.BookmarkStart.b("", 2));
                    break;
            }
        }

        // Closes the font element opened after the early return, so each call leaves the writer at
        // the depth it started.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Adds a key made from the lowercased font name plus a suffix chosen by the flags to TextRuns,
    /// and adds each key at most once.
    /// </summary>
    private void RegisterFontName(string fontName, bool bold, bool italic)
    {
        // fontName must not be null, because calling ToLower on null throws; for example, "Arial"
        // with neither flag set gives the key "arial".
        string key = fontName.ToLower();

        // Both flags are tested first, so a bold italic font gets only the combined suffix and
        // never two suffixes in a row.
        if (bold && italic)
            key += WelriTec.BookmarkStart.b("", 3);
        else if (bold)
            key += WelriTec.BookmarkStart.b("", 3);
        else if (italic)
            key += WelriTec.BookmarkStart.b("", 3);

        // The Contains check keeps the collection free of duplicate keys when the same font
        // appears in many formats.
        if (TextRuns.Contains(key))
            return;
        TextRuns.Add(key);
    }

    /// <summary>
    /// Returns true when any of the nine keys that WriteCharacterFormat2 can write has a value, and
    /// false for a null format or a format with none of them.
    /// </summary>
    private bool HasAnyFontProperty(CharacterFormat format)
    {
        if (format != null)
        {
            if (format.HasValue(230) ||
                format.HasValue(235) ||
                format.HasValue(240) ||
                format.HasValue(270) ||
                format.HasValue(530) ||
                format.HasValue(550) ||
                format.HasValue(540) ||
                format.HasValue(560) ||
                format.HasValue(400))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Writes a fixed element tree that reads nothing from the document, so its output is the same
    /// on every call.
    /// </summary>
    private void WriteStyleDefinitions()
    {
        // Write the style definitions
        writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)]);
        // The root element gets two attributes, followed by two children with one attribute each.
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));

        writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)]);
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteEndElement();

        writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)]);
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteEndElement();

        // This container holds a child with two attributes and a nested container whose own
        // children are written next.
        writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)]);
        writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)]);
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteEndElement();

        // The nested container holds five children: the first is opened inside it, and each gets
        // four attributes.
        writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)]);
        writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)]);
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteEndElement();

        writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)]);
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteEndElement();

        writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)]);
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteEndElement();

        writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)]);
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteEndElement();

        writer.WriteStartElementNotEmpty(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)]);
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteStringAttribute(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 7)], WelriTec.BookmarkStart.b("", 7));
        writer.WriteEndElement();

        // These three calls close, in order, the nested container, its parent container and the
        // root element opened at the start of the method, so a child added above needs its own
        // matching end call.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
