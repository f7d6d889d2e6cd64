/*
 * Reads custom XML parts and custom document properties from an OpenXml package into the document
 * field. AddCustomXmlPart finds a part by folder and file name and loads its data. It then looks
 * up a linked properties part, which LoadCustomXmlPartStream, ReadXmlPartNodes and ReadPartSchemas
 * parse for an id and schema references. ReadDocumentProperties checks the root element, brackets
 * its work in PushNamespace and PopNamespace, and passes each property element to
 * ReadCustomProperties. ReadTypedValue turns element values into typed objects using a
 * name-to-index table that is built on first use and kept in AttributeLookup.ValueTypes for later
 * calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Globalization;
using WelriTec;
using WelriTec.Documents.Markup;

internal partial class WordXMLReader : IDisposable
{
    #region customXML

    /// <summary>
    /// Loads a custom XML part and its properties from the OpenXml package.
    /// </summary>
    private void AddCustomXmlPart(OpcPackage package, string path)
    {
        // Replace removes every occurrence of the key-4 string, not only a leading one, before the
        // path is split.
        path = path.Replace(CommonApplication.A_0("RlK", 4), string.Empty);
        string folderPath = string.Empty;
        string fileName = path;
        // The path is split at the last separator. If the separator sits at index 5, folderPath
        // keeps characters 0 to 5 including the separator and fileName keeps the rest. With no
        // separator, folderPath stays empty and fileName is the whole path.
        int index = path.LastIndexOf(CommonApplication.A_0("RlK", 432));
        if (index > -1)
        {
            folderPath = path.Substring(0, index + 1);
            fileName = path.Substring(index + 1);
        }
        // The link path is built from the folder, a separator, the file name and a trailing
        // separator, and is later passed to folder.GetLink.
        string linkPath = folderPath + CommonApplication.A_0("RlK", 432) + fileName + CommonApplication.A_0("RlK", 432);
        FolderNode folder = package.GetFolder(folderPath);
        // A missing folder or file ends the method silently, and nothing is added to
        // document.CustomXmlParts.
        if (folder == null)
        {
            return;
        }
        AltChunkPart part = folder.GetFile(fileName);
        if (part == null)
        {
            return;
        }
        CustomXmlPart customXmlPart = new CustomXmlPart();
        // The data is loaded before the link is checked, so a part without a link is still added,
        // only without an id or schemas.
        customXmlPart.Data = XmlReaderFactory.LoadData(part.GetStream());
        LinkItem link = folder.GetLink(linkPath);
        if (link != null)
        {
            // ReadEntries fills this dictionary, and the loop below only uses the DictionaryEntry
            // values, not the outer keys.
            Dictionary<string, DictionaryEntry> entries = new Dictionary<string, DictionaryEntry>();
            using (XmlReader xmlReader = XmlReader.Create(link.GetStream()))
            {
                ReadEntries(xmlReader, entries);
            }
            foreach (KeyValuePair<string, DictionaryEntry> keyValuePair in entries)
            {
                DictionaryEntry value = keyValuePair.Value;
                // Only entries whose Key equals the key-432 string are used, and their Value is
                // treated as a file id in the same folder.
                if (!((string)value.Key).Equals(CommonApplication.A_0("RlK", 432)))
                {
                    continue;
                }
                string id = (string)value.Value;
                // An id that is not among the folder's files is skipped, and the search goes on to
                // the next entry.
                if (!folder.Files().ContainsKey(id))
                {
                    continue;
                }
                AltChunkPart propertiesPart = folder.Files()[id];
                if (propertiesPart != null)
                {
                    LoadCustomXmlPartStream(propertiesPart.GetStream(), customXmlPart);
                }
                // The loop stops at the first id found in the folder, even if its part is null, so
                // at most one properties stream is loaded.
                break;
            }
        }
        // The part is added whether or not a properties stream was found and read.
        document.CustomXmlParts.Add(customXmlPart);
    }

    /// <summary>
    /// Reads the properties of a custom XML part.
    /// </summary>
    private void LoadCustomXmlPartStream(Stream stream, CustomXmlPart part)
    {
        // An empty stream leaves the part unchanged. Stream.Length needs a stream that supports
        // seeking.
        if (stream.Length == 0L)
        {
            return;
        }
        XmlReader xmlReader = XmlReader.Create(stream);
        // The first Read puts the reader on the first node, and the loop then walks sibling and
        // child nodes until EOF.
        xmlReader.Read();
        SkipWhitespaceNodes(xmlReader);
        while (!xmlReader.EOF)
        {
            bool isRead = false;
            string localName = xmlReader.LocalName;
            if (localName != null)
            {
                if (localName == CommonApplication.A_0("RlK", 477))
                {
                    // Every attribute of the key-477 element is visited, and Id takes the value of
                    // the key-121 attribute. If that attribute appears more than once, the last
                    // value wins.
                    if (xmlReader.HasAttributes)
                    {
                        while (xmlReader.MoveToNextAttribute())
                        {
                            string attributeName = xmlReader.LocalName;
                            if (attributeName != null && attributeName == CommonApplication.A_0("RlK", 121))
                            {
                                part.Id = xmlReader.Value;
                            }
                        }
                    }
                }
                else if (localName == CommonApplication.A_0("RlK", 432))
                {
                    // The key-432 element's subtree is copied into memory and parsed by its own
                    // reader. isRead then stops the extra Read below for this branch.
                    MemoryStream memoryStream = XmlReaderFactory.ReadSubtree(xmlReader);
                    // Position is reset to 0 so that the new reader starts at the first copied
                    // byte.
                    memoryStream.Position = 0L;
                    using (XmlReader schemaReader = XmlReader.Create(memoryStream))
                    {
                        ReadXmlPartNodes(schemaReader, part);
                    }
                    isRead = true;
                }
            }
            if (!isRead)
            {
                xmlReader.Read();
            }
            SkipWhitespaceNodes(xmlReader);
        }
    }

    /// <summary>
    /// Reads the schema references of the customXML element of OpenXml package.
    /// </summary>
    private void ReadXmlPartNodes(XmlReader reader, CustomXmlPart part)
    {
        // A null reader leaves the part unchanged.
        if (reader == null)
        {
            return;
        }
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            SkipWhitespaceNodes(reader);
        }
        // An empty element has no children, so no schemas are added.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The element's name is remembered, and nodes are walked until one with the same local
        // name is reached, normally its end tag.
        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        while (!reader.LocalName.Equals(elementName))
        {
            string localName = reader.LocalName;
            if (localName != null && localName == CommonApplication.A_0("RlK", 432))
            {
                // ReadPartSchemas leaves the reader on an attribute, and the following Read moves
                // it on to the next node.
                ReadPartSchemas(reader, part);
            }
            reader.Read();
            SkipWhitespaceNodes(reader);
        }
    }

    /// <summary>
    /// Adds the value of each attribute whose local name equals the key-432 string to part.Schemas.
    /// A node with no such attribute adds nothing.
    /// </summary>
    private void ReadPartSchemas(XmlReader reader, CustomXmlPart part)
    {
        while (reader.MoveToNextAttribute())
        {
            string localName = reader.LocalName;
            if (localName != null && localName == CommonApplication.A_0("RlK", 432))
            {
                part.Schemas.Add(reader.Value);
            }
        }
    }

    #endregion

    #region document properties

    /// <summary>
    /// Read custom properties from *.xml.
    /// </summary>
    private void ReadDocumentProperties(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(CommonApplication.A_0("RlK", 477));
        }
        // Nodes such as the XML declaration are passed over until the reader reaches the root
        // element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // A root with any other name raises XmlException, with the found name appended to the
        // message.
        if (reader.LocalName != CommonApplication.A_0("RlK", 477))
        {
            throw new XmlException(CommonApplication.A_0("RlK", 477) + reader.LocalName);
        }
        // An empty root returns before PushNamespace, so no matching PopNamespace is needed.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The namespace pushed here is popped at the end of the method, after the child loop.
        PushNamespace(reader, CommonApplication.A_0("RlK", 477));
        CustomDocumentProperties customDocumentProperties = document.CustomDocumentProperties;
        reader.Read();
        while (!reader.EOF)
        {
            // Skip moves past the whole non-element node, including any children, and matching
            // elements are consumed by ReadCustomProperties.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == CommonApplication.A_0("RlK", 477))
            {
                ReadCustomProperties(reader, customDocumentProperties);
            }
            SkipWhitespaceNodes(reader);
        }
        PopNamespace();
    }

    /// <summary>
    /// Reads one property element at a time. The reader must be on a key-121 element, and any other
    /// name raises XmlException.
    /// </summary>
    private void ReadCustomProperties(XmlReader reader, CustomDocumentProperties documentProperties)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(CommonApplication.A_0("RlK", 477));
        }
        if (documentProperties == null)
        {
            throw new ArgumentNullException(CommonApplication.A_0("RlK", 477));
        }
        if (reader.LocalName != CommonApplication.A_0("RlK", 121))
        {
            throw new XmlException(CommonApplication.A_0("RlK", 121) + reader.LocalName);
        }
        reader.GetAttribute(CommonApplication.A_0("RlK", 477));
        // MoveToElement returns the reader to the element itself after the attribute lookup.
        reader.MoveToElement();
        DocumentProperty documentProperty = null;
        string name = null;
        if (reader.NodeType == XmlNodeType.EndElement || reader.LocalName != CommonApplication.A_0("RlK", 121))
        {
            return;
        }
        // Property elements set the current name from their key-121 attribute. Later non-empty,
        // non-end nodes become values, with text nodes decoded and child elements typed by
        // ReadTypedValue. The loop ends at the next node named with the key-121 string, such as
        // the property's end tag.
        do
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == CommonApplication.A_0("RlK", 121))
            {
                if (reader.MoveToAttribute(CommonApplication.A_0("RlK", 121)))
                {
                    name = reader.Value;
                }
                if (reader.MoveToAttribute(CommonApplication.A_0("RlK", 122)))
                {
                    int.Parse(reader.Value, CultureInfo.InvariantCulture);
                }
            }
            else if (!reader.IsEmptyElement && reader.NodeType != XmlNodeType.EndElement && !string.IsNullOrEmpty(name))
            {
                if (reader.HasValue)
                {
                    documentProperty = new DocumentProperty(name, DecodeXmlName(reader.Value));
                }
                else
                {
                    object value = ReadTypedValue(reader);
                    documentProperty = new DocumentProperty(name, value);
                }
                // When a name appears more than once, the first property is kept and later ones
                // are ignored, since the value goes straight into CustomHash.
                if (!document.CustomDocumentProperties.Contains(documentProperty.Name))
                {
                    document.CustomDocumentProperties.CustomHash.Add(documentProperty.Name, documentProperty);
                }
            }
            reader.Read();
            SkipWhitespaceNodes(reader);
        }
        while (!reader.EOF && reader.LocalName != CommonApplication.A_0("RlK", 121));
    }

    private object ReadTypedValue(XmlReader reader)
    {
        string localName = reader.LocalName;
        // A node with no local name falls back to plain text.
        if (localName == null)
        {
            return ReadElementText2(reader);
        }
        // The table is built only on the first call and is then reused from
        // AttributeLookup.ValueTypes by every later call.
        if (AttributeLookup.ValueTypes == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(18)
            {
                {
                    CommonApplication.A_0("RlK", 477),
                    0
                },
                {
                    CommonApplication.A_0("RlK", 121),
                    1
                },
                {
                    CommonApplication.A_0("RlK", 432),
                    2
                },
                {
                    CommonApplication.A_0("RlK", 64),
                    3
                },
                {
                    CommonApplication.A_0("RlK", 122),
                    4
                },
                {
                    CommonApplication.A_0("RlK", 90),
                    5
                },
                {
                    CommonApplication.A_0("RlK", 92),
                    6
                },
                {
                    CommonApplication.A_0("RlK", 94),
                    7
                },
                {
                    CommonApplication.A_0("RlK", 96),
                    8
                },
                {
                    CommonApplication.A_0("RlK", 100),
                    9
                },
                {
                    CommonApplication.A_0("RlK", 102),
                    10
                },
                {
                    CommonApplication.A_0("RlK", 104),
                    11
                },
                {
                    CommonApplication.A_0("RlK", 106),
                    12
                },
                {
                    CommonApplication.A_0("RlK", 108),
                    13
                },
                {
                    CommonApplication.A_0("RlK", 109),
                    14
                },
                {
                    CommonApplication.A_0("RlK", 59),
                    15
                },
                {
                    CommonApplication.A_0("RlK", 4),
                    16
                },
                {
                    CommonApplication.A_0("RlK", 121),
                    17
                }
            };
            AttributeLookup.ValueTypes = dictionary;
        }
        int typeIndex;
        // Element names that are not in the table are read as plain strings.
        if (!AttributeLookup.ValueTypes.TryGetValue(localName, out typeIndex))
        {
            return ReadElementText2(reader);
        }
        // Index 0 gives bool and 1–2 give string. 3–4 give DateTime, 5–8 Int32 and 9 Int64. 10–13
        // give UInt32, 14 UInt64, 15 Single, 16 Double and 17 Decimal. An empty element mapped to
        // index 5 yields string.Empty, which Convert.ToInt32 rejects with FormatException.
        switch (typeIndex)
        {
            case 0:
                return ParseBoolValue(reader);
            case 1:
            case 2:
                return ReadElementText2(reader);
            case 3:
            case 4:
                return Convert.ToDateTime(ReadElementText2(reader));
            case 5:
            case 6:
            case 7:
            case 8:
                return Convert.ToInt32(ReadElementText2(reader));
            case 9:
                return Convert.ToInt64(ReadElementText2(reader));
            case 10:
            case 11:
            case 12:
            case 13:
                return Convert.ToUInt32(ReadElementText2(reader));
            case 14:
                return Convert.ToUInt64(ReadElementText2(reader));
            case 15:
                return Convert.ToSingle(ReadElementText2(reader));
            case 16:
                return Convert.ToDouble(ReadElementText2(reader));
            case 17:
                return Convert.ToDecimal(ReadElementText2(reader));
            default:
                return ReadElementText2(reader);
        }
    }

    /// <summary>
    /// Returns string.Empty for a null reader or an empty element. Otherwise ReadString returns the
    /// text content and moves the reader past it.
    /// </summary>
    private string ReadElementText2(XmlReader reader)
    {
        if (reader == null)
        {
            return string.Empty;
        }
        if (reader.IsEmptyElement)
        {
            return string.Empty;
        }
        return reader.ReadString();
    }

    private string DecodeXmlName(string localName)
    {
        // XmlConvert.DecodeName turns escapes of the form _xHHHH_ back into characters, so
        // "a_x0020_b" becomes "a b".
        string text = XmlConvert.DecodeName(localName);
        return text;
    }

    #endregion
}
