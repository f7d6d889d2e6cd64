/*
 * Writes the style part of an export through a shared XML writer. ApplyStyleFonts emits nested
 * default run and paragraph properties, then latent styles, then picks which style sets to add
 * from what the document's style collection holds. The default run properties come either from the
 * document's default character format or, when that is null, from its four standard font names and
 * two sizes looked up by key. ApplyRunFonts, guarded by HasFontSettings, writes one font element
 * from the keys present in a character format, and passes each font name it writes to
 * AddFontNameVariant, which lowercases it and records it once in PendingNames().
 */
using System;
using System.Runtime;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// Every element opened here is closed before it returns, so the writer ends where it started,
    /// and the order of steps sets the order of the output.
    /// </summary>
    private void ApplyStyleFonts()
    {
        // The outer element is closed at the very end, after the paragraph defaults; the inner one
        // is closed once the run defaults are done.
        writer.WriteStartElement("", namespaceMap[""]);
        writer.WriteStartElement("", namespaceMap[""]);
        // A default character format takes precedence, and when it is set the standard font names
        // and sizes below are not written at all.
        if (document.DefCharFormat != null)
        {
            WriteCharacterFormat2(document.DefCharFormat);
        }
        else
        {
            writer.WriteStartElement("", namespaceMap[""]);
            // The font element is written only if at least one of the four names is non-empty, and
            // each name adds its attribute on its own, so a document with only an ASCII font gets
            // one attribute.
            if (!string.IsNullOrEmpty(document.StandardAsciiFont)
                || !string.IsNullOrEmpty(document.StandardFarEastFont)
                || !string.IsNullOrEmpty(document.StandardNonFarEastFont)
                || !string.IsNullOrEmpty(document.StandardBidiFont))
            {
                writer.WriteStartElement("", namespaceMap[""]);
                if (!string.IsNullOrEmpty(document.StandardAsciiFont))
                {
                    writer.WriteAttributeString("ascii", namespaceMap[""], document.StandardAsciiFont);
                }
                if (!string.IsNullOrEmpty(document.StandardFarEastFont))
                {
                    writer.WriteAttributeString("eastAsia", namespaceMap[""], document.StandardFarEastFont);
                }
                if (!string.IsNullOrEmpty(document.StandardNonFarEastFont))
                {
                    writer.WriteAttributeString("hAnsi", namespaceMap[""], document.StandardNonFarEastFont);
                }
                if (!string.IsNullOrEmpty(document.StandardBidiFont))
                {
                    writer.WriteAttributeString("cs", namespaceMap[""], document.StandardBidiFont);
                }
                writer.WriteEndElement();
            }

            // A size of zero means no element is written; any other value is doubled before it is
            // turned to text, so 12 is written as "24" and 10.5 as "21".
            float fontSize = GetStyleFontSize(document, 190);
            if (fontSize != 0f)
            {
                writer.WriteStartElement("", namespaceMap[""]);
                writer.WriteAttributeString("sz", namespaceMap[""], (fontSize * 2f).ToString());
                writer.WriteEndElement();
            }

            // Same rule as the previous size, written under the complex-script attribute name.
            fontSize = GetStyleFontSize(document, 350);
            if (fontSize != 0f)
            {
                writer.WriteStartElement("", namespaceMap[""]);
                writer.WriteAttributeString("szCs", namespaceMap[""], (fontSize * 2f).ToString());
                writer.WriteEndElement();
            }
            // Closes the element opened in the else branch, leaving the outer run wrapper open.
            writer.WriteEndElement();
        }
        writer.WriteEndElement();

        writer.WriteStartElement("", namespaceMap[""]);
        // The paragraph wrapper is written even when there is no default paragraph format, in
        // which case it stays empty.
        if (document.DefParaFormat != null)
        {
            writer.WriteStartElement("", namespaceMap[""]);
            ApplyParagraphFormat(document.DefParaFormat, null);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();

        // Latent styles go after the defaults and before any style set.
        WriteLatentStyles();

        // Runs when the collection is empty or has no style named "Normal".
        if (document.Styles.Count == 0 || document.Styles.FindByName("Normal") == null)
        {
            ApplyTertiary();
        }
        if (!HasMissingOrTableStyle())
        {
            ApplySecondary();
        }
        // FindByName is called again here rather than reusing the first result, so these checks
        // see the collection as ApplyTertiary and ApplySecondary left it.
        if (document.Styles.FindByName("Normal") == null && document.Styles.FindByName("Normal") == null)
        {
            ApplyPrimary();
        }
        if (document.Styles.FindByName("Normal") == null && document.Styles.FindByName("Normal") == null)
        {
            // In the shown code, WriteStyleTable is called only from this point.
            WriteStyleTable();
        }
    }

    /// <summary>
    /// Writes one font element for a run, with attributes in a fixed order: theme fonts, then font
    /// names, then the type hint.
    /// </summary>
    private void ApplyRunFonts(CharacterFormat format)
    {
        // Nothing is written, not even an empty element, when the format is null or no font
        // setting has a value.
        if (!HasFontSettings(format))
        {
            return;
        }

        writer.WriteStartElement("", namespaceMap[""]);
        if (format.HasKey(530))
        {
            writer.WriteAttributeString("", namespaceMap[""], format.AsciiTheme);
        }
        if (format.HasKey(550))
        {
            writer.WriteAttributeString("", namespaceMap[""], format.EastAsiaTheme);
        }
        if (format.HasKey(540))
        {
            writer.WriteAttributeString("hAnsiTheme", namespaceMap[""], format.HAnsiTheme);
        }
        if (format.HasKey(560))
        {
            writer.WriteAttributeString("", namespaceMap[""], format.CsTheme);
        }
        if (format.HasKey(230))
        {
            writer.WriteAttributeString("", namespaceMap[""], format.FontNameAscii);
            // Each font name is also recorded for later use, with the presence of two other keys
            // passed as the bold and italic flags.
            AddFontNameVariant(format.FontNameAscii, format.HasKey(60), format.HasKey(70));
        }
        if (format.HasKey(235))
        {
            writer.WriteAttributeString("", namespaceMap[""], format.FontNameFarEast);
            AddFontNameVariant(format.FontNameFarEast, format.HasKey(60), format.HasKey(70));
        }
        if (format.HasKey(240))
        {
            writer.WriteAttributeString("", namespaceMap[""], format.FontNameNonFarEast);
            AddFontNameVariant(format.FontNameNonFarEast, format.HasKey(60), format.HasKey(70));
        }
        if (format.HasKey(270))
        {
            writer.WriteAttributeString("", namespaceMap[""], format.FontNameBidi);
            AddFontNameVariant(format.FontNameBidi, format.HasKey(250), format.HasKey(250));
        }
        if (format.HasKey(400))
        {
            // Hint values other than the three listed add no attribute.
            switch (format.FontTypeHint)
            {
                case FontTypeHint.Default:
                    writer.WriteAttributeString("", namespaceMap[""], "");
                    break;
                case FontTypeHint.EastAsia:
                    writer.WriteAttributeString("eastAsiaTheme", namespaceMap[""], "minor-eastAsia");
                    break;
                case FontTypeHint.ComplexScript:
                    writer.WriteAttributeString("cstheme", namespaceMap[""], "minor-bidi");
                    break;
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Records a font name at most once, after lowercasing it and adding a suffix chosen by the two
    /// flags.
    /// </summary>
    private void AddFontNameVariant(string fontName, bool bold, bool italic)
    {
        // Lowercasing merges names that differ only in case, so "Arial" and "ARIAL" both become
        // "arial" and take one entry.
        string name = fontName.ToLower();
        // The combined case is tested first; otherwise a name that is both bold and italic would
        // be caught by the bold branch.
        if (bold && italic)
        {
            name += "";
        }
        else if (bold)
        {
            name += "";
        }
        else if (italic)
        {
            name += "";
        }

        // PendingNames() is called twice, so it has to return the same collection each time for
        // the added name to persist.
        if (!PendingNames().Contains(name))
        {
            PendingNames().Add(name);
        }
    }

    /// <summary>
    /// True when the format is non-null and any one of nine keys has a value; these are the same
    /// keys ApplyRunFonts tests before writing attributes.
    /// </summary>
    private bool HasFontSettings(CharacterFormat format)
    {
        if (format == null)
        {
            return false;
        }
        return format.HasValue(230)
            || format.HasValue(235)
            || format.HasValue(240)
            || format.HasValue(270)
            || format.HasValue(530)
            || format.HasValue(550)
            || format.HasValue(540)
            || format.HasValue(560)
            || format.HasValue(400);
    }

    /// <summary>
    /// Writes a fixed nested structure with constant attribute values and reads nothing from the
    /// document, so each call produces the same output.
    /// </summary>
    private void WriteStyleTable()
    {
        // This overload takes a prefix, a local name and a namespace, unlike the two-argument
        // calls used elsewhere.
        writer.WriteStartElement("", "", namespaceMap[""]);
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");

        writer.WriteStartElement("", namespaceMap[""]);
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteEndElement();

        writer.WriteStartElement("", namespaceMap[""]);
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteEndElement();

        // This element stays open across the next several children and is closed near the end.
        writer.WriteStartElement("", namespaceMap[""]);
        writer.WriteStartElement("", namespaceMap[""]);
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteEndElement();

        // This element holds the six groups of four attributes that follow and is closed first of
        // the three final closes.
        writer.WriteStartElement("", namespaceMap[""]);
        writer.WriteStartElement("", namespaceMap[""]);
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteEndElement();

        writer.WriteStartElement("", namespaceMap[""]);
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteEndElement();

        writer.WriteStartElement("", namespaceMap[""]);
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteEndElement();

        writer.WriteStartElement("", namespaceMap[""]);
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteEndElement();

        writer.WriteStartElement("", namespaceMap[""]);
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteEndElement();

        writer.WriteStartElement("", namespaceMap[""]);
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteAttributeString("", namespaceMap[""], "");
        writer.WriteEndElement();

        // The three closes run innermost first and match the opens at the start of the method.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
