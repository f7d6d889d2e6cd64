/*
 * Wraps an XMP structure node and exposes two text properties and one URI property over it. Each
 * accessor asks GetProperty for an XmpTypedValue named through PdfNamedAction.GetString. It then
 * reads or writes through that value as text or as a Uri. Every setter throws
 * ArgumentNullException on null before looking up the property, so a rejected call changes
 * nothing. The constructor passes all arguments, including insertNew, straight to XmpStructure,
 * and InitializeEntities adds nothing.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpTextStructure : XmpStructure
{
    internal XmpTextStructure(XmpMetadata metadata, XmlNode node, string prefix, string localName, string namespaceUri, bool insertNew)
        : base(metadata, node, prefix, localName, namespaceUri, insertNew)
    {
    }

    /// <summary>
    /// Stored and returned as plain text through ReadValueText and WriteValueText.
    /// </summary>
    public string Value
    {
        get
        {
            XmpTypedValue property = GetProperty(PdfNamedAction.GetString("", 19));
            return property.ReadValueText();
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.GetString("", 13));
            XmpTypedValue property = GetProperty(PdfNamedAction.GetString("", 13));
            property.WriteValueText(value);
        }
    }

    /// <summary>
    /// Same text handling as Value, under its own property name.
    /// </summary>
    public string Title
    {
        get
        {
            XmpTypedValue property = GetProperty(PdfNamedAction.GetString("", 0));
            return property.ReadValueText();
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.GetString("", 15));
            XmpTypedValue property = GetProperty(PdfNamedAction.GetString("", 15));
            property.WriteValueText(value);
        }
    }

    /// <summary>
    /// Unlike the text properties, this converts through ReadUri and WriteUri, so the caller works
    /// with a Uri object, not a string.
    /// </summary>
    public Uri Link
    {
        get
        {
            XmpTypedValue property = GetProperty(PdfNamedAction.GetString("", 11));
            return property.ReadUri();
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.GetString("", 0));
            XmpTypedValue property = GetProperty(PdfNamedAction.GetString("", 0));
            property.WriteUri(value);
        }
    }

    /// <summary>
    /// Prefix and name the base class uses when it needs defaults for this structure.
    /// </summary>
    protected override string DefaultPrefix
    {
        get { return PdfNamedAction.GetString("", 4); }
    }

    protected override string DefaultName
    {
        get { return PdfNamedAction.GetString("", 19); }
    }

    protected override void InitializeEntities()
    {
    }
}
