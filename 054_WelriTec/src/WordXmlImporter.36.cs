/*
 * Reads package content into the shared document: custom XML parts with their identifiers and
 * schema references, and the custom document properties with their typed values. For a custom XML
 * part, the path is split into a folder and a file, the file's data is loaded, and a relationship
 * map read from a linked entry picks one sibling file. That file is then parsed for an identifier
 * and for schema references, which the reader overloads collect element by element. The property
 * loader checks the root, wraps its walk in EnterNamespace and PopNamespace, and hands each
 * matching child to a per-property reader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Xml.XPath;
using System.Globalization;
using WelriTec;
using WelriTec.Documents.Markup;

internal partial class WordXmlImporter : IDisposable
{
    #region Loads Custom Xml Data into Document

    /// <summary>
    /// Loads the custom xml part found at the given path of the package.
    /// </summary>
    /// <param name="root">Root of the package being loaded.</param>
    /// <param name="partPath">Path of the custom xml part.</param>
    private void LoadCustomXmlData(DirectoryNode root, string partPath)
    {
        partPath = partPath.Replace(BookmarkStart.b("", 14), string.Empty);
        string folderPath = string.Empty;
        string fileName = partPath;
        // When the separator is found, say at position 3, folderPath takes characters 0 through 3
        // including the separator and fileName takes the rest; otherwise folderPath stays empty
        // and fileName is the whole path.
        int index = partPath.LastIndexOf(BookmarkStart.b("", 14));
        if (index > -1)
        {
            folderPath = partPath.Substring(0, index + 1);
            fileName = partPath.Substring(index + 1);
        }

        string relsPath = string.Concat(folderPath, BookmarkStart.b("", 14), fileName, BookmarkStart.b("", 14));
        // A missing folder or data file ends the load quietly and no part is added to the
        // document.
        VirtualFolder folder = root.ResolvePath(folderPath);
        if (folder == null)
            return;

        StreamHolder itemPart = folder.FindFile(fileName);
        if (itemPart == null)
            return;

        CustomXmlPart customXmlPart = new CustomXmlPart();
        customXmlPart.Data = XmlReaderFactory.cmj(itemPart.BaseStream());
        LabeledStream relsPart = folder.FindLink(relsPath);

        if (relsPart != null)
        {
            // ReadSettingsEntries fills this map; for each value, Key is compared below and Value
            // is used as a file name within the same folder.
            Dictionary<string, DictionaryEntry> customXmlMap = new Dictionary<string, DictionaryEntry>();

            XmlReader dataStoreItemReader = XmlReader.Create(relsPart.BaseStream());
            try
            {
                ReadSettingsEntries(dataStoreItemReader, customXmlMap);
            }
            finally
            {
                // Disposing in finally releases the relationship reader even when parsing throws.
                if (dataStoreItemReader != null)
                    ((IDisposable)dataStoreItemReader).Dispose();

            }

            // iterate through Custom Xml Dictionary in order to load custom xml data.
            foreach (KeyValuePair<string, DictionaryEntry> entity in customXmlMap)
            {
                DictionaryEntry entry = entity.Value;
                // Entries with any other key are ignored.
                if (!((string)entry.Key).Equals(BookmarkStart.b("", 14)))
                    continue;

                string partID = (string)entry.Value;
                // Targets that are not present in the folder are skipped and the search goes on.
                if (!folder.Files().ContainsKey(partID))
                    continue;

                StreamHolder part = folder.Files()[partID];

                if (part != null)
                    LoadCustomXmlData(part.BaseStream(), customXmlPart);
                // The loop stops at the first entry whose target exists, even if its holder is
                // null, so at most one properties file is read.
                break;
            }
        }

        // The part is added even when there is no relationship entry or no match; it then has Data
        // but no Id or schemas.
        document.CustomXmlParts.Add(customXmlPart);
    }

    /// <summary>
    /// Adds the value of every matching attribute on the current element to Schemas, so duplicate
    /// values are added more than once.
    /// </summary>
    private void LoadDataStoreItemRef(XmlReader reader, CustomXmlPart customXmlPart)
    {
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == BookmarkStart.b("", 13))
                customXmlPart.Schemas.Add(reader.Value);
        }
    }

    private void LoadCustomXmlData(Stream customXmlStream,
                                        CustomXmlPart customXmlPart)
    {
        XmlReader reader;
        bool isSubtreeRead;
        string nodeName;

        // Checking Length needs a stream that can seek; an empty file yields no Id and no schemas.
        if (customXmlStream.Length == 0)
            return;

        reader = XmlReader.Create(customXmlStream);

        reader.Read();
        SkipToElement(reader);

        while (reader.EOF == false)
        {
            isSubtreeRead = false;
            nodeName = reader.LocalName;

            if (nodeName != null)
            {
                if (nodeName == BookmarkStart.b("", 16))
                {
                    if (reader.HasAttributes)
                    {
                        while (reader.MoveToNextAttribute())
                        {
                            // The part's Id comes from the matching attribute; if several match,
                            // the last one read wins.
                            if (reader.LocalName == BookmarkStart.b("", 16))
                                customXmlPart.Id = reader.Value;
                        }
                    }
                }
                else if (nodeName == BookmarkStart.b("", 16))
                {
                    // The subtree is copied into its own stream and rewound so that a fresh reader
                    // parses it from the start.
                    MemoryStream schemaRefsStream = XmlReaderFactory.cmi(reader);
                    schemaRefsStream.Position = 0;

                    XmlReader schemaRefsReader = XmlReader.Create(schemaRefsStream);
                    try
                    {
                        LoadCustomXmlData(schemaRefsReader, customXmlPart);
                    }
                    finally
                    {
                        if (schemaRefsReader != null)
                            ((IDisposable)schemaRefsReader).Dispose();

                    }
                    // With the flag set, the loop does not call Read again before moving to the
                    // next element.
                    isSubtreeRead = true;
                }
            }

            if (!isSubtreeRead)
                reader.Read();
            SkipToElement(reader);
        }
    }

    private void LoadCustomXmlData(XmlReader reader,
                                   CustomXmlPart customXmlPart)
    {
        string nodeName;

        if (reader == null)
            return;

        // Leading non-element nodes are passed over so that the reader sits on the container
        // element.
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
            SkipToElement(reader);
        }

        if (reader.IsEmptyElement)
            return;

        nodeName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);

        // The walk ends at the first later node with the container's local name, normally its end
        // tag, so a nested element with that name would end it early.
        while (!reader.LocalName.Equals(nodeName))
        {
            if (reader.LocalName == BookmarkStart.b("", 9))
                LoadDataStoreItemRef(reader, customXmlPart);

            reader.Read();
            SkipToElement(reader);
        }
    }

    #endregion

    #region Custom Document Properties

    /// <summary>
    /// Loads Custom Document Properties from package.
    /// </summary>
    private void LoadCustomDocumentProperties(XmlReader reader)
    {
        CustomDocumentProperties props;

        // Each failed check throws: ArgumentNullException for a null reader, and XmlException with
        // the actual element name appended when the root name does not match.
        if (reader == null)
            throw new ArgumentNullException(BookmarkStart.b("", 9));

        while (reader.NodeType != System.Xml.XmlNodeType.Element)
            reader.Read();

        if (reader.LocalName != BookmarkStart.b("", 9))
            throw new XmlException(BookmarkStart.b("", 9) + reader.LocalName);

        // An empty root returns before EnterNamespace, so no PopNamespace is needed on this path.
        if (reader.IsEmptyElement)
            return;

        EnterNamespace(reader, BookmarkStart.b("", 9));
        props = document.CustomDocumentProperties;
        reader.Read();

        while (reader.EOF == false)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                // Non-element nodes are skipped whole; only matching elements reach the
                // per-property reader.
                reader.Skip();
            }
            else if (reader.LocalName == BookmarkStart.b("", 9))
            {
                LoadCustomDocumentProperties(reader, props);
            }

            SkipToElement(reader);
        }

        PopNamespace();
    }

    private void LoadCustomDocumentProperties(XmlReader reader, CustomDocumentProperties props)
    {
        DocumentProperty property = null;
        string name = null;
        object val;

        if (reader == null)
            throw new ArgumentNullException(BookmarkStart.b("", 13));

        if (props == null)
            throw new ArgumentNullException(BookmarkStart.b("", 13));

        if (reader.LocalName != BookmarkStart.b("", 13))
            throw new XmlException(BookmarkStart.b("", 13) + reader.LocalName);

        // MoveToElement returns the reader from any attribute to its element before the checks
        // below.
        reader.MoveToElement();

        if (reader.NodeType == System.Xml.XmlNodeType.EndElement ||
            reader.LocalName != BookmarkStart.b("", 13))
            return;

        // name carries over between iterations, so a value node is stored under the most recently
        // seen property name.
        do
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element &&
                reader.LocalName == BookmarkStart.b("", 13))
            {
                if (reader.MoveToAttribute(BookmarkStart.b("", 13)))
                    name = reader.Value;

                if (reader.MoveToAttribute(BookmarkStart.b("", 13)))
                    int.Parse(reader.Value, CultureInfo.InvariantCulture);
            }
            else if (!reader.IsEmptyElement &&
                     reader.NodeType != System.Xml.XmlNodeType.EndElement &&
                     !string.IsNullOrEmpty(name))
            {
                // A node that carries text is decoded as an XML name; any other value node goes
                // through LoadPropsCore.
                if (reader.HasValue)
                    property = new DocumentProperty(name, (object)LoadPropValue(reader.Value));
                else
                {
                    val = LoadPropsCore(reader);
                    property = new DocumentProperty(name, val);
                }

                // The property is added to CustomHash only when auq returns false for its name.
                if (!document.CustomDocumentProperties.auq(property.Name))
                    document.CustomDocumentProperties.CustomHash.Add(property.Name, property);
            }

            reader.Read();
            SkipToElement(reader);

        } while (reader.EOF == false &&
                 reader.LocalName != BookmarkStart.b("", 13));

    }

    /// <summary>
    /// Loads Simple type Custom Properties.
    /// </summary>
    /// <param name="reader"></param>
    /// <returns></returns>
    private object LoadPropsCore(XmlReader reader)
    {
        // The value element's local name picks the conversion, and the first test that matches
        // wins; for example, a name in the Int32 group turns the text "42" into a boxed int 42.
        // Any name not listed here comes back as a plain string.
        string refName = reader.LocalName;

        if (refName == BookmarkStart.b("", 10))
            return ReadBooleanProperty(reader);

        if (refName == BookmarkStart.b("", 10) ||
            refName == BookmarkStart.b("", 10))
            return ReadValue(reader);

        if (refName == BookmarkStart.b("", 10) ||
            refName == BookmarkStart.b("", 10))
            return Convert.ToDateTime(ReadValue(reader));

        if (refName == BookmarkStart.b("", 10) ||
            refName == BookmarkStart.b("", 10) ||
            refName == BookmarkStart.b("", 10) ||
            refName == BookmarkStart.b("", 10))
            return Convert.ToInt32(ReadValue(reader));

        if (refName == BookmarkStart.b("", 10))
            return Convert.ToInt64(ReadValue(reader));

        if (refName == BookmarkStart.b("", 10) ||
            refName == BookmarkStart.b("", 10) ||
            refName == BookmarkStart.b("", 10) ||
            refName == BookmarkStart.b("", 10))
            return Convert.ToUInt32(ReadValue(reader));

        if (refName == BookmarkStart.b("", 10))
            return Convert.ToUInt64(ReadValue(reader));

        if (refName == BookmarkStart.b("", 10))
            return Convert.ToSingle(ReadValue(reader), CultureInfo.InvariantCulture);

        if (refName == BookmarkStart.b("", 10))
            return Convert.ToDouble(ReadValue(reader), CultureInfo.InvariantCulture);

        if (refName == BookmarkStart.b("", 10))
            return Convert.ToDecimal(ReadValue(reader), CultureInfo.InvariantCulture);

        return ReadValue(reader);
    }

    private string ReadValue(XmlReader reader)
    {
        // An empty element gives String.Empty, which the numeric and date conversions reject with
        // a FormatException.
        if (reader == null || reader.IsEmptyElement)
            return String.Empty;

        return reader.ReadString();
    }

    /// <summary>
    /// Decodes an XML name.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private string LoadPropValue(string name)
    {
        // XmlConvert.DecodeName undoes _xHHHH_ escapes, so "a_x0020_b" becomes "a b".
        return XmlConvert.DecodeName(name);
    }

    #endregion
}
