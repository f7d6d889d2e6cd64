/*
 * Turns a document model into export output, either as plain text fragments or as elements written
 * to the shared xmlWriter. BuildGridSettings turns the first section's page size and grid into a
 * comma-separated key:value string. BuildStyles emits font entries, the default paragraph spacing
 * and one entry per style, and records each style's formatting text in exportedStyles.
 * WriteSection writes a Section element with an optional header, its body regions and, after the
 * last section, the first section's footer. WriteNotes writes footnotes or endnotes, setting
 * shared naming fields and currentParagraph before each body region so that WriteBodyRegion can
 * use them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter
{
    #region Generate Page Setup

    /// <summary>
    /// Generate page setup of the document.
    /// </summary>
    private string BuildGridSettings(Document document)
    {
        // Yields an empty string both for a null document and for a document with no sections.
        StringBuilder retValue = new StringBuilder();

        if (document == null)
            return "";

        //Page setup of first section is used.
        if (document.Sections.Count > 0)
        {
            PageSetup pageSetup = document.Sections[0].PageSetup;
            //Page size.
            retValue.Append("WidthPt:" + pageSetup.PageSize.Width + ",");
            retValue.Append("HeightPt:" + pageSetup.PageSize.Height + ",");

            //Grid.
            if (pageSetup.LinePitch > 0 && pageSetup.PitchType != GridPitchType.NoGrid)
            {
                // The grid block is written only when LinePitch is positive and the pitch type is
                // not NoGrid; for example, LinePitch 18 with LinesOnly gives
                // "true,LineGridType:true,LinePitchPt:18,". Every entry ends with a comma, so the
                // result keeps a trailing comma.
                retValue.Append("true,");

                //See http://www.w3.org/TR/wml-spec-notes/part04.htm#TextPositionSettings_gridType for more about WML grid type.
                GridPitchType wmlGridType = pageSetup.PitchType;
                // Pitch types without a case here add no grid-type key but still get the "true,"
                // flag and the line pitch.
                switch (wmlGridType)
                {
                    case GridPitchType.CharsAndLine:
                        retValue.Append("LineCharGridType:true,");
                        break;
                    case GridPitchType.LinesOnly:
                        retValue.Append("LineGridType:true,");
                        break;
                    case GridPitchType.SnapToChars:
                        retValue.Append("CharGridType:true,");
                        break;
                }
                retValue.Append("LinePitchPt:" + pageSetup.LinePitch + ",");
            }
        }

        return retValue.ToString();
    }
    #endregion 
    private string BuildStyles(Document wordDocument)
    {
        StringBuilder fontsrc_builder = new StringBuilder();

        // Font files are listed only when font export is switched on and the list is not null.
        if (wordDocument.HtmlExportOptions.EPubExportFont == true && wordDocument.HtmlExportOptions.FontFiles != null)
        {
            foreach (string fontsrc in wordDocument.HtmlExportOptions.FontFiles)
            {
                AppendLineTo(fontsrc_builder, fontsrc);
            }
        }

        AppendLineTo(fontsrc_builder, @"EpubFont4");

        //Default paragraph
        if (wordDocument.DefParaFormat != null)
        {
            var ParaFormat = wordDocument.DefParaFormat;
            // The default paragraph entry carries the before and after spacing values of the
            // document's default paragraph format.
            string spacingString = string.Concat(@"/EpubFont4[@Name = '']", 
                String.Format(@"W\3ASpacing;{0};{1}",
                    ParaFormat.BeforeSpacing, ParaFormat.AfterSpacing),
                @"/EpubFont4");
            AppendLineTo(fontsrc_builder, spacingString);
        }

        AppendLineTo(fontsrc_builder, @"/EpubFont4[@Name = '']");

        foreach (Style style in wordDocument.Styles)
        {
            // Reset for each style, so table, list and any other style types get a name entry with
            // no formatting text.
            string builder = string.Empty;
            fontsrc_builder.Append(@"/EpubFont4[@Name = '");
            fontsrc_builder.Append(FormatStyleName(style.Name));
            fontsrc_builder.Append(@"']");
            StyleType styleType = style.StyleType;
            switch (styleType)
            {
                case StyleType.ParagraphStyle:
                    ParagraphStyle iParagraphStyle = style as ParagraphStyle;
                    // Paragraph styles combine their paragraph attributes followed by their
                    // character formatting.
                    builder = BuildParagraphAttributes(null, iParagraphStyle.ParagraphFormat, false, null);
                    builder = builder + this.GetCharacterFormatText(iParagraphStyle.CharacterFormat);
                    break;
                case StyleType.CharacterStyle:
                    CharacterStyle2 iCharacterStyle = style as CharacterStyle2;
                    builder = this.GetCharacterFormatText(iCharacterStyle.CharacterFormat);
                    break;
                case StyleType.TableStyle:
                case StyleType.ListStyle:
                default:
                    break;
            }
            fontsrc_builder.Append(builder);
            // Only the first style with a given name is recorded; a later duplicate is still
            // appended to the output but does not replace the stored text.
            if (!exportedStyles.ContainsKey(style.Name))
            {
                exportedStyles.Add(style.Name, builder);
            }
            AppendLineTo(fontsrc_builder, @"/EpubFont4[@Name = '']");
        }

        return fontsrc_builder.ToString();
    }

    /// <summary>
    /// Appends str followed by a line terminator.
    /// </summary>
    private void AppendLineTo(StringBuilder builder, string str)
    {
        for (int i = 0; i < 1; i++)
        {
            builder.AppendLine(str);
        }
    }

    private void WriteSection(Section section)
    {
        bool hasHeadersFooters = section.Document.HtmlExportOptions.HasHeadersFooters;

        //Start section.
        xmlWriter.WriteStartElement("Section");
        // The Ind attribute is "Sect" plus the section's index, for example "Sect0" for index 0.
        xmlWriter.WriteAttributeString("Ind", "Sect" + section.GetIndex().ToString());

        // Only a section that has a previous sibling and starts on a new page gets the ParaStyle
        // attribute.
        if (section.PreviousSibling != null && section.BreakCode == SectionBreakType.NewPage)
        {
            xmlWriter.WriteAttributeString("ParaStyle", "Normal");
        }

        // inSection is cleared at the end of every call, so a header is written only when the flag
        // was set true before this call.
        if (hasHeadersFooters && inSection)
        {
            xmlWriter.WriteStartElement("HeaderFooter");
            if (splitChapters)
            {
                xmlWriter.WriteAttributeString("Type", "OddHeader");
            }
            else
            {
                // Without chapter splitting, the section's top margin is recorded instead, for
                // example "72pt" for a 72-point margin.
                xmlWriter.WriteAttributeString("FirstPageStyle", string.Format("{0}pt", section.PageSetup.Margins.Top));
            }

            HeaderFooter header;
            // The first-page header is used when the section has a different first page; otherwise
            // the odd header is used.
            if (section.PageSetup.DifferentFirstPageHeaderFooter)
            {
                header = section.HeadersFooters.FirstPageHeader;
            }
            else
            {
                header = section.HeadersFooters.OddHeader;
            }

            foreach (BodyRegion element in header.Items)
            {
                WriteBodyRegion(element);
            }
            xmlWriter.WriteEndElement();
        }

        foreach (BodyRegion element in section.Body.Items)
        {
            WriteBodyRegion(element);
        }

        //Footer of the first section, written after the last section.
        if (hasHeadersFooters && section.NextSibling == null)
        {
            // The footer always comes from the first section, and it is written only once, at the
            // end of the last section, because this branch requires NextSibling to be null.
            section = section.Document.Sections[0];

            // The footer is wrapped in its own HeaderFooter element only when chapters are split;
            // otherwise its regions go straight into the Section element.
            if (splitChapters)
            {
                xmlWriter.WriteStartElement("HeaderFooter");
                xmlWriter.WriteAttributeString("Type", "OddFooter");
            }

            HeaderFooter footer;
            if (section.PageSetup.DifferentFirstPageHeaderFooter)
            {
                footer = section.HeadersFooters.FirstPageFooter;
            }
            else
            {
                footer = section.HeadersFooters.OddFooter;
            }

            foreach (BodyRegion element in footer.Items)
            {
                WriteBodyRegion(element);
            }

            if (splitChapters)
            {
                xmlWriter.WriteEndElement();
            }
        }

        //End section.
        xmlWriter.WriteEndElement();
        inSection = false;
    }

    private void WriteNotes(FootnoteType footnoteType)
    {
        Dictionary<int, Footnote> notes = null;
        // Any note type other than Footnote reads from the endnotes collection.
        switch (footnoteType)
        {
            case FootnoteType.Footnote:
                notes = this.footnotes;
                break;
            default:
                notes = this.endnotes;
                break;
        }

        if (notes != null && notes.Count > 0)
        {
            xmlWriter.WriteStartElement("Footnotes");
            xmlWriter.WriteAttributeString("none", "none");
            xmlWriter.WriteEndElement();
            string noteNumber = null;
            Footnote footnote = null;
            foreach (int key in notes.Keys)
            {
                // Keys are zero-based and the shown number is key + 1. For example, key 0 with
                // footnoteCounter 2 gives "#sdfootnote2sym1" and "sdfootnote2anc1", while an
                // endnote with key 0 gives "#sdendnote1".
                int index = key + 1;
                noteNumber = index.ToString();
                footnote = notes[key];
                if (footnoteType == FootnoteType.Footnote)
                {
                    this.headingPrefix = string.Concat("#sdfootnote", footnoteCounter, "sym", noteNumber);
                    this.cssLinkName = string.Concat("sdfootnote", footnoteCounter, "anc", noteNumber);
                }
                else
                {
                    this.headingPrefix = string.Concat("#sdendnote", noteNumber);
                    this.cssLinkName = string.Concat("sdendnote", noteNumber);
                }
                this.imageNamePrefix = string.Concat("<span class=\"sdendnote\">", noteNumber, "</span>");
                foreach (BodyRegion element in footnote.TextBody.Items)
                {
                    // Set before each region is written; regions that are not paragraphs leave it
                    // null.
                    currentParagraph = element as Paragraph;
                    WriteBodyRegion(element);
                }
            }

            // Only the footnotes are cleared after writing; the endnotes stay in their collection.
            if (footnoteType == FootnoteType.Footnote)
            {
                this.footnotes.Clear();
            }
        }
    }
}
