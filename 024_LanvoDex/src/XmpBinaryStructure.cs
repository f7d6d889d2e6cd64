/*
 * Maps one XMP structure onto typed properties, where each property reads or writes a single leaf
 * node fetched by name through GetLeafNode. The names, prefix and namespace all come from
 * PdfNamedAction.b. Floats and strings are passed straight to the leaf, while byte arrays are
 * stored as Base64 text and decoded again on read. All construction is forwarded to XmpStructure.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;
using System;
using System.Xml;

internal class XmpBinaryStructure : XmpStructure
{
    protected override string Prefix
    {
        get
        {
            int a = 6;
            return PdfNamedAction.b("", a);
        }
    }

    protected override string NamespaceUri
    {
        get
        {
            int a = 16;
            return PdfNamedAction.b("", a);
        }
    }

    /// <summary>
    /// The getter and setter each look up the leaf separately, so reads and writes always go
    /// through GetLeafNode and no node reference is cached in this class.
    /// </summary>
    public float PositionX
    {
        get
        {
            XmpLeafNode node;
            int b = 1;
            node = GetLeafNode(PdfNamedAction.b("", b));
            return node.GetFloat();
        }
        set
        {
            XmpLeafNode node;
            int b = 12;
            node = GetLeafNode(PdfNamedAction.b("", b));
            node.SetValue(value);
        }
    }

    public float PositionY
    {
        get
        {
            XmpLeafNode node;
            int b = 13;
            node = GetLeafNode(PdfNamedAction.b("", b));
            return node.GetFloat();
        }
        set
        {
            XmpLeafNode node;
            int b = 8;
            node = GetLeafNode(PdfNamedAction.b("", b));
            node.SetValue(value);
        }
    }

    public string Content
    {
        get
        {
            XmpLeafNode node;
            int b = 19;
            node = GetLeafNode(PdfNamedAction.b("", b));
            return node.GetString();
        }
        set
        {
            XmpLeafNode node;
            int b = 13;
            if (Content == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", b));
            }
            node = GetLeafNode(PdfNamedAction.b("", b));
            node.SetValue(value);
        }
    }

    public byte[] BinaryData
    {
        get
        {
            XmpLeafNode node;
            int b = 0;
            node = GetLeafNode(PdfNamedAction.b("", b));
            // The leaf holds text, so it is turned back into bytes here. Convert.FromBase64String
            // throws FormatException when that text is not valid Base64 and ArgumentNullException
            // when it is null.
            return Convert.FromBase64String(node.GetString());
        }
        set
        {
            XmpLeafNode node;
            int b = 11;
            if (BinaryData == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", b));
            }
            node = GetLeafNode(PdfNamedAction.b("", b));
            // Encoding to Base64 lets binary data live in the XML text of the leaf. For example,
            // the bytes {1, 2, 3} are stored as "AQID".
            node.SetValue(Convert.ToBase64String(value));
        }
    }

    /// <summary>
    /// Every argument, including the create flag, goes unchanged to the base constructor, which
    /// decides what to do with them.
    /// </summary>
    internal XmpBinaryStructure(XmpMetadata metadata, XmlNode parent, string name, string prefix, string namespaceUri, bool create)
        : base(metadata, parent, name, prefix, namespaceUri, create)
    {
    }

    /// <summary>
    /// Adds no entities of its own, so the leaves are reached only through the GetLeafNode calls in
    /// the properties.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
