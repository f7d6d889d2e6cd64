/*
 * Reads custom XML parts and custom document properties from a package into the shared `document`
 * object. ReplaceBookmarkContent finds a part container by path and copies the part's raw bytes
 * into a new CustomXmlPart. It then reads the relationship entries and parses the first related
 * properties part through ReadCustomXmlPart, ReadChildElements and ReadSchemaReference.
 * ReadDocumentProperties walks a CustomDocumentProperties element inside a
 * PushNamespace/PopNamespace pair and hands each property to ReadDocumentProperty.
 * ReadDocumentProperty converts values through ReadTypedValue and stores the ones that are not
 * built in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Globalization;

using WelriTec.Documents.Markup;
using WelriTec;

internal partial class XmlOpc : IDisposable
{
    /// <summary>
    /// Returns without touching `document` only when the container node or the part itself is
    /// missing; once both are found, a CustomXmlPart is always added, with only Data filled if no
    /// relationship resolves.
    /// </summary>
    private void ReplaceBookmarkContent(EntryTree parts, string rootPath)
    {
        string replRootPath = rootPath.Replace(@"/", string.Empty);
        string customXmlPath = string.Empty;
        string cuPath = replRootPath;
        int iIndex = replRootPath.LastIndexOf(@"/");
        if (iIndex > -1)
        {
            customXmlPath = replRootPath.Substring(0, iIndex + 1);
            cuPath = replRootPath.Substring(iIndex + 1);
        }
        // Relationship paths are built from the container path and the part name; the result is
        // the lookup key passed to GetRelationshipPackage.
        string customRelPath = customXmlPath + @"/_rels/" + cuPath + @".rels";
        DocxPart coll = parts.FindNodeByPath(customXmlPath);
        if (coll == null)
        {
            return;
        }
        PackagePart p = coll.GetCustomPartPackage(cuPath);
        if (p == null)
        {
            return;
        }
        // The part is created before relationships are read so its Data is kept even when no
        // related properties part is found.
        CustomXmlPart part = new CustomXmlPart();
        //get custompart data
        part.Data = XmlReaderFactory.ReadBytesFromStream(p.GetPartStream());
        BookmarkItem relP = coll.GetRelationshipPackage(customRelPath);
        if (relP != null)
        {
            Dictionary<string, DictionaryEntry> relCollection = new Dictionary<string, DictionaryEntry>();
            // Disposed in the finally block so the reader over the relationship stream is released
            // even when ReadCustomProperties throws.
            XmlReader xreader = XmlReader.Create(relP.GetPartStream());
            try
            {
                ReadCustomProperties(xreader, relCollection);
            }
            finally
            {
                if (xreader != null)
                    xreader.Dispose();
            }
            // Entries whose key does not match, or whose id has no custom XML part, are skipped
            // with continue; the first accepted entry ends the loop through break, even when its
            // part turns out to be null.
            foreach (KeyValuePair<string, DictionaryEntry> rel in relCollection)
            {
                DictionaryEntry et = rel.Value;
                if (!((string)et.Key).Equals(""))
                {
                    continue;
                }
                string relId = (string)et.Value;
                // Checked with ContainsKey first because the indexer on the next access would
                // throw KeyNotFoundException for an unknown id.
                if (!coll.GetCustomXmlParts().ContainsKey(relId))
                {
                    continue;
                }
                PackagePart xmlPart = coll.GetCustomXmlParts()[relId];
                if (xmlPart != null)
                {
                    ReadCustomXmlPart(xmlPart.GetPartStream(), part);
                }
                break;
            }
        }
        document.CustomXmlParts.Add(part);
    }

    /// <summary>
    /// A zero-length stream returns at once; Length needs a seekable stream. The loop walks
    /// top-level nodes: one branch copies attribute values into cpart.Id, and the other copies a
    /// whole element into memory and parses it with a separate reader.
    /// </summary>
    private void ReadCustomXmlPart(Stream reader, CustomXmlPart cpart)
    {
        XmlReader xreader;
        bool isCustomPart = false;
        XmlReader subReader;
        string propName, localName;
        MemoryStream memStream;
        if (reader.Length == 0)
            return;
        xreader = XmlReader.Create(reader);
        xreader.Read();
        SkipWhitespace(xreader);
        while (!xreader.EOF)
        {
            isCustomPart = false;
            if ((localName = xreader.LocalName) != null)
            {
                if (localName == "")
                {
                    if (xreader.HasAttributes)
                    {
                        while (xreader.MoveToNextAttribute())
                        {
                            if (((propName = xreader.LocalName) != null) && (propName == ""))
                            {
                                // If the matching attribute occurs more than once, the last value
                                // read wins.
                                cpart.Id = xreader.Value;
                            }
                        }
                    }
                }
                else if (localName == "")
                {
                    memStream = XmlReaderFactory.ReadElementStream(xreader);
                    // Rewinds the copied stream so the new reader starts at the first byte of the
                    // copied element.
                    memStream.Position = 0L;
                    subReader = XmlReader.Create(memStream);
                    try
                    {
                        ReadChildElements(subReader, cpart);
                    }
                    finally
                    {
                        if (subReader != null)
                            subReader.Dispose();
                    }
                    isCustomPart = true;
                }
            }
            // After the subtree branch the reader is left where ReadElementStream put it, so it is
            // not advanced again; otherwise Read moves one node forward to keep the loop
            // progressing.
            if (!isCustomPart)
            {
                xreader.Read();
            }
            SkipWhitespace(xreader);
        }
    }

    /// <summary>
    /// Moves to the first element, returns if it is empty, then scans the following nodes until one
    /// has the same local name as that element. For example, in
    /// &lt;a&gt;&lt;custom-properties/&gt;&lt;/a&gt; the scan stops at &lt;/a&gt;.
    /// </summary>
    private void ReadChildElements(XmlReader reader, CustomXmlPart cpart)
    {
        string parentName;
        string localName;
        if (reader == null)
            return;
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipWhitespace(reader);
        }
        if (reader.IsEmptyElement)
            return;
        parentName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (!reader.LocalName.Equals(parentName))
        {
            if (((localName = reader.LocalName) != null) && (localName == "custom-properties"))
            {
                ReadSchemaReference(reader, cpart);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Passes the value of each schemaRef attribute on the current element to Schemas.WriteXml. The
    /// reader is left on an attribute, and the caller's next Read moves past the element.
    /// </summary>
    private void ReadSchemaReference(XmlReader reader, CustomXmlPart part)
    {
        string localName;
        while (reader.MoveToNextAttribute())
        {
            if (((localName = reader.LocalName) != null) && (localName == "schemaRef"))
            {
                part.Schemas.WriteXml(reader.Value);
            }
        }
    }

    /// <summary>
    /// A null reader raises ArgumentNullException, and a root element with any other name raises
    /// XmlException. An empty root adds nothing and pushes no namespace, so the Push/Pop pair stays
    /// balanced.
    /// </summary>
    private void ReadDocumentProperties(XmlReader reader)
    {
        CustomDocumentProperties properties;
        string tagName = "CustomDocumentProperties";
        if (reader == null)
            throw new ArgumentNullException(tagName);
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != tagName)
            throw new XmlException(tagName + reader.LocalName);
        if (!reader.IsEmptyElement)
        {
            PushNamespace(reader, tagName);
            properties = document.CustomDocumentProperties;
            reader.Read();
            while (!reader.EOF)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    // Skip moves non-element nodes out of the way without reading them.
                    reader.Skip();
                }
                else if (reader.LocalName == "")
                {
                    ReadDocumentProperty(reader, properties);
                }
                SkipWhitespace(reader);
            }
            PopNamespace();
        }
    }

    /// <summary>
    /// Returns at once unless the reader, after MoveToElement, is on a start element named "name".
    /// Otherwise it reads nodes until EOF or a custom-properties node. Each value node found after
    /// a property name is set creates a DocumentProperty, which is stored unless it is built in.
    /// </summary>
    private void ReadDocumentProperty(XmlReader reader, CustomDocumentProperties properties)
    {
        DocumentProperty word = null;
        string name = null;
        string tagName = "name";
        if (reader == null)
            throw new ArgumentNullException("");
        if (properties == null)
            throw new ArgumentNullException("");
        if (reader.LocalName != "")
            throw new XmlException("" + reader.LocalName);
        reader.GetAttribute("");
        reader.MoveToElement();
        if ((reader.NodeType == XmlNodeType.EndElement) || (reader.LocalName != tagName))
        {
            return;
        }
        do
        {
            if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == ""))
            {
                if (reader.MoveToAttribute(""))
                {
                    name = reader.Value;
                }
                if (reader.MoveToAttribute(""))
                {
                    // int.Parse uses the invariant culture, so a malformed value raises
                    // FormatException and ends the read.
                    int.Parse(reader.Value, CultureInfo.InvariantCulture);
                }
            }
            else if (!reader.IsEmptyElement && (reader.NodeType != XmlNodeType.EndElement) && !string.IsNullOrEmpty(name))
            {
                if (reader.HasValue)
                {
                    // Text values are unescaped by DecodeXmlName, so "Project_x0020_A" becomes
                    // "Project A".
                    object text = DecodeXmlName(reader.Value);
                    word = new DocumentProperty(name, text);
                }
                else
                {
                    object val = ReadTypedValue(reader);
                    word = new DocumentProperty(name, val);
                }
                if (!document.CustomDocumentProperties.IsBuildIn(word.Name))
                {
                    document.CustomDocumentProperties.CustomHash.Add(word.Name, word);
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
        while ((!reader.EOF) && (reader.LocalName != "custom-properties"));
    }

    /// <summary>
    /// Converts the value element to a CLR type chosen by its local name; for example, an element
    /// named i4 with content 42 gives a boxed int 42. Unknown names fall back to string. The
    /// Convert calls use the current culture and raise FormatException or OverflowException on bad
    /// input, such as "-1" under ui4.
    /// </summary>
    private object ReadTypedValue(XmlReader reader)
    {
        string localName = null;
        object returnValue = null;
        switch (localName = reader.LocalName)
        {
            case "lpwstr":
                returnValue = ReadStringValue(reader);
                break;
            case "i4":
                returnValue = Convert.ToInt32(ReadStringValue(reader));
                break;
            case "r8":
                returnValue = Convert.ToDouble(ReadStringValue(reader));
                break;
            case "filetime":
                returnValue = Convert.ToDateTime(ReadStringValue(reader));
                break;
            case "bool":
                returnValue = ReadBoolValue(reader);
                break;
            case "decimal":
                returnValue = Convert.ToDecimal(ReadStringValue(reader));
                break;
            case "i8":
                returnValue = Convert.ToInt64(ReadStringValue(reader));
                break;
            case "ui4":
                returnValue = Convert.ToUInt32(ReadStringValue(reader));
                break;
            case "ui8":
                returnValue = Convert.ToUInt64(ReadStringValue(reader));
                break;
            case "r4":
                returnValue = Convert.ToSingle(ReadStringValue(reader));
                break;
            default:
                returnValue = ReadStringValue(reader);
                break;
        }
        return returnValue;
    }

    /// <summary>
    /// Returns string.Empty for a null reader or an empty element. An empty i4 element therefore
    /// reaches Convert.ToInt32 as "", which raises FormatException. ReadString also advances the
    /// reader past the text it reads.
    /// </summary>
    private string ReadStringValue(XmlReader reader)
    {
        if (reader != null)
        {
            if (!reader.IsEmptyElement)
            {
                return reader.ReadString();
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// XmlConvert.DecodeName turns each _xHHHH_ escape back into its character and leaves other
    /// text unchanged.
    /// </summary>
    private string DecodeXmlName(string name)
    {
        name = XmlConvert.DecodeName(name);
        return name;
    }
}
