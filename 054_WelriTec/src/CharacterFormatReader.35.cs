/*
 * Loads custom XML parts and custom document properties from a package held as a FolderTree into
 * the shared document field. UpdateCustomXmlMarkup reads every link's property map, picks the
 * folders used as the custom UI and custom XML containers, then hands each pending name to
 * LoadCustomItem. LoadCustomItem finds the named file, stores its data in a new CustomXmlPart and
 * follows the folder's link to a properties file, which the two LoadCustomXmlParts overloads parse
 * for the part's Id and, through LoadCustomRefs, its schemas. LoadCustomDocumentProperties walks a
 * properties root and passes each matching child to LoadAppProperties, which fills
 * document.CustomDocumentProperties; EnterNamespace and ExitNamespace bracket that walk.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Fields;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class CharacterFormatReader : IDisposable
{
    private void UpdateCustomXmlMarkup(FolderTree cachedDocument)
    {
        Dictionary<string, EntryLink> links = cachedDocument.AllLinks();
        foreach (KeyValuePair<string, EntryLink> link in links)
        {
            Dictionary<string, DictionaryEntry> refs = new Dictionary<string, DictionaryEntry>();
            XmlReader reader = XmlReader.Create(link.Value.GetDataStream());
            ReadPropertyMap(reader, refs);
            // After the property map is read, the Position of the stream returned by GetDataStream
            // is set back to 0, so a later read of that stream starts at its beginning.
            link.Value.GetDataStream().Position = 0L;
        }

        FolderNode folder = cachedDocument.FindNode(BookmarkStart.b("", 8));
        // The custom UI container is assigned only when this folder holds a file under the fixed
        // key; otherwise the property is left as it was.
        if (folder.Files().ContainsKey(BookmarkStart.b("", 8)))
        {
            document.CustomUIPartContainer = folder;
        }

        folder = cachedDocument.FindNode(BookmarkStart.b("", 8));
        // A folder with no links, files or subfolders counts as empty, and a second lookup
        // replaces it.
        if (folder.Links().Count == 0 && folder.Files().Count == 0 && folder.Folders().Count == 0)
        {
            folder = cachedDocument.FindNode(BookmarkStart.b("", 8));
        }

        // The name is lowered with the invariant culture, so a stored name that differs only in
        // case still matches, whatever the current culture.
        if (folder.GetName().ToLower(CultureInfo.InvariantCulture).Equals(BookmarkStart.b("", 8)))
        {
            document.CustomXMLContainer = folder;
        }

        // With no pending names, the method stops here; otherwise each name is loaded in the order
        // PendingNames returns them.
        if (PendingNames().Count <= 0)
        {
            return;
        }

        foreach (string name in PendingNames())
        {
            LoadCustomItem(cachedDocument, name);
        }
    }

    private void LoadCustomItem(FolderTree cachedDocument, string baseUriString)
    {
        baseUriString = baseUriString.Replace(BookmarkStart.b("", 19), string.Empty);
        string folderPath = string.Empty;
        string fileName = baseUriString;
        // When the separator is found at index i, folderPath keeps characters 0 to i inclusive and
        // fileName keeps the rest. For example, in a 10-character string with the separator at
        // index 3, folderPath gets 4 characters and fileName gets 6. When it is not found,
        // folderPath stays empty and the whole string is the file name.
        int index = baseUriString.LastIndexOf(BookmarkStart.b("", 19));
        if (index > -1)
        {
            folderPath = baseUriString.Substring(0, index + 1);
            fileName = baseUriString.Substring(index + 1);
        }

        string linkPath = string.Concat(folderPath, BookmarkStart.b("", 19), fileName, BookmarkStart.b("", 19));
        FolderNode folder = cachedDocument.FindNode(folderPath);
        // A missing folder or file ends the method quietly, so no CustomXmlPart is added for this
        // name.
        if (folder == null)
        {
            return;
        }

        ContentPart part = folder.FindFile(fileName);
        if (part == null)
        {
            return;
        }

        CustomXmlPart customXmlPart = new CustomXmlPart();
        customXmlPart.Data = XmlReaderFactory.ReadData(part.GetDataStream());
        // The link path is folderPath, separator, fileName, separator. A missing link leaves the
        // part without an Id or schemas, but it is still added below.
        EntryLink link = folder.FindLink(linkPath);
        if (link != null)
        {
            Dictionary<string, DictionaryEntry> refs = new Dictionary<string, DictionaryEntry>();
            using (XmlReader reader = XmlReader.Create(link.GetDataStream()))
            {
                ReadPropertyMap(reader, refs);
            }

            foreach (KeyValuePair<string, DictionaryEntry> pair in refs)
            {
                DictionaryEntry entry = pair.Value;
                // Only entries whose key matches the fixed name are considered, and their value is
                // treated as a file key in the same folder.
                if (!((string)entry.Key).Equals(BookmarkStart.b("", 19)))
                {
                    continue;
                }

                string id = (string)pair.Value.Value;
                if (!folder.Files().ContainsKey(id))
                {
                    continue;
                }

                ContentPart propertiesPart = folder.Files()[id];
                if (propertiesPart != null)
                {
                    LoadCustomXmlParts(propertiesPart.GetDataStream(), customXmlPart);
                }
                // The search stops at the first entry whose file exists in the folder, so at most
                // one properties file is parsed per part.
                break;
            }
        }

        document.CustomXmlParts.Add(customXmlPart);
    }

    private void LoadCustomXmlParts(Stream inputStream, CustomXmlPart customXmlPart)
    {
        // An empty stream yields no Id or schemas and is not an error.
        if (inputStream.Length == 0L)
        {
            return;
        }

        XmlReader reader = XmlReader.Create(inputStream);
        reader.Read();
        SkipWhitespace(reader);
        while (!reader.EOF)
        {
            bool consumed = false;
            string localName = reader.LocalName;
            if (localName != null)
            {
                if (localName == BookmarkStart.b("", 7))
                {
                    if (reader.HasAttributes)
                    {
                        while (reader.MoveToNextAttribute())
                        {
                            string attributeName = reader.LocalName;
                            // If several attributes match, each assignment overwrites Id, so the
                            // last one wins.
                            if (attributeName != null && attributeName == BookmarkStart.b("", 7))
                            {
                                customXmlPart.Id = reader.Value;
                            }
                        }
                    }
                }
                else if (localName == BookmarkStart.b("", 7))
                {
                    MemoryStream stream = XmlReaderFactory.CopySubtree(reader);
                    stream.Position = 0L;
                    using (XmlReader itemReader = XmlReader.Create((Stream)stream))
                    {
                        LoadCustomXmlParts(itemReader, customXmlPart);
                    }
                    // The subtree branch sets consumed, so the loop does not call Read a second
                    // time before skipping whitespace.
                    consumed = true;
                }
            }

            if (!consumed)
            {
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }

    private void LoadCustomXmlParts(XmlReader reader, CustomXmlPart customXmlPart)
    {
        if (reader == null)
        {
            return;
        }

        // The reader is advanced to the first element, skipping any declaration or whitespace.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipWhitespace(reader);
        }

        // An empty root has no children to scan.
        if (reader.IsEmptyElement)
        {
            return;
        }

        string rootName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // Children are scanned until a node with the root's local name appears again, which ends
        // the scan at the root's end tag.
        while (!reader.LocalName.Equals(rootName))
        {
            string localName = reader.LocalName;
            if (localName != null && localName == BookmarkStart.b("", 11))
            {
                LoadCustomRefs(reader, customXmlPart);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    private void LoadCustomRefs(XmlReader reader, CustomXmlPart customXmlPart)
    {
        // Each attribute with the matching local name adds its value to Schemas, in document
        // order.
        while (reader.MoveToNextAttribute())
        {
            string localName = reader.LocalName;
            if (localName != null && localName == BookmarkStart.b("", 0))
            {
                customXmlPart.Schemas.Add(reader.Value);
            }
        }
    }

    private void LoadCustomDocumentProperties(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 6));
        }

        // Nodes before the first element are read past, and that element must carry the expected
        // name; otherwise an XmlException is thrown with the actual name appended.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != BookmarkStart.b("", 6))
        {
            throw new XmlException(BookmarkStart.b("", 6) + reader.LocalName);
        }

        // An empty root returns before EnterNamespace, so ExitNamespace is only called when
        // EnterNamespace was.
        if (reader.IsEmptyElement)
        {
            return;
        }

        EnterNamespace(reader, BookmarkStart.b("", 6));
        CustomDocumentProperties properties = document.CustomDocumentProperties;
        reader.Read();
        while (!reader.EOF)
        {
            // Non-element nodes are skipped whole, and elements with the matching name are parsed
            // as one property each.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == BookmarkStart.b("", 6))
            {
                LoadAppProperties(reader, properties);
            }
            SkipWhitespace(reader);
        }
        ExitNamespace();
    }

    private void LoadAppProperties(XmlReader reader, CustomDocumentProperties properties)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 12));
        }

        if (properties == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 12));
        }

        if (reader.LocalName != BookmarkStart.b("", 12))
        {
            throw new XmlException(BookmarkStart.b("", 12) + reader.LocalName);
        }

        reader.GetAttribute(BookmarkStart.b("", 12));
        // MoveToElement returns the reader from any attribute to the element, so the NodeType and
        // LocalName checks below test the element itself.
        reader.MoveToElement();
        DocumentProperty property = null;
        // name survives across loop passes, so a value node uses the name from the most recent
        // matching element.
        string name = null;
        if (reader.NodeType == XmlNodeType.EndElement || reader.LocalName != BookmarkStart.b("", 12))
        {
            return;
        }

        while (true)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", 12))
            {
                if (reader.MoveToAttribute(BookmarkStart.b("", 12)))
                {
                    name = reader.Value;
                }

                if (reader.MoveToAttribute(BookmarkStart.b("", 12)))
                {
                    int.Parse(reader.Value, CultureInfo.InvariantCulture);
                }
            }
            else if (!reader.IsEmptyElement && reader.NodeType != XmlNodeType.EndElement && !string.IsNullOrEmpty(name))
            {
                // Nodes that carry text are decoded with DecodeXmlName; other nodes, such as typed
                // child elements, are converted by ReadTypedValue.
                if (reader.HasValue)
                {
                    property = new DocumentProperty(name, (object)DecodeXmlName(reader.Value));
                }
                else
                {
                    object value = ReadTypedValue(reader);
                    property = new DocumentProperty(name, value);
                }

                // A property is stored only if its name is absent, so the first value read for a
                // name is kept and later duplicates are dropped.
                if (!document.CustomDocumentProperties.Contains(property.Name))
                {
                    document.CustomDocumentProperties.CustomHash.Add(property.Name, property);
                }
            }

            reader.Read();
            SkipWhitespace(reader);
            // The loop ends at end of input or at the next node whose local name matches the fixed
            // name.
            if (reader.EOF || reader.LocalName == BookmarkStart.b("", 12))
            {
                break;
            }
        }
    }
}
