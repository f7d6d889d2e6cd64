/*
 * Wraps an XMP structure node and exposes two float properties and one text property over it.
 * Every accessor fetches an XmpTypedValue through GetProperty, using a name from
 * PdfNamedAction.GetString. It then converts with that value's float or text read and write
 * methods. The constructor hands every argument, including insertNew, to XmpStructure.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpFloatStructure : XmpStructure
{
    internal XmpFloatStructure(XmpMetadata metadata, XmlNode node, string prefix, string localName, string namespaceUri, bool insertNew)
        : base(metadata, node, prefix, localName, namespaceUri, insertNew)
    {
    }

    public float Minimum
    {
        // Conversion is left to ReadFloat, so an absent or non-numeric property behaves however
        // that method does.
        get
        {
            XmpTypedValue property = GetProperty(PdfNamedAction.GetString("", 1));
            return property.ReadFloat();
        }
        set
        {
            XmpTypedValue property = GetProperty(PdfNamedAction.GetString("", 10));
            property.WriteFloat(value);
        }
    }

    public float Maximum
    {
        get
        {
            XmpTypedValue property = GetProperty(PdfNamedAction.GetString("", 0));
            return property.ReadFloat();
        }
        set
        {
            XmpTypedValue property = GetProperty(PdfNamedAction.GetString("", 3));
            property.WriteFloat(value);
        }
    }

    public string Label
    {
        get
        {
            XmpTypedValue property = GetProperty(PdfNamedAction.GetString("", 10));
            return property.ReadValueText();
        }
        set
        {
            // Null is refused before the property is looked up, so a failed call leaves the node
            // unchanged.
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.GetString("", 7));
            XmpTypedValue property = GetProperty(PdfNamedAction.GetString("", 7));
            property.WriteValueText(value);
        }
    }

    /// <summary>
    /// Supplies the prefix and name the base class uses for this structure.
    /// </summary>
    protected override string DefaultPrefix
    {
        get { return PdfNamedAction.GetString("", 0); }
    }

    protected override string DefaultName
    {
        get { return PdfNamedAction.GetString("", 17); }
    }

    /// <summary>
    /// Adds no entities; the override is empty.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
