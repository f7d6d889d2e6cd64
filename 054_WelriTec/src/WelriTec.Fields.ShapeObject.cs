/*
 * Builds a TextBox from two XML streams: an optional properties stream holding a "textbox"
 * element, and a shape stream read twice, once for shape elements and once to load the shape
 * object. LoadTextBox drives the process. ReadTextBoxProperties walks the children of the
 * properties root, uses a lazily built name-to-index table to pick a handler for each, and hands
 * body-property elements to ParseBodyProperties. Both parsing loops share one cursor pattern: act
 * on an element, call Read unless a helper already moved the reader, then call SkipToElement, and
 * stop at an element with the opening name or at end of file.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class WordXmlImporter : IDisposable
{
    private TextBox LoadTextBox(MemoryStream shapeStream, MemoryStream propertiesStream)
    {
        TextBox textbox;
        XmlReader reader;
        ShapeBase shape;
        // Rewinds the shape stream so the reader starts at the first byte, whatever position
        // earlier writes left it at.
        shapeStream.Position = 0L;
        reader = XmlReaderFactory.cmi(shapeStream);
        textbox = new TextBox(this.document);
        // The properties stream is optional. When it is null the text box keeps its constructor
        // defaults, and only the shape stream feeds it. Properties are applied before the shape
        // elements are read.
        if (propertiesStream != null)
        {
            propertiesStream.Position = 0L;
            XmlReader propertiesReader = XmlReaderFactory.cmi(propertiesStream);
            this.ReadTextBoxProperties(propertiesReader, textbox);
        }
        this.ReadShapeElements(reader, textbox);
        // The same shape stream is parsed a second time here, after ReadShapeElements has already
        // consumed it through its own reader.
        shape = this.LoadShape(shapeStream);
        // The cast with as leaves ShapeInfo null when the loaded shape is not a ShapeObject,
        // rather than throwing.
        textbox.ShapeInfo = shape as ShapeObject;
        return textbox;
    }

    private void ReadTextBoxProperties(XmlReader reader, TextBox textBox)
    {
        string elementName = string.Empty;
        bool flag = false;
        // Sets rotate-text to true before any element is read, so it stays true unless a later
        // "upright" attribute in ParseBodyProperties turns it off.
        textBox.Format.TextboxRotateText = true;
        // Moves past the XML declaration, whitespace and comments to the first element, which must
        // be the "textbox" root.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "textbox")
        {
            throw new XmlException("Unexpected element: " + reader.LocalName);
        }
        // An empty root element has no children to walk, so the only change is the rotate-text
        // default set above.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The root's name marks where the loop stops: it runs until the reader reaches a node with
        // this name again, such as the closing tag, or reaches end of file.
        elementName = reader.LocalName;
        reader.Read();
        this.SkipToElement(reader);
        while ((reader.LocalName != elementName) && !reader.EOF)
        {
            // The flag records whether a handler has already moved the reader. When it is set, the
            // Read below is skipped so that the next sibling is not passed over.
            flag = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName != null)
                {
                    int index;
                    // Builds the shared lookup table on first use and reuses it on later calls.
                    // The capacity of 0x10 (16) matches the sixteen names added.
                    if (LookupTables.ahrb == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(0x10);
                        dictionary.Add("wrapThrough", 0);
                        dictionary.Add("wrapTight", 1);
                        dictionary.Add("wrapTopAndBottom", 2);
                        dictionary.Add("wrapNone", 3);
                        dictionary.Add("wrapSquare", 4);
                        dictionary.Add("insetPen", 5);
                        dictionary.Add("style", 6);
                        dictionary.Add("stroked", 7);
                        dictionary.Add("fillcolor", 8);
                        dictionary.Add("type", 9);
                        dictionary.Add("id", 10);
                        dictionary.Add("path", 11);
                        dictionary.Add("coordsize", 12);
                        dictionary.Add("borderleft", 13);
                        dictionary.Add("AllowOverlap", 14);
                        dictionary.Add("ChildAllowOverlap", 15);
                        LookupTables.ahrb = dictionary;
                    }
                    // Element names missing from the table, and indexes that have no case below,
                    // change nothing on the text box. The reader simply moves past them.
                    if (LookupTables.ahrb.TryGetValue(localName, out index))
                    {
                        switch (index)
                        {
                            case 0:
                                textBox.Format.TextWrappingStyle = TextWrappingStyle.Square;
                                textBox.Format.TextWrappingType = this.ParseTextWrapping(reader);
                                break;

                            case 1:
                            {
                                textBox.Format.TextWrappingStyle = TextWrappingStyle.Tight;
                                textBox.Format.TextWrappingType = this.ParseTextWrapping(reader);
                                // The wrap node is copied into its own stream, and ReadPointPairs
                                // parses that copy for the polygon points. The by-ref flag starts
                                // true, and whatever ReadPointPairs leaves in it is stored as the
                                // edit-points setting.
                                using (MemoryStream polygonStream = this.CopyNodeToStream(reader))
                                {
                                    bool isEdited = true;
                                    textBox.Format.WrapPolygon = this.ReadPointPairs(polygonStream, ref isEdited);
                                    textBox.Format.IsEditWrapPolygonPoint = isEdited;
                                }
                                break;
                            }
                            case 2:
                            {
                                textBox.Format.TextWrappingStyle = TextWrappingStyle.Through;
                                textBox.Format.TextWrappingType = this.ParseTextWrapping(reader);
                                using (MemoryStream polygonStream = this.CopyNodeToStream(reader))
                                {
                                    bool isEdited = true;
                                    textBox.Format.WrapPolygon = this.ReadPointPairs(polygonStream, ref isEdited);
                                    textBox.Format.IsEditWrapPolygonPoint = isEdited;
                                }
                                break;
                            }
                            case 3:
                                textBox.Format.TextWrappingStyle = TextWrappingStyle.TopAndBottom;
                                textBox.Format.TextWrappingType = this.ParseTextWrapping(reader);
                                break;

                            // The outcome depends on IsBelowText as it stands at this point. It is
                            // true only if an earlier "style" element set it, so the order of
                            // elements in the document affects the result.
                            case 4:
                                if (textBox.Format.IsBelowText)
                                {
                                    textBox.Format.TextWrappingStyle = TextWrappingStyle.Behind;
                                }
                                else
                                {
                                    textBox.Format.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                                }
                                break;

                            case 5:
                                textBox.Format.TextWrappingStyle = TextWrappingStyle.Inline;
                                break;

                            case 6:
                            {
                                if (reader.AttributeCount == 0)
                                {
                                    break;
                                }
                                // int.Parse throws if the id attribute is missing or is not an
                                // integer. The parsed int is widened to long for OrderIndex.
                                textBox.Format.OrderIndex = (long) int.Parse(reader.GetAttribute("id"));
                                string style = reader.GetAttribute("style");
                                if (!string.IsNullOrEmpty(style))
                                {
                                    textBox.Format.IsBelowText = (style == "mso-position-vertical-relative:page") || (style == "mso-position-horizontal-relative:page");
                                }
                                style = reader.GetAttribute("style");
                                if (!string.IsNullOrEmpty(style))
                                {
                                    textBox.Format.IsAllowInCell = (style == "mso-position-vertical-relative:page") || (style == "mso-position-horizontal-relative:page");
                                }
                                style = reader.GetAttribute("style");
                                if (!string.IsNullOrEmpty(style))
                                {
                                    textBox.Format.AllowOverlap = (style == "mso-position-vertical-relative:page") || (style == "mso-position-horizontal-relative:page");
                                }
                                break;
                            }
                            case 14:
                                // The node is copied to its own stream so that ReadTextBoxFill
                                // parses it separately, and the stream is disposed when the block
                                // ends. Setting the flag leaves the reader where the copy put it.
                                using (MemoryStream fillStream = this.CopyNodeToStream(reader))
                                {
                                    this.ReadTextBoxFill(fillStream, textBox);
                                }
                                flag = true;
                                break;

                            case 15:
                                this.ParseBodyProperties(reader, textBox, false);
                                break;
                        }
                    }
                }
                if (!flag)
                {
                    reader.Read();
                }
            }
            else
            {
                reader.Read();
            }
            this.SkipToElement(reader);
        }
    }

    /// <summary>
    /// Reads text layout settings from the attributes of the current element, then scans its
    /// children for auto-fit and rotation settings. The caller must leave the reader positioned on
    /// that element.
    /// </summary>
    private void ParseBodyProperties(XmlReader reader, TextBox textBox, bool isVerticalRotated)
    {
        string elementName = string.Empty;
        string value = string.Empty;
        bool flag = false;
        // With no attributes the method returns at once, so the element's children are not
        // examined either.
        if (reader.AttributeCount == 0)
        {
            return;
        }
        elementName = reader.LocalName;
        value = reader.GetAttribute("layoutFlow");
        // When layoutFlow is missing, LayoutFlowAlt is left unchanged. Any present value other
        // than the three listed becomes top-to-bottom, or its rotated form when isVerticalRotated
        // is true.
        if (!string.IsNullOrEmpty(value))
        {
            switch (value)
            {
                case "rightToLeft":
                    textBox.Format.LayoutFlowAlt = TextDirection.RightToLeft;
                    break;

                case "leftToRight":
                    textBox.Format.LayoutFlowAlt = TextDirection.LeftToRight;
                    break;

                case "rightToLeftRotated":
                    textBox.Format.LayoutFlowAlt = TextDirection.RightToLeftRotated;
                    break;

                default:
                    if (isVerticalRotated)
                    {
                        textBox.Format.LayoutFlowAlt = TextDirection.TopToBottomRotated;
                    }
                    else
                    {
                        textBox.Format.LayoutFlowAlt = TextDirection.TopToBottom;
                    }
                    break;
            }
        }
        value = reader.GetAttribute("wrap");
        // The wrap attribute is passed on even when it is absent, so ParseWrapMode decides the
        // mode for a null value as well.
        textBox.Format.TextBoxWrapMode = this.ParseWrapMode(value);
        value = reader.GetAttribute("leftInset");
        if (!string.IsNullOrEmpty(value))
        {
            // Inset values are divided by 12700 in invariant culture. For example,
            // leftInset="91440" gives a left margin of 7.2, and "12700" gives 1. A value that is
            // not a number makes float.Parse throw.
            textBox.Format.InternalMargin.Left = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
        }
        value = reader.GetAttribute("topInset");
        if (!string.IsNullOrEmpty(value))
        {
            textBox.Format.InternalMargin.Top = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
        }
        value = reader.GetAttribute("rightInset");
        if (!string.IsNullOrEmpty(value))
        {
            textBox.Format.InternalMargin.Right = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
        }
        value = reader.GetAttribute("bottomInset");
        if (!string.IsNullOrEmpty(value))
        {
            textBox.Format.InternalMargin.Bottom = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
        }
        value = reader.GetAttribute("anchor");
        // Only "v:bottom" and "v:middle" are recognised. Every other value, including a missing
        // attribute, sets the anchor to Top.
        switch (value)
        {
            case "v:bottom":
                textBox.Format.TextAnchor = ShapeVerticalAlignment.Bottom;
                break;

            case "v:middle":
                textBox.Format.TextAnchor = ShapeVerticalAlignment.Center;
                break;

            default:
                textBox.Format.TextAnchor = ShapeVerticalAlignment.Top;
                break;
        }
        value = reader.GetAttribute("upright");
        if (!string.IsNullOrEmpty(value))
        {
            // The text is allowed to rotate only when IsKnownAttributeName rejects the upright
            // value, because its result is negated.
            textBox.Format.TextboxRotateText = !this.IsKnownAttributeName(value);
        }
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // An empty element has no auto-fit or rotation children, so parsing stops once the
        // attributes have been applied.
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        this.SkipToElement(reader);
        while ((reader.LocalName != elementName) && !reader.EOF)
        {
            flag = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    // When both autoFit and noAutoFit appear, the one that comes later in document
                    // order decides IsFitShapeToText.
                    case "autoFit":
                        textBox.Format.IsFitShapeToText = true;
                        break;

                    case "noAutoFit":
                        textBox.Format.IsFitShapeToText = false;
                        break;

                    case "rotationInfo":
                        using (XmlReader subReader = this.ReadSubtreeAsReader(reader))
                        {
                            if (this.IsMatchingElement(subReader, "a:hlinkClick", "r:id"))
                            {
                                string rotation = subReader.GetAttribute("rot");
                                if (rotation != null)
                                {
                                    // The rot value is divided by 60000 and its sign is flipped.
                                    // For example, rot="5400000" gives a rotation of -90.
                                    textBox.Format.Rotation = -(float.Parse(rotation, NumberStyles.Float, CultureInfo.InvariantCulture) / 60000f);
                                }
                            }
                        }
                        // The sub-reader handled this subtree, so the flag skips the extra Read
                        // and the loop continues from where the main reader now stands.
                        flag = true;
                        break;
                }
                if (!flag)
                {
                    reader.Read();
                }
            }
            else
            {
                reader.Read();
            }
            this.SkipToElement(reader);
        }
    }
}
