/*
 * A custom XMP structure exposing string, boolean and array properties, each read or written
 * through the base GetSimpleProperty or GetArray with a key from PdfNamedAction.DecryptString.
 * String setters reject null with ArgumentNullException before touching the property. The
 * structure's prefix and local name are also fixed strings overriding the base.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpCustomStructure : XmpStructure
{
    /// <summary>
    /// Adds no setup of its own; the parent node, naming and inline flag go straight to the base
    /// constructor.
    /// </summary>
    internal XmpCustomStructure(XmpMetadata xmp, XmlNode parent, string prefix, string localName, string namespaceUri, bool isInline)
        : base(xmp, parent, prefix, localName, namespaceUri, isInline)
    {
    }

    protected override string PrefixName
    {
        get { return PdfNamedAction.DecryptString("", 5); }
    }

    protected override string LocalName
    {
        get { return PdfNamedAction.DecryptString("", 1); }
    }

    public string Title
    {
        get
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecryptString("", 2));
            // The getter adds no null check of its own, so what an absent value yields depends on
            // GetSimpleProperty and GetString.
            return property.GetString();
        }
        set
        {
            // The check runs before the lookup, so a rejected null never reaches the stored
            // property.
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 11));
            }
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecryptString("", 11));
            property.SetValue(value);
        }
    }

    public string Subject
    {
        get
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecryptString("", 8));
            return property.GetString();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 1));
            }
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecryptString("", 1));
            property.SetValue(value);
        }
    }

    public string Rights
    {
        get
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecryptString("", 14));
            return property.GetString();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 8));
            }
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecryptString("", 8));
            property.SetValue(value);
        }
    }

    public string Publisher
    {
        get
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecryptString("", 19));
            return property.GetString();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 7));
            }
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecryptString("", 7));
            property.SetValue(value);
        }
    }

    public string Language
    {
        get
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecryptString("", 6));
            return property.GetString();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 0));
            }
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecryptString("", 0));
            property.SetValue(value);
        }
    }

    public bool IsEnabled
    {
        get
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecryptString("", 10));
            // Read with GetBoolean, unlike the string properties, which all use GetString.
            return property.GetBoolean();
        }
        set
        {
            // A bool cannot be null, so unlike the string setters no argument check is needed
            // before storing it.
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecryptString("", 12));
            property.SetValue(value);
        }
    }

    public string Description
    {
        get
        {
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecryptString("", 1));
            return property.GetString();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 0));
            }
            XmpValue property = GetSimpleProperty(PdfNamedAction.DecryptString("", 0));
            property.SetValue(value);
        }
    }

    public XmpArray Format
    {
        // An ordered Seq array, so entry order is kept; it has no setter.
        get { return GetArray(PdfNamedAction.DecryptString("", 4), XmpArrayType.Seq); }
    }

    /// <summary>
    /// Does nothing, and the base implementation is not called.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
