/*
 * Walks XML forward through one XmlTextReader that every member shares. Because of that, each call
 * moves a single cursor that later calls read from. Callers seek elements with SeekNode or
 * ReadUntilElement, read attributes with the GetAttribute family, and read content with ReadText,
 * ReadInt, ReadBool or ReadNonWhitespaceXml. The attribute walkers return the cursor to the
 * element when they finish, so element-level calls still work afterwards. Typed accessors turn
 * strings into numbers through NumberFormatter2 and into booleans through ParseBool.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class XmlStreamReader
{
    private readonly XmlTextReader reader;

    public XmlStreamReader(Stream stream)
    {
        // Rewinds before reading, so the stream must support setting Position; a stream that
        // cannot seek throws here.
        stream.Position = 0L;
        reader = XmlHelper.CreateReader(stream);
        // MoveToContent skips the prolog, so the reader starts on the root element.
        reader.MoveToContent();
    }

    public XmlStreamReader(string xml, Hashtable namespaces)
    {
        reader = XmlHelper.CreateNamespacedReader(xml, namespaces);
        reader.MoveToContent();
    }

    public string Prefix
    {
        get { return reader.Prefix; }
    }

    public string LocalName
    {
        get { return reader.LocalName; }
    }

    private bool IsEmptyElement
    {
        get { return reader.IsEmptyElement; }
    }

    public string Value
    {
        get { return reader.Value; }
    }

    public int ValueAsInt
    {
        get { return NumberFormatter2.atfx(Value); }
    }

    public double ValueAsDouble
    {
        get { return NumberFormatter2.atfy(Value); }
    }

    internal virtual bool ValueAsBool
    {
        get { return ParseBool(Value); }
    }

    public int ValueAsUInt
    {
        // Keeps only the low 32 bits and casts them to int, so 4294967295 comes back as -1.
        get { return (int)(NumberFormatter2.atgh(reader.Value) & 4294967295L); }
    }

    public string NamespaceUri
    {
        get { return reader.NamespaceURI; }
    }

    /// <summary>
    /// Moving this reader also moves every property of the wrapper, because both share one cursor.
    /// </summary>
    internal XmlReader InnerReader
    {
        get { return reader; }
    }

    public bool ReadUntilElement(string name)
    {
        return SeekNode(name, XmlDocumentTextHandling.None);
    }

    /// <summary>
    /// Returns true at the next start element of any name, including nested ones. It also returns
    /// true at text, CDATA or whitespace nodes when the matching handling flag is set. It returns
    /// false at the end tag of the named element or at end of input. End tags with other names are
    /// passed over.
    /// </summary>
    public bool SeekNode(string name, XmlDocumentTextHandling handling)
    {
        // This step leaves any attribute first, so the empty-element test below looks at the
        // element itself.
        reader.MoveToElement();
        // An empty element with the given name has no children, so there is nothing inside it to
        // find.
        if (IsEmptyElement && LocalName == name)
        {
            return false;
        }

        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    return true;
                case XmlNodeType.Text:
                case XmlNodeType.CDATA:
                    if ((handling & XmlDocumentTextHandling.Text) != 0)
                    {
                        return true;
                    }
                    break;
                case XmlNodeType.Whitespace:
                    if ((handling & XmlDocumentTextHandling.Whitespace) != 0)
                    {
                        return true;
                    }
                    break;
                case XmlNodeType.SignificantWhitespace:
                    if ((handling & XmlDocumentTextHandling.SignificantWhitespace) != 0)
                    {
                        return true;
                    }
                    break;
                case XmlNodeType.EndElement:
                    if (IsEndElement(name))
                    {
                        return false;
                    }
                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// Expects the cursor on a start element and stops on its end tag. Child elements are skipped
    /// whole with Skip, so a nested element with the same name does not end the loop early.
    /// </summary>
    public virtual void SkipCurrent()
    {
        reader.MoveToElement();
        if (IsEmptyElement)
        {
            return;
        }

        string name = LocalName;
        while (!IsEndElement(name))
        {
            reader.Read();
            if (reader.NodeType == XmlNodeType.Element)
            {
                reader.Skip();
            }
        }
    }

    public bool IsEndElement(string name)
    {
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            return LocalName == name;
        }
        return false;
    }

    /// <summary>
    /// Matches by local name only, ignoring prefix and namespace. For example, both a:id and id
    /// match "id". The first match wins, and a missing attribute yields defaultValue.
    /// </summary>
    public string GetAttribute(string name, string defaultValue)
    {
        string value = defaultValue;
        while (reader.MoveToNextAttribute())
        {
            if (LocalName == name)
            {
                value = reader.Value;
                break;
            }
        }
        // Returning to the element lets the next lookup start again from the first attribute.
        reader.MoveToElement();
        return value;
    }

    public int GetAttributeInt(string name, int defaultValue)
    {
        // A null default makes a missing attribute detectable, so only a present value is parsed.
        // A present but malformed value is not caught.
        string value = GetAttribute(name, (string)null);
        if (value == null)
        {
            return defaultValue;
        }
        return NumberFormatter2.atfx(value);
    }

    public double GetAttributeDouble(string name, double defaultValue)
    {
        string value = GetAttribute(name, (string)null);
        if (value == null)
        {
            return defaultValue;
        }
        return NumberFormatter2.atfy(value);
    }

    public bool GetAttributeBool(string name, bool defaultValue)
    {
        string value = GetAttribute(name, (string)null);
        if (value == null)
        {
            return defaultValue;
        }
        return ParseBool(value);
    }

    /// <summary>
    /// Returns true only when the value equals one of the strings from PdfNamedAction.b. Any other
    /// value gives false.
    /// </summary>
    private bool ParseBool(string value)
    {
        return value == PdfNamedAction.b("", 4)
            || value == PdfNamedAction.b("", 4)
            || value == PdfNamedAction.b("", 4);
    }

    public Guid GetAttributeGuid(string name, Guid defaultValue)
    {
        string value = GetAttribute(name, (string)null);
        if (value == null)
        {
            return defaultValue;
        }
        // The Guid constructor throws FormatException when the text is not in a GUID format.
        return new Guid(value);
    }

    public bool MoveToElement()
    {
        return reader.MoveToElement();
    }

    public bool MoveToNextElement()
    {
        return FindElement(true);
    }

    /// <summary>
    /// Walks the element's attributes, not child elements, stopping at the first whose prefix
    /// differs from the PdfNamedAction.b string. With skipPrefixed false, it stops at any
    /// attribute. It returns false once the attributes run out.
    /// </summary>
    public bool FindElement(bool skipPrefixed)
    {
        while (reader.MoveToNextAttribute())
        {
            if (reader.Prefix != PdfNamedAction.b("", 6) || !skipPrefixed)
            {
                return true;
            }
        }
        return false;
    }

    public string ReadText()
    {
        return reader.ReadString();
    }

    public int ReadInt()
    {
        return NumberFormatter2.atfx(ReadText());
    }

    /// <summary>
    /// ReadBool parses through NumberFormatter2.atfs, not ParseBool.
    /// </summary>
    public bool ReadBool()
    {
        return NumberFormatter2.atfs(ReadText());
    }

    public string ReadNonWhitespaceXml()
    {
        // ReadOuterXml returns the current node's markup with its children and moves past it. The
        // loop then skips whitespace, text and comment nodes, so the cursor lands on the next
        // element, end tag or other node.
        string xml = reader.ReadOuterXml();
        while (reader.NodeType == XmlNodeType.Whitespace
            || reader.NodeType == XmlNodeType.Text
            || reader.NodeType == XmlNodeType.Comment)
        {
            reader.Read();
        }
        return xml;
    }

    public string LookupNamespace(string prefix)
    {
        // Resolves the prefix in the scope of the current node. XmlReader gives null for an
        // undeclared prefix.
        return reader.LookupNamespace(prefix);
    }
}
