/*
 * Writes the document's settings and default run and paragraph formatting to an XML writer, then
 * adds latent styles and a few more style blocks only when the document's style collection lacks
 * them. WriteDefaults drives the sequence: it opens the settings elements and writes the default
 * character format, either through WriteCharacterFormat or by building font and size elements from
 * document values. It then writes the default paragraph properties and the conditional style
 * blocks. WriteFontProperties emits run font attributes and relies on HasFontProperties so that it
 * writes nothing when no font key is set.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class sprọ : IDisposable
{
    /// <summary>
    /// Every WriteStartElement here is matched by a WriteEndElement in the same method, so the
    /// writer's nesting is unchanged on return; the later blocks are written after the settings
    /// element has been closed.
    /// </summary>
    private void WriteDefaults()
    {
        this.xmlWriter.WriteStartElement("w", "settings");
        // This element stays open across both branches below and is closed right after them,
        // before the paragraph-defaults wrapper is opened.
        this.xmlWriter.WriteStartElement("w", "defaultTabStop");
        // An explicit default character format wins; otherwise the defaults are assembled from the
        // document's standard font names and two style font sizes.
        if (this.document.DefCharFormat != null)
        {
            this.WriteCharacterFormat(this.document.DefCharFormat);
        }
        else
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            // The font element is written only when at least one of the four names is non-empty,
            // and each attribute appears only for a non-empty name, so null and "" are treated
            // alike.
            if (!string.IsNullOrEmpty(this.document.StandardAsciiFont)
                || !string.IsNullOrEmpty(this.document.StandardFarEastFont)
                || !string.IsNullOrEmpty(this.document.StandardNonFarEastFont)
                || !string.IsNullOrEmpty(this.document.StandardBidiFont))
            {
                this.xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
                if (!string.IsNullOrEmpty(this.document.StandardAsciiFont))
                {
                    this.xmlWriter.WriteAttributeString("w", "ascii", this.document.StandardAsciiFont);
                }
                if (!string.IsNullOrEmpty(this.document.StandardFarEastFont))
                {
                    this.xmlWriter.WriteAttributeString("w", "eastAsia", this.document.StandardFarEastFont);
                }
                if (!string.IsNullOrEmpty(this.document.StandardNonFarEastFont))
                {
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0), this.document.StandardNonFarEastFont);
                }
                if (!string.IsNullOrEmpty(this.document.StandardBidiFont))
                {
                    this.xmlWriter.WriteAttributeString("w", "bidi", this.document.StandardBidiFont);
                }
                this.xmlWriter.WriteEndElement();
            }
            // A size of 0 counts as absent and produces no element; a non-zero size is written
            // doubled, so 10.5 becomes "21".
            float fontSize = this.GetStyleFontSize(this.document, 3);
            if (fontSize != 0f)
            {
                this.xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
                this.xmlWriter.WriteAttributeString("w", "val", (fontSize * 2f).ToString());
                this.xmlWriter.WriteEndElement();
            }
            fontSize = this.GetStyleFontSize(this.document, 62);
            if (fontSize != 0f)
            {
                this.xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
                this.xmlWriter.WriteAttributeString("w", "val", (fontSize * 2f).ToString());
                this.xmlWriter.WriteEndElement();
            }
            this.xmlWriter.WriteEndElement();
        }
        this.xmlWriter.WriteEndElement();
        // The wrapper is always written, so when zw is null it is emitted empty.
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        if (this.document.zw != null)
        {
            this.xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            // A null paragraph is passed, so the properties are written from the format alone with
            // no paragraph context.
            this.WriteParagraphProperties(this.document.zw, (Paragraph)null);
            this.xmlWriter.WriteEndElement();
        }
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteEndElement();
        // Latent styles must follow the closed settings block and come before the conditional
        // style blocks.
        this.WriteLatentStyles();
        // An empty collection short-circuits the name lookup; otherwise WriteElements runs only
        // when that named style is missing.
        if (this.document.Styles.Count == 0 || this.document.Styles.FindByName(BookmarkStart.b("", 0)) == null)
        {
            this.WriteElements();
        }
        // The extended block is written only when HasTableStyle reports false.
        if (!this.HasTableStyle())
        {
            this.WriteExtendedBlock();
        }
        // Both named styles must be missing for the compact block to be written; the same rule
        // gates WriteAdditionalStyles below.
        if (this.document.Styles.FindByName(BookmarkStart.b("", 0)) == null
            && this.document.Styles.FindByName(BookmarkStart.b("", 0)) == null)
        {
            this.WriteCompactBlock();
        }
        if (this.document.Styles.FindByName(BookmarkStart.b("", 0)) == null
            && this.document.Styles.FindByName(BookmarkStart.b("", 0)) == null)
        {
            this.WriteAdditionalStyles();
        }
    }

    /// <summary>
    /// Writes nothing unless HasFontProperties finds one of its nine keys set. Because a key can be
    /// set while its string is empty, the element can still be written with no attributes.
    /// </summary>
    private void WriteFontProperties(CharacterFormat chFormat)
    {
        if (!this.HasFontProperties(chFormat))
        {
            return;
        }
        this.xmlWriter.WriteStartElement("w", "rPr");
        // A theme attribute needs both a non-empty theme string and its own key set.
        if (!string.IsNullOrEmpty(chFormat.AsciiTheme) && chFormat.HasValue(225))
        {
            this.xmlWriter.WriteAttributeString("w", "asciiTheme", chFormat.AsciiTheme);
        }
        if (!string.IsNullOrEmpty(chFormat.EastAsiaTheme) && chFormat.HasValue(226))
        {
            this.xmlWriter.WriteAttributeString("w", "eastAsiaTheme", chFormat.EastAsiaTheme);
        }
        if (!string.IsNullOrEmpty(chFormat.HAnsiTheme) && chFormat.HasValue(227))
        {
            this.xmlWriter.WriteAttributeString("w", "hAnsiTheme", chFormat.HAnsiTheme);
        }
        if (!string.IsNullOrEmpty(chFormat.CsTheme) && chFormat.HasValue(228))
        {
            this.xmlWriter.WriteAttributeString("w", "cstheme", chFormat.CsTheme);
        }
        // An explicit font name is written only when the matching theme string is empty, so a
        // theme always takes precedence over the font of the same slot; the bidi name is paired
        // with CsTheme.
        if (string.IsNullOrEmpty(chFormat.AsciiTheme) && !string.IsNullOrEmpty(chFormat.FontNameAscii) && chFormat.HasValue(68))
        {
            this.xmlWriter.WriteAttributeString("w", "ascii", chFormat.FontNameAscii);
        }
        if (string.IsNullOrEmpty(chFormat.EastAsiaTheme) && !string.IsNullOrEmpty(chFormat.FontNameFarEast) && chFormat.HasValue(69))
        {
            this.xmlWriter.WriteAttributeString("w", "eastAsia", chFormat.FontNameFarEast);
        }
        if (string.IsNullOrEmpty(chFormat.HAnsiTheme) && !string.IsNullOrEmpty(chFormat.FontNameNonFarEast) && chFormat.HasValue(70))
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), BookmarkStart.b("", 10), chFormat.FontNameNonFarEast);
        }
        if (string.IsNullOrEmpty(chFormat.CsTheme) && !string.IsNullOrEmpty(chFormat.FontNameBidi) && chFormat.HasValue(61))
        {
            this.xmlWriter.WriteAttributeString("w", "bidi", chFormat.FontNameBidi);
        }
        if (chFormat.HasValue(72))
        {
            // Enum values other than the three listed write no attribute.
            IdctHint valIdctHint = chFormat.IdctHintValue;
            switch (valIdctHint)
            {
                case IdctHint.Default:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), BookmarkStart.b("", 10), BookmarkStart.b("", 10));
                    break;
                case IdctHint.EastAsia:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), BookmarkStart.b("", 10), BookmarkStart.b("", 10));
                    break;
                case IdctHint.ComplexScript:
                    this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), BookmarkStart.b("", 10), BookmarkStart.b("", 10));
                    break;
            }
        }
        this.xmlWriter.WriteEndElement();
    }

    private bool HasFontProperties(CharacterFormat chFormat)
    {
        if (chFormat == null)
        {
            return false;
        }
        // These are exactly the keys WriteFontProperties reads, so the rPr element is opened only
        // when at least one of its attributes could be written.
        return chFormat.HasValue(68)
            || chFormat.HasValue(69)
            || chFormat.HasValue(70)
            || chFormat.HasValue(61)
            || chFormat.HasValue(225)
            || chFormat.HasValue(226)
            || chFormat.HasValue(227)
            || chFormat.HasValue(228)
            || chFormat.HasValue(72);
    }
}
