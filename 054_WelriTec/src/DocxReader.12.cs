using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
    private void ReadParagraphIndent(XmlReader reader, ParagraphFormat format)
    {
        // An element with no attributes leaves every indent property of the format exactly as it
        // was.
        if (reader.AttributeCount == 0)
        {
            return;
        }

        // Each of the eight reads below asks ReadTwipsAttribute for one attribute of the current
        // element and treats a result of float.MaxValue as "attribute absent", leaving that
        // property of the format unchanged; a later read can overwrite a property set by an
        // earlier one.
        float value = ReadTwipsAttribute(reader, BookmarkStart.ResolveString("緪세특꿬羮꿰", 1), namespaceUris[BookmarkStart.ResolveString("緪세특꿬羮꿰", 1)]);
        if (value != float.MaxValue)
        {
            format.LeftIndent = value;
        }

        value = ReadTwipsAttribute(reader, BookmarkStart.ResolveString("緪세특꿬羮꿰", 1), namespaceUris[BookmarkStart.ResolveString("緪세특꿬羮꿰", 1)]);
        if (value != float.MaxValue)
        {
            format.RightIndent = value;
        }

        value = ReadTwipsAttribute(reader, BookmarkStart.ResolveString("緪세특꿬羮꿰", 1), namespaceUris[BookmarkStart.ResolveString("緪세특꿬羮꿰", 1)]);
        if (value != float.MaxValue)
        {
            format.FirstLineIndent = value;
        }

        // This read runs after the FirstLineIndent read above, so when both attributes are present
        // this negated value wins; for example a value of 10 here ends as FirstLineIndent = -10.
        value = ReadTwipsAttribute(reader, BookmarkStart.ResolveString("緪세특꿬羮꿰", 1), namespaceUris[BookmarkStart.ResolveString("緪세특꿬羮꿰", 1)]);
        if (value != float.MaxValue)
        {
            format.FirstLineIndent = -value;
        }

        value = ReadTwipsAttribute(reader, BookmarkStart.ResolveString("緪세특꿬羮꿰", 1), namespaceUris[BookmarkStart.ResolveString("緪세특꿬羮꿰", 1)]);
        if (value != float.MaxValue)
        {
            // The character-based indents are scaled by 20/100, so a value of 50 becomes 50 * 20 /
            // 100 = 10.
            format.LeftIndentChars = ((value * 20f) / 100f);
        }

        value = ReadTwipsAttribute(reader, BookmarkStart.ResolveString("緪세특꿬羮꿰", 1), namespaceUris[BookmarkStart.ResolveString("緪세특꿬羮꿰", 1)]);
        if (value != float.MaxValue)
        {
            format.RightIndentChars = ((value * 20f) / 100f);
        }

        value = ReadTwipsAttribute(reader, BookmarkStart.ResolveString("緪세특꿬羮꿰", 1), namespaceUris[BookmarkStart.ResolveString("緪세특꿬羮꿰", 1)]);
        if (value != float.MaxValue)
        {
            format.FirstLineIndentChars = ((value * 20f) / 100f);
        }

        // As with FirstLineIndent, this negated value overrides the FirstLineIndentChars set just
        // above when both attributes exist; a value of 50 gives -10.
        value = ReadTwipsAttribute(reader, BookmarkStart.ResolveString("緪세특꿬羮꿰", 1), namespaceUris[BookmarkStart.ResolveString("緪세특꿬羮꿰", 1)]);
        if (value != float.MaxValue)
        {
            format.FirstLineIndentChars = -((value * 20f) / 100f);
        }
    }

    private void ReadParagraphAlignment(XmlReader reader, ParagraphFormat format)
    {
        // A missing attribute returns before any change, keeping the existing alignment, whereas a
        // present but unrecognised value falls through to Left below.
        string attribute = reader.GetAttribute(BookmarkStart.ResolveString("緪세특꿬羮꿰", 10), namespaceUris[BookmarkStart.ResolveString("緪세특꿬羮꿰", 10)]);
        if (attribute == null)
        {
            return;
        }

        // The lookup table lives in KeywordTables, so it is built only on the first call and
        // reused by every later call.
        if (KeywordTables.TokenTable102 == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(7)
            {
                { BookmarkStart.ResolveString("緪세특꿬羮꿰", 10), 0 },
                { BookmarkStart.ResolveString("緪세특꿬羮꿰", 10), 1 },
                { BookmarkStart.ResolveString("緪세특꿬羮꿰", 10), 2 },
                { BookmarkStart.ResolveString("緪세특꿬羮꿰", 10), 3 },
                { BookmarkStart.ResolveString("緪세특꿬羮꿰", 10), 4 },
                { BookmarkStart.ResolveString("緪세특꿬羮꿰", 10), 5 },
                { BookmarkStart.ResolveString("緪세특꿬羮꿰", 10), 6 }
            };
            KeywordTables.TokenTable102 = dictionary;
        }

        int num;
        // Values not in the table map to -1, which only the default branch handles.
        if (!KeywordTables.TokenTable102.TryGetValue(attribute, out num))
        {
            num = -1;
        }

        switch (num)
        {
            case 0:
                format.HorizontalAlignment = HorizontalAlignment.Center;
                break;

            case 1:
                format.HorizontalAlignment = HorizontalAlignment.Right;
                break;

            case 2:
                format.HorizontalAlignment = HorizontalAlignment.Justify;
                break;

            case 3:
                format.HorizontalAlignment = HorizontalAlignment.Distribute;
                break;

            case 4:
                format.HorizontalAlignment = HorizontalAlignment.LowKashida;
                break;

            case 5:
                format.HorizontalAlignment = HorizontalAlignment.HightKashida;
                break;

            case 6:
                format.HorizontalAlignment = HorizontalAlignment.MediumKashida;
                break;

            default:
                format.HorizontalAlignment = HorizontalAlignment.Left;
                break;
        }
    }

    private void ReadParagraphColors(XmlReader reader, ParagraphFormat format)
    {
        // Each of the three attributes is optional: when GetAttribute returns null the matching
        // property keeps its current value.
        string value = reader.GetAttribute(BookmarkStart.ResolveString("緪세특꿬羮꿰", 14), namespaceUris[BookmarkStart.ResolveString("緪세특꿬羮꿰", 14)]);
        if (value != null)
        {
            // One keyword value clears the colour to Color.Empty instead of being passed to
            // ParseColor.
            if (value == BookmarkStart.ResolveString("緪세特꿬羮꿰", 14))
            {
                format.ForeColor = Color.Empty;
            }
            else
            {
                format.ForeColor = ParseColor(value);
            }
        }

        value = reader.GetAttribute(BookmarkStart.ResolveString("緪세특꿬羮꿰", 14), namespaceUris[BookmarkStart.ResolveString("緪세특꿬羮꿰", 14)]);
        if (value != null)
        {
            if (value == BookmarkStart.ResolveString("緪세특꿬羮꿰", 14))
            {
                format.BackColor = Color.Empty;
            }
            else
            {
                format.BackColor = ParseColor(value);
            }
        }

        value = reader.GetAttribute(BookmarkStart.ResolveString("緪세특꿬羮꿰", 14), namespaceUris[BookmarkStart.ResolveString("緪세특꿬羮꿰", 14)]);
        if (value != null)
        {
            // The third attribute sets only the texture style; it does not touch either colour.
            format.TextureStyle = ParseTextureStyle(value);
        }
    }

    private void ReadSection(XmlReader reader, IDocumentObject owner)
    {
        // Guards: the reader must be positioned on the expected element and an owner must be
        // given; otherwise an exception is thrown before anything is read.
        if (reader.LocalName != BookmarkStart.ResolveString("緪세특꿬羮꿰", 16))
        {
            throw new XmlException(BookmarkStart.ResolveString("緪세특꿬羮꿰", 16));
        }
        if (owner == null)
        {
            throw new ArgumentException(BookmarkStart.ResolveString("緪세특꿬羮꿰", 16));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Moves past the start tag so the loop begins on the section's content rather than on the
        // element itself.
        reader.Read();
        SkipToElement(reader);

        // While inHeading is set, the simple flags handled below (cases 6, 14, 16 and 17) are
        // written into the revision's SectionFormat instead of the live SectPr; the other cases
        // always act on the section itself.
        Section section = owner as Section;
        SectionFormat item;
        if (inHeading)
        {
            // This relies on ReadSectionFormatRevision having already assigned FormatRevision
            // before calling back into this method.
            item = section.SectPr.FormatRevision.GetFormat() as SectionFormat;
        }
        else
        {
            item = section.SectPr;
        }

        // The loop stops on the next node whose local name matches the section element, which is
        // its closing tag, or at end of input.
        while (reader.LocalName != BookmarkStart.ResolveString("緪세특꿬羮꿰", 16) && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string value = reader.LocalName;
                if (KeywordTables.TokenTable103 == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(19)
                    {
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 0 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 1 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 2 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 3 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 4 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 5 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 6 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 7 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 8 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 9 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 10 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 11 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 12 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 13 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 14 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 15 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 16 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 17 },
                        { BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), 18 }
                    };
                    KeywordTables.TokenTable103 = dictionary;
                }

                int num;
                // Element names missing from the table are ignored, and the reader simply advances
                // past them.
                if (KeywordTables.TokenTable103.TryGetValue(value, out num))
                {
                    switch (num)
                    {
                        case 0:
                        case 1:
                        {
                            // Cases 0 and 1 share one path: the element's attribute selects an
                            // entry in this.entries, whose Key decides header versus footer and
                            // whose Value locates the part to read.
                            DictionaryEntry entry = this.entries[reader.GetAttribute(BookmarkStart.ResolveString("緪세특꿬羮꿰", 16))];
                            string type = reader.GetAttribute(BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), namespaceUris[BookmarkStart.ResolveString("緪세특꿬羮꿰", 16)]);
                            bool isHeader = (string)entry.Key == BookmarkStart.ResolveString("緪세특꿬羮꿰", 16);
                            AltChunkPart part = FindPart(BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), entry.Value.ToString());
                            // ValuePrefix is active only while this part is parsed and is reset to
                            // empty straight after, so content read later does not pick it up.
                            ValuePrefix = (entry.Value.ToString() + BookmarkStart.ResolveString("緪세특꿬羮꿰", 16)).Replace(BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), string.Empty);
                            // The header or footer is stored on the document's last section, not
                            // on the section argument.
                            ReadHeadersFooters(document.LastSection.HeadersFooters, part, type, isHeader);
                            ValuePrefix = string.Empty;
                            break;
                        }

                        case 2:
                        {
                            string breakType = reader.GetAttribute(BookmarkStart.ResolveString("緪세특꿬羮꿰", 16), namespaceUris[BookmarkStart.ResolveString("緪세특꿬羮꿰", 16)]);
                            ApplySectionBreak(section, breakType);
                            break;
                        }

                        case 3:
                            ReadPageOrientation(reader, section);
                            break;

                        case 4:
                            ReadPageMargins(reader, section);
                            break;

                        case 5:
                            ReadSectionProperties(reader, section);
                            break;

                        case 6:
                            item.SetNoEndnote(true);
                            break;

                        case 7:
                            ReadPageBorders(reader, section);
                            break;

                        case 8:
                            ReadDocumentGrid(reader, section);
                            break;

                        case 9:
                            ReadPageAlignment(reader, section);
                            break;

                        case 10:
                            ReadLineNumbering(reader, section);
                            break;

                        case 11:
                            // Cases 11 and 12 differ only in the first flag passed to
                            // ReadNoteSettings.
                            ReadNoteSettings(reader, true, true);
                            break;

                        case 12:
                            ReadNoteSettings(reader, false, true);
                            break;

                        case 13:
                            ReadTextDirection(reader, (IDocumentObject)section);
                            break;

                        case 14:
                            item.SetDifferentFirstPage(ReadToggleValue(reader));
                            break;

                        case 15:
                            ReadPageNumbering(reader, section);
                            break;

                        case 16:
                            item.SetBidi(ReadToggleValue(reader));
                            break;

                        case 17:
                            // The stored value is the inverse of the toggle, so a true toggle
                            // calls SetProtectForm(false).
                            item.SetProtectForm(!ReadToggleValue(reader));
                            break;

                        case 18:
                            ReadSectionFormatRevision(reader, section);
                            // A revision element causes a nested ReadSection call that fills the
                            // revision's format (see ReadSectionFormatRevision).
                            break;
                    }
                }
            }

            // Advancing happens for every node, element or not, so the loop always moves forward
            // even on unknown content.
            reader.Read();
            SkipToElement(reader);
        }
    }

    private void ReadSectionFormatRevision(XmlReader reader, Section section)
    {
        // An empty revision element returns without creating a revision or marking the format
        // changed.
        if (reader.IsEmptyElement)
        {
            return;
        }

        string author = reader.GetAttribute(BookmarkStart.ResolveString("緪세특꿬羮꿰", 15), namespaceUris[BookmarkStart.ResolveString("緪세특꿬羮꿰", 15)]);
        // The date attribute is parsed with the current culture by ValueConverter.
        DateTime dateTime = ValueConverter.ParseCurrentCultureDateTime(reader.GetAttribute(BookmarkStart.ResolveString("緪세특꿬羮꿰", 15), namespaceUris[BookmarkStart.ResolveString("緪세특꿬羮꿰", 15)]));
        SectionFormat content = new SectionFormat(section);
        ((WordAttrCollection)section.SectPr).IsChangedFormat = true;
        // The revision must be attached before ReadSection runs below, because ReadSection fetches
        // its target format from FormatRevision.GetFormat() when inHeading is set.
        section.SectPr.FormatRevision = new FormatRevision2(content, author, dateTime);
        reader.Read();
        SkipToElement(reader);

        // Only when the next element is a nested section-properties element is it read, with
        // inHeading raised for that call and lowered afterwards.
        if (reader.LocalName == BookmarkStart.ResolveString("緪세특꿬羮꿰", 15))
        {
            inHeading = true;
            ReadSection(reader, section);
            inHeading = false;
        }
    }

    private void ReadHeadersFooters(HeadersFooters headersFooters, AltChunkPart part, string type, bool isHeader)
    {
        IDocumentObject documentObject = null;
        // Each header or footer part gets its own reader over the part's stream, separate from the
        // main document reader.
        XmlReader reader = XmlReaderFactory.Create(part.GetStream());
        EnterNamespace(reader, BookmarkStart.ResolveString("緪세특꿬羮꿰", 6));

        // Two recognised type values select the first-page or even slot; any other value,
        // including null, selects the odd header or footer.
        if (type == BookmarkStart.ResolveString("緪세특꿬羮꿰", 6))
        {
            documentObject = isHeader ? headersFooters.FirstPageHeader : headersFooters.FirstPageFooter;
        }
        else if (type == BookmarkStart.ResolveString("緪세특꿬羮꿰", 6))
        {
            documentObject = isHeader ? headersFooters.EvenHeader : headersFooters.EvenFooter;
        }
        else
        {
            documentObject = isHeader ? headersFooters.OddHeader : headersFooters.OddFooter;
        }

        // If the chosen slot is null the part is not parsed, but PopNamespace below still runs to
        // balance the EnterNamespace call above.
        if (documentObject != null)
        {
            reader.MoveToContent();
            ParseElement(reader, documentObject);
        }

        PopNamespace();
    }
}
