/*
 * Typed accessors over an XmpStructure whose namespace URI, prefix and property names all come
 * from PdfDocumentActions.b with a fixed index. Each accessor gets a node through ᜆ for its name,
 * then reads it with ᜃ (float) or ᜅ (string), or stores a value with ᜀ. Binary data is held as
 * Base64 text. The text and binary writers call their matching reader before writing.
 */
using System;
using System.Xml;
using LanvoDex;
using LanvoDex.Xmp;
using LanvoDex.General.Find;

class PdfXmpStructure2 : LanvoDex.Xmp.XmpStructure
{
    protected override string NamespaceUri()
    {
        int keyIndex = 4;
        {
            return LanvoDex.Actions.PdfDocumentActions.b("", keyIndex);
        }
    }

    protected override string NamespacePrefix()
    {
        int keyIndex = 0;
        {
            return LanvoDex.Actions.PdfDocumentActions.b("", keyIndex);
        }
    }

    public float ReadPrimaryFloat()
    {
        int keyIndex = 5;
        XmpValueNode node;
        node = ᜆ(LanvoDex.Actions.PdfDocumentActions.b("", keyIndex));
        return node.ᜃ();
    }

    public void WritePrimaryFloat(float value)
    {
        int keyIndex = 11;
        XmpValueNode node;
        node = ᜆ(LanvoDex.Actions.PdfDocumentActions.b("", keyIndex));
        node.ᜀ(value);
    }

    public float ReadSecondaryFloat()
    {
        int keyIndex = 18;
        XmpValueNode node;
        node = ᜆ(LanvoDex.Actions.PdfDocumentActions.b("", keyIndex));
        return node.ᜃ();
    }

    public void WriteSecondaryFloat(float value)
    {
        int keyIndex = 6;
        XmpValueNode node;
        node = ᜆ(LanvoDex.Actions.PdfDocumentActions.b("", keyIndex));
        node.ᜀ(value);
    }

    public string ReadText()
    {
        // Uses the same index, 4, as NamespaceUri.
        int keyIndex = 4;
        XmpValueNode node;
        node = ᜆ(LanvoDex.Actions.PdfDocumentActions.b("", keyIndex));
        return node.ᜅ();
    }

    public void WriteText(string value)
    {
        int keyIndex = 17;
        // This tests the value ReadText returns, not the argument; when it is null, the
        // exception's parameter name comes from index 17.
        if (ReadText() == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfDocumentActions.b("", keyIndex));
        }
        XmpValueNode node;
        node = ᜆ(LanvoDex.Actions.PdfDocumentActions.b("", keyIndex));
        node.ᜀ(value);
    }

    public byte[] ReadBinary()
    {
        int keyIndex = 17;
        XmpValueNode node;
        node = ᜆ(LanvoDex.Actions.PdfDocumentActions.b("", keyIndex));
        // Convert.FromBase64String throws FormatException on text that is not valid Base64.
        return Convert.FromBase64String(node.ᜅ());
    }

    public void WriteBinary(byte[] value)
    {
        int keyIndex = 17;
        // The guard runs ReadBinary first, so any exception from decoding the current value stops
        // the write.
        if (ReadBinary() == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfDocumentActions.b("", keyIndex));
        }
        XmpValueNode node;
        node = ᜆ(LanvoDex.Actions.PdfDocumentActions.b("", keyIndex));
        node.ᜀ(Convert.ToBase64String(value));
    }

    /// <summary>
    /// Forwards every argument to the base constructor unchanged.
    /// </summary>
    internal PdfXmpStructure2(XmpMetadata metadata, XmlNode node, string prefix, string localName, string namespaceUri, bool initialize) : base(metadata, node, prefix, localName, namespaceUri, initialize)
    {
    }

    /// <summary>
    /// Empty override, so this class adds no entities during initialization.
    /// </summary>
    protected override void InitializeEntities()
    {
        {
        }
    }
}
