/*
 * Reads paragraph and section formatting from XML into the document model, working on an XmlReader
 * positioned on the element being handled. The paragraph helpers read attributes of the current
 * element and copy only those that are present onto a ParagraphFormat, leaving the rest as they
 * were. ReadSectionProperties walks the children of a sectPr element, dispatching each by local
 * name through a lookup table built on first use, and loads each referenced header or footer part
 * through ReadHeadersFooters. A section revision sets InFormatRevision and re-enters
 * ReadSectionProperties, so the same child handlers fill the revision's format instead of the live
 * one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class TxtDocumentParser : IDisposable
{
    /// <summary>
    /// Copies indent attributes onto paraFormat, treating float.MaxValue from ReadTwipsAttribute as
    /// the no-value marker, so an absent attribute leaves its property unchanged.
    /// </summary>
    private void ReadParagraphIndent(XmlReader xmlreader, ParagraphFormat paraFormat)
    {
        // An element with no attributes has nothing to read, so the lookups are skipped.
        if (xmlreader.AttributeCount == 0)
        {
            return;
        }

        float val = ReadTwipsAttribute(xmlreader, "left", attributeNames["left"]);
        if (val != float.MaxValue)
        {
            paraFormat.LeftIndent = val;
        }

        val = ReadTwipsAttribute(xmlreader, "right", attributeNames["right"]);
        if (val != float.MaxValue)
        {
            paraFormat.RightIndent = val;
        }

        val = ReadTwipsAttribute(xmlreader, "", attributeNames[""]);
        if (val != float.MaxValue)
        {
            paraFormat.FirstLineIndent = val;
        }

        // This second read also writes FirstLineIndent, but negated; when both attributes are
        // present, this later value wins.
        val = ReadTwipsAttribute(xmlreader, "", attributeNames[""]);
        if (val != float.MaxValue)
        {
            paraFormat.FirstLineIndent = -val;
        }

        val = ReadTwipsAttribute(xmlreader, "", attributeNames[""]);
        if (val != float.MaxValue)
        {
            // Multiplying by 20 and dividing by 100 scales the read value by one fifth, for
            // example 250 becomes 50.
            paraFormat.LeftIndentChars = val * 20f / 100f;
        }

        val = ReadTwipsAttribute(xmlreader, "", attributeNames[""]);
        if (val != float.MaxValue)
        {
            paraFormat.RightIndentChars = val * 20f / 100f;
        }

        val = ReadTwipsAttribute(xmlreader, "", attributeNames[""]);
        if (val != float.MaxValue)
        {
            paraFormat.FirstLineIndentChars = val * 20f / 100f;
        }

        // Like the pair above, this negated read runs last, so it overrides the
        // FirstLineIndentChars set just before it.
        val = ReadTwipsAttribute(xmlreader, "", attributeNames[""]);
        if (val != float.MaxValue)
        {
            paraFormat.FirstLineIndentChars = -(val * 20f / 100f);
        }
    }

    /// <summary>
    /// Maps the val attribute to a HorizontalAlignment through a name-to-index table and a switch;
    /// a missing attribute leaves the current alignment untouched.
    /// </summary>
    private void ReadParagraphAlignment(XmlReader xmlreader, ParagraphFormat paraFormat)
    {
        string val = xmlreader.GetAttribute("val", attributeNames["val"]);
        if (val == null)
        {
            return;
        }

        // The table lives on AttributeLookup and is filled only on first use, so every later call
        // reuses the same dictionary.
        if (AttributeLookup.AlignmentValues == null)
        {
            Dictionary<string, int> values = new Dictionary<string, int>(7);
            values.Add("start", 0);
            values.Add("end", 1);
            values.Add("center", 2);
            values.Add("distribute", 3);
            values.Add("both", 4);
            values.Add("highKashida", 5);
            values.Add("mediumKashida", 6);
            AttributeLookup.AlignmentValues = values;
        }

        int index;
        // A value not in the table falls back to Left rather than leaving the previous alignment.
        if (!AttributeLookup.AlignmentValues.TryGetValue(val, out index))
        {
            paraFormat.HorizontalAlignment = HorizontalAlignment.Left;
            return;
        }

        switch (index)
        {
            case 0:
                paraFormat.HorizontalAlignment = HorizontalAlignment.Center;
                break;
            case 1:
                paraFormat.HorizontalAlignment = HorizontalAlignment.Right;
                break;
            case 2:
                paraFormat.HorizontalAlignment = HorizontalAlignment.Justify;
                break;
            case 3:
                paraFormat.HorizontalAlignment = HorizontalAlignment.Distribute;
                break;
            case 4:
                paraFormat.HorizontalAlignment = HorizontalAlignment.LowKashida;
                break;
            case 5:
                paraFormat.HorizontalAlignment = HorizontalAlignment.HightKashida;
                break;
            case 6:
                paraFormat.HorizontalAlignment = HorizontalAlignment.MediumKashida;
                break;
            default:
                paraFormat.HorizontalAlignment = HorizontalAlignment.Left;
                break;
        }
    }

    /// <summary>
    /// Reads up to three shading attributes; each one that is absent (null) leaves its property
    /// unchanged, while an empty string clears a color instead of parsing it.
    /// </summary>
    private void ReadParagraphShading(XmlReader xmlreader, ParagraphFormat paraFormat)
    {
        string fillColor = xmlreader.GetAttribute("", attributeNames[""]);
        if (fillColor != null)
        {
            if (fillColor != "")
            {
                paraFormat.ForeColor = ParseColor(fillColor);
            }
            else
            {
                paraFormat.BackColor = Color.Empty;
            }
        }

        fillColor = xmlreader.GetAttribute("fill", attributeNames["fill"]);
        if (fillColor != null)
        {
            if (fillColor != "")
            {
                paraFormat.BackColor = ParseColor(fillColor);
            }
            else
            {
                paraFormat.ForeColor = Color.Empty;
            }
        }

        fillColor = xmlreader.GetAttribute("", attributeNames[""]);
        if (fillColor != null)
        {
            // Any non-null value, including an empty string, is passed to ParseTextureStyle.
            paraFormat.TextureStyle = ParseTextureStyle(fillColor);
        }
    }

    /// <summary>
    /// Fills the format of a section from the children of a sectPr element, advancing the reader
    /// until it next reaches a node named sectPr, normally the closing tag.
    /// </summary>
    private void ReadSectionProperties(XmlReader xmlreader, IDocumentObject doc)
    {
        // The reader must be positioned on the opening sectPr element, and a null target is
        // rejected before any reading starts.
        if (xmlreader.LocalName != "sectPr")
        {
            throw new XmlException("");
        }
        if (doc == null)
        {
            throw new ArgumentException("");
        }
        // A self-closing sectPr has no children and no closing tag, so reading on would run past
        // the element.
        if (xmlreader.IsEmptyElement)
        {
            return;
        }

        xmlreader.Read();
        SkipWhitespaceNodes(xmlreader);

        Section section = doc as Section;
        SectionFormat format;
        // While a revision is being read, settings go into the format held by the revision and not
        // into the live SectPr; ReadSectionRevision sets this flag.
        if (InFormatRevision)
        {
            format = section.SectPr.FormatRevision.GetFormat() as SectionFormat;
        }
        else
        {
            format = section.SectPr;
        }

        while (xmlreader.LocalName != "sectPr")
        {
            // Reaching the end of the input before a closing sectPr ends the loop without an
            // error.
            if (xmlreader.EOF)
            {
                return;
            }

            if (xmlreader.NodeType == XmlNodeType.Element)
            {
                string name = xmlreader.LocalName;
                if (name != null)
                {
                    // Like the alignment table, this name-to-index table is built once and shared
                    // through AttributeLookup.
                    if (AttributeLookup.SectionElements == null)
                    {
                        Dictionary<string, int> elements = new Dictionary<string, int>(19);
                        elements.Add("headerReference", 0);
                        elements.Add("footerReference", 1);
                        elements.Add("type", 2);
                        elements.Add("", 3);
                        elements.Add("", 4);
                        elements.Add("", 5);
                        elements.Add("", 6);
                        elements.Add("", 7);
                        elements.Add("", 8);
                        elements.Add("", 9);
                        elements.Add("", 10);
                        elements.Add("", 11);
                        elements.Add("", 12);
                        elements.Add("", 13);
                        elements.Add("", 14);
                        elements.Add("", 15);
                        elements.Add("", 16);
                        elements.Add("", 17);
                        elements.Add("sectPrChange", 18);
                        AttributeLookup.SectionElements = elements;
                    }

                    int index;
                    // Child elements whose names are not in the table are skipped without any
                    // error.
                    if (AttributeLookup.SectionElements.TryGetValue(name, out index))
                    {
                        switch (index)
                        {
                            case 0:
                            case 1:
                            {
                                // Header and footer references are resolved through Entries, whose
                                // key tells a header from a footer and whose value locates the
                                // part to read.
                                DictionaryEntry entry = Entries[xmlreader.GetAttribute("")];
                                string headerFooterType = xmlreader.GetAttribute("type", attributeNames["type"]);
                                bool isHeader = (string)entry.Key == "";
                                AltChunkPart part = FindPart("", entry.Value.ToString());
                                // elementPrefix is set only for the duration of the header or
                                // footer read and reset to empty afterwards, so later elements are
                                // not affected by it.
                                elementPrefix = string.Concat(entry.Value.ToString(), "").Replace("", string.Empty);
                                // The content is placed into the headers and footers of the
                                // document's last section, not of the section argument.
                                ReadHeadersFooters(document.LastSection.HeadersFooters, part, headerFooterType, isHeader);
                                elementPrefix = string.Empty;
                                break;
                            }
                            case 2:
                            {
                                string breakType = xmlreader.GetAttribute("val", attributeNames["val"]);
                                SetSectionBreakType(section, breakType);
                                break;
                            }
                            case 3:
                                ReadPageOrientation(xmlreader, section);
                                break;
                            case 4:
                                ReadPageMargins(xmlreader, section);
                                break;
                            case 5:
                                ReadSectionProperties(xmlreader, section);
                                break;
                            case 6:
                                format.SetTitlePage(true);
                                break;
                            case 7:
                                ReadPageBorders(xmlreader, section);
                                break;
                            case 8:
                                ReadDocumentGrid(xmlreader, section);
                                break;
                            case 9:
                                ReadPageVerticalAlignment(xmlreader, section);
                                break;
                            case 10:
                                ReadLineNumbering(xmlreader, section);
                                break;
                            case 11:
                                ReadNoteProperties(xmlreader, true, true);
                                break;
                            case 12:
                                ReadNoteProperties(xmlreader, false, true);
                                break;
                            case 13:
                                ReadTextDirection(xmlreader, (IDocumentObject)section);
                                break;
                            case 14:
                                format.SetBidi(ParseBoolValue(xmlreader));
                                break;
                            case 15:
                                ReadPageNumberStyle(xmlreader, section);
                                break;
                            case 16:
                                format.SetRtlGutter(ParseBoolValue(xmlreader));
                                break;
                            case 17:
                                // The flag is stored inverted: a true value read here turns form
                                // protection off.
                                format.SetFormProtection(!ParseBoolValue(xmlreader));
                                break;
                            case 18:
                                ReadSectionRevision(xmlreader, section);
                                break;
                        }
                    }
                }
            }

            // Every pass advances past the current node and any whitespace, so handlers that do
            // not move the reader still make progress.
            xmlreader.Read();
            SkipWhitespaceNodes(xmlreader);
        }
    }

    /// <summary>
    /// Records a format revision on the section, with author and date, then reads the nested sectPr
    /// into that revision's format.
    /// </summary>
    private void ReadSectionRevision(XmlReader xmlreader, Section section)
    {
        if (xmlreader.IsEmptyElement)
        {
            return;
        }

        string val = xmlreader.GetAttribute("author", attributeNames["author"]);
        DateTime date = DateParser.ParseDateTime(xmlreader.GetAttribute("date", attributeNames["date"]));
        // The revision is built and assigned before the nested read because ReadSectionProperties
        // fetches its target through FormatRevision.GetFormat() while InFormatRevision is set.
        SectionFormat rev = new SectionFormat(section);
        ((WordAttrCollection)section.SectPr).IsChangedFormat = true;
        section.SectPr.FormatRevision = new RevisionInfo(rev, val, date);
        xmlreader.Read();
        SkipWhitespaceNodes(xmlreader);

        // Only a nested sectPr element is read; any other next element leaves the revision with
        // the format created above.
        if (xmlreader.LocalName == "sectPr")
        {
            // The flag is set just for the nested call and cleared right after it, so later sectPr
            // elements write to the live format again.
            InFormatRevision = true;
            ReadSectionProperties(xmlreader, (IDocumentObject)section);
            InFormatRevision = false;
        }
    }

    /// <summary>
    /// Parses a separate part stream into one of the six header or footer slots, chosen by type and
    /// by isHeader.
    /// </summary>
    private void ReadHeadersFooters(HeadersFooters headersFooters, AltChunkPart part, string headerFooterType, bool isHeader)
    {
        IDocumentObject headerFooter = null;
        XmlReader reader = XmlReaderFactory.Create(part.GetStream());
        // The namespace pushed here is popped at the end, so the namespace state is the same after
        // the call as before it.
        PushNamespace(reader, "");

        // Only "first" and "even" are matched; any other value, including null, selects the odd
        // (default) header or footer.
        switch (headerFooterType)
        {
            case "first":
                headerFooter = isHeader ? (IDocumentObject)headersFooters.FirstPageHeader : headersFooters.FirstPageFooter;
                break;
            case "even":
                headerFooter = isHeader ? (IDocumentObject)headersFooters.EvenHeader : headersFooters.EvenFooter;
                break;
            default:
                headerFooter = isHeader ? (IDocumentObject)headersFooters.OddHeader : headersFooters.OddFooter;
                break;
        }

        // When the chosen slot is null the part is not parsed, but the namespace is still popped.
        if (headerFooter != null)
        {
            reader.MoveToContent();
            ReadDocumentXml(reader, headerFooter);
        }

        PopNamespace();
    }
}
