/*
 * Reads custom XML data parts, the VBA data part and the font table from a package into the shared
 * document field. Each reader gets an XmlReader, moves to the first element and checks its local
 * name against a string from BookmarkStart.b. It then loops over sibling nodes until a closing
 * name is reached, calling SkipWhitespaceNodes after every Read. Nested readers such as
 * ReadVbaDataItem, ReadDocEvents and ReadEmbeddedFont take the reader already positioned by their
 * caller, so the caller's next Read continues from where the nested loop stopped. PushNamespace
 * and PopNamespace bracket the top-level child loops of ReadVbaData and ReadFontTable.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Markup;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Walks every file in the folder returned by package.GetFolder2 and wraps each file's stream
    /// in a new CustomXmlDataPart. A file whose name matches one of the three compared strings is
    /// also parsed for extended, core or document properties.
    /// </summary>
    private void LoadCustomXmlParts(OpcPackage package)
    {
        // The same key is passed to every BookmarkStart.b call in this method.
        int key = 8;
        FolderNode folder = package.GetFolder2(BookmarkStart.b("", key));
        foreach (string name in folder.Files().Keys)
        {
            Stream stream = folder.Files()[name].GetStream();
            CustomXmlDataPart part = new CustomXmlDataPart();
            part.Data = XmlReaderFactory.ᜂ(stream);
            // Every file is appended to CustomXmlParts, whether or not it also matches a
            // properties branch below.
            document.CustomXmlParts.Add(part);

            if (name == BookmarkStart.b("", key))
            {
                // This assigns the class's xmlReader field, not a local, and closes it right after
                // the properties are read, so no reader stays open into the next iteration.
                xmlReader = XmlReaderFactory.ᜀ(stream);
                ReadExtendedProperties(xmlReader);
                xmlReader.Close();
            }
            else if (name == BookmarkStart.b("", key))
            {
                xmlReader = XmlReaderFactory.ᜀ(stream);
                ReadCoreProperties(xmlReader);
                xmlReader.Close();
            }
            else if (name == BookmarkStart.b("", key))
            {
                xmlReader = XmlReaderFactory.ᜀ(stream);
                ReadDocumentProperties(xmlReader);
                xmlReader.Close();
            }
        }
    }

    /// <summary>
    /// Stores the stream as given on document.VbaProject; it is neither read nor disposed here.
    /// </summary>
    private void SetVbaProject(Stream stream)
    {
        document.VbaProject = stream;
    }

    /// <summary>
    /// Parses the VBA data part. Each matching child element is stepped into with one Read and
    /// handed to ReadVbaDataItem or ReadDocEvents, so those methods start on the child's content
    /// rather than on its start tag.
    /// </summary>
    private void ReadVbaData(Stream stream)
    {
        int key = 16;
        XmlReader xmlReader = XmlReaderFactory.ᜀ(stream);
        if (xmlReader == null)
        {
            // A null reader stops parsing with a plain Exception, while a root with the wrong name
            // raises XmlException.
            throw new Exception(BookmarkStart.b("", key));
        }
        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }
        if (xmlReader.LocalName != BookmarkStart.b("", key))
        {
            throw new XmlException(BookmarkStart.b("", key));
        }
        // An empty root returns before PushNamespace, so there is nothing to pop and the namespace
        // stack stays balanced.
        if (xmlReader.IsEmptyElement)
        {
            return;
        }
        PushNamespace(xmlReader, BookmarkStart.b("", key));
        xmlReader.Read();
        SkipWhitespaceNodes(xmlReader);
        while (xmlReader.LocalName != BookmarkStart.b("", key))
        {
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                string localName = xmlReader.LocalName;
                if (localName == BookmarkStart.b("", key))
                {
                    xmlReader.Read();
                    ReadVbaDataItem(xmlReader);
                }
                else if (localName == BookmarkStart.b("", key))
                {
                    xmlReader.Read();
                    ReadDocEvents(xmlReader);
                }
            }
            // This Read and skip run after every node, including elements matching neither branch,
            // so unknown children are stepped over rather than rejected.
            xmlReader.Read();
            SkipWhitespaceNodes(xmlReader);
        }
        PopNamespace();
    }

    /// <summary>
    /// Creates one VbaDataEntry per matching element before the closing name. Each GetAttribute
    /// call passes a local name plus a namespace URI looked up in attributeNames. Unlike
    /// ReadVbaData, it neither checks IsEmptyElement nor pushes a namespace.
    /// </summary>
    private void ReadVbaDataItem(XmlReader xmlReader)
    {
        int key = 9;
        if (xmlReader == null)
        {
            throw new Exception(BookmarkStart.b("", key));
        }
        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }
        if (xmlReader.LocalName != BookmarkStart.b("", key))
        {
            throw new XmlException(BookmarkStart.b("", key));
        }
        SkipWhitespaceNodes(xmlReader);
        while (xmlReader.LocalName != BookmarkStart.b("", key))
        {
            if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == BookmarkStart.b("", key))
            {
                VbaDataEntry item = new VbaDataEntry();
                item.SetName(xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]));
                item.SetEncryption(xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]));
                item.SetCommandGroup(xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]));
                // GetAttribute returns null for an absent attribute, and that null is passed
                // straight to the setters above.
                document.VbaData.Add(item);
            }
            xmlReader.Read();
            SkipWhitespaceNodes(xmlReader);
        }
    }

    /// <summary>
    /// Appends the local name of every element met before the closing name to document.DocEvents,
    /// in document order. Nesting is not tracked, so nested elements are recorded too, and no
    /// attributes are read.
    /// </summary>
    private void ReadDocEvents(XmlReader xmlReader)
    {
        int key = 8;
        if (xmlReader == null)
        {
            throw new Exception(BookmarkStart.b("", key));
        }
        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }
        SkipWhitespaceNodes(xmlReader);
        while (xmlReader.LocalName != BookmarkStart.b("", key))
        {
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                document.DocEvents.Add(xmlReader.LocalName);
            }
            xmlReader.Read();
            SkipWhitespaceNodes(xmlReader);
        }
    }

    /// <summary>
    /// Parses the font table part; each matching child element yields one call to ReadEmbeddedFont
    /// with its name attribute.
    /// </summary>
    private void ReadFontTable(Stream stream)
    {
        int key = 5;
        XmlReader xmlReader = XmlReaderFactory.ᜀ(stream);
        if (xmlReader == null)
        {
            throw new Exception(BookmarkStart.b("", key));
        }
        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }
        if (xmlReader.LocalName != BookmarkStart.b("", key))
        {
            throw new XmlException(BookmarkStart.b("", key));
        }
        if (xmlReader.IsEmptyElement)
        {
            return;
        }
        PushNamespace(xmlReader, BookmarkStart.b("", key));
        xmlReader.Read();
        SkipWhitespaceNodes(xmlReader);
        while (xmlReader.LocalName != BookmarkStart.b("", key))
        {
            if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == BookmarkStart.b("", key))
            {
                // No Read happens before the call, so ReadEmbeddedFont starts on this element's
                // start tag and its own root-name check sees this element.
                string fontName = xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                ReadEmbeddedFont(xmlReader, fontName);
            }
            xmlReader.Read();
            SkipWhitespaceNodes(xmlReader);
        }
        PopNamespace();
    }

    /// <summary>
    /// Builds a FontInfo for one font element by walking its children until the closing name and
    /// setting one property per recognised child.
    /// </summary>
    private void ReadEmbeddedFont(XmlReader xmlReader, string fontName)
    {
        int key = 3;
        if (xmlReader == null)
        {
            throw new Exception(BookmarkStart.b("", key));
        }
        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }
        if (xmlReader.LocalName != BookmarkStart.b("", key))
        {
            throw new XmlException(BookmarkStart.b("", key));
        }
        // An empty font element returns here, so no FontInfo is built or added for it.
        if (xmlReader.IsEmptyElement)
        {
            return;
        }
        xmlReader.Read();
        SkipWhitespaceNodes(xmlReader);
        FontInfo font = new FontInfo(document, fontName);
        while (xmlReader.LocalName != BookmarkStart.b("", key))
        {
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                string localName = xmlReader.LocalName;
                if (localName == BookmarkStart.b("", key))
                {
                    string altName = xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    font.AltName = altName;
                    // Adding or overwriting means a repeated font name never throws; the alternate
                    // name read last wins in FontSubstitutionTable.
                    if (!document.FontSubstitutionTable.ContainsKey(fontName))
                    {
                        document.FontSubstitutionTable.Add(fontName, altName);
                    }
                    else
                    {
                        document.FontSubstitutionTable[fontName] = altName;
                    }
                }
                else if (localName == BookmarkStart.b("", key))
                {
                    string panose = xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    // A fresh 10-byte array is allocated for each such child and filled from the
                    // hex attribute starting at offset 0.
                    font.Panose = new byte[10];
                    HexToBytesForward(panose, font.Panose, 0);
                }
                else if (localName == BookmarkStart.b("", key))
                {
                    string charset = xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    // The first attribute is parsed as hex when non-empty; otherwise the second
                    // attribute goes through GetCharset. When both are empty, Charset keeps
                    // whatever value the FontInfo constructor gave it.
                    if (!string.IsNullOrEmpty(charset))
                    {
                        font.Charset = ParseHexByte(charset);
                    }
                    else
                    {
                        charset = xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                        if (!string.IsNullOrEmpty(charset))
                        {
                            font.Charset = GetCharset(charset);
                        }
                    }
                }
                else if (localName == BookmarkStart.b("", key))
                {
                    string value = xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    // The flag is the negation of IsTableAttribute, so IsTrueType is true exactly
                    // when that check fails for the value.
                    font.IsTrueType = !IsTableAttribute(value);
                }
                else if (localName == BookmarkStart.b("", key))
                {
                    string family = xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    font.Family = ParseFontFamily(family);
                }
                else if (localName == BookmarkStart.b("", key))
                {
                    string pitch = xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    font.Pitch = ParseFontPitch(pitch);
                }
                else if (localName == BookmarkStart.b("", key))
                {
                    // Six hex attribute values fill the 24-byte signature in 4-byte slots, each
                    // written by HexToBytesReversed. usb0 to usb3 go to offsets 0, 4, 8 and 12,
                    // and csb0 and csb1 go to 16 and 20, so 6 × 4 = 24 bytes.
                    font.Signature = new byte[24];
                    string usb0 = xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    HexToBytesReversed(usb0, font.Signature, 0);
                    string usb1 = xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    HexToBytesReversed(usb1, font.Signature, 4);
                    string usb2 = xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    HexToBytesReversed(usb2, font.Signature, 8);
                    string usb3 = xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    HexToBytesReversed(usb3, font.Signature, 12);
                    string csb0 = xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    HexToBytesReversed(csb0, font.Signature, 16);
                    string csb1 = xmlReader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
                    HexToBytesReversed(csb1, font.Signature, 20);
                }
                else if (localName == BookmarkStart.b("", key))
                {
                    // These four branches differ only in the EmbeddedFontStyle passed to the
                    // three-argument overload. That overload reads from the current child into the
                    // same FontInfo.
                    ReadEmbeddedFont(xmlReader, font, EmbeddedFontStyle.Regular);
                }
                else if (localName == BookmarkStart.b("", key))
                {
                    ReadEmbeddedFont(xmlReader, font, EmbeddedFontStyle.Bold);
                }
                else if (localName == BookmarkStart.b("", key))
                {
                    ReadEmbeddedFont(xmlReader, font, EmbeddedFontStyle.Italic);
                }
                else if (localName == BookmarkStart.b("", key))
                {
                    ReadEmbeddedFont(xmlReader, font, EmbeddedFontStyle.BoldItalic);
                }
            }
            xmlReader.Read();
            SkipWhitespaceNodes(xmlReader);
        }
        // The font is added only after the closing name is reached, so it carries every property
        // set in the loop above.
        document.FontInfoList.AddFont(font);
    }
}
