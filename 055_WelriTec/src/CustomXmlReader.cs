/*
 * Reads custom XML parts and custom document properties out of an OPC package into the shared
 * document field. ReadCustomXmlPart splits a part name into folder and file, stores the part's
 * data, and, when a relation in the relationships part names a properties part, passes that stream
 * to LoadCustomXmlPart. LoadCustomXmlPart reads an Id attribute and copies an item element into a
 * buffer that ReadItemElements scans for schema URIs. ReadDocumentProperties walks a properties
 * root and calls ReadDocumentProperty for each matching child, with typed values coming from
 * ReadPropertyValue. Every method moves a forward-only XmlReader and calls SkipToElement after
 * each advance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents.Markup;

internal partial class CustomXmlReader : IDisposable
{
    #region ProcessCustomXml

    /// <summary>
    /// Each call that gets past both null checks adds exactly one CustomXmlPart. If the folder or
    /// data part lookup returns null, nothing is added; if the relationships part is missing, the
    /// part is still added without properties.
    /// </summary>
    private void ReadCustomXmlPart(OpcPackage package, string partName)
    {
        // Every occurrence of a constant token is removed from the name before it is split.
        partName = partName.Replace(ColumnCollection.b("", 9), string.Empty);

        string folderName = string.Empty;
        string fileName = partName;

        // Select token after last '/'
        int lastSlash = partName.LastIndexOf("/");
        // For example, "a/b/item1.xml" gives folderName "a/b/" (slash kept) and fileName
        // "item1.xml". A name with no slash keeps an empty folder and the whole name as the file.
        if (lastSlash > -1)
        {
            folderName = partName.Substring(0, lastSlash + 1);
            fileName = partName.Substring(lastSlash + 1);
        }

        // The relationships name is built from the same folder and file plus constant pieces, so
        // it is looked up in the same folder object.
        string relsName = string.Concat(folderName, ColumnCollection.b("", 9), fileName, ColumnCollection.b("", 9));
        PackageFolder folder = package.ᜁ(folderName);
        if (folder == null)
            return;

        var dataPart = folder.ᜂ(fileName);
        if (dataPart == null)
            return;

        CustomXmlPart customXmlPart = new CustomXmlPart();
        customXmlPart.Data = XmlReaderFactory.ᜂ(dataPart.ᜆ());

        PackagePart relsPart = folder.ᜃ(relsName);
        if (relsPart != null)
        {
            // Each relation's entry Key is compared with a constant, and its Value is used as a
            // target name within this folder.
            Dictionary<string, DictionaryEntry> relations = new Dictionary<string, DictionaryEntry>();
            using (XmlReader relsReader = XmlReader.Create(relsPart.ᜆ()))
            {
                ReadCustomXmlEntries(relsReader, relations);
            }

            // Only the first matching relation whose target exists in the folder is used, and the
            // break ends the search even when the part found there is null.
            foreach (KeyValuePair<string, DictionaryEntry> relation in relations)
            {
                DictionaryEntry entry = relation.Value;
                if (!((string)entry.Key).Equals(ColumnCollection.b("", 9)))
                    continue;

                string target = (string)relation.Value.Value;
                if (!folder.ᜃ().ContainsKey(target))
                    continue;

                var propertiesPart = folder.ᜃ()[target];
                if (propertiesPart != null)
                    LoadCustomXmlPart(propertiesPart.ᜆ(), customXmlPart);
                break;
            }
        }

        document.CustomXmlParts.Add(customXmlPart);
    }

    private void LoadCustomXmlPart(Stream stream, CustomXmlPart customXmlPart)
    {
        // An empty stream leaves the part's Id and schemas unchanged. Reading Stream.Length needs
        // a seekable stream.
        if (stream.Length == 0)
            return;

        XmlReader xreader = XmlReader.Create(stream);
        // The first Read places the reader on a node so that LocalName can be checked in the loop.
        xreader.Read();
        SkipToElement(xreader);

        while (!xreader.EOF)
        {
            // isRead is set only in the branch that hands the reader to the buffering call, and in
            // that case the loop issues no Read of its own.
            bool isRead = false;
            string local = xreader.LocalName;

            if (local == ColumnCollection.b("", 7))
            {
                if (xreader.HasAttributes)
                {
                    while (xreader.MoveToNextAttribute())
                    {
                        // Only attributes whose local name matches set Id, so if several match,
                        // the last one wins.
                        if (xreader.LocalName == ColumnCollection.b("", 7))
                            customXmlPart.Id = xreader.Value;
                    }
                }
            }
            else if (local == ColumnCollection.b("", 7))
            {
                MemoryStream memStr = XmlReaderFactory.ᜀ(xreader);
                // Rewinding to position 0 lets the new reader parse the buffer from its start.
                memStr.Position = 0;
                using (XmlReader newReader = XmlReader.Create(memStr))
                {
                    ReadItemElements(newReader, customXmlPart);
                }
                isRead = true;
            }

            if (!isRead)
                xreader.Read();
            SkipToElement(xreader);
        }
    }

    /// <summary>
    /// Treats the first element as a parent and scans forward until a node with the same local name
    /// appears again, collecting schemaRef URIs along the way. A self-closing parent yields
    /// nothing.
    /// </summary>
    private void ReadItemElements(XmlReader xreader, CustomXmlPart customXmlPart)
    {
        const string Xsd_SchemaRef = "schemaRef";

        if (xreader == null)
            return;

        while (xreader.NodeType != XmlNodeType.Element)
        {
            xreader.Read();
            SkipToElement(xreader);
        }

        if (xreader.IsEmptyElement)
            return;

        string parentName = xreader.LocalName;
        xreader.Read();
        SkipToElement(xreader);

        // The loop ends only when it meets a node whose local name equals the parent's, normally
        // its end tag.
        while (!xreader.LocalName.Equals(parentName))
        {
            if (xreader.LocalName == Xsd_SchemaRef)
                ReadSchemaAttributes(xreader, customXmlPart);

            xreader.Read();
            SkipToElement(xreader);
        }
    }

    private void ReadSchemaAttributes(XmlReader xreader, CustomXmlPart customXmlPart)
    {
        const string Xsd_Uri = "uri";

        // After the attributes are walked the reader sits on an attribute. The caller's next Read
        // resumes normal node traversal, and each attribute named uri is handed to the Schemas
        // collection.
        while (xreader.MoveToNextAttribute())
        {
            if (xreader.LocalName == Xsd_Uri)
                customXmlPart.Schemas.ᜂ(xreader.Value);
        }
    }

    /// <summary>
    /// Throws XmlException with the found name if the first element is not the expected root. It
    /// pushes a namespace scope before reading children and pops it only after the loop reaches
    /// EOF.
    /// </summary>
    private void ReadDocumentProperties(XmlReader xreader)
    {
        if (xreader == null)
            throw new ArgumentNullException(ColumnCollection.b("", 0));

        while (xreader.NodeType != XmlNodeType.Element)
            xreader.Read();

        if (xreader.LocalName != ColumnCollection.b("", 0))
            throw new XmlException(ColumnCollection.b("", 0) + xreader.LocalName);

        if (xreader.IsEmptyElement)
            return;

        PushNamespace(xreader, ColumnCollection.b("", 0));
        CustomDocumentProperties properties = document.CustomDocumentProperties;
        xreader.Read();

        while (!xreader.EOF)
        {
            // Non-element nodes are skipped whole, and only elements with the property name are
            // read as properties.
            if (xreader.NodeType != XmlNodeType.Element)
                xreader.Skip();
            else if (xreader.LocalName == ColumnCollection.b("", 0))
                ReadDocumentProperty(xreader, properties);

            SkipToElement(xreader);
        }

        PopNamespace();
    }

    /// <summary>
    /// Walks forward from the property element. Attributes on the matching element supply the name,
    /// and each later node that is not empty, not an end tag and comes after a name is set becomes
    /// a value. It returns at EOF or at the next node with the property element's local name.
    /// </summary>
    private void ReadDocumentProperty(XmlReader xreader, CustomDocumentProperties properties)
    {
        if (xreader == null)
            throw new ArgumentNullException(ColumnCollection.b("", 3));
        if (properties == null)
            throw new ArgumentNullException(ColumnCollection.b("", 3));

        if (xreader.LocalName != ColumnCollection.b("", 3))
            throw new XmlException(ColumnCollection.b("", 3) + xreader.LocalName);

        xreader.MoveToElement();
        DocumentProperty property = null;
        string name = null;

        if (xreader.NodeType == XmlNodeType.EndElement)
            return;
        if (xreader.LocalName != ColumnCollection.b("", 3))
            return;

        while (true)
        {
            if (xreader.NodeType == XmlNodeType.Element && xreader.LocalName == ColumnCollection.b("", 3))
            {
                if (xreader.MoveToAttribute(ColumnCollection.b("", 3)))
                    name = xreader.Value;
                if (xreader.MoveToAttribute(ColumnCollection.b("", 3)))
                    int.Parse(xreader.Value, CultureInfo.InvariantCulture);
            }
            else if (!xreader.IsEmptyElement
                && xreader.NodeType != XmlNodeType.EndElement
                && !string.IsNullOrEmpty(name))
            {
                // A node that carries its own value is XML-name-decoded. Otherwise it is read as a
                // typed element by ReadPropertyValue.
                if (xreader.HasValue)
                    property = new DocumentProperty(name, UnescapeName(xreader.Value));
                else
                    property = new DocumentProperty(name, ReadPropertyValue(xreader));

                if (!document.CustomDocumentProperties.ᜁ(property.Name))
                    document.CustomDocumentProperties.CustomHash.Add(property.Name, property);
            }

            xreader.Read();
            SkipToElement(xreader);

            if (xreader.EOF)
                return;
            if (xreader.LocalName == ColumnCollection.b("", 3))
                return;
        }
    }

    /// <summary>
    /// Chooses a conversion by the element's local name: flag, string, DateTime, Int32, Int64,
    /// UInt32, UInt64, Single, Double or Decimal, with a string fallback for any other name.
    /// Convert uses the current culture and throws FormatException on unparsable text. An empty
    /// element gives "", which makes numeric conversions throw.
    /// </summary>
    private object ReadPropertyValue(XmlReader xreader)
    {
        object value = null;
        string typeName = xreader.LocalName;

        if (typeName == ColumnCollection.b("", 10))
            value = ReadFlagElement(xreader);
        else if (typeName == ColumnCollection.b("", 10)
            || typeName == ColumnCollection.b("", 10))
            value = ReadElementText2(xreader);
        else if (typeName == ColumnCollection.b("", 10)
            || typeName == ColumnCollection.b("", 10))
            value = Convert.ToDateTime(ReadElementText2(xreader));
        else if (typeName == ColumnCollection.b("", 10)
            || typeName == ColumnCollection.b("", 10)
            || typeName == ColumnCollection.b("", 10)
            || typeName == ColumnCollection.b("", 10))
            value = Convert.ToInt32(ReadElementText2(xreader));
        else if (typeName == ColumnCollection.b("", 10))
            value = Convert.ToInt64(ReadElementText2(xreader));
        else if (typeName == ColumnCollection.b("", 10)
            || typeName == ColumnCollection.b("", 10)
            || typeName == ColumnCollection.b("", 10)
            || typeName == ColumnCollection.b("", 10))
            value = Convert.ToUInt32(ReadElementText2(xreader));
        else if (typeName == ColumnCollection.b("", 10))
            value = Convert.ToUInt64(ReadElementText2(xreader));
        else if (typeName == ColumnCollection.b("", 10))
            value = Convert.ToSingle(ReadElementText2(xreader));
        else if (typeName == ColumnCollection.b("", 10))
            value = Convert.ToDouble(ReadElementText2(xreader));
        else if (typeName == ColumnCollection.b("", 10))
            value = Convert.ToDecimal(ReadElementText2(xreader));
        else
            value = ReadElementText2(xreader);

        return value;
    }

    private string ReadElementText2(XmlReader xreader)
    {
        // A null reader or a self-closing element returns an empty string without reading.
        if (xreader == null || xreader.IsEmptyElement)
            return string.Empty;

        // ReadString joins the element's text content and stops at the first child element.
        return xreader.ReadString();
    }

    private string UnescapeName(string name)
    {
        // DecodeName turns escapes such as _x0020_ back into characters, so "My_x0020_Name"
        // becomes "My Name".
        name = XmlConvert.DecodeName(name);
        return name;
    }

    #endregion
}
