/*
 * Writes the children of a paragraph-properties element into `xmlWriter`, taking values from a
 * `ParagraphFormat` and, when given, from its `Paragraph`. Most on/off properties are written only
 * when the format holds an explicit value for the key, and a false value is written with val set
 * to off. Elements go out in the order of the calls here, because WordprocessingML fixes the order
 * of these child elements. State is shared with other members through `xmlWriter`, `document` and
 * the `isFinished` flag, which limits how often conditional styles are written. After the
 * paragraph's own settings come the paragraph mark's run properties, section properties when
 * needed, tracked-change markup and extra XML.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;

internal partial class DocxParagraphInfo2010Serializer : IDisposable
{
    private void SerializeParaProp(ParagraphFormat format, Paragraph paragraph)
    {
        // Every element and attribute below is written in this namespace.
        string ns = ConstStringTable.NamespaceValue_Word2003Xml;

        // Without a paragraph the style stays null, so no pStyle is written and
        // `WriteParagraphProperties` receives null.
        IParagraphStyle style = null;
        if (paragraph != null)
        {
            style = paragraph.GetStyle();
        }

        // <w:pStyle>
        if (style != null && style.Name != WordAttribute.NormalStyleName)
        {
            xmlWriter.WriteStartElement(WordAttribute.pStyle, ns);
            Dictionary<string, string> dictId = document.StyleNameIds;
            // When the style name appears as a value in `StyleNameIds`, the written id is the key
            // that maps to that name and also equals `style.StyleId`. If no key matches both,
            // pStyle is closed with no val attribute.
            if (dictId.ContainsValue(style.Name))
            {
                foreach (string key in dictId.Keys)
                {
                    if (dictId[key] == style.Name && key == style.StyleId)
                    {
                        xmlWriter.WriteAttributeString(WordAttribute.w, WordAttribute.val, ns, key);
                        break;
                    }
                }
            }
            else
            {
                // For names not in the table, the name itself is used with every
                // `WordAttribute.space` occurrence removed.
                xmlWriter.WriteAttributeString(WordAttribute.w, WordAttribute.val, ns, style.Name.Replace(WordAttribute.space, string.Empty));
            }
            xmlWriter.WriteEndElement();
        }

        // `isFinished` lets `WriteConditionalStyles` run only once: clearing it here makes later
        // cell paragraphs skip the call until other code sets it back to true.
        if (paragraph != null && paragraph.IsInCell && isFinished)
        {
            isFinished = false;
            WriteConditionalStyles(paragraph);
        }

        // <w:keepNext>
        if (format.HasValue(10))
        {
            xmlWriter.WriteStartElement(WordAttribute.keepNext, ns);
            // An element with no val attribute means on, so val is added only for false.
            if (!format.KeepFollow)
            {
                xmlWriter.WriteAttributeString(WordAttribute.w, WordAttribute.val, ns, WordAttribute.off);
            }
            xmlWriter.WriteEndElement();
        }

        // <w:keepLines>
        if (format.HasValue(6))
        {
            xmlWriter.WriteStartElement(WordAttribute.keepLines, ns);
            if (!format.KeepLines)
            {
                xmlWriter.WriteAttributeString(WordAttribute.w, WordAttribute.val, ns, WordAttribute.off);
            }
            xmlWriter.WriteEndElement();
        }

        // Written only to switch wrapping off. A stored true value produces no element.
        if (format.HasValue(89) && !format.OverflowPunc)
        {
            xmlWriter.WriteStartElement(WordAttribute.wordWrap, ns);
            xmlWriter.WriteAttributeString(WordAttribute.w, WordAttribute.val, ns, WordAttribute.off);
            xmlWriter.WriteEndElement();
        }

        // <w:pageBreakBefore>
        if (format.HasValue(12))
        {
            xmlWriter.WriteStartElement(WordAttribute.pageBreakBefore, ns);
            if (!format.PageBreakBefore)
            {
                xmlWriter.WriteAttributeString(WordAttribute.w, WordAttribute.val, ns, WordAttribute.off);
            }
            xmlWriter.WriteEndElement();
        }

        // A frame on the format itself is always written. Otherwise the style's frame is written,
        // with the second argument true, only for a cell paragraph whose text body's owner's owner
        // is a `Table` that is not framed.
        if (format.IsFrame)
        {
            WriteFrameProperties(format);
        }
        else if (paragraph != null && paragraph.ParaStyle != null && paragraph.ParaStyle.ParagraphFormat != null
            && paragraph.ParaStyle.ParagraphFormat.IsFrame && paragraph.IsInCell)
        {
            Table table = paragraph.OwnerTextBody.Owner.Owner as Table;
            if (table != null && !table.IsFrame)
            {
                WriteFrameProperties(format, true);
            }
        }

        if (format.HasValue(11))
        {
            xmlWriter.WriteStartElement(WordAttribute.widowControl, ns);
            // Unlike keepNext, these always write an explicit val of on or off.
            xmlWriter.WriteAttributeString(WordAttribute.w, WordAttribute.val, ns, format.IsWidowControl ? WordAttribute.on : WordAttribute.off);
            xmlWriter.WriteEndElement();
        }

        //<w:autoSpaceDE>
        if (format.HasValue(81))
        {
            xmlWriter.WriteStartElement(WordAttribute.autoSpaceDE, ns);
            xmlWriter.WriteAttributeString(WordAttribute.w, WordAttribute.val, ns, format.AutoSpaceDE ? WordAttribute.on : WordAttribute.off);
            xmlWriter.WriteEndElement();
        }

        //<w:autoSpaceDN>
        if (format.HasValue(82))
        {
            xmlWriter.WriteStartElement(WordAttribute.autoSpaceDN, ns);
            xmlWriter.WriteAttributeString(WordAttribute.w, WordAttribute.val, ns, format.AutoSpaceDN ? WordAttribute.on : WordAttribute.off);
            xmlWriter.WriteEndElement();
        }

        if (format.HasValue(80))
        {
            xmlWriter.WriteStartElement(WordAttribute.adjustRightInd, ns);
            xmlWriter.WriteAttributeString(WordAttribute.w, WordAttribute.val, ns, format.AdjustRightIndent ? WordAttribute.on : WordAttribute.off);
            xmlWriter.WriteEndElement();
        }

        if (format.HasValue(90))
        {
            xmlWriter.WriteStartElement(WordAttribute.snapToGrid, ns);
            xmlWriter.WriteAttributeString(WordAttribute.w, WordAttribute.val, ns, format.SnapToGrid ? WordAttribute.on : WordAttribute.off);
            xmlWriter.WriteEndElement();
        }

        //<w:textAlignment>
        if (format.TextAlignment != TextAlignment.Auto)
        {
            xmlWriter.WriteStartElement(WordAttribute.textAlignment, ns);
            // The enum member's name is lowercased and used as the value. Auto is never written.
            xmlWriter.WriteAttributeString(WordAttribute.w, WordAttribute.val, ns, format.TextAlignment.ToString().ToLower());
            xmlWriter.WriteEndElement();
        }

        // These helpers run every time, and each one decides for itself whether to write anything.
        WriteListFormat(paragraph);
        WriteParagraphBorders(format, 8);
        WriteParagraphShading(format);
        WriteTabStops(format);

        if (format.HasValue(31))
        {
            xmlWriter.WriteStartElement(WordAttribute.bidi, ns);
            if (!format.IsBidi)
            {
                // When the value is false, val is `IsBidi` as lowercase text, "false". A true
                // value leaves the bare element.
                xmlWriter.WriteAttributeString(WordAttribute.w, WordAttribute.val, ns, format.IsBidi.ToString().ToLower());
            }
            xmlWriter.WriteEndElement();
        }

        WriteParagraphSpacing(format);
        WriteParagraphIndent(format);

        // There is no off form: the empty element appears only when the flag is true and a value
        // is stored.
        if (format.IsContextualSpacing && format.HasValue(71))
        {
            xmlWriter.WriteStartElement(WordAttribute.contextualSpacing, ns);
            xmlWriter.WriteEndElement();
        }

        WriteSuppressAutoHyphens(format);
        WriteMirrorIndents(format);
        WriteParagraphProperties(format, style);

        // <w:outlineLvl>
        if (format.HasValue(56) && (byte)format.OutlineLevel < 9)
        {
            xmlWriter.WriteStartElement(WordAttribute.outlineLvl, ns);
            // The level is cast to byte, and the check above skips 9 and higher. Levels 0 to 8 are
            // written as a single digit.
            xmlWriter.WriteAttributeString(WordAttribute.val, ns, ((byte)format.OutlineLevel).ToString());
            xmlWriter.WriteEndElement();
        }

        if (paragraph != null)
        {
            // The break character's format gives the run properties of the paragraph mark.
            WriteRunProperties(paragraph.BreakCharacterFormat);
        }

        // Section properties go on the last paragraph of a section's body, except in headers and
        // footers and in the final section, whose `NextSibling` is null.
        if (paragraph != null && paragraph.NextSibling == null && paragraph.OwnerTextBody != null
            && !(paragraph.OwnerTextBody is HeaderFooter))
        {
            Section section = paragraph.OwnerTextBody.Owner as Section;
            if (section != null && section.NextSibling != null)
            {
                string text = NormalizeLineEndings(paragraph.Text);
                // If the normalized text still contains a carriage return, the section element is
                // not written here.
                if (!text.Contains("\r"))
                {
                    WriteSection(section);
                }
            }
        }

        if (format.IsChangedFormat)
        {
            // A tracked format change writes pPrChange with its author around an empty pPr. The
            // two end calls close pPr first, then pPrChange.
            WriteElementWithAuthor(WordAttribute.pPrChange);
            xmlWriter.WriteStartElement(WordAttribute.pPr, ns);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        // Extra XML held by the format is written last, after all the standard elements.
        WriteXmlProperties(format);
    }
}
