/*
 * Reads property XML into the shared document's custom and built-in property collections.
 * ReadCustomProperties finds the root element, steps inside it and passes each matching child to
 * ReadCustomProperty. ReadCustomProperty takes a name from attributes and a value from the node
 * text or from ParsePropertyValue, then adds it to the custom hash. ReadBuiltinProperties maps
 * each recognised child element onto one built-in property. Both readers expect the XmlReader to
 * be at or before the root element, and both return without touching the document when the root is
 * empty.
 */
using System;
using System.Xml;
using System.Globalization;
using Spire.CompoundFile.Doc;

internal partial class ShapeXmlReader : IDisposable
{
	private void ReadCustomProperties(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(ClipboardData.b("", 17));
        WelriTec.CustomDocumentProperties customProps;
        // Steps over the XML declaration, comments and whitespace to the first element, which must
        // be the expected root or an XmlException naming the element found is thrown.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();
        if (reader.LocalName != ClipboardData.b("", 18))
            throw new XmlException(ClipboardData.b("", 19) + reader.LocalName);

        // A self-closing root holds no properties, so the collection is left unchanged.
        if (reader.IsEmptyElement)
        {
            return;
        }
        customProps = document.CustomDocumentProperties;
        // After this read the reader sits on the root's first child, so the loop never sees the
        // root itself.
        reader.Read();//bypass Properties node

        while (!reader.EOF)
        {
            // Text, end tags and other non-element nodes are skipped whole.
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == ClipboardData.b("", 11))
                    ReadCustomProperty(reader, customProps);
            }
            else
                reader.Skip();
            SkipWhitespace(reader);
        }
    }

    private void ReadCustomProperty(XmlReader reader,
        WelriTec.CustomDocumentProperties customProps)
    {
        if (reader == null)
            throw new ArgumentNullException(ClipboardData.b("", 4));
        if (customProps == null)
            throw new ArgumentNullException(ClipboardData.b("", 4));
        if (reader.LocalName != ClipboardData.b("", 4))
            throw new XmlException(ClipboardData.b("", 5) + reader.LocalName);
        // Returns the reader from any attribute back to its element so the checks below test the
        // element itself.
        reader.MoveToElement();

        WelriTec.DocumentProperty property = null;
        string name = null;
        object value;

        if (reader.NodeType == XmlNodeType.EndElement)
            return;
        if (reader.LocalName != ClipboardData.b("", 4))
            return;

        // The loop first reads attributes on the property element, then treats a later non-empty,
        // non-end node as the value once a name is known.
        while (true)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ClipboardData.b("", 4))
            {
                if (reader.MoveToAttribute(ClipboardData.b("", 4)))
                    name = reader.Value;
                // The attribute is parsed as an invariant-culture integer, so non-numeric text
                // throws FormatException, but the number itself is not stored.
                if (reader.MoveToAttribute(ClipboardData.b("", 4)))
                    int.Parse(reader.Value, CultureInfo.InvariantCulture);
            }
            else if (!reader.IsEmptyElement && reader.NodeType != XmlNodeType.EndElement
                && !string.IsNullOrEmpty(name))
            {
                // Nodes that carry a value (text) are name-decoded, while an element is converted
                // by ParsePropertyValue according to its local name.
                if (reader.HasValue)
                    value = DecodeElementName(reader.Value);
                else
                    value = ParsePropertyValue(reader);
                property = new WelriTec.DocumentProperty(name, value);

                // The first property with a given name wins, and later duplicates are dropped
                // rather than overwriting it.
                if (!document.CustomDocumentProperties.Contains(property.Name))
                {
                    document.CustomDocumentProperties.CustomHash.Add(property.Name, property);
                }
            }

            reader.Read();
            SkipWhitespace(reader);
            // Stops at end of input or at the next node sharing the property element's local name,
            // such as its end tag.
            if (reader.EOF || reader.LocalName == ClipboardData.b("", 4))
                break;
        }
    }

    private string DecodeElementName(string toEncode)
    {
        // Reverses XML name escaping, so "A_x0020_B" becomes "A B".
        toEncode = XmlConvert.DecodeName(toEncode);

        return toEncode;
    }

    private void ReadBuiltinProperties(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(ClipboardData.b("", 7));
        WelriTec.BuiltinDocumentProperties buildinProps;
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();
        if (reader.LocalName != ClipboardData.b("", 8))
            throw new XmlException(string.Concat(ClipboardData.b("", 9), reader.LocalName));

        if (reader.IsEmptyElement)
        {
            return;
        }
        buildinProps = document.BuiltinDocumentProperties;
        reader.Read();

        // Runs until the root's end tag; unrecognised child elements and non-element nodes are
        // skipped with their whole subtree.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string elementName = reader.LocalName;
                if (elementName == ClipboardData.b("", 22))
                    buildinProps.Category = ReadElementText2(reader);
                else if (elementName == ClipboardData.b("", 13))
                    buildinProps.CreateDate = DateTime.Parse(ReadElementText2(reader));
                else if (elementName == ClipboardData.b("", 10))
                    buildinProps.Author = ReadElementText2(reader);
                else if (elementName == ClipboardData.b("", 20))
                    buildinProps.Comments = ReadElementText2(reader);
                else if (elementName == ClipboardData.b("", 21))
                    buildinProps.Keywords = ReadElementText2(reader);
                else if (elementName == ClipboardData.b("", 11))
                    buildinProps.LastAuthor = ReadElementText2(reader);
                else if (elementName == ClipboardData.b("", 23))
                    buildinProps.LastPrinted = DateTime.Parse(ReadElementText2(reader));
                else if (elementName == ClipboardData.b("", 14))
                    buildinProps.LastSaveDate = DateTime.Parse(ReadElementText2(reader));
                else if (elementName == ClipboardData.b("", 16))
                    buildinProps.Subject = ReadElementText2(reader);
                else if (elementName == ClipboardData.b("", 15))
                    buildinProps.Title = ReadElementText2(reader);
                else if (elementName == ClipboardData.b("", 12))
                {
                    // The revision text is kept as a string, with no numeric parsing.
                    string revision = ReadElementText2(reader);
                    buildinProps.RevisionNumber = revision;
                }
                else
                    reader.Skip();
            }
            else
                reader.Skip();
        }
    }

    private object ParsePropertyValue(XmlReader reader)
    {
        object returnValue;
        // The element's local name chooses the CLR type, with several names sharing one type.
        string typeName = reader.LocalName;

        if (typeName == ClipboardData.b("", 29))
            returnValue = ReadBoolAttribute(reader);
        else if (typeName == ClipboardData.b("", 24)
            || typeName == ClipboardData.b("", 36))
            returnValue = reader.ReadString();
        else if (typeName == ClipboardData.b("", 26)
            || typeName == ClipboardData.b("", 30))
            returnValue = Convert.ToDateTime(reader.ReadString());
        else if (typeName == ClipboardData.b("", 25)
            || typeName == ClipboardData.b("", 27)
            || typeName == ClipboardData.b("", 28)
            || typeName == ClipboardData.b("", 32))
            returnValue = Convert.ToInt32(reader.ReadString());
        else if (typeName == ClipboardData.b("", 31))
            returnValue = Convert.ToInt64(reader.ReadString());
        else if (typeName == ClipboardData.b("", 37)
            || typeName == ClipboardData.b("", 38)
            || typeName == ClipboardData.b("", 0))
            returnValue = Convert.ToUInt32(reader.ReadString());
        else if (typeName == ClipboardData.b("", 39))
            returnValue = Convert.ToUInt64(reader.ReadString());
        else if (typeName == ClipboardData.b("", 33))
            returnValue = Convert.ToSingle(reader.ReadString(), CultureInfo.InvariantCulture);
        else if (typeName == ClipboardData.b("", 35))
            returnValue = Convert.ToDouble(reader.ReadString(), CultureInfo.InvariantCulture);
        else if (typeName == ClipboardData.b("", 34))
            returnValue = Convert.ToDecimal(reader.ReadString(), CultureInfo.InvariantCulture);
        else
            returnValue = reader.ReadString();

        return returnValue;
    }
}
