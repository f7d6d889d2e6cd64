/*
 * Reads DrawingML text-body and shape-property XML into a TextBox's format settings.
 * ApplyBodyProperties reads attributes from the element the reader is on, then walks that
 * element's children until its end tag. ApplyShapeProperties rewinds a buffered shape stream,
 * walks the root's children, and passes a copy of any solidFill child to ApplyBackgroundFill,
 * which picks a color and sets it as the text box fill. Scheme colors are looked up in the
 * document's ColorScheme map.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Reads from the caller's reader as it stands, so the reader must sit on the body-properties
    /// element; rotated only matters when vert has a value other than the three named ones.
    /// </summary>
    private void ApplyBodyProperties(XmlReader reader, TextBox text, bool rotated)
    {
        // With no attributes the method returns at once, so the child elements such as
        // fitShapeToText are not read either.
        if (reader.AttributeCount == 0)
        {
            return;
        }
        // Kept so the child loop below can stop when the reader reaches this element's end tag.
        string name = reader.LocalName;
        string sz = reader.GetAttribute("vert");
        if (!string.IsNullOrEmpty(sz))
        {
            switch (sz)
            {
                case "vert":
                    text.Format.LayoutFlowAlt = TextDirection.RightToLeft;
                    break;
                case "vert270":
                    text.Format.LayoutFlowAlt = TextDirection.LeftToRight;
                    break;
                case "eaVert":
                    text.Format.LayoutFlowAlt = TextDirection.RightToLeftRotated;
                    break;
                // Any other non-empty vert value lands here; a missing or empty vert leaves the
                // current layout flow unchanged.
                default:
                    if (rotated)
                    {
                        text.Format.LayoutFlowAlt = TextDirection.TopToBottomRotated;
                    }
                    else
                    {
                        text.Format.LayoutFlowAlt = TextDirection.TopToBottom;
                    }
                    break;
            }
        }
        sz = reader.GetAttribute("wrap");
        // Runs whether or not wrap is present, so the wrap mode is always replaced by whatever
        // ParseWrapMode returns, even for a null value.
        text.Format.TextBoxWrapMode = ParseWrapMode(sz);
        sz = reader.GetAttribute("lIns");
        if (!string.IsNullOrEmpty(sz))
        {
            // Insets are in EMUs, 12700 per point, so lIns="91440" gives a left margin of 7.2
            // points; the other three sides use the same conversion.
            text.Format.InternalMargin.Left = float.Parse(sz, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
        }
        sz = reader.GetAttribute("tIns");
        if (!string.IsNullOrEmpty(sz))
        {
            text.Format.InternalMargin.Top = float.Parse(sz, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
        }
        sz = reader.GetAttribute("rIns");
        if (!string.IsNullOrEmpty(sz))
        {
            text.Format.InternalMargin.Right = float.Parse(sz, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
        }
        sz = reader.GetAttribute("bIns");
        if (!string.IsNullOrEmpty(sz))
        {
            text.Format.InternalMargin.Bottom = float.Parse(sz, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
        }
        sz = reader.GetAttribute("anchor");
        if (sz == "")
        {
            text.Format.TextAnchor = ShapeVerticalAlignment.Bottom;
        }
        else if (sz == "")
        {
            text.Format.TextAnchor = ShapeVerticalAlignment.Center;
        }
        else
        {
            text.Format.TextAnchor = ShapeVerticalAlignment.Top;
        }
        sz = reader.GetAttribute("upright");
        if (!string.IsNullOrEmpty(sz))
        {
            text.Format.TextboxRotateText = !IsTableElementName(sz);
        }

        // Moves forward past any non-element node so the empty-element check and the walk over
        // children start from an element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // A self-closing element has no children, so there is no end tag to look for.
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        SkipToElement(reader);
        // Stops at the first node whose name matches the saved name, which is expected to be the
        // closing tag, or at end of input if none is found.
        while (reader.LocalName != name && !reader.EOF)
        {
            // Branches that hand the node to a copy call set isRead so the extra Read below is
            // skipped.
            bool isRead = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                string n = reader.LocalName;
                if (n == "fitShapeToText")
                {
                    text.Format.IsFitShapeToText = true;
                }
                else if (n == "")
                {
                    text.Format.IsFitShapeToText = false;
                }
                else if (n == "")
                {
                    // The copied reader is disposed in the finally block even if parsing the
                    // rotation throws.
                    XmlReader child = CopyToReader(reader);
                    try
                    {
                        if (FindElement(child, "", ""))
                        {
                            string rotValue = child.GetAttribute("rot");
                            if (rotValue != null)
                            {
                                // Angles come in 60000ths of a degree and the sign is flipped, so
                                // rot="5400000" becomes a Rotation of -90.
                                text.Format.Rotation = -(float.Parse(rotValue, NumberStyles.Float, CultureInfo.InvariantCulture) / 60000f);
                            }
                        }
                    }
                    finally
                    {
                        if (child != null)
                        {
                            ((IDisposable)child).Dispose();
                        }
                    }
                    isRead = true;
                }
                if (!isRead)
                {
                    reader.Read();
                }
            }
            SkipToElement(reader);
        }
    }

    private void ApplyBackgroundFill(MemoryStream fillTmp, TextBox text)
    {
        // Rewound so reading starts at the buffered root instead of wherever the last write left
        // the position.
        fillTmp.Position = 0;
        XmlReader reader = XmlReaderFactory.CreateReader(fillTmp);
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // Only a solidFill root is accepted; anything else is reported as an XmlException that
        // carries the element name.
        if (reader.LocalName != "solidFill")
        {
            throw new XmlException("" + reader.LocalName);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        _ = reader.AttributeCount;
        string fillName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        Color schemeColor = Color.Empty;
        // Walks the children of solidFill; when several color elements appear, the last one that
        // parses wins.
        while (reader.LocalName != fillName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                string n = reader.LocalName;
                if (n == "Schema")
                {
                    string schemaval = reader.GetAttribute("val");
                    // A scheme name with no entry in the document's ColorScheme is ignored and
                    // leaves any earlier color in place.
                    if (!string.IsNullOrEmpty(schemaval) && document.ColorScheme.ContainsKey(schemaval))
                    {
                        string vallist = document.ColorScheme[schemaval];
                        schemeColor = ParseColor(vallist);
                    }
                }
                else if (n == "srgbClr")
                {
                    string schemaclr = reader.GetAttribute("val");
                    if (!string.IsNullOrEmpty(schemaclr))
                    {
                        schemeColor = ParseColor(schemaclr);
                    }
                }
                reader.Read();
            }
            SkipToElement(reader);
        }
        // Color.Empty means no usable color was found, so the existing fill type and color stay as
        // they were.
        if (!schemeColor.IsEmpty)
        {
            text.Format.FillEfects.Color = schemeColor;
            text.Format.FillEfects.Type = BackgroundType.Color;
        }
    }

    /// <summary>
    /// Unlike ApplyBodyProperties, this builds its own reader over the stream, so the caller's
    /// reader position is not affected.
    /// </summary>
    private void ApplyShapeProperties(MemoryStream shape, TextBox text)
    {
        shape.Position = 0;
        XmlReader reader = XmlReaderFactory.CreateReader(shape);
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // The root must match the expected element name or an XmlException is thrown with the name
        // that was found.
        if (reader.LocalName != "")
        {
            throw new XmlException("" + reader.LocalName);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        if (reader.AttributeCount > 0)
        {
            reader.GetAttribute("");
        }
        string name = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        // Same walk as in ApplyBodyProperties: loop until the root's closing tag or end of input,
        // skipping non-element nodes.
        while (reader.LocalName != name && !reader.EOF)
        {
            bool isRead = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                string n = reader.LocalName;
                if (n == "")
                {
                    using (MemoryStream transform = CopyNodeToStream(reader))
                    {
                    }
                    isRead = true;
                }
                else if (n == "")
                {
                    using (MemoryStream geometry = CopyNodeToStream(reader))
                    {
                    }
                    isRead = true;
                }
                else if (n == "solidFill")
                {
                    // The copied fill gets its own stream and reader; the stream is disposed once
                    // ApplyBackgroundFill returns.
                    using (MemoryStream fill = CopyNodeToStream(reader))
                    {
                        ApplyBackgroundFill(fill, text);
                    }
                    isRead = true;
                }
                else if (n == "")
                {
                    using (MemoryStream line = CopyNodeToStream(reader))
                    {
                    }
                    isRead = true;
                }
                else if (n == "")
                {
                    using (MemoryStream effects = CopyNodeToStream(reader))
                    {
                    }
                    isRead = true;
                }
                if (!isRead)
                {
                    reader.Read();
                }
            }
            SkipToElement(reader);
        }
    }
}
