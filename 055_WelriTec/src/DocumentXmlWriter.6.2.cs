/*
 * Turns a document's sections, footnotes and endnotes into XML elements through the shared writer,
 * walking each body region and dispatching paragraphs and tables to their own writers.
 * WriteSection opens one element per section, may emit a header before the body and a footer after
 * the last section, and clears hasSections when it ends. Paragraph output depends on state shared
 * between calls: hasConditionalField, hasBodyStyle and inBookmark stay set across items and
 * paragraphs until a matching mark clears them. WriteFootnotes replays the notes collected in the
 * footnote or endnote map and refills documentTitle, baseUrl and footnoteTextXml for each note.
 */
using System.Collections.Generic;

internal partial class DocumentXmlWriter
{
    void WriteSection(WelriTec.Section section)
    {
        int stringKey = 0;
        bool hasHeadersFooters = section.Document.HtmlExportOptions.HasHeadersFooters;

        this.writer.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey));
        // The section's element carries an attribute whose value is built from the section's own
        // value, so each section is written with its own attribute value.
        this.writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey) + section.qp().ToString());

        // A first section has no previous sibling, so it never gets this extra attribute, even
        // when its break code is NewPage.
        if (section.PreviousSibling != null && section.BreakCode == WelriTec.Documents.SectionBreakType.NewPage)
        {
            this.writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
        }

        // Both the export option and the hasSections field must hold; since the field is set to
        // false at the end of this method, a later call writes no header unless other code sets it
        // again.
        if (hasHeadersFooters && hasSections)
        {
            if (inSectionPart)
            {
                this.writer.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey));
                this.writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            }

            // Only one header is written: the first-page header when the page setup asks for a
            // different first page, otherwise the odd header; the even header is never used here.
            if (section.PageSetup.DifferentFirstPageHeaderFooter)
            {
                foreach (WelriTec.BodyRegion region in section.HeadersFooters.FirstPageHeader.Items)
                {
                    WriteBodyRegion(region);
                }
            }
            else
            {
                foreach (WelriTec.BodyRegion region in section.HeadersFooters.OddHeader.Items)
                {
                    WriteBodyRegion(region);
                }
            }

            if (inSectionPart)
            {
                this.writer.WriteEndElement();
            }
        }

        foreach (WelriTec.BodyRegion region in section.Body.Items)
        {
            WriteBodyRegion(region);
        }

        // The footer is written once, after the body of the last section, and it is read from the
        // first section's settings. With three sections, the footer appears after the third
        // section's body but comes from section 0.
        if (hasHeadersFooters && section.NextSibling == null)
        {
            section = section.Document.Sections[0];

            if (inSectionPart)
            {
                this.writer.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey));
                this.writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            }

            if (section.PageSetup.DifferentFirstPageHeaderFooter)
            {
                foreach (WelriTec.BodyRegion region in section.HeadersFooters.FirstPageFooter.Items)
                {
                    WriteBodyRegion(region);
                }
            }
            else
            {
                foreach (WelriTec.BodyRegion region in section.HeadersFooters.OddFooter.Items)
                {
                    WriteBodyRegion(region);
                }
            }

            if (inSectionPart)
            {
                this.writer.WriteEndElement();
            }
        }

        // Closes the section element opened at the start, so the header, body and footer above all
        // nest inside it.
        this.writer.WriteEndElement();
        hasSections = false;
    }

    void WriteFootnotes(WelriTec.FootnoteType type)
    {
        int stringKey = 19;
        Dictionary<int, WelriTec.Fields.Footnote> notes = type == WelriTec.FootnoteType.Footnote ? footnotes : endnotes;

        // With no map or an empty one, the method returns before writing anything, not even the
        // leading element.
        if (notes == null || notes.Count <= 0)
        {
            return;
        }

        writer.WriteElementString(WelriTec.BookmarkStart.b("", stringKey), "");

        foreach (int index in notes.Keys)
        {
            // Map keys are zero-based, so key 0 gives the visible number "1" and key 4 gives "5".
            string number = (index + 1).ToString();
            WelriTec.Fields.Footnote note = notes[index];

            // Footnote strings also include the footnoteNumber field, while endnote strings use
            // only the note's number.
            if (type == WelriTec.FootnoteType.Footnote)
            {
                // These fields are overwritten for each note, so after the loop they keep the
                // values of the last note written.
                documentTitle = string.Concat(WelriTec.BookmarkStart.b("", stringKey), footnoteNumber, WelriTec.BookmarkStart.b("", stringKey), number);
                baseUrl = string.Concat(WelriTec.BookmarkStart.b("", stringKey), footnoteNumber, WelriTec.BookmarkStart.b("", stringKey), number);
            }
            else
            {
                documentTitle = string.Concat(WelriTec.BookmarkStart.b("", stringKey), number);
                baseUrl = string.Concat(WelriTec.BookmarkStart.b("", stringKey), number);
            }

            footnoteTextXml = string.Concat(WelriTec.BookmarkStart.b("", stringKey), number, WelriTec.BookmarkStart.b("", stringKey));

            foreach (WelriTec.BodyRegion region in note.TextBody.Items)
            {
                // The as cast leaves currentParagraph null when the region is a table.
                currentParagraph = region as WelriTec.Documents.Paragraph;
                WriteBodyRegion(region);
            }
        }

        // Only the footnote map is cleared, so footnotes written here are not repeated by a later
        // call; the endnote map keeps its entries.
        if (type == WelriTec.FootnoteType.Footnote)
        {
            footnotes.Clear();
        }
    }

    void WriteBodyRegion(WelriTec.BodyRegion region)
    {
        // Regions other than paragraphs and tables produce no output.
        if (region.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Paragraph)
        {
            WriteParagraph2(region as WelriTec.Documents.Paragraph);
        }
        else if (region.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Table)
        {
            WriteTable(region as WelriTec.Table);
        }
    }

    void WriteParagraph2(WelriTec.Documents.Paragraph paragraph)
    {
        int stringKey = 17;
        bool hasText;

        // A break at the start of the paragraph is written before the paragraph itself; the Break
        // case in the loop skips index 0, so items [Break, Text] write that break once.
        if (paragraph.Items.Count > 0 && paragraph.Items[0].DocumentObjectType == WelriTec.Documents.DocumentObjectType.Break)
        {
            WriteBreak(paragraph.Items[0]);
        }

        WriteParagraph(paragraph);
        FlushPendingElement();
        hasText = false;

        // An empty paragraph still gets its break character format here, because the loop below
        // writes nothing for it.
        if (paragraph.Items.Count == 0)
        {
            WriteCharacterFormat(paragraph.BreakCharacterFormat);
        }

        foreach (WelriTec.Fields.ParagraphBase item in paragraph.Items)
        {
            // While a conditional field is open, every item is dropped until a FieldEnd mark or a
            // mark of the default type. That mark clears the flag and then goes through the checks
            // below; FieldMark has no case in the switch, so it writes nothing unless hasBodyStyle
            // is set.
            if (hasConditionalField)
            {
                if (item.DocumentObjectType != WelriTec.Documents.DocumentObjectType.FieldMark)
                {
                    continue;
                }

                WelriTec.Documents.FieldMarkType markType = (item as WelriTec.Fields.FieldMark).Type;
                if (markType != WelriTec.Documents.FieldMarkType.FieldEnd && markType != default(WelriTec.Documents.FieldMarkType))
                {
                    continue;
                }

                hasConditionalField = false;
            }

            // While a body style is open, only text ranges and pictures are written; fields,
            // bookmarks and other items are dropped. A FieldEnd mark closes the open element and
            // clears the flag, then reaches the switch, where FieldMark has no case.
            if (hasBodyStyle)
            {
                if (item.DocumentObjectType == WelriTec.Documents.DocumentObjectType.FieldMark
                    && (item as WelriTec.Fields.FieldMark).Type == WelriTec.Documents.FieldMarkType.FieldEnd)
                {
                    this.writer.WriteEndElement();
                    hasBodyStyle = false;
                }
                else
                {
                    if (item.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange)
                    {
                        hasText = true;
                        WriteTextRange(item as WelriTec.Fields.TextRange);
                    }
                    else if (item.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Picture)
                    {
                        WritePicture(item as WelriTec.Fields.DocPicture);
                    }
                    continue;
                }
            }

            switch (item.DocumentObjectType)
            {
                case WelriTec.Documents.DocumentObjectType.TextRange:
                    hasText = true;
                    WriteTextRange(item as WelriTec.Fields.TextRange);
                    break;
                case WelriTec.Documents.DocumentObjectType.Picture:
                    WritePicture(item as WelriTec.Fields.DocPicture);
                    break;
                case WelriTec.Documents.DocumentObjectType.Field:
                    WriteField(item as WelriTec.Fields.Field);
                    break;
                case WelriTec.Documents.DocumentObjectType.MergeField:
                    WriteMergeField(item as WelriTec.Fields.MergeField);
                    break;
                case WelriTec.Documents.DocumentObjectType.TextFormField:
                case WelriTec.Documents.DocumentObjectType.DropDownFormField:
                case WelriTec.Documents.DocumentObjectType.CheckBox:
                    WriteFormField(item as WelriTec.Fields.FormField);
                    break;
                case WelriTec.Documents.DocumentObjectType.BookmarkStart:
                    WriteBookmarkStart(item as WelriTec.BookmarkStart);
                    break;
                case WelriTec.Documents.DocumentObjectType.BookmarkEnd:
                    // A bookmark end closes an element only while inBookmark is set, so an end
                    // without a matching open start writes nothing.
                    if (inBookmark)
                    {
                        this.writer.WriteEndElement();
                        inBookmark = false;
                    }
                    break;
                case WelriTec.Documents.DocumentObjectType.Footnote:
                    WriteFootnote(item as WelriTec.Fields.Footnote);
                    break;
                case WelriTec.Documents.DocumentObjectType.TextBox:
                    WriteTextBox(item as WelriTec.Fields.TextBox);
                    break;
                case WelriTec.Documents.DocumentObjectType.Break:
                    // Index 0 is skipped because a leading break was already written before the
                    // paragraph began.
                    if (item.OwnerParagraph.Items.IndexOf(item) > 0)
                    {
                        WriteBreak(item);
                    }
                    break;
                case WelriTec.Documents.DocumentObjectType.Symbol:
                    WelriTec.Fields.Symbol symbol = item as WelriTec.Fields.Symbol;
                    // The symbol's character code goes between two fixed strings and is written
                    // with WriteRaw, so XmlWriter does not escape it; the font name goes into an
                    // attribute, which is escaped.
                    string symbolText = string.Concat(WelriTec.BookmarkStart.b("", stringKey), symbol.CharacterCode.ToString(), WelriTec.BookmarkStart.b("", stringKey));
                    string fontName = symbol.FontName;
                    this.writer.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey));
                    this.writer.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), fontName);
                    this.writer.WriteRaw(symbolText);
                    this.writer.WriteEndElement();
                    break;
            }
        }

        // A paragraph whose items include no text range gets its break character format after the
        // items. A paragraph that does contain text does not get it here, so each paragraph gets
        // the format at most once.
        if (paragraph.Items.Count > 0 && !hasText)
        {
            WriteCharacterFormat(paragraph.BreakCharacterFormat);
        }

        // Closes the paragraph element; raw text is then written after it, outside the paragraph.
        this.writer.WriteEndElement();
        this.writer.WriteRaw(WelriTec.BookmarkStart.b("", stringKey));
    }

    void WriteBreak(WelriTec.Fields.ParagraphBase item)
    {
        int stringKey = 5;
        WelriTec.Break breakItem = item as WelriTec.Break;

        // Only a line break and the default break type produce output; any other break type writes
        // nothing.
        if (breakItem.BreakType == WelriTec.Documents.BreakType.LineBreak)
        {
            this.writer.WriteRaw(WelriTec.BookmarkStart.b("", stringKey));
        }
        else if (breakItem.BreakType == default(WelriTec.Documents.BreakType))
        {
            this.writer.WriteRaw(WelriTec.BookmarkStart.b("", stringKey));
        }
    }
}
