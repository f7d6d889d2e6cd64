/*
 * Reads paragraph and section formatting from an XmlReader positioned on document markup and
 * copies it onto ParagraphFormat and Section objects. The paragraph methods read namespaced
 * attributes from the current element and assign a property only when its attribute is present.
 * ParseSectionElement walks the child nodes of a section element and hands each recognised child
 * to a helper by local name. For header and footer children it sets the shared header field, reads
 * the matching part through ReadHeaderFooter, and then clears the field.
 */
using System;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Documents;
using System.Xml;
using WelriTec.Formatting;
using WelriTec.ReadWriter;
using DocumentModelReaderWriter;
using System.Collections;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Collections;

internal partial class DocumentXmlReader : IDisposable
{
    #region ParseParagraphFormat section
    //Parse paragraph indents
    private void ParseIndents(XmlReader node, ParagraphFormat paraFormat)
    {
        // ReadLengthAttribute results are compared against float.MaxValue, which is treated as
        // "attribute absent" and leaves that property untouched.
        float indent = 0;
        // An element with no attributes leaves the format unchanged.
        if (node.AttributeCount == 0)
        {
            return;
        }
        indent = ReadLengthAttribute(node, XMLNodeNames.NodNameLeftIndent, XMLTags.XMLNamespace);
        if (indent != float.MaxValue)
            paraFormat.LeftIndent = indent;
        indent = ReadLengthAttribute(node, XMLNodeNames.NodNameRightIndent, XMLTags.XMLNamespace);
        if (indent != float.MaxValue)
            paraFormat.RightIndent = indent;
        indent = ReadLengthAttribute(node, XMLNodeNames.NodNameFirstLineIndent, XMLTags.XMLNamespace);
        if (indent != float.MaxValue)
            paraFormat.FirstLineIndent = indent;
        // The hanging value is read after the first-line value, so when both are present it wins
        // and is stored negated, e.g. a hanging value of 10 gives FirstLineIndent -10.
        indent = ReadLengthAttribute(node, XMLNodeNames.NodNameHanging, XMLTags.XMLNamespace);
        if (indent != float.MaxValue)
            paraFormat.FirstLineIndent = -indent;
        // Character-based indents are scaled by 20/100, so a raw value of 150 becomes 30.
        indent = ReadLengthAttribute(node, XMLNodeNames.NodNameLeftIndentChar, XMLTags.XMLNamespace);
        if (indent != float.MaxValue)
            paraFormat.LeftIndentChars = indent * 20f / 100f;
        indent = ReadLengthAttribute(node, XMLNodeNames.NodNameRightIndentChar, XMLTags.XMLNamespace);
        if (indent != float.MaxValue)
            paraFormat.RightIndentChars = indent * 20f / 100f;
        indent = ReadLengthAttribute(node, XMLNodeNames.NodNameFirstLineIndentChar, XMLTags.XMLNamespace);
        if (indent != float.MaxValue)
            paraFormat.FirstLineIndentChars = indent*20f/100f;
        // As with the plain hanging indent, a hanging character value overrides any first-line
        // character value and is stored negated: a raw value of 50 gives -10.
        indent = ReadLengthAttribute(node, XMLNodeNames.NodNameHangingChars, XMLTags.XMLNamespace);
        if (indent != float.MaxValue)
            paraFormat.FirstLineIndentChars = -(indent*20f/100f);
    }

    //Parse paragraph alignment
    private void ParseAlignment(XmlReader node, ParagraphFormat paraFormat)
    {
        string attribute = null;
        attribute = node.GetAttribute(XMLNodeNames.StrIElement, XMLTags.XMLNamespace);
        // A missing alignment attribute keeps the current alignment instead of resetting it.
        if (attribute == null)
        {
            return;
        }
        // IsBidi is read before the switch, so it must already be set on paraFormat before this
        // method runs.
        bool isBidi = paraFormat.IsBidi;
        switch (attribute)
        {
            case XMLNodeNames.StrAlignCenter: paraFormat.HorizontalAlignment = HorizontalAlignment.Center; break;
            // In a bidi paragraph the right value maps to Left, mirroring the default case below.
            case XMLNodeNames.StrAlignRight: paraFormat.HorizontalAlignment = isBidi ? HorizontalAlignment.Left : HorizontalAlignment.Right; break;
            case XMLNodeNames.StrAlignJustify: paraFormat.HorizontalAlignment = HorizontalAlignment.Justify; break;
            case XMLNodeNames.StrAlignDistribute: paraFormat.HorizontalAlignment = HorizontalAlignment.Distribute; break;
            case XMLNodeNames.StrAlignLowKashida: paraFormat.HorizontalAlignment = HorizontalAlignment.LowKashida; break;
            case XMLNodeNames.StrAlignHighKashida: paraFormat.HorizontalAlignment = HorizontalAlignment.HightKashida; break;
            case XMLNodeNames.StrAlignMediumKashida: paraFormat.HorizontalAlignment = HorizontalAlignment.MediumKashida; break;
            // Any unrecognised value falls back to the paragraph's starting side: Right when bidi,
            // Left otherwise.
            default: paraFormat.HorizontalAlignment = isBidi ? HorizontalAlignment.Right : HorizontalAlignment.Left; break;
        }
    }

    //Parse paragraph background
    void ApplyHeaderFooter(XmlReader node, ParagraphFormat paraFormat)
    {
        string attribute = null;
        // Each of the three attributes is applied independently, so an element carrying only one
        // of them changes only that property.
        attribute = node.GetAttribute(XMLNodeNames.StrSElementForeColor, XMLTags.XMLNamespace);
        if (attribute != null)
        {
            // The auto value clears the colour to Color.Empty instead of parsing it.
            if (attribute == XMLNodeNames.StrAuto)
                paraFormat.ForeColor = Color.Empty;
            else
                paraFormat.ForeColor = ParseColor(attribute);
        }
        attribute = node.GetAttribute(XMLNodeNames.StrIElementBackColor, XMLTags.XMLNamespace);
        if (attribute != null)
        {
            if (attribute == XMLNodeNames.StrAuto)
                paraFormat.BackColor = Color.Empty;
            else
                paraFormat.BackColor = ParseColor(attribute);
        }
        attribute = node.GetAttribute(XMLNodeNames.StrIElementTextureStyle, XMLTags.XMLNamespace);
        if (attribute != null)
        {
            paraFormat.TextureStyle = ParseTextureStyle(attribute);
        }
    }
    #endregion

    #region ParseSectionFormat section

    private void ParseSectionElement(XmlReader node, IDocumentObject entity)
    {
        // The reader must be positioned on the expected start element, otherwise an XmlException
        // is thrown.
        if (node.LocalName != XMLNodeNames.NodNameRich)
        {
            throw new XmlException(XMLNodeNames.ErrUnexpectedElement);
        }
        if (entity == null)
        {
            throw new ArgumentException(XMLNodeNames.ParamArmentNullExp);
        }
        // A self-closing element has no children, so the reader is left where it is.
        if (node.IsEmptyElement)
        {
            return;
        }
        node.Read();
        SkipWhitespace(node);
        // The loop ends when the reader reaches a node with the starting element's local name
        // again. Text, whitespace and end-element nodes are stepped over without dispatch.
        while (node.LocalName != XMLNodeNames.NodNameRich)
        {
            if (node.NodeType != XmlNodeType.Element)
            {
                node.Read();
                SkipWhitespace(node);
                continue;
            }
            switch (node.LocalName)
            {
                case XMLNodeNames.NodNameHeader:
                case XMLNodeNames.NodNameFooter:
                    // The element's attribute value is the key into entryMap. The entry's value
                    // names the part to load, and its key decides whether this is the first-page
                    // header or footer.
                    DictionaryEntry entry = entryMap[node.GetAttribute(XMLNodeNames.StrSElement)];
                    string location = node.GetAttribute(XMLNodeNames.StrIElement, XMLTags.XMLNamespace);
                    bool firstPage = ((string)entry.Key == XMLNodeNames.StrXElementColor1);
                    StreamBuffer buffer = FindPart(XMLNodeNames.StrPageNone, entry.Value.ToString());
                    // The header field is set only for the duration of ReadHeaderFooter and reset
                    // to empty straight afterwards. Content read for this part therefore sees the
                    // suffixed name.
                    header = entry.Value.ToString() + XMLNodeNames.StrHeaderSuffix;
                    // Headers and footers are attached to the document's last section, not to the
                    // entity argument.
                    ReadHeaderFooter(document.LastSection.HeadersFooters, buffer, location, firstPage);
                    header = string.Empty;
                    break;
                case XMLNodeNames.NodNameSectionType:
                    string sectionBreak = node.GetAttribute(XMLNodeNames.StrIElement, XMLTags.XMLNamespace);
                    ApplySectionBreak(entity as Section, sectionBreak);
                    break;
                case XMLNodeNames.NodNameSectionWidth:
                    ReadPageSizeAndOrientation(node, entity as Section);
                    break;
                case XMLNodeNames.NodNameSectionMargin:
                    ReadPageMargins(node, entity as Section);
                    break;
                case XMLNodeNames.NodNameColumnProperty:
                    ReadColumns(node, entity as Section);
                    break;
                case XMLNodeNames.NodNameDifferentOddEvenPages:
                    (entity as Section).PageSetup.DifferentFirstPageHeaderFooter=true;
                    break;
                case XMLNodeNames.NodNamePageBorders:
                    ReadPageBorders(node, entity as Section);
                    break;
                case XMLNodeNames.NodNameDocGrid:
                    ReadGridPitch(node, entity as Section);
                    break;
                case XMLNodeNames.NodNameVerticalAlignment:
                    ReadVerticalAlignment(node, entity as Section);
                    break;
                case XMLNodeNames.NodNameLines:
                    ReadLineNumbering(node, entity as Section);
                    break;
                case XMLNodeNames.NodNameFootnoteProperties:
                    // Footnote and endnote properties share one reader. The first flag is true for
                    // footnotes and false for endnotes, and the second flag is true in both cases.
                    ReadNotesProperties(node, true, true);
                    break;
                case XMLNodeNames.NodNameEndnoteProperties:
                    ReadNotesProperties(node, false, true);
                    break;
                case XMLNodeNames.NodNameParagraphProperty:
                    ReadTextDirection(node, entity as Section);
                    break;
                case XMLNodeNames.NodNameRtlGutter:
                    if (HasChildAttributes(node))
                        (entity as Section).PageSetup.Margins.Right += fontSize;
                    break;
                case XMLNodeNames.NodNamePageNumbering:
                    ReadPageNumbering(node, entity as Section);
                    break;
                case XMLNodeNames.NodNameBidi:
                    (entity as Section).PageSetup.Bidi=HasChildAttributes(node);
                    break;
                case XMLNodeNames.NodNameSectionProtection:
                    (entity as Section).ProtectForm=HasChildAttributes(node);
                    break;
            }
            // The reader advances past the current node after every dispatch, whether or not the
            // element was recognised.
            node.Read();
            SkipWhitespace(node);
        }
    }

    #endregion
}
