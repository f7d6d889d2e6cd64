/*
 * Reads a paragraph-properties element from an XmlReader into a ParagraphFormat. The main method
 * walks the element's children in document order and sends each one either to a property setter or
 * to a helper reader. Child elements it does not recognise are kept in XmlProps2010 as captured
 * nodes. ReadFrame and its helpers read attributes from the reader's current element and are
 * called from the same loop. Every element and attribute name is looked up through BookmarkStart.b
 * with a numeric key, and that key differs from method to method.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Globalization;
using WelriTec.Interface;

/// <summary>
/// Word Open Xml READER
/// </summary>
internal partial class WordprocessingReader : IDisposable
{
    #region methods

    /// <summary>
    /// Reads the "w:pPr" element.
    /// </summary>
    /// <param name="xtr">Xml Tree</param>
    private void ReadParagraphProperties(XmlReader xtr, ParagraphFormat format)
    {
        // These are declared before the loop so the style, border and kinsoku cases can reuse
        // them. The value 19 is the key passed to BookmarkStart.b for every name lookup in this
        // method.
        string styleText = null;
        IParagraphStyle pg = null;
        Borders borders = null;
        string kinsoku = null;
        int level = 19;

        // The reader must be positioned on the expected element, otherwise an XmlException is
        // thrown. A null format raises an ArgumentException before anything is read.
        if (xtr.LocalName != BookmarkStart.b("", level) && xtr.LocalName != BookmarkStart.b("", level))
            throw new XmlException(BookmarkStart.b("", level));
        if (format == null)
            throw new ArgumentException(BookmarkStart.b("", level));
        // An empty element has no children, so the method returns and leaves the reader on that
        // element.
        if (xtr.IsEmptyElement)
            return;

        // The starting name marks the end of the loop: reading stops at the next node with this
        // local name, which is normally the element's own end tag.
        string elementName = xtr.LocalName;
        bool isCaptured = false;
        xtr.Read();
        SkipWhitespaceNodes(xtr);

        // If the first child is an element with the looked-up name, it is read recursively into
        // the same format before the main loop starts, and the reader is then moved past it.
        if (xtr.LocalName == BookmarkStart.b("", level) && xtr.NodeType == XmlNodeType.Element)
        {
            ReadParagraphProperties(xtr, format);
            xtr.Read();
            SkipWhitespaceNodes(xtr);
        }

        while (xtr.LocalName != elementName && !xtr.EOF)
        {
            // The flag is cleared on each pass. When the default branch captures a node, the Read
            // at the end of the loop is skipped, and the position left by CaptureNodeToStream is
            // used instead.
            isCaptured = false;
            if (xtr.NodeType != XmlNodeType.Element)
            {
                xtr.Read();
                continue;
            }

            switch (xtr.LocalName)
            {
                case Word2007.elementRunProperties:
                    // Run properties are read into the paragraph's BreakCharacterFormat only when
                    // the owner is a Paragraph. For any other owner the run properties are
                    // skipped.
                    if (format.OwnerBase is Paragraph)
                        ReadCharacterFormat(xtr, (format.OwnerBase as Paragraph).BreakCharacterFormat);
                    break;
                case Word2007.elementKeepLinesTogether:
                    format.KeepLines = ParseBoolValue(xtr);
                    break;
                case Word2007.elementDivId:
                    string id = xtr.GetAttribute(BookmarkStart.b("", level), attributeNames[BookmarkStart.b("", level)]);
                    // A missing or empty value leaves DivId unchanged. The value is parsed with
                    // the current culture, and a non-numeric value throws a FormatException.
                    if (!string.IsNullOrEmpty(id))
                        format.DivId = int.Parse(id);
                    break;
                case Word2007.elementRightToLeft:
                    format.IsBidi = ParseBoolValue(xtr);
                    break;
                case Word2007.elementAdjustRightIndent:
                    format.AdjustRightIndent = ParseBoolValue(xtr);
                    break;
                case Word2007.elementAutoSpaceDE:
                    format.AutoSpaceDE = ParseBoolValue(xtr);
                    break;
                case Word2007.elementAutoSpaceDN:
                    format.AutoSpaceDN = ParseBoolValue(xtr);
                    break;
                case Word2007.elementOverflowPunct:
                    format.OverflowPunc = ParseBoolValue(xtr);
                    break;
                case Word2007.elementPageBreakBefore:
                    format.PageBreakBefore = ParseBoolValue(xtr);
                    break;
                case Word2007.elementSuppressAutoHyphens:
                    format.SuppressAutoHyphens = ParseBoolValue(xtr);
                    break;
                case Word2007.elementOutlineLevel:
                    string str = xtr.GetAttribute(BookmarkStart.b("", level), attributeNames[BookmarkStart.b("", level)]);
                    if (str != null)
                    {
                        // Values from 0 through 9 map directly to an OutlineLevel: "3" gives level
                        // 3, while "12" or "-1" give BodyText. A missing attribute leaves the
                        // level unchanged, and a non-integer throws.
                        int ii = int.Parse(str, NumberStyles.Integer, CultureInfo.InvariantCulture);
                        if (ii >= 0 && ii <= 9)
                            format.OutlineLevel = (OutlineLevel)(Enum.ToObject(typeof(OutlineLevel), ii));
                        else
                            format.OutlineLevel = OutlineLevel.BodyText;
                    }
                    break;
                case Word2007.elementSnapToGrid:
                    format.SnapToGrid = ParseBoolValue(xtr);
                    break;
                case Word2007.elementSpacing:
                    ReadParagraphSpacing(xtr, format);
                    break;
                case Word2007.elementIndentation:
                    ReadParagraphIndent(xtr, format);
                    break;
                case Word2007.elementKeepNext:
                    format.KeepFollow = ParseBoolValue(xtr);
                    break;
                case Word2007.elementSuppressLineNumbers:
                    format.SuppressLineNumbers = ParseBoolValue(xtr);
                    break;
                case Word2007.elementDialogExtension:
                    ReadParagraphFormat(xtr, format);
                    break;
                case Word2007.elementFrameProperties:
                    ReadFrame(xtr, format);
                    break;
                case Word2007.elementFrameLayout:
                    format.FrameSuppressOverlap = ParseBoolValue(xtr);
                    break;
                case Word2007.elementMirrorIndent:
                    format.MirrorIndents = ParseBoolValue(xtr);
                    break;
                case Word2007.elementTopLinePunct:
                    format.TopLinePunctuation = ParseBoolValue(xtr);
                    break;
                case Word2007.elementWordWrap:
                    format.WordWrap = ParseBoolValue(xtr);
                    break;
                case Word2007.elementKinsoku:
                    kinsoku = xtr.GetAttribute(BookmarkStart.b("", level), attributeNames[BookmarkStart.b("", level)]);
                    // A missing or empty value sets IsContextualSpacing to true. Any other value
                    // is passed to IsTableAttribute to decide.
                    if (string.IsNullOrEmpty(kinsoku))
                        format.IsContextualSpacing = true;
                    else
                        format.IsContextualSpacing = IsTableAttribute(kinsoku);
                    break;
                // Nothing is read for this element; the reader simply moves past it at the end of
                // the loop.
                case Word2007.elementSectionMark:
                    break;
                case Word2007.elementJustification:
                    {
                        string val = xtr.GetAttribute(BookmarkStart.b("", level), attributeNames[BookmarkStart.b("", level)]);
                        format.TextAlignment = ParseTextAlignment(val);
                    }
                    break;
                case Word2007.elementTextDirection:
                    ReadParagraphAlignment(xtr, format);
                    break;
                case Word2007.elementWidowControl:
                    format.IsWidowControl = ParseBoolValue(xtr);
                    break;
                case Word2007.elementShading:
                    ReadParagraphShading(xtr, format);
                    break;
                case Word2007.elementNumberingProperties:
                    ReadParagraphFormat(xtr, (FormatBase)format);
                    break;
                case Word2007.elementWordpressParagraphStyle:
                    styleText = xtr.GetAttribute(BookmarkStart.b("", level), attributeNames[BookmarkStart.b("", level)]);
                    if (!string.IsNullOrEmpty(styleText))
                    {
                        // The trimmed name must be a key in StyleNameIds. The id it maps to,
                        // together with the name, is used to find a paragraph style. An unknown
                        // name, or a style that is not found, changes nothing.
                        styleText = styleText.Trim();
                        if (StyleNameIds().ContainsKey(styleText))
                        {
                            pg = document.Styles.FindByName(StyleNameIds()[styleText], styleText, StyleType.ParagraphStyle) as IParagraphStyle;
                            if (pg != null)
                            {
                                Paragraph paragraph = format.OwnerBase as Paragraph;
                                // A paragraph whose format is unchanged gets the whole style
                                // applied. In every other case only the style's ParagraphFormat is
                                // set as the base. Attribute 1000 then records the style's
                                // StyleDocId.
                                if (paragraph != null && !paragraph.Format.IsChangedFormat)
                                    paragraph.ApplyStyle(pg);
                                else
                                    format.ApplyBase(pg.ParagraphFormat);
                                format.SetAttr(1000, (pg as Style).StyleDocId);
                            }
                        }
                    }
                    break;
                case Word2007.elementWordpressParagraphBorderStyle:
                    // For style owners, only a ParagraphStyle has its border collection filled.
                    // Any other IStyle makes the whole method return at once, with the reader
                    // still inside this child element.
                    if (format.OwnerBase is IStyle && !xtr.IsEmptyElement)
                    {
                        ParagraphStyle paragraphStyle = format.OwnerBase as ParagraphStyle;
                        if (paragraphStyle == null)
                            return;
                        borders = paragraphStyle.ParagraphFormat.Borders;
                        if (borders != null)
                            ReadBorders(xtr, borders);
                    }
                    else
                    {
                        // Non-style owners, and empty border elements, are handled by
                        // ReadObjectBorders on the owner.
                        ReadObjectBorders(xtr, format.OwnerBase as IDocumentObject);
                    }
                    break;
                case Word2007.elementWordpressParaPropertyTabs:
                    ReadTabs(xtr, format);
                    break;
                case Word2007.elementSectionProperties:
                    // Section properties are read into the document's current last section, and
                    // then a new section is appended after it.
                    ReadSectionProperties(xtr, (IDocumentObject)document.LastSection);
                    document.AddSection();
                    break;

                default:
                    // Any other named element is stored as a captured node in XmlProps2010. The
                    // one name excluded here is passed over without being stored.
                    if (xtr.LocalName != string.Empty && xtr.LocalName != BookmarkStart.b("", level))
                    {
                        format.XmlProps2010.Add(CaptureNodeToStream(xtr));
                        isCaptured = true;
                    }
                    break;
            }

            if (!isCaptured)
                xtr.Read();
            SkipWhitespaceNodes(xtr);
        }
    }

    /// <summary>
    /// The helpers that set the frame's size and drop cap settings read attributes of the current
    /// element through GetAttribute and do not move the reader.
    /// </summary>
    private void ReadFrame(XmlReader xtr, ParagraphFormat format)
    {
        ReadFrameProperties(xtr, format);
        ReadFramePosition(xtr, format);
        ReadFrameSize(xtr, format);
        ReadParagraphDropCapSettings(xtr, format);
    }

    private void ReadFrameSize(XmlReader xtr, ParagraphFormat format)
    {
        // frame width
        string strSize = xtr.GetAttribute(BookmarkStart.b("", 16), attributeNames[BookmarkStart.b("", 16)]);
        // The width is converted to twips and then truncated to a short.
        if (!string.IsNullOrEmpty(strSize))
            format.FrameWidth = (short)ParseLengthToTwips(strSize);

        // frame height
        string strHeight = xtr.GetAttribute(BookmarkStart.b("", 16), attributeNames[BookmarkStart.b("", 16)]);
        short shSize = 0;
        if (!string.IsNullOrEmpty(strHeight))
            shSize = (short)ParseLengthToTwips(strHeight);

        // frame heights rule
        string strRule = xtr.GetAttribute(BookmarkStart.b("", 16), attributeNames[BookmarkStart.b("", 16)]);
        // When the rule attribute equals the looked-up name and a height is present, the height is
        // stored as it is. Otherwise a nonzero height is stored with bit 0x8000 set: 720 twips
        // (0x2D0) becomes 0x82D0, which is -32048 as a short.
        if (strRule == BookmarkStart.b("", 16) && !string.IsNullOrEmpty(strHeight))
            format.FrameHeight = shSize;
        else if (shSize != 0)
            format.FrameHeight = (short)(shSize | 0x8000);

        // The rule starts as Auto, and only the two listed values change it. FrameHeightRule is
        // assigned only when a rule attribute is present, so a missing attribute leaves it
        // unchanged.
        FrameSizeRule heightRule = FrameSizeRule.Auto;
        switch (strRule)
        {
            case Word2007.expandParagraph:
                heightRule = FrameSizeRule.Exact;
                break;
            case Word2007.atparagraph:
                heightRule = FrameSizeRule.AtLeast;
                break;
        }

        if (!string.IsNullOrEmpty(strRule))
            format.FrameHeightRule = heightRule;

        // frame anchor locked
        string strLock = xtr.GetAttribute(BookmarkStart.b("", 16), attributeNames[BookmarkStart.b("", 16)]);
        // A present lock value is interpreted by IsTableAttribute, and a missing one leaves
        // FrameAnchorLock unchanged. The same key, 16, is used for every name lookup in this
        // method.
        if (!string.IsNullOrEmpty(strLock))
            format.FrameAnchorLock = IsTableAttribute(strLock);
    }

    private void ReadParagraphDropCapSettings(XmlReader xtr, ParagraphFormat format)
    {
        string strVal = xtr.GetAttribute(BookmarkStart.b("", 8), attributeNames[BookmarkStart.b("", 8)]);
        if (!string.IsNullOrEmpty(strVal))
        {
            // Of the three recognised values, one gives Normal and one gives Margin. The third
            // value, and any unrecognised text, gives None.
            switch (strVal)
            {
                case Word2007.attributeLinesToLoad:
                    format.DropCapPosition = DropCapPosition.Normal;
                    break;
                case Word2007.attributeDropCapContinueMargin:
                    format.DropCapPosition = DropCapPosition.Margin;
                    break;
                case Word2007.attributeDropCap:
                    format.DropCapPosition = DropCapPosition.None;
                    break;
                default:
                    format.DropCapPosition = DropCapPosition.None;
                    break;
            }
        }

        string strLines = xtr.GetAttribute(BookmarkStart.b("", 8), attributeNames[BookmarkStart.b("", 8)]);
        // The line count is read only when a position value was present. It is parsed with the
        // current culture, and a non-integer throws a FormatException.
        if (!string.IsNullOrEmpty(strVal) && !string.IsNullOrEmpty(strLines))
            format.DropCapLinesToDrop = int.Parse(strLines, NumberStyles.Integer);
    }
    #endregion
}
