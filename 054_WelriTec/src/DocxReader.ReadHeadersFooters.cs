/*
 * Reads a section's properties element from an XmlReader and applies each recognised child element
 * to a Section, its SectionFormat or the document-wide note options. ReadSectionElement walks the
 * children and hands each one to a helper or a format setter. Header and footer references are
 * resolved through the entries table to a part, which ApplyHeaderFooter parses into one slot of
 * the last section's HeadersFooters. The shared inHeaderFooter flag is raised only by
 * ReadFormatRevision around a nested ReadSectionElement call, so that while it is set, properties
 * go into the revision's SectionFormat instead of the section's live SectPr. ReadHeadersFooters
 * uses the same flag when it is asked to write note settings into a section format.
 */
using System;
using System.Collections;
using System.Xml;
using WelriTec;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
    private void ReadSectionElement(XmlReader reader, IDocumentObject owner)
    {
        // The reader must sit on the section element's start tag, and owner must be non-null. An
        // empty element adds nothing, so the method returns before moving the reader.
        if (reader.LocalName != BookmarkStart.b("", 8))
            throw new XmlException(BookmarkStart.b("", 8));
        if (owner == null)
            throw new ArgumentException(BookmarkStart.b("", 8));
        if (reader.IsEmptyElement)
            return;

        // Steps onto the first child node so that the loop below starts inside the element.
        reader.Read();
        SkipWhitespace(reader);

        SectionFormat format;
        // The flag is set only during ReadFormatRevision, so the properties read here land in the
        // SectionFormat taken from the revision record and not in the section's current SectPr.
        if (inHeaderFooter)
            format = (owner as Section).SectPr.FormatRevision.ᜀ() as SectionFormat;
        else
            format = (owner as Section).SectPr;

        // Each pass moves forward one node. The loop ends at the first node whose local name
        // equals the section element name, which is normally the closing tag, or at the end of the
        // input.
        while (reader.LocalName != BookmarkStart.b("", 8) && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "headerReference":
                    case "footerReference":
                        // The attribute value is a key into entries. The entry's Key decides
                        // whether this is a header or a footer, and its Value names the part to
                        // load.
                        DictionaryEntry entry = entries[reader.GetAttribute(BookmarkStart.b("", 8))];
                        // This attribute value is passed on as ApplyHeaderFooter's type, which
                        // picks the first-page, even-page or default slot.
                        string rsID = reader.GetAttribute(BookmarkStart.b("", 8), attributeNames[BookmarkStart.b("", 8)]);
                        bool isHeader = (string)entry.Key == BookmarkStart.b("", 8);
                        AltChunkPart part = FindPart(BookmarkStart.b("", 8), entry.Value.ToString());
                        // ValuePrefix stays set only while the part is parsed and is cleared
                        // straight afterwards, so later content parsing does not pick it up. The
                        // target is the document's last section, not owner.
                        ValuePrefix = (entry.Value.ToString() + BookmarkStart.b("", 8)).Replace(BookmarkStart.b("", 8), string.Empty);
                        ApplyHeaderFooter(document.LastSection.HeadersFooters, part, rsID, isHeader);
                        ValuePrefix = string.Empty;
                        break;
                    case "pgSz":
                        string breakValue = reader.GetAttribute(BookmarkStart.b("", 8), attributeNames[BookmarkStart.b("", 8)]);
                        ApplySectionBreak(owner as Section, breakValue);
                        break;
                    case "pgMar":
                        ReadPageOrientation(reader, owner as Section);
                        break;
                    case "cols":
                        ReadPageMargins(reader, owner as Section);
                        break;
                    case "formProt":
                        // A nested element with this name is read recursively with the same owner
                        // and the same flag state.
                        ReadSectionElement(reader, owner as Section);
                        break;
                    case "vAlign":
                        // The flag is set to true whatever the element contains.
                        format.SetNoEndnote(true);
                        break;
                    case "noEndnote":
                        ReadPageBorders(reader, owner as Section);
                        break;
                    case "ftnProps":
                        ReadDocGrid(reader, owner as Section);
                        break;
                    case "docGrid":
                        ReadPageAlignment(reader, owner as Section);
                        break;
                    case "linesPitch":
                        ReadLineNumbering(reader, owner as Section);
                        break;
                    case "pgBorders":
                        // Both of these cases write note settings in revision mode. Only the first
                        // one treats them as footnote settings.
                        ReadHeadersFooters(reader, true, true);
                        break;
                    case "textDirection":
                        ReadHeadersFooters(reader, false, true);
                        break;
                    case "bidi":
                        ReadTextDirection(reader, (owner as Section));
                        break;
                    case "rtlGutter":
                        // Stores the boolean read from the element under attribute key 2410 of the
                        // chosen format.
                        format.SetAttr(2410, ReadBoolValue(reader));
                        break;
                    case "paperSrc":
                        ReadPageNumbering(reader, owner as Section);
                        break;
                    case "type":
                        format.SetBidi(ReadBoolValue(reader));
                        break;
                    case "titlePg":
                        // The value read is inverted before it is stored.
                        format.SetProtectForm(!ReadBoolValue(reader));
                        break;
                    case "endnotePr":
                        ReadFormatRevision(reader, owner as Section);
                        break;
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Records a section format revision and reads its nested properties into a fresh
    /// SectionFormat, leaving the section's current format as it is.
    /// </summary>
    private void ReadFormatRevision(XmlReader reader, Section section)
    {
        // With an empty element, no revision is recorded and IsChangedFormat is left unchanged.
        if (reader.IsEmptyElement)
            return;

        string author = reader.GetAttribute(BookmarkStart.b("", 8), attributeNames[BookmarkStart.b("", 8)]);
        DateTime date = XmlDateConverter.ToDateTime(reader.GetAttribute(BookmarkStart.b("", 8), attributeNames[BookmarkStart.b("", 8)]));
        // The new format belongs to the section and is wrapped together with the author and the
        // parsed date. The nested ReadSectionElement call fills it through the FormatRevision
        // property.
        SectionFormat format = new SectionFormat(section);
        section.SectPr.IsChangedFormat = true;
        section.SectPr.FormatRevision = new FormatRevisionInfo(format, author, date);
        reader.Read();
        SkipWhitespace(reader);

        // The nested properties are read only when the first child has the expected name. The flag
        // is cleared once that read returns.
        if (reader.LocalName == BookmarkStart.b("", 8))
        {
            inHeaderFooter = true;
            ReadSectionElement(reader, section);
            inHeaderFooter = false;
        }
    }

    /// <summary>
    /// Parses a header or footer part into one slot of the given HeadersFooters. The slot is chosen
    /// by type and isHeader.
    /// </summary>
    private void ApplyHeaderFooter(HeadersFooters headersFooters, AltChunkPart part, string type, bool isHeader)
    {
        IDocumentObject target = null;
        // The part's stream gets its own reader. The namespace pushed here is popped at the end of
        // the method, whether or not a target was found.
        XmlReader reader = XmlReaderFactory.ᜀ(part.GetStream());
        PushNamespace(reader, BookmarkStart.b("", 15));
        // "first" and "even" pick their own slots. Any other value, including null, falls to the
        // odd slots. For example, type "even" with isHeader false selects EvenFooter.
        switch (type)
        {
            case "first":
                if (!isHeader)
                {
                    target = headersFooters.FirstPageFooter;
                    break;
                }
                target = headersFooters.FirstPageHeader;
                break;
            case "even":
                if (!isHeader)
                {
                    target = headersFooters.EvenFooter;
                    break;
                }
                target = headersFooters.EvenHeader;
                break;
            case "default":
            default:
                if (!isHeader)
                {
                    target = headersFooters.OddFooter;
                    break;
                }
                target = headersFooters.OddHeader;
                break;
        }
        if (target != null)
        {
            // Skips the XML declaration and any leading nodes, so that ParseElement starts at the
            // part's root element.
            reader.MoveToContent();
            ParseElement(reader, target);
        }
        PopNamespace();
    }

    /// <summary>
    /// Reads a footnote or endnote properties element. The settings go to the document's
    /// FootnoteOptions or EndnoteOptions, or, when isRevision is true, to the corresponding objects
    /// of a section format.
    /// </summary>
    private void ReadHeadersFooters(XmlReader reader, bool isFootnote, bool isRevision)
    {
        if (reader.IsEmptyElement)
            return;

        PushNamespace(reader, BookmarkStart.b("", 0));
        // The element's own name is kept so that the loop stops at its closing tag.
        string endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        // Without isRevision, format stays null and only the document-level options are touched.
        SectionFormat format = null;
        if (isRevision)
        {
            if (inHeaderFooter)
                format = document.LastSection.SectPr.FormatRevision.ᜀ() as SectionFormat;
            else
                format = document.LastSection.SectPr;
        }

        while (reader.LocalName != endName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == BookmarkStart.b("", 0))
                {
                    string position = reader.GetAttribute(BookmarkStart.b("", 0), attributeNames[BookmarkStart.b("", 0)]);
                    if (!string.IsNullOrEmpty(position))
                    {
                        // The first position value is applied only when isFootnote is true. The
                        // last two values are applied to either footnotes or endnotes.
                        if (position == BookmarkStart.b("", 0))
                        {
                            if (isFootnote)
                            {
                                if (isRevision)
                                    format.lsf().ᜀ(FootnotePosition.PrintImmediatelyBeneathText);
                                else
                                    document.FootnoteOptions.ᜀ(FootnotePosition.PrintImmediatelyBeneathText);
                            }
                        }
                        else if (position == BookmarkStart.b("", 0))
                        {
                            if (isFootnote)
                            {
                                if (isRevision)
                                    format.lsf().ᜀ(FootnotePosition.PrintAtBottomOfPage);
                                else
                                    document.FootnoteOptions.ᜀ(FootnotePosition.PrintAtBottomOfPage);
                            }
                        }
                        else if (position == BookmarkStart.b("", 0))
                        {
                            if (isFootnote)
                            {
                                if (isRevision)
                                    format.lsf().ᜀ(FootnotePosition.PrintAsEndOfDocument);
                                else
                                    document.FootnoteOptions.ᜀ(FootnotePosition.PrintAsEndOfDocument);
                            }
                            else
                            {
                                if (isRevision)
                                    format.ᜯ().ᜀ(FootnotePosition.PrintAsEndOfDocument);
                                else
                                    document.EndnoteOptions.ᜀ(FootnotePosition.PrintAsEndOfDocument);
                            }
                        }
                        else if (position == BookmarkStart.b("", 0))
                        {
                            if (isFootnote)
                            {
                                if (isRevision)
                                    format.lsf().ᜀ(FootnotePosition.PrintAsEndOfSection);
                                else
                                    document.FootnoteOptions.ᜀ(FootnotePosition.PrintAsEndOfSection);
                            }
                            else
                            {
                                if (isRevision)
                                    format.ᜯ().ᜀ(FootnotePosition.PrintAsEndOfSection);
                                else
                                    document.EndnoteOptions.ᜀ(FootnotePosition.PrintAsEndOfSection);
                            }
                        }
                    }
                }
                else if (name == BookmarkStart.b("", 0))
                {
                    // The remaining child elements go to helpers that receive the same isFootnote
                    // and isRevision flags.
                    ReadFootnoteOptions(reader, isFootnote, isRevision);
                }
                else if (name == BookmarkStart.b("", 0))
                {
                    ReadFootnoteRestart(reader, isFootnote, isRevision);
                }
                else if (name == BookmarkStart.b("", 0))
                {
                    ApplyNoteOptions(reader, isFootnote, isRevision);
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
        // Balances the PushNamespace call made at the start of the method.
        PopNamespace();
    }
}
