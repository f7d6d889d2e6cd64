/*
 * Reads document parts from XML streams into the shared document object: a folder of custom XML
 * and property files, a main part with VBA data entries and document events, and a font table
 * whose entries become Font2 objects. Most of the stream readers follow one pattern: advance to
 * the first element, check its local name, return early if it is empty, call EnterNamespace, then
 * loop Read plus SkipWhitespace until a closing local name is reached, and finally call
 * ExitNamespace. ReadMainPart hands child elements to ReadVbaData and ReadDocEvents, and
 * ReadFontInfo hands entries to ReadFontEntry, so each callee advances the caller's XmlReader.
 * Attribute URIs come from the namespaceUris map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing.Printing;

internal partial class CharacterFormatReader : System.IDisposable
{
    /// <summary>
    /// Every file in the folder becomes a CustomXmlPart in document.CustomXmlParts before its name
    /// is examined, so a file whose name matches no branch below is still kept as a part.
    /// </summary>
    private void LoadCustomXmlParts(FolderTree tree)
    {
        int key = 16;
        // FindNode's result is used without a null check, so the folder must exist in the tree.
        FolderNode folder = tree.FindNode(WelriTec.BookmarkStart.b("", key));
        foreach (string name in folder.Files().Keys)
        {
            // The same stream feeds both the part's Data and, for matching names, one of the
            // property readers below.
            System.IO.Stream stream = folder.Files()[name].fch();
            WelriTec.Documents.Markup.CustomXmlPart part = new WelriTec.Documents.Markup.CustomXmlPart();
            part.Data = XmlReaderFactory.cnn(stream);
            document.CustomXmlParts.Add(part);
            // A null name still yields a custom part but skips the property dispatch.
            if (name == null)
            {
                continue;
            }
            // The three branches dispatch by file name to the extended, core and custom property
            // readers; only the first matching branch runs.
            if (name == WelriTec.BookmarkStart.b("", key))
            {
                // The xmlReader field is reused for each property file and closed as soon as its
                // reader method returns.
                xmlReader = XmlReaderFactory.cnm(stream);
                ReadExtendedProperties(xmlReader);
                xmlReader.Close();
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                xmlReader = XmlReaderFactory.cnm(stream);
                ReadCoreProperties(xmlReader);
                xmlReader.Close();
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                xmlReader = XmlReaderFactory.cnm(stream);
                ReadCustomProperties(xmlReader);
                xmlReader.Close();
            }
        }
    }

    private void SetVbaProject(System.IO.Stream stream)
    {
        // Only the stream reference is stored; nothing is read from it here.
        document.VbaProject = stream;
    }

    private void ReadMainPart(System.IO.Stream stream)
    {
        int key = 16;
        System.Xml.XmlReader reader = XmlReaderFactory.cnm(stream);
        // A null reader from cnm is turned into an exception, so later code can assume a reader
        // exists.
        if (reader == null)
        {
            throw new System.Exception(WelriTec.BookmarkStart.b("", key));
        }
        // Skips the XML declaration, comments and whitespace so the checks below see the root
        // element.
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != WelriTec.BookmarkStart.b("", key))
        {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", key));
        }
        // An empty root has no children; returning before EnterNamespace keeps the namespace scope
        // balanced because no ExitNamespace is needed.
        if (reader.IsEmptyElement)
        {
            return;
        }
        EnterNamespace(reader, WelriTec.BookmarkStart.b("", key));
        reader.Read();
        SkipWhitespace(reader);
        // The stop test runs on every node, end elements included, so the loop ends on the first
        // node whose local name matches.
        while (reader.LocalName != WelriTec.BookmarkStart.b("", key))
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == WelriTec.BookmarkStart.b("", key))
                {
                    // Read moves past the child's start tag before handing off; the callee
                    // advances the shared reader, and this loop resumes from wherever it stopped.
                    reader.Read();
                    ReadVbaData(reader);
                }
                else if (name == WelriTec.BookmarkStart.b("", key))
                {
                    reader.Read();
                    ReadDocEvents(reader);
                }
            }
            // Each step reads one node and then skips whitespace, so the loop test never sees a
            // whitespace node.
            reader.Read();
            SkipWhitespace(reader);
        }
        ExitNamespace();
    }

    /// <summary>
    /// Has no empty-element return and no EnterNamespace of its own, so its attribute URIs come
    /// from the scope ReadMainPart entered.
    /// </summary>
    private void ReadVbaData(System.Xml.XmlReader reader)
    {
        int key = 9;
        if (reader == null)
        {
            throw new System.Exception(WelriTec.BookmarkStart.b("", key));
        }
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != WelriTec.BookmarkStart.b("", key))
        {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", key));
        }
        SkipWhitespace(reader);
        while (reader.LocalName != WelriTec.BookmarkStart.b("", key))
        {
            // Only elements with the matching local name produce entries; other elements and text
            // nodes are stepped over.
            if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == WelriTec.BookmarkStart.b("", key))
            {
                VbaDataEntry entry = new VbaDataEntry();
                // GetAttribute returns null for a missing attribute, so an entry can receive null
                // for any of its three values.
                entry.lok(reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]));
                entry.lol(reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]));
                entry.loj(reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]));
                document.VbaData.Add(entry);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Performs no name check on its first element and records the local name of every element
    /// until the closing name appears.
    /// </summary>
    private void ReadDocEvents(System.Xml.XmlReader reader)
    {
        int key = 18;
        if (reader == null)
        {
            throw new System.Exception(WelriTec.BookmarkStart.b("", key));
        }
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }
        SkipWhitespace(reader);
        while (reader.LocalName != WelriTec.BookmarkStart.b("", key))
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                // Names are added in document order as they are met, including those of nested
                // elements.
                document.DocEvents.Add(reader.LocalName);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    private void ReadFontInfo(System.IO.Stream stream)
    {
        int key = 8;
        // Same structure as ReadMainPart, but each matching child becomes one font entry.
        System.Xml.XmlReader reader = XmlReaderFactory.cnm(stream);
        if (reader == null)
        {
            throw new System.Exception(WelriTec.BookmarkStart.b("", key));
        }
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != WelriTec.BookmarkStart.b("", key))
        {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", key));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        EnterNamespace(reader, WelriTec.BookmarkStart.b("", key));
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != WelriTec.BookmarkStart.b("", key))
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == WelriTec.BookmarkStart.b("", key))
            {
                // The font name comes from an attribute and may be null; ReadFontEntry uses it
                // both for the Font2 and as the substitution table key.
                string fontName = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]);
                ReadFontEntry(reader, fontName);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
        ExitNamespace();
    }

    private void ReadFontEntry(System.Xml.XmlReader reader, string fontName)
    {
        int key = 10;
        Font2 font;
        if (reader == null)
        {
            throw new System.Exception(WelriTec.BookmarkStart.b("", key));
        }
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != WelriTec.BookmarkStart.b("", key))
        {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", key));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        SkipWhitespace(reader);
        // The font is created only after the empty-element check, so an empty entry adds nothing
        // to FontInfoList.
        font = new Font2(document, fontName);
        while (reader.LocalName != WelriTec.BookmarkStart.b("", key))
        {
            string name;
            if (reader.NodeType == System.Xml.XmlNodeType.Element && (name = reader.LocalName) != null)
            {
                // The name-to-case table is built on first use and stored in the static
                // LookupTables.ahsi, so later entries and later reads reuse it; it maps eleven
                // child names to cases 0 through 10.
                if (LookupTables.ahsi == null)
                {
                    System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(11);
                    table.Add(WelriTec.BookmarkStart.b("", key), 0);
                    table.Add(WelriTec.BookmarkStart.b("", key), 1);
                    table.Add(WelriTec.BookmarkStart.b("", key), 2);
                    table.Add(WelriTec.BookmarkStart.b("", key), 3);
                    table.Add(WelriTec.BookmarkStart.b("", key), 4);
                    table.Add(WelriTec.BookmarkStart.b("", key), 5);
                    table.Add(WelriTec.BookmarkStart.b("", key), 6);
                    table.Add(WelriTec.BookmarkStart.b("", key), 7);
                    table.Add(WelriTec.BookmarkStart.b("", key), 8);
                    table.Add(WelriTec.BookmarkStart.b("", key), 9);
                    table.Add(WelriTec.BookmarkStart.b("", key), 10);
                    LookupTables.ahsi = table;
                }
                int index;
                // Child names not in the table are ignored.
                if (LookupTables.ahsi.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                        {
                            string altName = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]);
                            font.jcc(altName);
                            // The substitution is added or overwritten, so the last entry wins:
                            // two entries for font A with alternates B then C leave A mapped to C.
                            if (!document.FontSubstitutionTable.ContainsKey(fontName))
                            {
                                document.FontSubstitutionTable.Add(fontName, altName);
                            }
                            else
                            {
                                document.FontSubstitutionTable[fontName] = altName;
                            }
                            break;
                        }
                        case 1:
                        {
                            string panose = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]);
                            // A fresh 10-byte buffer is set first, then WriteHexBytes fills the
                            // array returned by jcd from offset 0.
                            font.jca(new byte[10]);
                            WriteHexBytes(panose, font.jcd(), 0);
                            break;
                        }
                        case 2:
                        {
                            string charset = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]);
                            // The first attribute is parsed as a hex byte; only when it is null or
                            // empty is the second attribute looked up with LookupCharset, and if
                            // both are empty the font is left unchanged.
                            if (string.IsNullOrEmpty(charset))
                            {
                                charset = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]);
                                if (!string.IsNullOrEmpty(charset))
                                {
                                    font.jca(LookupCharset(charset));
                                }
                            }
                            else
                            {
                                font.jca(ParseHexByte(charset));
                            }
                            break;
                        }
                        case 3:
                        {
                            string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]);
                            // The value passed to jca is the negation of IsTableOptionName for the
                            // attribute.
                            font.jca(!IsTableOptionName(value));
                            break;
                        }
                        case 4:
                        {
                            string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]);
                            // The attribute is converted by ParseLineStyle2 and the result passed
                            // to jca.
                            font.jca(ParseLineStyle2(value));
                            break;
                        }
                        case 5:
                        {
                            string value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]);
                            // The attribute is converted by ParseFontPitch before being stored.
                            font.jca(ParseFontPitch(value));
                            break;
                        }
                        case 6:
                        {
                            // A 24-byte buffer is set, then six attributes are written at offsets
                            // stepping by 4, so each value has a four-byte slot; for example
                            // signature2 fills bytes 8 to 11.
                            font.jcc(new byte[24]);
                            string signature0 = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]);
                            WriteHexBytesReversed(signature0, font.jci(), 0);
                            string signature1 = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]);
                            WriteHexBytesReversed(signature1, font.jci(), 4);
                            string signature2 = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]);
                            WriteHexBytesReversed(signature2, font.jci(), 8);
                            string signature3 = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]);
                            WriteHexBytesReversed(signature3, font.jci(), 12);
                            string signature4 = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]);
                            WriteHexBytesReversed(signature4, font.jci(), 16);
                            string signature5 = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]);
                            WriteHexBytesReversed(signature5, font.jci(), 20);
                            break;
                        }
                        case 7:
                            // Cases 7 to 10 differ only in the FontContext passed, which tells
                            // ReadEmbeddedFont which style variant the child describes.
                            ReadEmbeddedFont(reader, font, FontContext.Regular);
                            break;
                        case 8:
                            ReadEmbeddedFont(reader, font, FontContext.Bold);
                            break;
                        case 9:
                            ReadEmbeddedFont(reader, font, FontContext.Italic);
                            break;
                        case 10:
                            ReadEmbeddedFont(reader, font, FontContext.BoldItalic);
                            break;
                    }
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
        // The font is added once, after all its children are read, so every setting above is
        // applied before it joins the list.
        document.FontInfoList.aduj(font);
    }
}
