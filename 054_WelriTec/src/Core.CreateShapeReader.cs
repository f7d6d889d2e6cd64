/*
 * Parses XML that describes a text box and writes its shape format, wrapping, margins, text
 * direction, fill and opacity onto a TextBox. Each reader method records the local name of the
 * element it starts on, reads forward, and stops when a node with that name comes back or input
 * ends. Child elements are dispatched by local name. Elements such as Format and imagedata go to
 * CaptureNodeToStream, and the MemoryStream it returns is parsed separately and disposed in a
 * finally block. Fill parsing runs from ReadFillProperties through ReadBackground into color,
 * gradient-style and gradient-fill readers, which all write into the Background's
 * BackgroundGradient.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Xml;
using Color = System.Drawing.Color;

internal partial class WordXmlReader : IDisposable
{
    void ParseTextBoxFromMemory(MemoryStream stream, TextBox textBox)
    {
        XmlReader reader;
        string rootName = null;
        bool isTextBox = false;
        bool consumed = false;
        MemoryStream shapeStream;
        string kind = null;
        string name = null;
        // The stream is rewound so parsing starts at its first byte whatever position the caller
        // left.
        stream.Position = 0;
        reader = XmlReaderFactory.Create(stream);
        // Reads past the declaration, comments and whitespace so the root-name check sees the
        // first element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "Name")
        {
            throw new XmlException("Unexpected root element: " + reader.LocalName);
        }
        // An empty root has no end tag, so the loop below would never meet the root name again and
        // would run to end of file.
        if (reader.IsEmptyElement)
        {
            return;
        }
        rootName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        // The loop ends at the first later node whose local name equals the root's, normally its
        // end tag.
        while (reader.LocalName != rootName && !reader.EOF)
        {
            consumed = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                name = reader.LocalName;
                if (name == "Format")
                {
                    // After a capture, consumed skips the loop's own Read, so the reader stays
                    // where CaptureNodeToStream left it. The captured stream is disposed even when
                    // ReadShape throws.
                    shapeStream = CaptureNodeToStream(reader);
                    try
                    {
                        ReadShape(shapeStream, textBox);
                    }
                    finally
                    {
                        if (shapeStream != null) { shapeStream.Dispose(); }
                    }
                    consumed = true;
                }
                else if (name == "TextWrappingStyle")
                {
                    ReadBodyProperties(reader, textBox, isTextBox);
                }
                else if (name == "top")
                {
                    // For example, val of Fill sets isTextBox, while any other value or no val
                    // leaves it unchanged. The flag therefore only affects TextWrappingStyle
                    // elements that come after a matching top element.
                    kind = reader.GetAttribute("val");
                    if (kind == "TextBox" || kind == "Fill" || kind == "Percent")
                    {
                        isTextBox = true;
                    }
                }
            }
            if (!consumed)
            {
                reader.Read();
            }
            SkipWhitespaceNodes(reader);
        }
    }
    /// <summary>
    /// For each Name or BackgroundGradient child, this runs ParseStyleAttributes,
    /// ReadTextBoxProperties and ReadTextWrapping in that order on one reader. Each call starts
    /// wherever the previous one left the reader.
    /// </summary>
    void ReadTextBoxContent(XmlReader reader, IDocumentObject documentObject)
    {
        string parentName = null, name = null;
        if (reader.IsEmptyElement)
        {
            return;
        }
        parentName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        while (reader.LocalName != parentName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            name = reader.LocalName;
            if (name == "Name" || name == "BackgroundGradient")
            {
                ParseStyleAttributes(reader, documentObject);
                ReadTextBoxProperties(reader, documentObject);
                ReadTextWrapping(reader, documentObject);
            }
            reader.Read();
        }
    }
    void ReadTextWrapping(XmlReader reader, IDocumentObject documentObject)
    {
        string parentName = null;
        string value = null, name = null;
        if (reader.IsEmptyElement)
        {
            return;
        }
        parentName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        while (reader.LocalName != parentName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            name = reader.LocalName;
            // Only a ShapeWrappingStyle child with a non-empty val changes the style, converted by
            // ParseWrappingStyle.
            if (name == "ShapeWrappingStyle")
            {
                value = reader.GetAttribute("val");
                if (!string.IsNullOrEmpty(value))
                {
                    (documentObject as TextBox).Format.TextWrappingStyle = ParseWrappingStyle(value);
                }
            }
            reader.Read();
        }
    }
    void ReadTextBoxProperties(XmlReader reader, IDocumentObject documentObject)
    {
        string parentName = null;
        bool consumed = false;
        string value = null, name = null;
        MemoryStream fillStream;
        if (reader.IsEmptyElement)
        {
            return;
        }
        parentName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        consumed = false;
        while (reader.LocalName != parentName && !reader.EOF)
        {
            consumed = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            // Children are dispatched by name: oval goes to line parsing, BackgroundType to
            // margins, direction and body content, Name to wrapping, and imagedata to fill
            // parsing.
            name = reader.LocalName;
            if (name == "oval")
            {
                ParseLine(reader, documentObject as TextBox);
            }
            else if (name == "BackgroundType")
            {
                ParseInternalMargins(reader, documentObject as TextBox);
                ParseTextDirection(reader, documentObject as TextBox);
                // characterFormat is class-level state, not a local, so clearing it here affects
                // ParseDocumentObject and any later method that reads it.
                characterFormat = null;
                ParseDocumentObject(reader, documentObject);
            }
            else if (name == "Name")
            {
                value = reader.GetAttribute("val");
                // Unlike ReadTextWrapping, an empty val still reaches ParseWrappingStyle here;
                // only a missing attribute is ignored.
                if (value != null)
                {
                    (documentObject as TextBox).Format.TextWrappingStyle = ParseWrappingStyle(value);
                }
            }
            else if (name == "imagedata")
            {
                fillStream = CaptureNodeToStream(reader);
                try
                {
                    ParseTextBoxFromStream(fillStream, documentObject as TextBox);
                    // consumed is set only after parsing succeeds. On an exception the stream is
                    // still disposed and the exception leaves the loop.
                    consumed = true;
                }
                finally
                {
                    if (fillStream != null) { fillStream.Dispose(); }
                }
            }
            if (!consumed)
            {
                reader.Read();
            }
        }
    }
    bool ReadFillProperties(XmlReader reader, TextBox textBox)
    {
        bool isPattern = false;
        string fillType = null, opacity = null;
        float opacityValue;
        // val selects the fill. aext or Format loads a background image, and TextAlignment or
        // measurementunit reads a gradient into FillEfects. solidattach reads a pattern and is the
        // only case that returns true. Other or missing values leave the fill untouched.
        fillType = reader.GetAttribute("val");
        if (fillType != null)
        {
            if (fillType == "aext" || fillType == "Format")
            {
                ParseBackgroundImage(reader, textBox, fillType);
            }
            else if (fillType == "TextAlignment" || fillType == "measurementunit")
            {
                ReadBackground(reader, textBox.Format.FillEfects);
            }
            else if (fillType == "solidattach")
            {
                ParsePatternFill(reader, textBox.Format.FillEfects);
                isPattern = true;
            }
        }
        // Opacity is applied whichever fill branch ran, converted by ParseLength2; a missing or
        // empty attribute keeps the current Opacity.
        opacity = reader.GetAttribute("horizontalalign");
        if (!string.IsNullOrEmpty(opacity))
        {
            opacityValue = ParseLength2(opacity);
            textBox.Format.Opacity = opacityValue;
        }
        return isPattern;
    }
    void ParseTextBoxFromStream(Stream stream, TextBox textBox)
    {
        // A null stream makes this a no-op.
        if (stream == null)
        {
            return;
        }
        XmlReader reader;
        stream.Position = 0;
        reader = XmlReaderFactory.Create(stream);
        // The pattern flag returned by ReadFillProperties is discarded here.
        ReadFillProperties(reader, textBox);
    }
    void ReadBackground(XmlReader reader, Background background)
    {
        string rotate = null, type = null;
        string recolor = null;
        // The type becomes Gradient before any attribute is checked, so it holds even when every
        // attribute is missing.
        background.Type = BackgroundType.Gradient;
        recolor = reader.GetAttribute("setting");
        if (!string.IsNullOrEmpty(recolor))
        {
            background.Recolor = IsTableAttribute(recolor);
        }
        rotate = reader.GetAttribute("key");
        if (!string.IsNullOrEmpty(rotate))
        {
            background.Rotate = IsTableAttribute(rotate);
        }
        // Colors are filled before the style. The same val attribute supplies Color2 there and
        // then, below, selects the path: gradientansi goes to ReadGradientFill, and anything else,
        // including no val, goes to ReadGradientStyle.
        ReadBackgroundColors(reader, background);
        type = reader.GetAttribute("val");
        if (type == "gradientansi")
        {
            ReadGradientFill(reader, background.Gradient);
            // Returning skips ReadGradientStyle, so exactly one of the two style readers runs.
            return;
        }
        ReadGradientStyle(reader, background.Gradient);
    }
    void ReadBackgroundColors(XmlReader reader, Background background)
    {
        string color2 = null;
        BackgroundGradient gradient;
        gradient = background.Gradient;
        // Color1 reuses the background's solid color when one is set, else White. For example, a
        // Red background with no val yields a Red-to-Black gradient.
        if (background.Color != Color.Empty)
        {
            gradient.Color1 = background.Color;
        }
        else
        {
            gradient.Color1 = Color.White;
        }
        color2 = reader.GetAttribute("val");
        if (color2 != null)
        {
            gradient.Color2 = ParseColor(color2);
            return;
        }
        gradient.Color2 = Color.Black;
    }
    void ReadGradientStyle(XmlReader reader, BackgroundGradient gradient)
    {
        string variant = null, style = null;
        variant = reader.GetAttribute("val");
        style = reader.GetAttribute("Name");
        // style from Name maps as follows: missing gives Horizontal, FilePath Vertical, config
        // DiagonalUp and Percent DiagonalDown. Any other value keeps the existing ShadingStyle,
        // while the variant below is set unconditionally.
        if (style == null)
        {
            gradient.ShadingStyle = GradientShadingStyle.Horizontal;
        }
        else if (style == "FilePath")
        {
            gradient.ShadingStyle = GradientShadingStyle.Vertical;
        }
        else if (style == "config")
        {
            gradient.ShadingStyle = GradientShadingStyle.DiagonalUp;
        }
        else if (style == "Percent")
        {
            gradient.ShadingStyle = GradientShadingStyle.DiagonalDown;
        }
        gradient.ShadingVariant = ParseShadingVariant(variant);
    }
    void ReadGradientFill(XmlReader reader, BackgroundGradient gradient)
    {
        string focus = null, variant = null, content = null;
        // Both attributes are read first because ReadInnerXml moves the reader past the element,
        // after which they are no longer on the current node.
        focus = reader.GetAttribute("val");
        variant = reader.GetAttribute("Name");
        content = reader.ReadInnerXml();
        // An element without content, self-closing included, becomes a FromCenter gradient whose
        // variant comes from Name via ParseShadingVariant. Content makes it FromCorner with the
        // variant taken from val instead.
        if (content == string.Empty)
        {
            gradient.ShadingStyle = GradientShadingStyle.FromCenter;
            gradient.ShadingVariant = ParseShadingVariant(variant);
            return;
        }
        gradient.ShadingStyle = GradientShadingStyle.FromCorner;
        // Corner mapping: missing gives ShadingUp, gradientansi ShadingDown, measurementunit
        // ShadingMiddle and Versions ShadingOut. Any other value keeps the existing variant. The
        // table differs from ParseShadingVariant, where measurementunit gives ShadingUp.
        if (focus == null)
        {
            gradient.ShadingVariant = GradientShadingVariant.ShadingUp;
            return;
        }
        if (focus == "gradientansi")
        {
            gradient.ShadingVariant = GradientShadingVariant.ShadingDown;
            return;
        }
        if (focus == "measurementunit")
        {
            gradient.ShadingVariant = GradientShadingVariant.ShadingMiddle;
            return;
        }
        if (focus == "Versions")
        {
            gradient.ShadingVariant = GradientShadingVariant.ShadingOut;
        }
    }
    private GradientShadingVariant ParseShadingVariant(string value)
    {
        // null gives ShadingDown, measurementunit ShadingUp and gradientansi ShadingMiddle, with
        // every other string falling through to ShadingOut. For example, ReadGradientStyle with no
        // val sets ShadingDown.
        if (value == null)
        {
            return GradientShadingVariant.ShadingDown;
        }
        if (value == "measurementunit")
        {
            return GradientShadingVariant.ShadingUp;
        }
        if (value == "gradientansi")
        {
            return GradientShadingVariant.ShadingMiddle;
        }
        return GradientShadingVariant.ShadingOut;
    }
}
