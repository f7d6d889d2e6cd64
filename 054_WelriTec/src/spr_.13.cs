/*
 * Reads a text box's shape, wrapping and fill settings from XML and applies them to a TextBox's
 * Format. ReadTextBoxStream, ReadTextBoxContent, ReadShape and ReadTextWrapping walk child
 * elements with the same loop: step into the container, then stop on reaching a node with the
 * container's local name or the end of input. ReadShape sends child elements to the line, inset,
 * text-direction, wrapping and fill readers. A fill element is copied to its own stream, and
 * ReadFillProperties then chooses image, gradient or plain background handling. The gradient
 * helpers set colors, shading style and shading variant on the background's gradient.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Xml;

internal partial class sprἱ : IDisposable
{
    /// <summary>
    /// Parses a standalone stream that holds one shape element. It checks the root name, throws
    /// XmlException if the name does not match, and applies the child elements it recognises.
    /// bodyFlag is set by an attribute match and passed to ApplyBodyProperties, so it only affects
    /// body elements that come after the element that set it.
    /// </summary>
    private void ReadTextBoxStream(MemoryStream stream, TextBox shape)
    {
        // Rewinds the stream so the reader starts at the first byte, wherever earlier writes left
        // the position.
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.Create(stream);
        // Skips leading non-element nodes, such as the declaration or whitespace, so the name
        // check below sees the root element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != BookmarkStart.b("", 3))
        {
            throw new XmlException(BookmarkStart.b("", 3) + reader.LocalName);
        }
        // An empty root has no children, so nothing is applied.
        if (reader.IsEmptyElement)
        {
            return;
        }
        string name = reader.LocalName;
        bool bodyFlag = false;
        reader.Read();
        SkipToElement(reader);
        // Ends at the node that carries the root's name, which is normally its end tag, or at end
        // of input.
        while (reader.LocalName != name && !reader.EOF)
        {
            bool isRead = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }
            string localName = reader.LocalName;
            if (localName != null && localName != BookmarkStart.b("", 3))
            {
                if (localName == BookmarkStart.b("", 3))
                {
                    // CopyNodeToStream consumes the whole node and its subtree, so isRead stops
                    // the extra Read below from skipping the next sibling.
                    using (MemoryStream shapeStream = CopyNodeToStream(reader))
                    {
                        ApplyShapeProperties(shapeStream, shape);
                    }
                    isRead = true;
                }
                else if (localName != BookmarkStart.b("", 3))
                {
                    if (localName == BookmarkStart.b("", 3))
                    {
                        ApplyBodyProperties(reader, shape, bodyFlag);
                    }
                    else if (localName == BookmarkStart.b("", 3))
                    {
                        string value = reader.GetAttribute(BookmarkStart.b("", 3));
                        // Any one of three attribute values turns the flag on, and nothing here
                        // turns it back off.
                        if (value == BookmarkStart.b("", 3) || value == BookmarkStart.b("", 3) || value == BookmarkStart.b("", 3))
                        {
                            bodyFlag = true;
                        }
                    }
                }
            }
            // Other elements advance one node, and SkipToElement then moves on to the next element
            // node.
            if (!isRead)
            {
                reader.Read();
            }
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Runs three readers in a fixed order for each child element with either of two names. They
    /// share one reader, so each one continues from wherever the previous one left it.
    /// </summary>
    private void ReadTextBoxContent(XmlReader reader, IDocumentObject shape)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        string name = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != name && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string localName = reader.LocalName;
            // Only these element names start the style, shape and wrapping readers. Every other
            // element is passed over with a single Read.
            if (localName != null && (localName == BookmarkStart.b("", 1) || localName == BookmarkStart.b("", 1)))
            {
                ReadStyleProperties(reader, shape);
                ReadShape(reader, shape);
                ReadTextWrapping(reader, shape);
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Sets the wrapping style from a matching child element's attribute. A null or empty attribute
    /// leaves the current style as it was.
    /// </summary>
    private void ReadTextWrapping(XmlReader reader, IDocumentObject shape)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        string name = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != name && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string localName = reader.LocalName;
            if (localName != null && localName == BookmarkStart.b("", 7))
            {
                string textWrappingStyle = reader.GetAttribute(BookmarkStart.b("", 7));
                if (!string.IsNullOrEmpty(textWrappingStyle))
                {
                    (shape as TextBox).Format.TextWrappingStyle = ParseWrappingStyle(textWrappingStyle);
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Sends each child element to the reader for its name. Only the fill branch consumes its node
    /// itself, and every other branch relies on the Read at the bottom of the loop.
    /// </summary>
    private void ReadShape(XmlReader reader, IDocumentObject shape)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        string name = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != name && !reader.EOF)
        {
            bool isRead = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string localName = reader.LocalName;
            if (localName != null)
            {
                if (localName == BookmarkStart.b("", 0))
                {
                    ReadLineFormat(reader, shape as TextBox);
                }
                else if (localName == BookmarkStart.b("", 0))
                {
                    ReadInsets(reader, shape as TextBox);
                    ReadTextDirection(reader, shape as TextBox);
                    // Clears the shared characterFormat field, so ReadShapeContent starts with it
                    // null for this shape.
                    characterFormat = null;
                    ReadShapeContent(reader, shape);
                }
                else if (localName == BookmarkStart.b("", 0))
                {
                    // Only a null attribute is skipped here. An empty value still reaches
                    // ParseWrappingStyle, unlike in ReadTextWrapping.
                    string textWrappingStyle = reader.GetAttribute(BookmarkStart.b("", 0));
                    if (textWrappingStyle != null)
                    {
                        (shape as TextBox).Format.TextWrappingStyle = ParseWrappingStyle(textWrappingStyle);
                    }
                }
                else if (localName == BookmarkStart.b("", 0))
                {
                    // Copies the fill element into its own stream for ReadTextBoxFromStream. The
                    // copy consumes the node, hence isRead.
                    using (MemoryStream fillStream = CopyNodeToStream(reader))
                    {
                        ReadTextBoxFromStream(fillStream, shape as TextBox);
                        isRead = true;
                    }
                }
            }
            if (!isRead)
            {
                reader.Read();
            }
        }
    }

    /// <summary>
    /// Branches on the fill-type attribute: two values read an image fill, two read a gradient, and
    /// one reads a plain background. Only that last branch returns true. Opacity is read
    /// separately, so it is applied even when the fill type is absent or unrecognised.
    /// </summary>
    private bool ReadFillProperties(XmlReader reader, TextBox shape)
    {
        bool result = false;
        string fillType = reader.GetAttribute(BookmarkStart.b("", 3));
        if (fillType != null)
        {
            if (fillType == BookmarkStart.b("", 3) || fillType == BookmarkStart.b("", 3))
            {
                ReadFillImage(reader, shape, fillType);
            }
            else if (fillType == BookmarkStart.b("", 3) || fillType == BookmarkStart.b("", 3))
            {
                ReadBackground2(reader, shape.Format.FillEfects);
            }
            else if (fillType == BookmarkStart.b("", 3))
            {
                ReadBackground(reader, shape.Format.FillEfects);
                result = true;
            }
        }
        string opacity = reader.GetAttribute(BookmarkStart.b("", 3));
        if (!string.IsNullOrEmpty(opacity))
        {
            float opacityValue = ParseMeasure(opacity);
            shape.Format.Opacity = opacityValue;
        }
        return result;
    }

    private void ReadTextBoxFromStream(Stream stream, TextBox shape)
    {
        // A null stream leaves the shape unchanged.
        if (stream == null)
        {
            return;
        }
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.Create(stream);
        ReadFillProperties(reader, shape);
    }

    /// <summary>
    /// Sets the background type to Gradient before anything else. It then reads the recolor and
    /// rotate flags and the two colors. Last, it picks a corner/center gradient (ReadGradient) or a
    /// linear one (ReadGradientStyle) by the fill-type attribute.
    /// </summary>
    private void ReadBackground2(XmlReader reader, Background background)
    {
        background.Type = BackgroundType.Gradient;
        string recolor = reader.GetAttribute(BookmarkStart.b("", 8));
        if (!string.IsNullOrEmpty(recolor))
        {
            background.Recolor = IsTableElementName(recolor);
        }
        string rotate = reader.GetAttribute(BookmarkStart.b("", 8));
        if (!string.IsNullOrEmpty(rotate))
        {
            background.Rotate = IsTableElementName(rotate);
        }
        ReadGradientColors(reader, background);
        string fillType = reader.GetAttribute(BookmarkStart.b("", 8));
        if (fillType == BookmarkStart.b("", 8))
        {
            ReadGradient(reader, background.Gradient);
            return;
        }
        ReadGradientStyle(reader, background.Gradient);
    }

    /// <summary>
    /// Color1 takes the background's own color, or white when that color is Color.Empty. Color2
    /// comes from the attribute, or black when it is absent. For example, an empty background color
    /// with no attribute gives a white-to-black gradient.
    /// </summary>
    private void ReadGradientColors(XmlReader reader, Background background)
    {
        BackgroundGradient backgroundGradient = background.Gradient;
        if (background.Color == Color.Empty)
        {
            backgroundGradient.Color1 = Color.White;
        }
        else
        {
            backgroundGradient.Color1 = background.Color;
        }
        string color2Attr = reader.GetAttribute(BookmarkStart.b("", 3));
        if (color2Attr == null)
        {
            backgroundGradient.Color2 = Color.Black;
        }
        else
        {
            backgroundGradient.Color2 = ParseColor(color2Attr);
        }
    }

    /// <summary>
    /// A missing angle gives Horizontal, and three specific values give Vertical, DiagonalUp or
    /// DiagonalDown. Any other angle leaves ShadingStyle as it was, while ShadingVariant is set in
    /// every case.
    /// </summary>
    private void ReadGradientStyle(XmlReader reader, BackgroundGradient backgroundGradient)
    {
        string shadingVariantAttr = reader.GetAttribute(BookmarkStart.b("", 3));
        string angleAttr = reader.GetAttribute(BookmarkStart.b("", 3));
        if (angleAttr == null)
        {
            backgroundGradient.ShadingStyle = GradientShadingStyle.Horizontal;
        }
        else if (angleAttr == BookmarkStart.b("", 3))
        {
            backgroundGradient.ShadingStyle = GradientShadingStyle.Vertical;
        }
        else if (angleAttr == BookmarkStart.b("", 3))
        {
            backgroundGradient.ShadingStyle = GradientShadingStyle.DiagonalUp;
        }
        else if (angleAttr == BookmarkStart.b("", 3))
        {
            backgroundGradient.ShadingStyle = GradientShadingStyle.DiagonalDown;
        }
        backgroundGradient.ShadingVariant = ParseShadingVariant(shadingVariantAttr);
    }

    private void ReadGradient(XmlReader reader, BackgroundGradient backgroundGradient)
    {
        string shapeTypeAttr = reader.GetAttribute(BookmarkStart.b("", 18));
        string ShadingVariantAttr = reader.GetAttribute(BookmarkStart.b("", 18));
        // Both attributes are read first because ReadInnerXml moves the reader past this element.
        // After that, GetAttribute would no longer see this element's attributes.
        string fillTypeValue = reader.ReadInnerXml();
        // Non-empty inner content selects FromCorner, with its variant taken from the shape
        // attribute: null gives ShadingUp, three values give Down, Middle or Out, and any other
        // value leaves the variant unchanged. Empty content selects FromCenter, with its variant
        // from ParseShadingVariant.
        if (fillTypeValue != string.Empty)
        {
            backgroundGradient.ShadingStyle = GradientShadingStyle.FromCorner;
            if (shapeTypeAttr == null)
            {
                backgroundGradient.ShadingVariant = GradientShadingVariant.ShadingUp;
                return;
            }
            if (shapeTypeAttr == BookmarkStart.b("", 18))
            {
                backgroundGradient.ShadingVariant = GradientShadingVariant.ShadingDown;
                return;
            }
            if (shapeTypeAttr == BookmarkStart.b("", 18))
            {
                backgroundGradient.ShadingVariant = GradientShadingVariant.ShadingMiddle;
                return;
            }
            if (shapeTypeAttr == BookmarkStart.b("", 18))
            {
                backgroundGradient.ShadingVariant = GradientShadingVariant.ShadingOut;
                return;
            }
            return;
        }
        backgroundGradient.ShadingStyle = GradientShadingStyle.FromCenter;
        backgroundGradient.ShadingVariant = ParseShadingVariant(ShadingVariantAttr);
    }

    /// <summary>
    /// Maps a variant attribute to a shading variant. Null gives ShadingDown, one value gives
    /// ShadingUp, "c" gives ShadingMiddle, and any other string falls through to ShadingOut. For
    /// example, "c" returns ShadingMiddle.
    /// </summary>
    private GradientShadingVariant ParseShadingVariant(string shadingVariantAttr)
    {
        if (shadingVariantAttr == null)
        {
            return GradientShadingVariant.ShadingDown;
        }
        if (shadingVariantAttr == BookmarkStart.b("", 9))
        {
            return GradientShadingVariant.ShadingUp;
        }
        if (shadingVariantAttr == "c")
        {
            return GradientShadingVariant.ShadingMiddle;
        }
        return GradientShadingVariant.ShadingOut;
    }
}
