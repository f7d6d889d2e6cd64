/*
 * Reads one block of section settings from an XmlReader and applies it to a Section, sending each
 * known child element either to a helper or to a setter on the section's properties. A nested
 * format-revision child makes ReadFormatRevision attach a new revision and re-enter ReadBlock with
 * the shared hasRevisionSection flag set, so the setters write into the revision's properties
 * until the inner pass returns. Header and footer references are resolved through ResourceEntries
 * and FindPart and parsed from their own reader in ReadHeaderFooter. ReadNoteOptions2 writes
 * footnote and endnote settings either to the section or to the document-wide options.
 */
using System;
using System.Collections;
using System.Xml;
using WelriTec;
using WelriTec.Interface;

internal partial class CharacterFormatReader : IDisposable
{
    private void ReadBlock(XmlReader reader, IDocumentObject owner)
    {
        // The reader must sit on the block's start element; a wrong element raises XmlException, a
        // null owner raises ArgumentException, and an empty element returns with nothing applied.
        if (reader.LocalName != BookmarkStart.b("", 19))
            throw new XmlException(BookmarkStart.b("", 19));
        if (owner == null)
            throw new ArgumentException(BookmarkStart.b("", 19));
        if (reader.IsEmptyElement)
            return;

        // Step past the start tag so that the loop begins on the first child.
        reader.Read();
        SkipWhitespace(reader);

        Section section = owner as Section;
        SectionProperties sectionProperties;
        // While hasRevisionSection is set, the direct setters below write into the object returned
        // by FormatRevision.abwg() rather than the live SectPr; the Read* helpers are still given
        // the section itself.
        if (hasRevisionSection)
            sectionProperties = section.SectPr.FormatRevision.abwg() as SectionProperties;
        else
            sectionProperties = section.SectPr;

        // The loop stops at the block's closing name or at end of input; text, whitespace and end
        // tags of children are skipped.
        while (reader.LocalName != BookmarkStart.b("", 19) && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }

            string elementName = reader.LocalName;
            if (elementName == BookmarkStart.b("", 19) || elementName == BookmarkStart.b("", 19))
            {
                // The reference attribute keys into ResourceEntries; the entry's key decides
                // header or footer, and its value names the part to load and builds pendingText.
                DictionaryEntry entry = ResourceEntries[reader.GetAttribute(BookmarkStart.b("", 19))];
                string headerFooterType = reader.GetAttribute(BookmarkStart.b("", 19), namespaceUris[BookmarkStart.b("", 19)]);
                bool isHeader = (string)entry.Key == BookmarkStart.b("", 19);
                ContentPart part = FindPart(BookmarkStart.b("", 19), entry.Value.ToString());
                pendingText = string.Concat(entry.Value.ToString(), BookmarkStart.b("", 19)).Replace(BookmarkStart.b("", 19), string.Empty);
                // Headers and footers go into document.LastSection, not into owner. pendingText
                // holds its value only while this call runs and is reset to empty right after.
                ReadHeaderFooter(document.LastSection.HeadersFooters, part, headerFooterType, isHeader);
                pendingText = string.Empty;
            }
            else if (elementName == BookmarkStart.b("", 19))
            {
                string breakType = reader.GetAttribute(BookmarkStart.b("", 19), namespaceUris[BookmarkStart.b("", 19)]);
                ApplySectionBreakType(section, breakType);
            }
            else if (elementName == BookmarkStart.b("", 19))
            {
                ReadPageSize(reader, section);
            }
            else if (elementName == BookmarkStart.b("", 19))
            {
                ReadPageMargins(reader, section);
            }
            else if (elementName == BookmarkStart.b("", 19))
            {
                ReadSectionFlags(reader, section);
            }
            else if (elementName == BookmarkStart.b("", 19))
            {
                // Here the element's presence alone sets the flag; no attribute is read.
                sectionProperties.agwb(true);
            }
            else if (elementName == BookmarkStart.b("", 19))
            {
                ReadPageBorders(reader, section);
            }
            else if (elementName == BookmarkStart.b("", 19))
            {
                ReadDocumentGrid(reader, section);
            }
            else if (elementName == BookmarkStart.b("", 19))
            {
                ReadVerticalAlignment(reader, section);
            }
            else if (elementName == BookmarkStart.b("", 19))
            {
                ReadLineNumbering(reader, section);
            }
            else if (elementName == BookmarkStart.b("", 19))
            {
                // The same note reader serves both note kinds: true here selects footnotes and
                // false in the next branch endnotes, with isSection true in both so the settings
                // land on the section.
                ReadNoteOptions2(reader, true, true);
            }
            else if (elementName == BookmarkStart.b("", 19))
            {
                ReadNoteOptions2(reader, false, true);
            }
            else if (elementName == BookmarkStart.b("", 19))
            {
                ReadTextDirection(reader, section);
            }
            else if (elementName == BookmarkStart.b("", 19))
            {
                // ShouldSkipElement's result is passed straight through here and in the next
                // setter, but negated in the one after.
                sectionProperties.agwq(ShouldSkipElement(reader));
            }
            else if (elementName == BookmarkStart.b("", 19))
            {
                ReadPageNumbering(reader, section);
            }
            else if (elementName == BookmarkStart.b("", 19))
            {
                sectionProperties.agxg(ShouldSkipElement(reader));
            }
            else if (elementName == BookmarkStart.b("", 19))
            {
                sectionProperties.agxd(!ShouldSkipElement(reader));
            }
            else if (elementName == BookmarkStart.b("", 19))
            {
                ReadFormatRevision(reader, section);
            }

            // Each child, handled or not, is followed by one Read and a whitespace skip, so
            // helpers return with the reader still on the element they handled or on its end.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    private void ReadFormatRevision(XmlReader reader, Section section)
    {
        // An empty revision element records nothing, so the section is not marked as changed.
        if (reader.IsEmptyElement)
            return;

        string author = reader.GetAttribute(BookmarkStart.b("", 1), namespaceUris[BookmarkStart.b("", 1)]);
        // The date attribute is parsed by NumberParser.adfv before the revision is built.
        DateTime date = NumberParser.adfv(reader.GetAttribute(BookmarkStart.b("", 1), namespaceUris[BookmarkStart.b("", 1)]));
        // A fresh SectionProperties for the same section becomes the revision's store, and
        // IsChangedFormat marks the live properties as revised.
        SectionProperties revisionProperties = new SectionProperties(section);
        section.SectPr.IsChangedFormat = true;
        section.SectPr.FormatRevision = new FormatRevision2(revisionProperties, author, date);
        reader.Read();
        SkipWhitespace(reader);

        // Only a following child whose name matches the block name is read, through a recursive
        // ReadBlock with the flag raised; the flag is cleared afterwards, returning later setters
        // to the live properties.
        if (reader.LocalName == BookmarkStart.b("", 1))
        {
            hasRevisionSection = true;
            ReadBlock(reader, section);
            hasRevisionSection = false;
        }
    }

    private void ReadHeaderFooter(HeadersFooters headersFooters, ContentPart part, string headerFooterType, bool isHeader)
    {
        IDocumentObject docObj = null;

        // The part is read through its own reader, and the EnterNamespace call is paired with the
        // ExitNamespace at the end.
        XmlReader reader = XmlReaderFactory.cnm(part.fch());
        EnterNamespace(reader, BookmarkStart.b("", 8));
        // One type value selects the first-page slot and another the even slot; any other value,
        // including a missing attribute, falls to the odd slot.
        if (headerFooterType == BookmarkStart.b("", 8))
        {
            if (isHeader)
                docObj = headersFooters.FirstPageHeader;
            else
                docObj = headersFooters.FirstPageFooter;
        }
        else if (headerFooterType == BookmarkStart.b("", 8))
        {
            if (isHeader)
                docObj = headersFooters.EvenHeader;
            else
                docObj = headersFooters.EvenFooter;
        }
        else
        {
            if (isHeader)
                docObj = headersFooters.OddHeader;
            else
                docObj = headersFooters.OddFooter;
        }

        if (docObj != null)
        {
            // MoveToContent skips the prolog so that ReadXmlContent starts on the root element.
            reader.MoveToContent();
            ReadXmlContent(reader, docObj);
        }
        ExitNamespace();
    }

    private void ReadNoteOptions2(XmlReader reader, bool isFootnote, bool isSection)
    {
        if (reader.IsEmptyElement)
            return;

        // The start element's name is kept so the loop below can stop at its matching end.
        EnterNamespace(reader, BookmarkStart.b("", 16));
        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        SectionProperties sectionProperties;
        // sectionProperties stays null for document-level options; each use of it below sits
        // behind an isSection check.
        if (!isSection)
            sectionProperties = null;
        else if (hasRevisionSection)
            sectionProperties = document.LastSection.SectPr.FormatRevision.abwg() as SectionProperties;
        else
            sectionProperties = document.LastSection.SectPr;

        while (reader.LocalName != elementName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }

            string localName = reader.LocalName;
            if (localName == BookmarkStart.b("", 16))
            {
                string position = reader.GetAttribute(BookmarkStart.b("", 16), namespaceUris[BookmarkStart.b("", 16)]);
                // A missing or empty position attribute is ignored. The first two position values
                // apply only to footnotes and are dropped for endnotes; the last two apply to both
                // kinds.
                if (!string.IsNullOrEmpty(position))
                {
                    if (position == BookmarkStart.b("", 16))
                    {
                        if (isFootnote)
                        {
                            if (isSection)
                                sectionProperties.agxu().azt(FootnotePosition.PrintImmediatelyBeneathText);
                            else
                                document.FootnoteOptions.azt(FootnotePosition.PrintImmediatelyBeneathText);
                        }
                    }
                    else if (position == BookmarkStart.b("", 16))
                    {
                        if (isFootnote)
                        {
                            if (isSection)
                                sectionProperties.agxu().azt(FootnotePosition.PrintAtBottomOfPage);
                            else
                                document.FootnoteOptions.azt(FootnotePosition.PrintAtBottomOfPage);
                        }
                    }
                    else if (position == BookmarkStart.b("", 16))
                    {
                        if (isFootnote)
                        {
                            if (isSection)
                                sectionProperties.agxu().azt(FootnotePosition.PrintAsEndOfDocument);
                            else
                                document.FootnoteOptions.azt(FootnotePosition.PrintAsEndOfDocument);
                        }
                        else
                        {
                            // Endnote settings go through agxt() on the section or EndnoteOptions
                            // on the document; footnote settings go through agxu() or
                            // FootnoteOptions. For example, isFootnote false and isSection true
                            // here call sectionProperties.agxt().azt(PrintAsEndOfDocument).
                            if (isSection)
                                sectionProperties.agxt().azt(FootnotePosition.PrintAsEndOfDocument);
                            else
                                document.EndnoteOptions.azt(FootnotePosition.PrintAsEndOfDocument);
                        }
                    }
                    else if (position == BookmarkStart.b("", 16))
                    {
                        if (isFootnote)
                        {
                            if (isSection)
                                sectionProperties.agxu().azt(FootnotePosition.PrintAsEndOfSection);
                            else
                                document.FootnoteOptions.azt(FootnotePosition.PrintAsEndOfSection);
                        }
                        else
                        {
                            if (isSection)
                                sectionProperties.agxt().azt(FootnotePosition.PrintAsEndOfSection);
                            else
                                document.EndnoteOptions.azt(FootnotePosition.PrintAsEndOfSection);
                        }
                    }
                }
            }
            else if (localName == BookmarkStart.b("", 16))
            {
                // Number format, restart and the remaining note options are passed on with the
                // same two flags, so each helper chooses the same footnote or endnote and section
                // or document target.
                ReadNumberFormat(reader, isFootnote, isSection);
            }
            else if (localName == BookmarkStart.b("", 16))
            {
                ReadNoteRestart(reader, isFootnote, isSection);
            }
            else if (localName == BookmarkStart.b("", 16))
            {
                ReadNoteOptions(reader, isFootnote, isSection);
            }

            reader.Read();
            SkipWhitespace(reader);
        }
        ExitNamespace();
    }
}
