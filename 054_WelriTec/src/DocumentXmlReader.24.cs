/*
 * Parses XML fragments that describe a text box shape and applies what they hold to a TextBox and
 * to its fill background. ParseDocumentObject walks a shape's children and hands matching ones to
 * the style, shape-content and wrapping readers. ParseShapeContent dispatches line, margin and
 * layout, wrapping and fill children, and copies a fill element into a MemoryStream that the
 * Stream overload of LoadTextBox rereads through ParseFillAttributes. The MemoryStream overload of
 * LoadTextBox checks the root name and passes a matching child's copy to ParseTextBoxContent,
 * which reaches ReadBackground. The loops keep a handled flag so that, after ReadElementToStream
 * has already moved past an element, they do not Read again and skip the next node.
 */
using System;
using WelriTec;
using System.IO;
using Spire.CompoundFile.Doc;
using System.Xml;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Documents;
using System.Drawing;
internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// Rewinds the stream, finds the first element and throws XmlException when its local name
    /// differs from the expected root; an empty root returns at once. Each recognised child is
    /// copied out with ReadElementToStream. Only one kind of copy goes on to ReadBackground; the
    /// other copies are disposed straight away, and copying them still moves the reader past those
    /// elements.
    /// </summary>
    private void ParseTextBoxContent(MemoryStream stream, TextBox textBox)
    {
        XmlReader reader = null;
        string rootName = null;
        bool handled = false;
        MemoryStream textureStream = null;
        MemoryStream tileStream = null;
        MemoryStream backgroundStream = null;
        MemoryStream firstExtraStream = null;
        MemoryStream secondExtraStream = null;
        string elementName = null;
        // Rewinding makes the new reader start at the first byte, whatever position the caller
        // left behind.
        stream.Position = 0L;
        reader = XmlReaderFactory.pdc((Stream)stream);
        // Steps over the declaration, whitespace and any other non-element nodes so that the root
        // check below sees the first element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != ClipboardData.b("", 10))
        {
            throw new XmlException(ClipboardData.b("vml::", 10) + reader.LocalName);
        }
        if (reader.IsEmptyElement) return ;
        if (reader.AttributeCount > 0)
        {
            reader.GetAttribute(ClipboardData.b("", 10));
        }
        // The root's name is kept so that the loop stops at the root's end tag, which reports the
        // same LocalName.
        rootName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // The EOF test ends the loop when no node with the root's name follows.
        while (reader.LocalName != rootName && !reader.EOF)
        {
            handled = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }
            elementName = reader.LocalName;
            if (elementName == ClipboardData.b("Texturefill", 10))
            {
                textureStream = ReadElementToStream(reader);
                if (textureStream != null) textureStream.Dispose();
                handled = true;
            }
            else if (elementName == ClipboardData.b("tile", 10))
            {
                tileStream = ReadElementToStream(reader);
                if (tileStream != null) tileStream.Dispose();
                handled = true;
            }
            else if (elementName == ClipboardData.b("sourceRect", 10))
            {
                backgroundStream = ReadElementToStream(reader);
                // The finally block disposes the copy even when ReadBackground throws.
                try
                {
                    ReadBackground(backgroundStream, textBox);
                }
                finally
                {
                    if (backgroundStream != null) backgroundStream.Dispose();
                }
                handled = true;
            }
            else if (elementName == ClipboardData.b("_1", 10))
            {
                firstExtraStream = ReadElementToStream(reader);
                if (firstExtraStream != null) firstExtraStream.Dispose();
                handled = true;
            }
            else if (elementName == ClipboardData.b("_2", 10))
            {
                secondExtraStream = ReadElementToStream(reader);
                if (secondExtraStream != null) secondExtraStream.Dispose();
                handled = true;
            }
            // An unrecognised element gets a single Read, which moves into its children rather
            // than past them, so nested elements with matching names are still found by this loop.
            if (!handled)
            {
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Uses the same root check and loop as ParseTextBoxContent but expects a different root name.
    /// A matching child is either copied and parsed on its own, or read in place by
    /// ReadTextBoxBody.
    /// </summary>
    private void LoadTextBox(MemoryStream stream, TextBox textBox)
    {
        XmlReader reader = null;
        string rootName = null;
        bool handled = false;
        MemoryStream contentStream = null;
        string elementName = null;
        stream.Position = 0L;
        reader = XmlReaderFactory.pdc((Stream)stream);
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != ClipboardData.b("VMLW", 15))
        {
            throw new XmlException(ClipboardData.b("vml::", 15) + reader.LocalName);
        }
        if (reader.IsEmptyElement) return ;
        rootName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != rootName && !reader.EOF)
        {
            handled = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                elementName = reader.LocalName;
                if (elementName == ClipboardData.b("", 15))
                {
                    // The child is parsed from its own copy, so ParseTextBoxContent sees it as a
                    // complete document with that child as its root.
                    contentStream = ReadElementToStream(reader);
                    try
                    {
                        ParseTextBoxContent(contentStream, textBox);
                    }
                    finally
                    {
                        if (contentStream != null) contentStream.Dispose();
                    }
                    handled = true;
                }
                else if (elementName == ClipboardData.b("", 15))
                {
                    ReadTextBoxBody(reader, textBox);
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
    /// For each matching child it calls the style, shape-content and wrapping readers in that
    /// order, all on the same reader, and then Reads once more. It returns at once for an empty
    /// element.
    /// </summary>
    private void ParseDocumentObject(XmlReader reader, IDocumentObject documentObject)
    {
        string elementName = null;
        string localName = null;
        if (reader.IsEmptyElement) return ;
        elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            localName = reader.LocalName;
            if (localName == ClipboardData.b("", 14) || localName == ClipboardData.b("", 14))
            {
                ReadStyleProperties(reader, documentObject);
                ParseShapeContent(reader, documentObject);
                ParseTextWrapping(reader, documentObject);
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Scans forward until an end element and applies the wrapping style attribute of matching
    /// children. documentObject must be a TextBox, because the result is written through an as-cast
    /// without a null check.
    /// </summary>
    private void ParseTextWrapping(XmlReader reader, IDocumentObject documentObject)
    {
        string elementName = null;
        string wrapStyle = null;
        if (reader.IsEmptyElement) return ;
        elementName = reader.LocalName;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != elementName)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ClipboardData.b("", 14))
            {
                wrapStyle = reader.GetAttribute(ClipboardData.b("", 14));
                // A missing or empty attribute leaves the current wrapping style as it is.
                if (!string.IsNullOrEmpty(wrapStyle))
                {
                    (documentObject as TextBox).Format.TextWrappingStyle = ParseTextWrappingStyle(wrapStyle);
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Dispatches each child element to a reader chosen by its local name. Only the fill branch
    /// sets handled, because ReadElementToStream has already moved past that element. For every
    /// other branch the loop Reads once to move on. documentObject is cast to TextBox for every
    /// branch.
    /// </summary>
    private void ParseShapeContent(XmlReader reader, IDocumentObject documentObject)
    {
        string elementName = null;
        bool handled = false;
        string wrapStyle = null;
        MemoryStream shapeStream = null;
        string localName = null;
        if (reader.IsEmptyElement) return ;
        elementName = reader.LocalName;
        reader.Read();
        handled = false;
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != elementName)
        {
            handled = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            localName = reader.LocalName;
            if (localName == ClipboardData.b("", 5))
            {
                ReadLineFormat(reader, documentObject as TextBox);
            }
            else if (localName == ClipboardData.b("", 5))
            {
                ReadTextBoxMargins(reader, documentObject as TextBox);
                ReadTextBoxLayout(reader, documentObject as TextBox);
                // Clears the shared characterFormat field before the nested content is read, so
                // ReadDocumentObject does not see a value left over from earlier parsing.
                characterFormat = null;
                ReadDocumentObject(reader, documentObject);
            }
            else if (localName == ClipboardData.b("", 5))
            {
                wrapStyle = reader.GetAttribute(ClipboardData.b("", 5));
                // Only a missing attribute is skipped here; an empty string is still passed to
                // ParseTextWrappingStyle, unlike the check in ParseTextWrapping.
                if (wrapStyle != null)
                {
                    (documentObject as TextBox).Format.TextWrappingStyle = ParseTextWrappingStyle(wrapStyle);
                }
            }
            else if (localName == ClipboardData.b("", 5))
            {
                // The element is copied so its attributes can be read by a fresh reader in the
                // Stream overload of LoadTextBox. The copy is disposed in the finally block even
                // when loading fails.
                shapeStream = ReadElementToStream(reader);
                try
                {
                    LoadTextBox((Stream)shapeStream, documentObject as TextBox);
                    handled = true;
                }
                finally
                {
                    if (shapeStream != null) shapeStream.Dispose();
                }
            }
            if (!handled)
            {
                reader.Read();
            }
        }
    }

    /// <summary>
    /// Chooses a fill reader from the type attribute: one pair of values goes to ReadTextBoxFill,
    /// another pair to ParseBackground on the fill effects, and a single value to
    /// ReadBackgroundImage2. Any other value, or a missing attribute, picks no reader. The result
    /// is true only for the ReadBackgroundImage2 branch. Opacity is applied in every case when the
    /// attribute is present.
    /// </summary>
    private bool ParseFillAttributes(XmlReader reader, TextBox textBox)
    {
        bool handled = false;
        string fillType = null;
        string opacity = null;
        float opacityValue = 0;
        handled = false;
        fillType = reader.GetAttribute(ClipboardData.b("id", 3));
        if (fillType == ClipboardData.b("", 3) || fillType == ClipboardData.b("", 3))
        {
            ReadTextBoxFill(reader, textBox, fillType);
        }
        else if (fillType == ClipboardData.b("fill", 3) || fillType == ClipboardData.b("", 3))
        {
            ParseBackground(reader, textBox.Format.FillEfects);
        }
        else if (fillType == ClipboardData.b("gradient", 3))
        {
            ReadBackgroundImage2(reader, textBox.Format.FillEfects);
            handled = true;
        }
        opacity = reader.GetAttribute(ClipboardData.b("o:opacity", 3));
        if (!string.IsNullOrEmpty(opacity))
        {
            // The opacity text is converted by ParseLength2 before it is stored on the format.
            opacityValue = ParseLength2(opacity);
            textBox.Format.Opacity = opacityValue;
        }
        return handled;
    }

    /// <summary>
    /// Returns quietly for a null stream; otherwise it rewinds the stream and hands a new reader to
    /// ParseFillAttributes. The returned flag is not used.
    /// </summary>
    private void LoadTextBox(Stream stream, TextBox textBox)
    {
        XmlReader reader = null;
        if (stream == null) return ;
        stream.Position = 0L;
        reader = XmlReaderFactory.pdc(stream);
        ParseFillAttributes(reader, textBox);
    }

    /// <summary>
    /// Sets the background type to Gradient before reading anything. The two on/off flags change
    /// only when their attributes are non-empty. The colors are read next, and the type attribute
    /// then picks the gradient reader.
    /// </summary>
    private void ParseBackground(XmlReader reader, Background background)
    {
        string recolor = null;
        string rotate = null;
        string type = null;
        background.Type = BackgroundType.Gradient;
        recolor = reader.GetAttribute(ClipboardData.b("recolor", 10));
        if (!string.IsNullOrEmpty(recolor))
        {
            background.Recolor = ParseOnOff(recolor);
        }
        rotate = reader.GetAttribute(ClipboardData.b("", 10));
        if (!string.IsNullOrEmpty(rotate))
        {
            background.Rotate = ParseOnOff(rotate);
        }
        ParseBackgroundColors(reader, background);
        type = reader.GetAttribute(ClipboardData.b("type", 10));
        // Only an exact match sends the gradient to ReadGradientVariant; any other value,
        // including a missing attribute, goes to ReadGradientStyle.
        if (type == ClipboardData.b("gradient", 10))
        {
            ReadGradientVariant(reader, background.Gradient);
        }
        else
        {
            ReadGradientStyle(reader, background.Gradient);
        }
    }

    /// <summary>
    /// Color1 comes from the background's own color, or White when that color is Color.Empty.
    /// Color2 comes from the color attribute, or Black when the attribute is absent. For example, a
    /// background with no color and no attribute ends up as a White to Black gradient.
    /// </summary>
    private void ParseBackgroundColors(XmlReader reader, Background background)
    {
        string color = null;
        WelriTec.BackgroundGradient gradient = null;
        gradient = background.Gradient;
        if (background.Color != Color.Empty) gradient.Color1 = background.Color;
        else gradient.Color1 = Color.White;
        color = reader.GetAttribute(ClipboardData.b("color", 9));
        // Only a missing attribute falls back to Black; an empty string is still passed to
        // ParseColor.
        if (color == null) gradient.Color2 = Color.Black;
        else gradient.Color2 = ParseColor(color);
    }
}
