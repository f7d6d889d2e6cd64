/*
 * Writes a document's sections, footnotes, endnotes and paragraphs as XML through the shared
 * xmlWriter, with element and attribute names taken from ClipboardData.b calls. WriteSection opens
 * a section element, may add a header, writes each body region and may add a footer before closing
 * it. WriteBodyRegion sends tables to WriteTable and paragraphs to WriteParagraph, which walks
 * each paragraph's items. The instance flags containsIfField, hasHyperlink and hasBookmark are not
 * reset on entry, so an element opened in one paragraph can be closed by an item in a later one.
 * WriteNotes replays the collected footnote or endnote dictionaries, setting label fields before
 * each note body.
 */
using System;
using System.Collections.Generic;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class
DocumentXmlWriter2
{
    private void WriteSection(Section section)
    {
        // When this flag is false, no header or footer is written for any section, whatever else
        // is set.
        bool first = section.Document.HtmlExportOptions.HasHeadersFooters;
        xmlWriter.WriteStartElement(ClipboardData.b("", 8));
        xmlWriter.WriteAttributeString(ClipboardData.b("", 8), ClipboardData.b("", 8) + 
                                                                        section.adh());
        // The first section never gets this attribute, because it has no previous sibling; later
        // sections get it only for a new-page break.
        if (section.PreviousSibling != null && section.BreakCode == SectionBreakType.NewPage)
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", 8), ClipboardData.b("", 8));
        }
        // isBodyWritten is cleared at the end of this method, so a later section gets a header
        // only if something else sets the flag again first.
        if (first && isBodyWritten)
        {
            // In body mode the header is wrapped in an extra element, which the matching check
            // below closes.
            if (inBody)
            {
                xmlWriter.WriteStartElement(ClipboardData.b("", 8));
                xmlWriter.WriteAttributeString(ClipboardData.b("", 8), ClipboardData.b("", 8));
            }
            // Either the first-page header or the odd header is used; the even header is never
            // written here.
            if (section.PageSetup.DifferentFirstPageHeaderFooter)
            {
                {
                    foreach (BodyRegion bodyRegion in section.HeadersFooters.FirstPageHeader.Items)
                    {
                        WriteBodyRegion(bodyRegion);
                    }
                }
            }
            else
            {
                {
                    foreach (BodyRegion bodyRegion in section.HeadersFooters.OddHeader.Items)
                    {
                        WriteBodyRegion(bodyRegion);
                    }
                }
            }
            if (inBody)
            {
                xmlWriter.WriteEndElement();
            }
        }

        {
            foreach (BodyRegion bodyRegion in section.Body.Items)
            {
                WriteBodyRegion(bodyRegion);
            }
        }

        // The footer is written once, after the last section, and it is taken from the first
        // section rather than the current one, so its first-page setting decides which footer
        // appears.
        if (first && section.NextSibling == null)
        {
            section = section.Document.Sections[0];
            if (inBody)
            {
                xmlWriter.WriteStartElement(ClipboardData.b("", 8));
                xmlWriter.WriteAttributeString(ClipboardData.b("", 8), ClipboardData.b("", 8));
            }
            if (section.PageSetup.DifferentFirstPageHeaderFooter)
            {
                {
                    foreach (BodyRegion bodyRegion in section.HeadersFooters.FirstPageFooter.Items)
                    {
                        WriteBodyRegion(bodyRegion);
                    }
                }
            }
            else
            {
                {
                    foreach (BodyRegion bodyRegion in section.HeadersFooters.OddFooter.Items)
                    {
                        WriteBodyRegion(bodyRegion);
                    }
                }
            }
            if (inBody)
            {
                xmlWriter.WriteEndElement();
            }
        }

        // Closes the section element opened at the start; this stays balanced only if every
        // written body region leaves its own elements closed.
        xmlWriter.WriteEndElement();
        isBodyWritten = false;
    }
    private void WriteNotes(FootnoteType type)
    {
        Dictionary<int, Footnote> notes = null;
        string footnoteNumStr = null;
        Footnote footnote = null;
        if (type == FootnoteType.Footnote)
        {
            notes = footnotes;
        }
        else
        {
            notes = endnotes;
        }
        // A null or empty dictionary writes nothing, not even the leading separator element.
        if (notes != null && notes.Count > 0)
        {
            xmlWriter.WriteElementString(ClipboardData.b("", 5), "");
            foreach (int num in notes.Keys)
            {
                int fnNum = num;
                // Keys are zero-based while the shown number is one-based, so key 0 becomes "1".
                footnoteNumStr = (fnNum + 1).ToString();
                footnote = notes[fnNum];
                if (type == FootnoteType.Footnote)
                {
                    // Footnote labels include noteIndex, while endnote labels hold only the
                    // number.
                    noteLabel = ClipboardData.b("", 5) + noteIndex + ClipboardData.b("", 5) + footnoteNumStr;
                    footerText = ClipboardData.b("", 5) + noteIndex + ClipboardData.b("", 5) + footnoteNumStr;
                }
                else
                {
                    noteLabel = ClipboardData.b("", 5) + footnoteNumStr;
                    footerText = ClipboardData.b("", 5) + footnoteNumStr;
                }
                // headingText is rebuilt for each note, so its last value belongs to the last note
                // written.
                headingText = ClipboardData.b("", 5) + footnoteNumStr + ClipboardData.b("", 5);
                {
                    foreach (BodyRegion bodyRegion in footnote.TextBody.Items)
                    {
                        BodyRegion blockItem = bodyRegion;
                        // currentParagraph is null when the item is a table, since the as-cast
                        // fails.
                        currentParagraph = blockItem as Paragraph;
                        WriteBodyRegion(blockItem);
                    }
                }
            }
            // Only the footnotes are cleared; the endnote dictionary keeps its entries, so calling
            // this again for endnotes writes them again.
            if (type == FootnoteType.Footnote)
            {
                footnotes.Clear();
            }
        }
    }
    private void WriteBodyRegion(BodyRegion bodyRegion)
    {
        // Items that are neither tables nor paragraphs are skipped without any output.
        if (bodyRegion.DocumentObjectType == DocumentObjectType.Table)
        {
            WriteTable(bodyRegion as Table);
            return;
        }
        if (bodyRegion.DocumentObjectType == DocumentObjectType.Paragraph)
        {
            WriteParagraph(bodyRegion as Paragraph);
        }
    }
    private void WriteParagraph(Paragraph paragraph)
    {
        bool hasText = false;
        // A break at index 0 is written before WriteParagraph2 and FlushPendingElement run; the
        // Break case in the loop skips index 0, so that break is not written twice.
        if (paragraph.Items.Count > 0 && paragraph.Items[0].DocumentObjectType == DocumentObjectType.Break)
        {
            WriteBreak(paragraph.Items[0]);
        }
        WriteParagraph2(paragraph);
        FlushPendingElement();
        // An empty paragraph writes its break character format here; a non-empty paragraph with no
        // text range does so after the loop.
        if (paragraph.Items.Count == 0)
        {
            WriteCharacterFormat(paragraph.BreakCharacterFormat);
        }
        {
            foreach (ParagraphBase text in paragraph.Items)
            {
                // While an IF field is open, every item is skipped until a field mark of type
                // FieldEnd or of the enum's default value appears. That mark clears the flag and
                // then goes on through the checks below, where a field mark produces no output.
                // The flag can carry over from an earlier paragraph.
                if (containsIfField)
                {
                    if (text.DocumentObjectType != DocumentObjectType.FieldMark)
                    {
                        continue;
                    }
                    FieldMarkType markType = ((FieldMark)text).Type;
                    if (markType != FieldMarkType.FieldEnd && markType != default(FieldMarkType))
                    {
                        continue;
                    }
                    containsIfField = false;
                }
                // Inside an open hyperlink only text ranges and pictures are written and every
                // other item is dropped. The FieldEnd mark closes the element and then reaches the
                // switch, where it matches no case.
                if (hasHyperlink)
                {
                    if (text.DocumentObjectType == DocumentObjectType.FieldMark
                        && ((FieldMark)text).Type == FieldMarkType.FieldEnd)
                    {
                        xmlWriter.WriteEndElement();
                        hasHyperlink = false;
                    }
                    else
                    {
                        if (text.DocumentObjectType == DocumentObjectType.TextRange)
                        {
                            hasText = true;
                            WriteTextRange(text as TextRange);
                        }
                        else if (text.DocumentObjectType == DocumentObjectType.Picture)
                        {
                            WritePicture(text as DocPicture);
                        }
                        continue;
                    }
                }
                DocumentObjectType type = text.DocumentObjectType;
                switch (type)
                {
                    case DocumentObjectType.TextRange:
                        {
                            hasText = true;
                            WriteTextRange(text as TextRange);
                            continue;
                        }

                    case DocumentObjectType.Picture:
                        {
                            WritePicture(text as DocPicture);
                            continue;
                        }

                    case DocumentObjectType.Field:
                        {
                            WriteField(text as Field);
                            continue;
                        }

                    case DocumentObjectType.MergeField:
                        {
                            WriteMergeField(text as MergeField);
                            continue;
                        }

                    case DocumentObjectType.TextFormField:
                    case DocumentObjectType.DropDownFormField:
                    case DocumentObjectType.CheckBox:
                        {
                            WriteFormField(text as FormField);
                            continue;
                        }

                    case DocumentObjectType.BookmarkStart:
                        {
                            WriteBookmarkStart(text as BookmarkStart);
                            continue;
                        }

                    // A bookmark end closes an element only when a bookmark start has set
                    // hasBookmark; otherwise it is ignored.
                    case DocumentObjectType.BookmarkEnd:
                        {
                            if (hasBookmark)
                            {
                                xmlWriter.WriteEndElement();
                                hasBookmark = false;
                            }
                            continue;
                        }

                    case DocumentObjectType.Break:
                        {
                            if (text.OwnerParagraph.Items.IndexOf(text) > 0)
                            {
                                WriteBreak(text);
                            }
                            continue;
                        }

                    case DocumentObjectType.TextBox:
                        {
                            WriteTextBox(text as TextBox);
                            continue;
                        }

                    case DocumentObjectType.Footnote:
                        {
                            WriteFootnote(text as Footnote);
                            continue;
                        }

                    case DocumentObjectType.Symbol:
                        {
                            {
                                // The character code is written in decimal between two raw
                                // fragments, so a code of 65 gives prefix + "65" + suffix.
                                // WriteRaw skips escaping, unlike the font name, which is written
                                // as an escaped attribute.
                                byte num = ((Symbol)text).CharacterCode;
                                string value = ClipboardData.b("", 7) + num + ClipboardData.b("", 7);
                                string fontName = ((Symbol)text).FontName;
                                xmlWriter.WriteStartElement(ClipboardData.b("", 7));
                                xmlWriter.WriteAttributeString(ClipboardData.b("", 7), fontName);
                                xmlWriter.WriteRaw(value);
                                xmlWriter.WriteEndElement();
                            }
                            continue;
                        }
                }
            }
        }
        // hasText is set only by text ranges, so a paragraph holding only pictures or fields still
        // gets its break character format.
        if (paragraph.Items.Count > 0 && !hasText)
        {
            WriteCharacterFormat(paragraph.BreakCharacterFormat);
        }
        // No start element is opened in this method, so this closes the one left open by the calls
        // before the loop.
        xmlWriter.WriteEndElement();
        // The raw fragment is written after the paragraph element closes, outside it.
        xmlWriter.WriteRaw(ClipboardData.b("", 7));
    }
}
