/// <summary>
/// Exposes an XMP structure's Height, Width and Label as typed properties. Each accessor looks up a
/// simple property through the base class's GetSimpleProperty, using a key string returned by
/// PdfNamedAction.b, and then converts the value with GetFloat, SetFloat, GetString or SetString.
/// The namespace prefix and URI are supplied the same way, and the constructor hands every argument
/// straight to the base.
/// </summary>
internal class XmpStructureWrapper : LanvoDex.Xmp.XmpStructure
{
    public float Height
    {
        get
        {
            XmpPropertyValue propertyValue = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 5));
            return propertyValue.GetFloat();
        }
        set
        {
            XmpPropertyValue propertyValue = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 15));
            propertyValue.SetFloat(value);
        }
    }

    public float Width
    {
        get
        {
            XmpPropertyValue propertyValue = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 17));
            return propertyValue.GetFloat();
        }
        set
        {
            XmpPropertyValue propertyValue = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 16));
            propertyValue.SetFloat(value);
        }
    }

    public string Label
    {
        get
        {
            XmpPropertyValue propertyValue = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 15));
            return propertyValue.GetString();
        }
        set
        {
            // A null label is rejected before any property lookup, so SetString is never called
            // with null.
            if (value == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
            }
            XmpPropertyValue propertyValue = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 15));
            propertyValue.SetString(value);
        }
    }

    protected override string NamespacePrefix
    {
        get
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 7);
        }
    }

    protected override string NamespaceUri
    {
        get
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 6);
        }
    }

    /// <summary>
    /// All six arguments are forwarded unchanged, and no state of its own is added.
    /// </summary>
    internal XmpStructureWrapper(LanvoDex.Xmp.XmpMetadata xmbM, System.Xml.XmlNode xmN, string str, string str1, string str2, bool bl) : base(xmbM, xmN, str, str1, str2, bl)
    {
    }

    /// <summary>
    /// An empty override, so this type sets up no entities of its own.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
