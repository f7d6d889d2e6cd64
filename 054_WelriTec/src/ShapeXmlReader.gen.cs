/*
 * Reads XML fragments that describe a text box's fill, body, wrapping and stroke settings into a
 * WelriTec.Fields.TextBox or a document object. The stream-based readers rewind a MemoryStream,
 * open a new XmlReader over it and check the root element's name. The reader-based methods instead
 * walk the children of whatever element the live reader is on. Each child element is either
 * handled on the live reader or copied out with CopyNodeToStream and parsed on its own, as
 * ReadTextBoxElements does by passing Fill to ReadTextBoxPart and ReadTextBoxProperties does by
 * passing Fill to ReadTextBoxFromStream.
 */
using System;

internal partial class ShapeXmlReader : IDisposable
{
    void ReadTextBoxPart(System.IO.MemoryStream stream, WelriTec.Fields.TextBox textBox)
    {
        // Rewinding lets the new reader start at the first byte, whatever position the caller left
        // the stream at.
        stream.Position = 0L;
        System.Xml.XmlReader xmlReader = TextFormatHelpers.OpenXmlReader(stream);

        // Steps past the XML declaration and any other leading non-element nodes to reach the root
        // element.
        while (xmlReader.NodeType != System.Xml.XmlNodeType.Element)
        {
            xmlReader.Read();
        }

        // The fragment's root must be Fill; any other name throws an XmlException instead of being
        // parsed.
        if (xmlReader.LocalName != "Fill")
        {
            throw new System.Xml.XmlException("Unexpected element: " + xmlReader.LocalName);
        }

        // A self-closing Fill has no children, so the text box is left unchanged.
        if (xmlReader.IsEmptyElement)
        {
            return;
        }

        if (xmlReader.AttributeCount > 0)
        {
            // The Version value is read but not stored, so it has no effect on parsing.
            xmlReader.GetAttribute("Version");
        }

        // The root's name is saved so the loop can stop when the reader returns to the matching
        // end tag.
        string localName = xmlReader.LocalName;
        xmlReader.Read();
        SkipWhitespace(xmlReader);

        // Each pass handles one node, and EOF ends the loop if that end tag is never reached.
        while (xmlReader.LocalName != localName && !xmlReader.EOF)
        {
            bool flag = false;

            if (xmlReader.NodeType != System.Xml.XmlNodeType.Element)
            {
                xmlReader.Read();
            }
            else
            {
                switch (xmlReader.LocalName)
                {
                    // ExtrusionColor, HasZ, IdOffset and ExtRiser are copied out and the copy is
                    // disposed at once, which passes over them without touching the text box.
                    case "ExtrusionColor":
                        using (CopyNodeToStream(xmlReader))
                        {
                        }

                        flag = true;
                        break;
                    case "HasZ":
                        using (CopyNodeToStream(xmlReader))
                        {
                        }

                        flag = true;
                        break;
                    case "ThreeD":
                        // Only ThreeD contributes data: ReadBackgroundFill parses its copied
                        // subtree into the text box.
                        using (System.IO.MemoryStream memoryStream = CopyNodeToStream(xmlReader))
                        {
                            ReadBackgroundFill(memoryStream, textBox);
                        }

                        flag = true;
                        break;
                    case "IdOffset":
                        using (CopyNodeToStream(xmlReader))
                        {
                        }

                        flag = true;
                        break;
                    case "ExtRiser":
                        using (CopyNodeToStream(xmlReader))
                        {
                        }

                        flag = true;
                        break;
                }

                // A handled element gets no extra Read, so the loop resumes wherever
                // CopyNodeToStream left the reader; an unmatched element is stepped over with a
                // single Read.
                if (!flag)
                {
                    xmlReader.Read();
                }
            }

            SkipWhitespace(xmlReader);
        }
    }

    void ReadTextBoxElements(System.IO.MemoryStream stream, WelriTec.Fields.TextBox textBox)
    {
        stream.Position = 0L;
        System.Xml.XmlReader reader = TextFormatHelpers.OpenXmlReader(stream);

        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }

        // The root must be LegacyTextbox, which wraps the Fill and Body children.
        if (reader.LocalName != "LegacyTextbox")
        {
            throw new System.Xml.XmlException("Unexpected element: " + reader.LocalName);
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != localName && !reader.EOF)
        {
            bool handled = false;

            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                switch (reader.LocalName)
                {
                    // Fill is copied into its own stream, so it becomes the root that
                    // ReadTextBoxPart requires.
                    case "Fill":
                        using (System.IO.MemoryStream memoryStream = CopyNodeToStream(reader))
                        {
                            ReadTextBoxPart(memoryStream, textBox);
                        }

                        handled = true;
                        break;
                    case "Body":
                        // Body is read on the live reader, and handled stays false, so one more
                        // Read follows this call.
                        ReadBodyProperties(reader, textBox);
                        break;
                }

                if (!handled)
                {
                    reader.Read();
                }
            }

            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Walks the children of the current element, and for each Fill or Stroke child runs the
    /// shape-style, text-box-property and wrapping readers in that order on the same reader, each
    /// starting where the previous one stopped.
    /// </summary>
    void ReadDocumentObject3(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject documentObject)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }

        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != localName && !reader.EOF)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            switch (reader.LocalName)
            {
                case "Fill":
                case "Stroke":
                    ReadShapeStyle(reader, documentObject);
                    ReadTextBoxProperties(reader, documentObject);
                    ReadTextWrapping(reader, documentObject);
                    break;
            }

            // Every pass ends with a Read, including after the three readers above, so the loop
            // always moves forward.
            reader.Read();
        }
    }

    /// <summary>
    /// Sets TextWrappingStyle from the Type attribute of each Wrap child; a missing or empty Type
    /// leaves the style as it was.
    /// </summary>
    void ReadTextWrapping(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject documentObject)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }

        string localName = reader.LocalName;
        reader.Read();

        // The scan stops at the first EndElement of any name, or at any node that shares the start
        // element's name.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.LocalName != localName)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            switch (reader.LocalName)
            {
                case "Wrap":
                    string style = reader.GetAttribute("Type");
                    if (!string.IsNullOrEmpty(style))
                    {
                        (documentObject as WelriTec.Fields.TextBox).Format.TextWrappingStyle = ParseTextWrappingStyle(style);
                    }

                    break;
            }

            reader.Read();
        }
    }

    /// <summary>
    /// Dispatches each child of the current element on the live reader, except Fill, which is
    /// copied and parsed separately.
    /// </summary>
    void ReadTextBoxProperties(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject documentObject)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }

        string localName = reader.LocalName;
        reader.Read();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.LocalName != localName)
        {
            bool flag = false;

            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            switch (reader.LocalName)
            {
                case "Rect":
                    ReadLineFormat(reader, documentObject as WelriTec.Fields.TextBox);
                    break;
                case "Stroke":
                    ReadInternalMargins(reader, documentObject as WelriTec.Fields.TextBox);
                    ReadTextDirection(reader, documentObject as WelriTec.Fields.TextBox);
                    // characterFormat is a field shared by the readers; it is set to null so
                    // ReadDocumentObject sees no earlier value.
                    characterFormat = null;
                    ReadDocumentObject(reader, documentObject);
                    break;
                case "Wrap":
                    string attribute = reader.GetAttribute("Type");
                    // Unlike ReadTextWrapping, only a missing attribute is skipped here; an empty
                    // Type still reaches ParseTextWrappingStyle.
                    if (attribute != null)
                    {
                        (documentObject as WelriTec.Fields.TextBox).Format.TextWrappingStyle = ParseTextWrappingStyle(attribute);
                    }

                    break;
                case "Fill":
                    // The Fill subtree is parsed from its own copy, and flag then prevents the
                    // extra Read.
                    using (System.IO.MemoryStream memoryStream = CopyNodeToStream(reader))
                    {
                        ReadTextBoxFromStream(memoryStream, documentObject as WelriTec.Fields.TextBox);
                        flag = true;
                    }

                    break;
            }

            if (!flag)
            {
                reader.Read();
            }
        }
    }

    /// <summary>
    /// Returns true only for the Type2Colors fill type; every other Type, including the ones that
    /// were parsed, and a missing Type all return false.
    /// </summary>
    bool ReadTextBoxFillOpacity(System.Xml.XmlReader reader, WelriTec.Fields.TextBox textBox)
    {
        bool result = false;
        string type = reader.GetAttribute("Type");

        // For example, Type="AlphaColor" goes to ReadTextBoxFill together with its type string,
        // while DefaultColor and ColorExt are read as gradients into FillEfects; an unknown or
        // null Type sets no fill.
        switch (type)
        {
            case "Color":
            case "AlphaColor":
                ReadTextBoxFill(reader, textBox, type);
                break;
            case "DefaultColor":
            case "ColorExt":
                ReadBackgroundGradient(reader, textBox.Format.FillEfects);
                break;
            case "Type2Colors":
                ReadBackgroundFill2(reader, textBox.Format.FillEfects);
                result = true;
                break;
        }

        // Opacity is applied whatever the fill type, even when Type matched no case.
        string opacity = reader.GetAttribute("Opacity");
        if (!string.IsNullOrEmpty(opacity))
        {
            float value = ParseLength2(opacity);
            textBox.Format.Opacity = value;
        }

        return result;
    }

    void ReadTextBoxFromStream(System.IO.Stream stream, WelriTec.Fields.TextBox textBox)
    {
        // A null stream is ignored, and the text box stays unchanged.
        if (stream == null)
        {
            return;
        }

        stream.Position = 0L;
        System.Xml.XmlReader xmlReader = TextFormatHelpers.OpenXmlReader(stream);
        // The Boolean result of ReadTextBoxFillOpacity is discarded here.
        ReadTextBoxFillOpacity(xmlReader, textBox);
    }

    void ReadBackgroundGradient(System.Xml.XmlReader reader, WelriTec.Background background)
    {
        // The type is set to Gradient before any attribute is examined, so it holds even when
        // every attribute is missing.
        background.Type = WelriTec.Documents.BackgroundType.Gradient;

        // Recolor and Rotate change only when their attributes are present and non-empty;
        // otherwise the earlier values remain.
        string attribute = reader.GetAttribute("Recolor");
        if (!string.IsNullOrEmpty(attribute))
        {
            background.Recolor = ParseOnOffValue(attribute);
        }

        string attribute2 = reader.GetAttribute("Rotate");
        if (!string.IsNullOrEmpty(attribute2))
        {
            background.Rotate = ParseOnOffValue(attribute2);
        }

        ReadBackground(reader, background);

        // Type is read again after ReadBackground; only the exact value Gradient selects
        // ReadGradientVariant, and any other value or a missing attribute selects
        // ReadGradientStyle.
        string attribute3 = reader.GetAttribute("Type");
        if (attribute3 == "Gradient")
        {
            ReadGradientVariant(reader, background.Gradient);
        }
        else
        {
            ReadGradientStyle(reader, background.Gradient);
        }
    }
}
