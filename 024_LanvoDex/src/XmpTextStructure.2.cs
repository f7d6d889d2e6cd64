/*
 * Reads and writes float and string values on an XMP structure node: each accessor passes the
 * string that PdfNamedAction.b returns for a fixed number to ᜇ, then calls a method on the
 * returned XmpItem. The prefix and namespace overrides return strings from the same
 * PdfNamedAction.b call for the base class to use.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;
using System;
using System.Xml;
internal class XmpTextStructure : XmpStructure
{
    public float ReadWidth()
    {
        XmpItem item = ᜇ(PdfNamedAction.b("", 7));
        return item.ᜅ();
    }
    public void WriteHeight(float value)
    {
        XmpItem item = ᜇ(PdfNamedAction.b("", 4));
        item.ᜀ(value);
    }
    public float ReadHeight()
    {
        XmpItem item = ᜇ(PdfNamedAction.b("", 1));
        return item.ᜅ();
    }
    public void WriteWidth(float value)
    {
        XmpItem item = ᜇ(PdfNamedAction.b("", 5));
        item.ᜀ(value);
    }
    public string ReadTitle()
    {
        XmpItem item = ᜇ(PdfNamedAction.b("", 18));
        return item.ᜆ();
    }
    public void WriteTitle(string title)
    {
        // One number serves as both the exception's parameter name and the argument to ᜇ.
        int num = 16;
        // A null title throws before ᜇ is called, so nothing is written.
        if (title == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", num));
        }
        XmpItem item = ᜇ(PdfNamedAction.b("", num));
        item.ᜀ(title);
    }
    protected override string PrefixName()
    {
        return PdfNamedAction.b("", 4);
    }
    protected override string NamespaceUri()
    {
        return PdfNamedAction.b("", 9);
    }
    /// <summary>
    /// Every argument goes to the base constructor unchanged; this constructor adds no work of its
    /// own.
    /// </summary>
    internal XmpTextStructure(XmpMetadata metadata, XmlNode node, string prefix, string localName, string namespaceUri, bool insert)
        : base(metadata, node, prefix, localName, namespaceUri, insert)
    {
    }
    /// <summary>
    /// Left empty, so this type initializes no entities of its own.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
