/*
 * Text-box shapes are imported from Word-style XML by forward-only XmlReader loops that walk an
 * element's children until a node with the element's own name comes back. ReadTextBoxFill,
 * ReadTextBoxBody and ReadBackgroundFill each take a MemoryStream holding one copied node. They
 * rewind it, demand a root named "e" and hand nested nodes, copied out with CopyNodeToStream, to
 * the next method down: txbxContent goes to ReadTextBoxBody, then vrect goes to
 * ReadBackgroundFill. ReadShapeElements, ReadShapeProperties and ReadTextWrapping instead share
 * one live reader and run in sequence on it. Results land in the TextBox's Format.
 */
using System;
using System.IO;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Documents.Markup;

internal partial class WordXmlImporter : IDisposable
{
    private void ReadBackgroundFill(MemoryStream stream, TextBox textBox)
    {
        // Rewinds first so parsing starts at the first byte wherever the stream's position was
        // left.
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.cmi(stream);
        // Skips any declaration or whitespace before the root element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "e")
        {
            throw new XmlException("Unexpected element: " + reader.LocalName);
        }
        // An empty root has no children, so the text box keeps its current fill.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The root's name is kept so the loop stops when the reader reaches a node with that name
        // again.
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        // Color.Empty means nothing was found; each later ecolor or color element overwrites the
        // value, so the last usable one wins.
        Color color = Color.Empty;
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "ecolor":
                    {
                        string schemeId = reader.GetAttribute("id");
                        // An id that is missing, empty or absent from the document's color scheme
                        // leaves the color unchanged.
                        if (!string.IsNullOrEmpty(schemeId) && document.ColorScheme.ContainsKey(schemeId))
                        {
                            string schemeColor = document.ColorScheme[schemeId];
                            color = ParseColor(schemeColor);
                        }
                        break;
                    }
                    case "color":
                    {
                        string value = reader.GetAttribute("color");
                        if (!string.IsNullOrEmpty(value))
                        {
                            color = ParseColor(value);
                        }
                        break;
                    }
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
        // The fill is changed only when a color was found, and its type is switched to a solid
        // color at the same time.
        if (!color.IsEmpty)
        {
            textBox.Format.FillEfects.Color = color;
            textBox.Format.FillEfects.Type = BackgroundType.Color;
        }
    }

    private void ReadTextBoxBody(MemoryStream stream, TextBox textBox)
    {
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.cmi(stream);
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "e")
        {
            throw new XmlException("Unexpected element: " + reader.LocalName);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            // Set when a copy has already moved the reader past the node, so the loop must not
            // call Read again and skip the following sibling.
            bool consumed = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    // These nodes are copied out and thrown away, which skips their whole subtree
                    // so none of their children are scanned here.
                    case "vtile":
                    case "vtextbox":
                    case "vshapetype":
                    case "vline":
                        using (CopyNodeToStream(reader))
                        {
                        }
                        consumed = true;
                        break;
                    case "vrect":
                        // Only vrect supplies the background fill, which is parsed from its own
                        // copied stream.
                        using (MemoryStream fillStream = CopyNodeToStream(reader))
                        {
                            ReadBackgroundFill(fillStream, textBox);
                        }
                        consumed = true;
                        break;
                }
            }
            if (!consumed)
            {
                reader.Read();
            }
            SkipToElement(reader);
        }
    }

    private void ReadTextBoxFill(MemoryStream stream, TextBox textBox)
    {
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.cmi(stream);
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "e")
        {
            throw new XmlException("Unexpected element: " + reader.LocalName);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        // ParseBodyProperties gets the value at the moment bodyPr is met, so a prstGeom that comes
        // after bodyPr has no effect on it.
        bool isPresetShape = false;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            bool consumed = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "txbxContent":
                        using (MemoryStream bodyStream = CopyNodeToStream(reader))
                        {
                            ReadTextBoxBody(bodyStream, textBox);
                        }
                        consumed = true;
                        break;
                    case "bodyPr":
                        // Not marked consumed, so the loop's own Read moves on from bodyPr
                        // afterwards.
                        ParseBodyProperties(reader, textBox, isPresetShape);
                        break;
                    case "prstGeom":
                    {
                        string geometry = reader.GetAttribute("prst");
                        // Only these three prst values set the flag; for example "ellipse" leaves
                        // it false.
                        if (geometry == "rect" || geometry == "custGeom" || geometry == "arcTo")
                        {
                            isPresetShape = true;
                        }
                        break;
                    }
                }
            }
            if (!consumed)
            {
                reader.Read();
            }
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// For each vrect or vline child, the three readers run in order on the same reader, and each
    /// continues from wherever the previous one left it.
    /// </summary>
    private void ReadShapeElements(XmlReader reader, IDocumentObject shape)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "vrect":
                    case "vline":
                        ParseShapeProperties(reader, shape);
                        ReadShapeProperties(reader, shape);
                        ReadTextWrapping(reader, shape);
                        break;
                }
            }
            // There is no SkipToElement after this Read, so the loop also visits text and
            // whitespace nodes, which match no case.
            reader.Read();
        }
    }

    /// <summary>
    /// Looks for wrap elements among the children; shape is cast to TextBox, so it is expected to
    /// be one.
    /// </summary>
    private void ReadTextWrapping(XmlReader reader, IDocumentObject shape)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "wrap")
            {
                string wrap = reader.GetAttribute("v");
                // A missing or empty v attribute leaves the wrapping style as it was.
                if (!string.IsNullOrEmpty(wrap))
                {
                    (shape as TextBox).Format.TextWrappingStyle = ParseTextWrappingStyle(wrap);
                }
            }
            reader.Read();
        }
    }

    private void ReadShapeProperties(XmlReader reader, IDocumentObject shape)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            bool consumed = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "stroke":
                        // Line settings come from the stroke element.
                        ParseLineFormat(reader, shape as TextBox);
                        break;
                    case "textbox":
                        // Inset margins and text direction are read before the content, using the
                        // same reader position.
                        ParseInsetMargins(reader, shape as TextBox);
                        ReadTextDirection(reader, shape as TextBox);
                        // Clears the shared characterFormat field so ReadShapeContent does not
                        // start from a format set by earlier elements.
                        characterFormat = null;
                        ReadShapeContent(reader, shape);
                        break;
                    case "wrap":
                    {
                        string wrap = reader.GetAttribute("v");
                        // Unlike ReadTextWrapping, an empty v value here still reaches
                        // ParseTextWrappingStyle; only a missing attribute is skipped.
                        if (wrap != null)
                        {
                            (shape as TextBox).Format.TextWrappingStyle = ParseTextWrappingStyle(wrap);
                        }
                        break;
                    }
                    case "fill":
                        // The fill node is parsed from its own copy, and the copy has already
                        // moved the reader on, hence consumed.
                        using (MemoryStream fillStream = CopyNodeToStream(reader))
                        {
                            ReadFillFromStream(fillStream, shape as TextBox);
                            consumed = true;
                        }
                        break;
                }
            }
            if (!consumed)
            {
                reader.Read();
            }
        }
    }
}
