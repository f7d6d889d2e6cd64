/*
 * An XMP structure built over an existing XmlNode, with its prefix, name, URI and complexity flag
 * passed straight to the XmpStructure base. Every property accessor looks up its node with
 * GetEntity for a key from PdfNamedAction.b, and nothing is cached between calls. Ten properties
 * read through ToFloat and write a float through SetValue. The three string properties return the
 * raw Value and reject null before the lookup. The overridden qualifier prefix and name are
 * supplied to the base, and InitializeEntities is overridden to do nothing.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class ResourceEvent : XmpStructure
{
    #region Constructors

    /// <summary>
    /// All six arguments go unchanged to the XmpStructure base, and this class adds no state of its
    /// own.
    /// </summary>
    internal ResourceEvent(XmpMetadata metaData, XmlNode node, string prefix, string name, string uri, bool isComplex)
        : base(metaData, node, prefix, name, uri, isComplex)
    {
    }

    #endregion

    #region Properties
    protected override string ComplextyQualifierPrefix
    {
        // A fixed qualifier prefix for the base class, rebuilt by PdfNamedAction.b on every read,
        // like the qualifier name below.
        get { return PdfNamedAction.b("stEvt", 10); }
    }

    protected override string ComplextyQualifierName
    {
        get { return PdfNamedAction.b("parameters", 10); }
    }

    #region Stuff for stEvt

    public float InstanceId
    {
        get
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("stEvt:instanceID", 11));
            // Values round-trip only at float precision, so a nine-digit number such as 123456789
            // comes back as 123456792.
            return container.ToFloat();
        }
        set
        {
            // A float can't be null, so the numeric setters have no argument check, unlike the
            // string ones.
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("stEvt:instanceID", 7));
            container.SetValue(value);
        }
    }

    public float Changed
    {
        get
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("stEvt:changed", 7));
            return container.ToFloat();
        }
        set
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("stEvt:changed", 6));
            container.SetValue(value);
        }
    }

    public float OriginalChanged
    {
        get
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("stEvt:changed", 9));
            return container.ToFloat();
        }
        set
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("stEvt:changed", 16));
            container.SetValue(value);
        }
    }

    public float Action
    {
        get
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("stEvt:action", 15));
            return container.ToFloat();
        }
        set
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("stEvt:action", 16));
            container.SetValue(value);
        }
    }

    public float When
    {
        get
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("stEvt:when", 5));
            // Stored as a float like the other numeric entries, so any value kept here is limited
            // to about seven significant digits.
            return container.ToFloat();
        }
        set
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("stEvt:when", 8));
            container.SetValue(value);
        }
    }

    public float SoftwareAgent
    {
        get
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("stEvt:softwareAgent", 14));
            // Converted with ToFloat, so the stored text must be something the node can turn into
            // a number.
            return container.ToFloat();
        }
        set
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("stEvt:softwareAgent", 6));
            container.SetValue(value);
        }
    }

    public float FirstMeasure
    {
        get
        {
            // Each of the four measure properties builds its key from PdfNamedAction.b with an
            // empty first argument; only the second argument differs among them.
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("", 12));
            return container.ToFloat();
        }
        set
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("", 5));
            container.SetValue(value);
        }
    }

    public float SecondMeasure
    {
        get
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("", 2));
            return container.ToFloat();
        }
        set
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("", 1));
            container.SetValue(value);
        }
    }

    public float ThirdMeasure
    {
        get
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("", 8));
            return container.ToFloat();
        }
        set
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("", 12));
            container.SetValue(value);
        }
    }

    public float FourthMeasure
    {
        get
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("", 14));
            return container.ToFloat();
        }
        set
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("", 12));
            container.SetValue(value);
        }
    }

    public string NamespaceSet
    {
        get
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("_nss", 17));
            // The stored text is returned without conversion, unlike the float properties above.
            return container.Value;
        }
        set
        {
            // Null is refused before GetEntity runs, so a failed assignment touches no node.
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("_nss", 7));
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("_nss", 7));
            container.SetValue(value);
        }
    }

    public string SavedList
    {
        get
        {
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("xmpMM:savedList", 10));
            // Read on demand through GetEntity like every other entry here; no list structure is
            // built by this class.
            return container.Value;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("xmpMM:savedList", 7));
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("xmpMM:savedList", 7));
            container.SetValue(value);
        }
    }

    public string ExtraValue
    {
        get
        {
            // The key comes from an empty first argument to PdfNamedAction.b, as in the measure
            // properties.
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("", 9));
            return container.Value;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("", 1));
            XmpPropertyNode container = GetEntity(PdfNamedAction.b("", 1));
            container.SetValue(value);
        }
    }
    #endregion

    #endregion
    /// <summary>
    /// Left empty, so this class sets up no entries in advance; each entry is reached on demand
    /// through GetEntity in the accessors.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
  
}
