/*
 * Reads XML descriptions of a text box shape and applies the fill colour, text wrapping style,
 * stroke, insets and content they describe onto a TextBox. The stream-based readers
 * (LoadBackground, LoadTextBox, ApplyFillColor) follow one pattern: rewind the stream, open an
 * XmlReader, skip to the root element, check its name against a GetUniqKey key, and walk the
 * children until the reader comes back to a node with the root's local name or reaches EOF. A
 * child is handled either by copying it into a new MemoryStream for a nested reader, or by passing
 * the live reader to a helper that keeps advancing it. LoadBackground hands a child to
 * LoadTextBox, which hands one to ApplyFillColor. The readers share the document colour scheme and
 * the characterFormat field.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class TextBoxRtfReader : IDisposable
{
    /// <summary>
    /// Whichever colour element comes last wins, because each match overwrites colorOfBackground. A
    /// scheme reference is resolved through document.ColorScheme before parsing, while a direct
    /// attribute is parsed as it stands.
    /// </summary>
    private void ApplyFillColor(MemoryStream aStream, TextBox aTextbox)
    {
        // The reader must start at the first byte of the copied XML, wherever the stream position
        // was left.
        aStream.Position = 0L;
        XmlReader r = XmlReaderFactory.CreateReader(aStream);

        // Steps over the XML declaration, whitespace and comments so that the root element can be
        // checked.
        while (r.NodeType != XmlNodeType.Element)
            r.Read();

        // The exception message is the expected name followed by the name actually found.
        if (r.LocalName != ColumnCollection.GetUniqKey("", 0))
            throw new XmlException(ColumnCollection.GetUniqKey("", 0) + r.LocalName);

        // An empty root has no children, so the text box is left unchanged.
        if (r.IsEmptyElement)
            return;

        // The loop ends when the reader returns to a node with this name, which is the root's end
        // tag.
        string lName = r.LocalName;
        r.Read();
        SkipToElement(r);
        Color colorOfBackground = Color.Empty;

        while (r.LocalName != lName && !r.EOF)
        {
            if (r.NodeType == XmlNodeType.Element)
            {
                string nextKey = r.LocalName;
                if (nextKey == ColumnCollection.GetUniqKey("", 0))
                {
                    string schemeKey = r.GetAttribute(ColumnCollection.GetUniqKey("", 0));
                    // A missing or unknown scheme key is ignored, so any colour found earlier is
                    // kept.
                    if (!string.IsNullOrEmpty(schemeKey) && document.ColorScheme.ContainsKey(schemeKey))
                    {
                        string schemeColor = document.ColorScheme[schemeKey];
                        colorOfBackground = ParseColor2(schemeColor);
                    }
                }
                else if (nextKey == ColumnCollection.GetUniqKey("", 0))
                {
                    string parameter = r.GetAttribute(ColumnCollection.GetUniqKey("", 0));
                    if (!string.IsNullOrEmpty(parameter))
                        colorOfBackground = ParseColor2(parameter);
                }
            }
            r.Read();
            SkipToElement(r);
        }

        // Color.Empty means no usable colour was found, and then the existing fill settings are
        // left alone.
        if (!colorOfBackground.IsEmpty)
        {
            aTextbox.Format.FillEfects.Color = colorOfBackground;
            aTextbox.Format.FillEfects.Type = BackgroundType.Color;
        }
    }

    /// <summary>
    /// Only one recognised child reaches ApplyFillColor. The other recognised children are copied
    /// and discarded at once, so they are stepped over without being applied.
    /// </summary>
    private void LoadTextBox(MemoryStream aStream, TextBox aTextbox)
    {
        aStream.Position = 0L;
        XmlReader r = XmlReaderFactory.CreateReader(aStream);

        while (r.NodeType != XmlNodeType.Element)
            r.Read();

        if (r.LocalName != ColumnCollection.GetUniqKey("", 2))
            throw new XmlException(ColumnCollection.GetUniqKey("", 2) + r.LocalName);

        if (r.IsEmptyElement)
            return;

        string lName = r.LocalName;
        r.Read();
        SkipToElement(r);

        while (r.LocalName != lName && !r.EOF)
        {
            bool needReadNext = true;
            if (r.NodeType == XmlNodeType.Element)
            {
                string nextKey = r.LocalName;
                if (nextKey == ColumnCollection.GetUniqKey("", 2))
                {
                    // The empty using block makes the copy and then disposes of it.
                    using (CopyNodeToStream(r))
                    {
                    }
                    // The copy is treated as having moved the reader on, so needReadNext is
                    // cleared and the next sibling is not skipped by an extra Read.
                    needReadNext = false;
                }
                else if (nextKey == ColumnCollection.GetUniqKey("", 2))
                {
                    using (CopyNodeToStream(r))
                    {
                    }
                    needReadNext = false;
                }
                else if (nextKey == ColumnCollection.GetUniqKey("", 2))
                {
                    using (MemoryStream newStream = CopyNodeToStream(r))
                    {
                        ApplyFillColor(newStream, aTextbox);
                    }
                    needReadNext = false;
                }
                else if (nextKey == ColumnCollection.GetUniqKey("", 2))
                {
                    using (CopyNodeToStream(r))
                    {
                    }
                    needReadNext = false;
                }
                else if (nextKey == ColumnCollection.GetUniqKey("", 2))
                {
                    using (CopyNodeToStream(r))
                    {
                    }
                    needReadNext = false;
                }
            }
            if (needReadNext)
                r.Read();
            SkipToElement(r);
        }
    }

    /// <summary>
    /// styleMatched is set when a child's attribute equals one of three keys. It only reaches
    /// ReadBodyProperties for elements read after that child, so the order of the children decides
    /// its effect.
    /// </summary>
    private void LoadBackground(MemoryStream aStream, TextBox aTextbox)
    {
        aStream.Position = 0L;
        XmlReader r = XmlReaderFactory.CreateReader(aStream);

        while (r.NodeType != XmlNodeType.Element)
            r.Read();

        if (r.LocalName != ColumnCollection.GetUniqKey("", 8))
            throw new XmlException(ColumnCollection.GetUniqKey("", 8) + r.LocalName);

        if (r.IsEmptyElement)
            return;

        string lName = r.LocalName;
        bool styleMatched = false;
        r.Read();
        SkipToElement(r);

        while (r.LocalName != lName && !r.EOF)
        {
            bool needReadNext = true;
            if (r.NodeType == XmlNodeType.Element)
            {
                string nextKey = r.LocalName;
                if (nextKey == ColumnCollection.GetUniqKey("", 8))
                {
                    using (MemoryStream newStream = CopyNodeToStream(r))
                    {
                        LoadTextBox(newStream, aTextbox);
                    }
                    needReadNext = false;
                }
                else if (nextKey == ColumnCollection.GetUniqKey("", 8))
                {
                    // The live reader is passed here, so needReadNext stays true and the loop
                    // advances past this node itself.
                    ReadBodyProperties(r, aTextbox, styleMatched);
                }
                else if (nextKey == ColumnCollection.GetUniqKey("", 8))
                {
                    string parameter = r.GetAttribute(ColumnCollection.GetUniqKey("", 8));
                    if (parameter == ColumnCollection.GetUniqKey("", 8)
                        || parameter == ColumnCollection.GetUniqKey("", 8)
                        || parameter == ColumnCollection.GetUniqKey("", 8))
                    {
                        styleMatched = true;
                    }
                }
            }
            if (needReadNext)
                r.Read();
            SkipToElement(r);
        }
    }

    /// <summary>
    /// Runs ReadShape, ReadShapeProperties and ReadTextWrapping in that order on the same reader.
    /// Each continues from wherever the previous one left the position. Unlike the other loops,
    /// this one does not call SkipToElement after each Read.
    /// </summary>
    private void ReadShape2(XmlReader aReader, IDocumentObject aTextbox)
    {
        if (aReader.IsEmptyElement)
            return;

        string lName = aReader.LocalName;
        aReader.Read();
        SkipToElement(aReader);

        while (aReader.LocalName != lName && !aReader.EOF)
        {
            if (aReader.NodeType == XmlNodeType.Element)
            {
                string nextKey = aReader.LocalName;
                if (nextKey == ColumnCollection.GetUniqKey("", 2) || nextKey == ColumnCollection.GetUniqKey("", 2))
                {
                    ReadShape(aReader, aTextbox);
                    ReadShapeProperties(aReader, aTextbox);
                    ReadTextWrapping(aReader, aTextbox);
                }
            }
            aReader.Read();
        }
    }

    /// <summary>
    /// A later matching element overrides an earlier one. An empty or missing attribute leaves the
    /// style unchanged.
    /// </summary>
    private void ReadTextWrapping(XmlReader reader, IDocumentObject textbox)
    {
        if (reader.IsEmptyElement)
            return;

        string lName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);

        while (reader.LocalName != lName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ColumnCollection.GetUniqKey("", 6))
            {
                string wrapStyle = reader.GetAttribute(ColumnCollection.GetUniqKey("", 6));
                if (!string.IsNullOrEmpty(wrapStyle))
                    (textbox as TextBox).Format.TextWrappingStyle = ParseWrappingStyle(wrapStyle);
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Dispatches the children of a shape-properties element. Stroke, insets, text direction,
    /// content, wrapping and fill are each applied to the object cast as TextBox.
    /// </summary>
    private void ReadShapeProperties(XmlReader reader, IDocumentObject textbox)
    {
        if (reader.IsEmptyElement)
            return;

        string lName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);

        while (reader.LocalName != lName && !reader.EOF)
        {
            bool needReadNext = true;
            if (reader.NodeType == XmlNodeType.Element)
            {
                string nextKey = reader.LocalName;
                if (nextKey == ColumnCollection.GetUniqKey("", 16))
                {
                    ReadStroke(reader, textbox as TextBox);
                }
                else if (nextKey == ColumnCollection.GetUniqKey("", 16))
                {
                    // Insets, text direction and content are read one after another from the same
                    // reader position.
                    ReadInsetMargins(reader, textbox as TextBox);
                    ReadTextDirection(reader, textbox as TextBox);
                    // Clearing characterFormat keeps formatting from earlier content from carrying
                    // over into this shape's content.
                    characterFormat = null;
                    ReadShapeContent(reader, textbox);
                }
                else if (nextKey == ColumnCollection.GetUniqKey("", 16))
                {
                    // Only null is rejected here, so an empty attribute is still passed to
                    // ParseWrappingStyle, unlike in ReadTextWrapping.
                    string wrapStyle = reader.GetAttribute(ColumnCollection.GetUniqKey("", 16));
                    if (wrapStyle != null)
                        (textbox as TextBox).Format.TextWrappingStyle = ParseWrappingStyle(wrapStyle);
                }
                else if (nextKey == ColumnCollection.GetUniqKey("", 16))
                {
                    // The fill element is copied so that ReadFillFromStream can parse it with its
                    // own reader.
                    using (MemoryStream fillStream = CopyNodeToStream(reader))
                    {
                        ReadFillFromStream(fillStream, textbox as TextBox);
                        needReadNext = false;
                    }
                }
            }
            if (needReadNext)
                reader.Read();
        }
    }
}
