/*
 * Maps ten Single properties and three String properties onto entities of an XmpStructure node.
 * Every accessor gets a string from PdfNamedAction.b for a fixed integer key and passes it to the
 * inherited ᜇ, which yields a sprᯫ entity. Getters then read that entity, with ᜅ for Single values
 * and ᜆ for String values. Setters write through ᜀ, and C# picks the overload that matches the
 * argument type. No state lives in this class, so each access goes through ᜇ again.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpLayoutStructure : XmpStructure
{
    /// <summary>
    /// The prefix and the URI come from b with keys 0 and 10, the same scheme the properties use.
    /// </summary>
    protected override System.String GetNamespacePrefix()
    {
        int key = 0;
        return PdfNamedAction.b("", key);
    }
    protected override System.String GetNamespaceUri()
    {
        int key = 10;
        return PdfNamedAction.b("", key);
    }
    /// <summary>
    /// Single setters do no range or NaN check, so any float value, including negative, zero or
    /// NaN, goes unchanged to ᜀ.
    /// </summary>
    public System.Single Width
    {
        get
        {
            int key = 19;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            // For Single properties the value comes back from ᜅ on the entity, not from any field
            // of this class.
            return entity.ᜅ();
        }
        set
        {
            int key = 1;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            // The argument is a float, so overload resolution selects the Single form of ᜀ here,
            // not the string form used by Label, Url and Title.
            entity.ᜀ(value);
        }
    }
    public System.Single Height
    {
        get
        {
            int key = 0;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            return entity.ᜅ();
        }
        set
        {
            int key = 10;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }
    public System.Single Scale
    {
        get
        {
            int key = 6;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            return entity.ᜅ();
        }
        set
        {
            int key = 18;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }
    public System.Single Left
    {
        get
        {
            int key = 1;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            return entity.ᜅ();
        }
        set
        {
            int key = 15;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }
    public System.Single Top
    {
        get
        {
            int key = 17;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            return entity.ᜅ();
        }
        set
        {
            int key = 6;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }
    public System.Single Right
    {
        get
        {
            int key = 13;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            return entity.ᜅ();
        }
        set
        {
            int key = 10;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }
    public System.Single Bottom
    {
        get
        {
            int key = 13;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            return entity.ᜅ();
        }
        set
        {
            int key = 5;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }
    public System.Single Tracking
    {
        get
        {
            int key = 13;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            return entity.ᜅ();
        }
        set
        {
            int key = 7;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }
    public System.Single Leading
    {
        get
        {
            int key = 11;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            return entity.ᜅ();
        }
        set
        {
            int key = 5;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }
    public System.Single Baseline
    {
        get
        {
            int key = 9;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            return entity.ᜅ();
        }
        set
        {
            int key = 0;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }
    /// <summary>
    /// String properties follow the float pattern but read through ᜆ and refuse null before any
    /// lookup.
    /// </summary>
    public System.String Label
    {
        get
        {
            int key = 16;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            return entity.ᜆ();
        }
        set
        {
            int key = 17;
            // The null check runs before ᜇ is called, so a null value throws ArgumentNullException
            // without touching the entity. Its parameter name is the string b gives for the same
            // key.
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", key));
            }
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            // Here value is a string, so the string overload of ᜀ is chosen.
            entity.ᜀ(value);
        }
    }
    public System.String Url
    {
        get
        {
            int key = 17;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            return entity.ᜆ();
        }
        set
        {
            int key = 15;
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", key));
            }
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }
    public System.String Title
    {
        get
        {
            int key = 14;
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            return entity.ᜆ();
        }
        set
        {
            int key = 15;
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", key));
            }
            sprᯫ entity;
            entity = ᜇ(PdfNamedAction.b("", key));
            entity.ᜀ(value);
        }
    }
    /// <summary>
    /// All six arguments go unchanged to XmpStructure. This class stores none of them, so the
    /// parent node, names, URI and insideArray flag only matter through the base.
    /// </summary>
    internal XmpLayoutStructure(XmpMetadata xmp, XmlNode parent,
               System.String namespacePrefix, System.String localName,
               System.String namespaceUri, bool insideArray)
        : base(xmp, parent, namespacePrefix, localName, namespaceUri, insideArray)
    {
    }
    /// <summary>
    /// The override body is empty, so this type adds no work of its own when the base calls this
    /// step.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
