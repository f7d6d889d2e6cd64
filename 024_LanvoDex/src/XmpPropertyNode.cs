/*
 * Exposes typed accessors over an XMP structure: each getter or setter passes a key string from
 * PdfNamedAction.b to ᜇ and reads or writes the result as a float, as XML text, or as
 * Base64-encoded bytes.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;
using System;
using System.Xml;

internal class XmpPropertyNode : XmpStructure
{
    protected override string ElementName() => 
        PdfNamedAction.b("", 10);

    protected override string NamespaceUri() => 
        PdfNamedAction.b("", 0);

    public float Width() => 
        this.ᜇ(PdfNamedAction.b("", 2)).GetSingleValue();

    public void Content(float value)
    {
        this.ᜇ(PdfNamedAction.b("", 0)).SetSingleValue(value);
    }

    public float Height() => 
        this.ᜇ(PdfNamedAction.b("", 7)).GetSingleValue();

    public void Width(float value)
    {
        this.ᜇ(PdfNamedAction.b("", 17)).SetSingleValue(value);
    }

    public string Label() => 
        this.ᜇ(PdfNamedAction.b("", 1)).GetXmlContent();

    public void Content(string value)
    {
        if (this.Label() == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        this.ᜇ(PdfNamedAction.b("", 2)).SetXmlContent(value);
    }

    /// <summary>
    /// Decodes the stored text as Base64; text that is not valid Base64 makes
    /// Convert.FromBase64String throw FormatException.
    /// </summary>
    public byte[] Content() => 
        Convert.FromBase64String(this.ᜇ(PdfNamedAction.b("", 2)).GetXmlContent());

    public void Content(byte[] value)
    {
        if (this.Content() == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        // Stores the bytes as Base64 text, so {1, 2, 3} becomes "AQID", which Content() turns back
        // into the same three bytes.
        this.ᜇ(PdfNamedAction.b("", 6)).SetXmlContent(Convert.ToBase64String(value));
    }

    /// <summary>
    /// Every argument, including createNew, goes unchanged to the XmpStructure constructor.
    /// </summary>
    internal XmpPropertyNode(XmpMetadata metadata, XmlNode xmlNode, string prefix, string localName, string namespaceUri, bool createNew) : base(metadata, xmlNode, prefix, localName, namespaceUri, createNew)
    {
    }

    protected override void InitializeEntities()
    {
    }
}
