/*
 * Reads the paragraph properties element (pPr or pPrDefault) from an XmlReader into a
 * ParagraphFormat. It walks the children in one loop and sends each known element to a setter or
 * helper. Frame attributes go through ReadFormattingSections, and unknown elements are copied into
 * XmlProps2010. The reader is shared state: each handler is called with the reader on its element,
 * then the loop steps forward and calls SkipToElement before the next check.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class OpenStrategy : IDisposable
{
    /// <summary>
    /// Requires the reader on a pPr or pPrDefault start tag and a non-null format, otherwise it
    /// throws. An empty element returns at once and leaves the format unchanged.
    /// </summary>
    private void ReadParagraphProperties(XmlReader reader, ParagraphFormat format)
    {
        if (reader.LocalName != "pPr" && reader.LocalName != "pPrDefault")
        {
            throw new XmlException("Unexpected xml tag");
        }
        if (format == null)
        {
            throw new ArgumentException("format");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The loop stops when the reader reaches a node with this local name again, normally the
        // matching end tag, or at end of file.
        string elementName = reader.LocalName;
        bool skipped = false;
        reader.Read();
        SkipToElement(reader);
        // A pPr nested first inside the current element, as under pPrDefault, is read recursively
        // into the same format. The reader then steps past that pPr before the main loop starts.
        if (reader.LocalName == "pPr" && reader.NodeType == XmlNodeType.Element)
        {
            ReadParagraphProperties(reader, format);
            reader.Read();
            SkipToElement(reader);
        }

        while (reader.LocalName != elementName && !reader.EOF)
        {
            skipped = false;
            // End tags of children that were already handled, and other non-element nodes, are
            // stepped over here so that the switch only sees elements.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }

            switch (reader.LocalName)
            {
                case "sectPr":
                    // A sectPr found in paragraph properties is read into the current last
                    // section, and then a new section is added, so content after it is placed in
                    // the new section.
                    ReadSection(reader, (IDocumentObject)document.LastSection);
                    document.AddSection();
                    break;

                case "pStyle":
                    string pstyle = reader.GetAttribute("val", namespaceUris["w"]);
                    if (!string.IsNullOrEmpty(pstyle))
                    {
                        pstyle = pstyle.Trim();
                        // Only style ids that are keys of the StyleIds() map are applied; any
                        // other id is ignored.
                        if (StyleIds().ContainsKey(pstyle))
                        {
                            IParagraphStyle pStyle = document.Styles.FindOrCreate(StyleIds()[pstyle], pstyle, StyleType.ParagraphStyle) as IParagraphStyle;
                            if (pStyle != null)
                            {
                                Paragraph ownerParagraph = format.OwnerBase as Paragraph;
                                // If the owning paragraph's format is not yet changed, the whole
                                // style is applied to the paragraph. Otherwise the style's
                                // paragraph format only becomes this format's base, so values
                                // already set explicitly are kept.
                                if (ownerParagraph != null && !ownerParagraph.Format.IsChangedFormat)
                                {
                                    ownerParagraph.ApplyParagraphStyle(pStyle);
                                }
                                else
                                {
                                    format.ApplyBase(pStyle.ParagraphFormat);
                                }
                                format.SetAttr(1000, (pStyle as Style).StyleDocId);
                            }
                        }
                    }
                    break;

                case "framePr":
                    ReadFormattingSections(reader, format);
                    break;

                case "rPr":
                    //Only Apply format to break character should consider.
                    if ((format.OwnerBase as Paragraph) != null)
                    {
                        CharacterFormat breakCharacterFormat = (format.OwnerBase as Paragraph).BreakCharacterFormat;
                        ReadCharacterFormat(reader, breakCharacterFormat);
                    }
                    break;

                case "tabs":
                    ReadTabs(reader, format);
                    break;

                case "pageBreakBefore":
                    format.PageBreakBefore = ReadToggleValue(reader);
                    break;

                case "keepLines":
                    format.KeepLines = ReadToggleValue(reader);
                    break;

                case "overflowPunct":
                    format.OverflowPunc = ReadToggleValue(reader);
                    break;

                case "outlineLvl":
                    string outlineLvl = reader.GetAttribute("val", namespaceUris["w"]);
                    if (outlineLvl != null)
                    {
                        // int.Parse throws on a value that is not an integer. Values outside 0 to
                        // 9 fall back to Body: "12" gives Body, while "3" gives (OutlineLevel)3.
                        int outlineLvlType = int.Parse(outlineLvl, NumberStyles.Integer, CultureInfo.InvariantCulture);
                        if (outlineLvlType < 0 || outlineLvlType > 9)
                        {
                            format.OutlineLevel = OutlineLevel.Body;
                        }
                        else
                        {
                            format.OutlineLevel = (OutlineLevel)outlineLvlType;
                        }
                    }
                    break;

                case "keepNext":
                    format.KeepFollow = ReadToggleValue(reader);
                    break;

                case "jc":
                    ReadParagraphAlignment(reader, format);
                    break;

                case "ind":
                    ReadParagraphIndent(reader, format);
                    break;

                case "div":
                    string divId = reader.GetAttribute("id", namespaceUris["w"]);
                    if (!string.IsNullOrEmpty(divId))
                    {
                        // This parse uses the current culture and throws if the id is not numeric.
                        format.DivId = int.Parse(divId);
                    }
                    break;

                case "spacing":
                    ReadParagraphSpacing(reader, format);
                    break;

                case "shd":
                    ReadParagraphColors(reader, format);
                    break;

                case "bidi":
                    format.IsBidi = ReadToggleValue(reader);
                    break;

                case "widowControl":
                    format.IsWidowControl = ReadToggleValue(reader);
                    break;

                case "autoSpaceDE":
                    format.AutoSpaceDE = ReadToggleValue(reader);
                    break;

                case "autoSpaceDN":
                    format.AutoSpaceDN = ReadToggleValue(reader);
                    break;

                case "adjustRightInd":
                    format.AdjustRightIndent = ReadToggleValue(reader);
                    break;

                case "snapToGrid":
                    format.SnapToGrid = ReadToggleValue(reader);
                    break;

                case "textAlignment":
                    string textAlignment = reader.GetAttribute("val", namespaceUris["w"]);
                    format.TextAlignment = ParseTextAlignment(textAlignment);
                    break;

                case "pBdr":
                    // A non-empty pBdr on a style owner is read into the ParagraphStyle's own
                    // Borders. An empty pBdr, or one on a non-style owner, goes to
                    // ReadObjectBorders.
                    if (format.OwnerBase is IStyle && !reader.IsEmptyElement)
                    {
                        ParagraphStyle paragraphStyle = format.OwnerBase as ParagraphStyle;
                        if (paragraphStyle == null)
                        {
                            return;
                        }
                        Borders borders = paragraphStyle.ParagraphFormat.Borders;
                        if (borders != null)
                        {
                            ReadBorders(reader, borders);
                        }
                    }
                    else
                    {
                        ReadObjectBorders(reader, format.OwnerBase as IDocumentObject);
                    }
                    break;

                case "numPr":
                    ReadParagraphListFormat(reader, format);
                    break;

                case "contextualSpacing":
                    string val = reader.GetAttribute("val", namespaceUris["w"]);
                    // A missing or empty val turns contextual spacing on. Any other value is
                    // decided by IsTableElementName.
                    if (string.IsNullOrEmpty(val))
                    {
                        format.IsContextualSpacing = true;
                    }
                    else
                    {
                        format.IsContextualSpacing = IsTableElementName(val);
                    }
                    break;

                case "pPrChange":
                    // A tracked-change element is read with the same format object through
                    // ReadParagraphFormat.
                    ReadParagraphFormat(reader, format);
                    break;

                // Accepted but has no effect on the format.
                case "spacingInWholePoints":
                    break;

                case "mirrorIndents":
                    format.MirrorIndents = ReadToggleValue(reader);
                    break;

                case "suppressAutoHyphens":
                    format.SuppressAutoHyphens = ReadToggleValue(reader);
                    break;

                case "wordWrap":
                    format.WordWrap = ReadToggleValue(reader);
                    break;

                case "topLinePunct":
                    format.TopLinePunctuation = ReadToggleValue(reader);
                    break;

                case "suppressLineNumbers":
                    format.SuppressLineNumbers = ReadToggleValue(reader);
                    break;

                case "suppressOverlap":
                    format.FrameSuppressOverlap = ReadToggleValue(reader);
                    break;

                default:
                    // Unrecognised elements are kept as copied XML in XmlProps2010. The skipped
                    // flag stops the loop from calling Read again after the copy.
                    if (reader.LocalName != string.Empty && reader.LocalName != "pPr")
                    {
                        format.XmlProps2010.Add(CopyNodeToStream(reader));
                        skipped = true;
                    }
                    break;
            }

            // Handlers return with the reader still on their element, so this Read moves past it.
            // SkipToElement then moves to the next node the loop should look at.
            if (!skipped)
            {
                reader.Read();
            }
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// All four readers take their values from the same framePr element the reader is on when this
    /// is called.
    /// </summary>
    private void ReadFormattingSections(XmlReader reader, ParagraphFormat format)
    {
        ReadFrameProperties(reader, format);
        ReadFramePosition(reader, format);
        ReadFrame(reader, format);
        ReadDropCap(reader, format);
    }

    /// <summary>
    /// dropCap "drop" maps to Normal and "margin" maps to Margin. Any other non-empty value maps to
    /// None, and a missing attribute leaves the position unchanged.
    /// </summary>
    private void ReadDropCap(XmlReader reader, ParagraphFormat format)
    {
        string dropCap = reader.GetAttribute("dropCap", namespaceUris["w"]);
        if (!string.IsNullOrEmpty(dropCap))
        {
            if (dropCap == "drop")
            {
                format.DropCapPosition = DropCapPosition.Normal;
            }
            else if (dropCap == "margin")
            {
                format.DropCapPosition = DropCapPosition.Margin;
            }
            else
            {
                format.DropCapPosition = DropCapPosition.None;
            }
        }
        string dropLines = reader.GetAttribute("lines", namespaceUris["w"]);
        if (!string.IsNullOrEmpty(dropLines))
        {
            // The lines count is parsed with the current culture and throws if it is not an
            // integer.
            format.DropCapLinesToDrop = int.Parse(dropLines, NumberStyles.Integer);
        }
    }

    /// <summary>
    /// Sets frame width, height, height rule and anchor lock from the w, h, hRule and anchorLock
    /// attributes of the current element. Attributes that are absent leave the matching property
    /// unchanged.
    /// </summary>
    private void ReadFrame(XmlReader reader, ParagraphFormat format)
    {
        string framePrWidth = reader.GetAttribute("w", namespaceUris["w"]);
        if (framePrWidth != null && framePrWidth != string.Empty)
        {
            // The parsed size is narrowed to short, so the stored width keeps only the low 16 bits
            // of the value.
            format.FrameWidth = (short)ParseFrameSize(framePrWidth);
        }

        string framePrHeight = reader.GetAttribute("h", namespaceUris["w"]);
        short height = 0;
        if (framePrHeight != null && framePrHeight != string.Empty)
        {
            height = (short)ParseFrameSize(framePrHeight);
        }

        string hRule = reader.GetAttribute("hRule", namespaceUris["w"]);
        // With hRule "exact", the height is stored unchanged. For any other rule, a non-zero
        // height is stored with bit 0x8000 set: h=240 with "atLeast" gives 33008, which as a short
        // is -32528. A zero or missing height is not stored.
        if (hRule != null && hRule == "exact" && !string.IsNullOrEmpty(framePrHeight))
        {
            format.FrameHeight = height;
        }
        else if (height != 0)
        {
            format.FrameHeight = (short)(height | 0x8000);
        }

        // "exact" maps to Exact, "atLeast" maps to AtLeast, and any other value maps to Auto. The
        // rule is stored only when hRule is present and not empty.
        FrameSizeRule heightRule = FrameSizeRule.Auto;
        if (hRule == "exact")
        {
            heightRule = FrameSizeRule.Exact;
        }
        else if (hRule == "atLeast")
        {
            heightRule = FrameSizeRule.AtLeast;
        }
        if (!string.IsNullOrEmpty(hRule))
        {
            format.FrameHeightRule = heightRule;
        }

        string framePrlock = reader.GetAttribute("anchorLock", namespaceUris["w"]);
        if (!string.IsNullOrEmpty(framePrlock))
        {
            // The anchor lock value is decided by IsTableElementName, the same test used for
            // contextualSpacing.
            format.FrameAnchorLock = IsTableElementName(framePrlock);
        }
    }
}
