/*
 * Exposes an XMP structure's width, height, text and Base64-encoded data as typed accessors. Each
 * name, including the namespace URI and prefix, comes from PdfNamedAction.ResolveString called
 * with an empty string and an integer key, and each accessor reads or writes the XmpValue that
 * GetProperty returns for that name. The Text and Data setters read the current value before
 * writing.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;
using System;
using System.Xml;

internal class XmpLayoutStructure : XmpStructure
{
    [System.Runtime.CompilerServices.SpecialName]
    protected override String GetNamespaceUri()
    {
        Int32 key = 9;
        return LanvoDex.Actions.PdfNamedAction.ResolveString("", key);
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override String GetPrefix()
    {
        Int32 key = 7;
        return LanvoDex.Actions.PdfNamedAction.ResolveString("", key);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Single Width()
    {
        Int32 key = 4;
        return this.GetProperty(LanvoDex.Actions.PdfNamedAction.ResolveString("", key)).GetFloat();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Width(Single value)
    {
        Int32 key = 14;
        this.GetProperty(LanvoDex.Actions.PdfNamedAction.ResolveString("", key)).SetFloat(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Single Height()
    {
        Int32 key = 18;
        return this.GetProperty(LanvoDex.Actions.PdfNamedAction.ResolveString("", key)).GetFloat();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Height(Single value)
    {
        Int32 key = 16;
        this.GetProperty(LanvoDex.Actions.PdfNamedAction.ResolveString("", key)).SetFloat(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public String Text()
    {
        Int32 key = 9;
        return this.GetProperty(LanvoDex.Actions.PdfNamedAction.ResolveString("", key)).GetString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Text(String value)
    {
        Int32 key = 16;
        // The current text is read first, and a null result throws ArgumentNullException named by
        // the key 16 string before anything is written.
        if (this.Text() == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.ResolveString("", key));
        }
        XmpValue entry = this.GetProperty(LanvoDex.Actions.PdfNamedAction.ResolveString("", key));
        entry.SetString(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Byte[] Data()
    {
        // Convert.FromBase64String throws FormatException when the stored string is not valid
        // Base64.
        Int32 key = 12;
        XmpValue entry = this.GetProperty(LanvoDex.Actions.PdfNamedAction.ResolveString("", key));
        return Convert.FromBase64String(entry.GetString());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Data(Byte[] value)
    {
        Int32 key = 18;
        // Calling Data() decodes the stored string first, so a stored value that fails to decode
        // stops the write with that exception.
        if (this.Data() == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.ResolveString("", key));
        }
        XmpValue entry = this.GetProperty(LanvoDex.Actions.PdfNamedAction.ResolveString("", key));
        // Convert.ToBase64String throws ArgumentNullException for a null value.
        entry.SetString(Convert.ToBase64String(value));
    }

    internal XmpLayoutStructure(XmpMetadata metadata, XmlNode node, String prefix, String localName, String namespaceUri, Boolean isInitialized) : base(metadata, node, prefix, localName, namespaceUri, isInitialized)
    {
    }

    /// <summary>
    /// Adds no entities of its own.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
