/*
 * Exposes a title, a subject and a link as simple XMP properties of a structure. Each getter and
 * setter obtains its property through CreateSimpleProperty, using a name returned by
 * PdfNamedAction.DecodeString, and then reads or writes a string or Uri. The setters reject null
 * before obtaining any property. Namespace and LocalName give the structure its identity.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpLinkStructure : XmpStructure
{
    public string Title
    {
        get
        {
            // The property object is obtained again on every read rather than cached in a field.
            XmpSimpleType property = CreateSimpleProperty(PdfNamedAction.DecodeString("", 15));
            return property.GetString();
        }
        set
        {
            // The check comes before CreateSimpleProperty, so a null value reaches no property.
            if (value == null)
            {
                throw new System.ArgumentNullException(PdfNamedAction.DecodeString("", 1));
            }
            XmpSimpleType property = CreateSimpleProperty(PdfNamedAction.DecodeString("", 1));
            property.SetString(value);
        }
    }

    public string Subject
    {
        get
        {
            XmpSimpleType property = CreateSimpleProperty(PdfNamedAction.DecodeString("", 7));
            return property.GetString();
        }
        set
        {
            if (value == null)
            {
                throw new System.ArgumentNullException(PdfNamedAction.DecodeString("", 3));
            }
            XmpSimpleType property = CreateSimpleProperty(PdfNamedAction.DecodeString("", 3));
            property.SetString(value);
        }
    }

    public System.Uri Link
    {
        get
        {
            XmpSimpleType property = CreateSimpleProperty(PdfNamedAction.DecodeString("", 15));
            // GetUri returns the stored value as a Uri rather than a string.
            return property.GetUri();
        }
        set
        {
            if (value == null)
            {
                throw new System.ArgumentNullException(PdfNamedAction.DecodeString("", 9));
            }
            XmpSimpleType property = CreateSimpleProperty(PdfNamedAction.DecodeString("", 9));
            property.SetUri(value);
        }
    }

    protected override string Namespace
    {
        get
        {
            return PdfNamedAction.DecodeString("", 3);
        }
    }

    protected override string LocalName
    {
        get
        {
            return PdfNamedAction.DecodeString("", 10);
        }
    }

    /// <summary>
    /// All arguments, including initialize, go to the base constructor unchanged.
    /// </summary>
    internal XmpLinkStructure(XmpMetadata xmp, System.Xml.XmlNode parent, string prefix, string localName, string namespaceUri, bool initialize) : base (xmp, parent, prefix, localName, namespaceUri, initialize)
    { }

    /// <summary>
    /// Left empty because each accessor obtains its own property when it is used.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
