/*
 * Maps the fields of one XMP structure onto typed C# properties on top of XmpStructure. Each
 * accessor asks PdfNamedAction.DecryptString for a field name at the moment of the call and passes
 * it to GetSimpleProperty. It then reads the field with GetFloat or GetText, or writes it with
 * SetValue. The structure's local name and namespace prefix come from the same helper. The
 * constructor only forwards the XML metadata, parent node, schema prefix, namespace URI, property
 * name and initIfMissing flag to the base class.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

/// <summary>
/// Holds no fields of its own; all state is reached through the base class and the members it
/// exposes.
/// </summary>
internal class StructureRecord : XmpStructure
{
    #region Properties

    /// <summary>
    /// Overrides the base class's local-name hook; like every name in this class, it is worked out
    /// on each read and never cached.
    /// </summary>
    protected override string LocalName
    {
        get
        {
            return PdfNamedAction.DecryptString("", 0);
        }
    }

    protected override string NamespacePrefix
    {
        get
        {
            return PdfNamedAction.DecryptString("", 16);
        }
    }

    /// <summary>
    /// Float fields are read with GetFloat, and the float itself is written through SetValue, so
    /// this class does no number formatting or parsing.
    /// </summary>
    public float Ratio
    {
        get
        {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 5)).GetFloat();
        }
        set
        {
            GetSimpleProperty(PdfNamedAction.DecryptString("", 8)).SetValue(value);
        }
    }

    public float Spacing
    {
        get
        {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 15)).GetFloat();
        }
        set
        {
            GetSimpleProperty(PdfNamedAction.DecryptString("", 6)).SetValue(value);
        }
    }

    public float Offset
    {
        get
        {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 7)).GetFloat();
        }
        set
        {
            GetSimpleProperty(PdfNamedAction.DecryptString("", 4)).SetValue(value);
        }
    }

    public float Height
    {
        get
        {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 9)).GetFloat();
        }
        set
        {
            GetSimpleProperty(PdfNamedAction.DecryptString("", 19)).SetValue(value);
        }
    }

    /// <summary>
    /// Weight, Gap and Leading have getters only, so this type offers no way to change them.
    /// </summary>
    public float Weight
    {
        get
        {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 4)).GetFloat();
        }
    }

    public float Margin
    {
        get
        {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 19)).GetFloat();
        }
        set
        {
            GetSimpleProperty(PdfNamedAction.DecryptString("", 12)).SetValue(value);
        }
    }

    /// <summary>
    /// Padding, Scale and Bleed have setters only, so this type offers no way to read them back.
    /// </summary>
    public float Padding
    {
        set
        {
            GetSimpleProperty(PdfNamedAction.DecryptString("", 0)).SetValue(value);
        }
    }

    public float Scale
    {
        set
        {
            GetSimpleProperty(PdfNamedAction.DecryptString("", 9)).SetValue(value);
        }
    }

    public float Depth
    {
        get
        {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 14)).GetFloat();
        }
        set
        {
            GetSimpleProperty(PdfNamedAction.DecryptString("", 8)).SetValue(value);
        }
    }

    public float Gap
    {
        get
        {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 15)).GetFloat();
        }
    }

    public float Inset
    {
        get
        {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 8)).GetFloat();
        }
        set
        {
            GetSimpleProperty(PdfNamedAction.DecryptString("", 10)).SetValue(value);
        }
    }

    public float Leading
    {
        get
        {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 14)).GetFloat();
        }
    }

    public float Bleed
    {
        set
        {
            GetSimpleProperty(PdfNamedAction.DecryptString("", 5)).SetValue(value);
        }
    }

    /// <summary>
    /// Label and Title are read-only text fields, returned exactly as GetText gives them.
    /// </summary>
    public string Label
    {
        get
        {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 9)).GetText();
        }
    }

    public string Caption
    {
        get
        {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 19)).GetText();
        }
        set
        {
            // String setters check for null before GetSimpleProperty is called, so a null write
            // throws ArgumentNullException without touching the XML. The float setters need no
            // such check because a float cannot be null.
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 3));
            }
            GetSimpleProperty(PdfNamedAction.DecryptString("", 3)).SetValue(value);
        }
    }

    public string Summary
    {
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 13));
            }
            GetSimpleProperty(PdfNamedAction.DecryptString("", 13)).SetValue(value);
        }
    }

    public string Title
    {
        get
        {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 6)).GetText();
        }
    }

    public string Description
    {
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 7));
            }
            GetSimpleProperty(PdfNamedAction.DecryptString("", 7)).SetValue(value);
        }
    }

    #endregion

    #region Construction/destruction

    /// <summary>
    /// Initializes an instance of this type.
    /// </summary>
    /// <param name="xmlMetadata">XML metadata where the structure's entities are located in.</param>
    /// <param name="parentNode">XML node which contains the property.</param>
    /// <param name="schemaPrefix">Prefix of the schema containing the property.</param>
    /// <param name="schemaNamespaceUri">Namespace of the schema containing the property.</param>
    /// <param name="propertyName">Name of the structure's property in XML metadata.</param>
    /// <param name="initIfMissing">Initializes the structure's properties with default values if they are missing in the XML document.</param>
    internal StructureRecord(XmpMetadata xmlMetadata, XmlNode parentNode, string schemaPrefix, string schemaNamespaceUri, string propertyName, bool initIfMissing)
        : base(xmlMetadata, parentNode, schemaPrefix, schemaNamespaceUri, propertyName, initIfMissing)
    { }

    #endregion

    #region Methods

    /// <summary>
    /// Left empty, so this type supplies no default entities of its own.
    /// </summary>
    protected override void InitializeEntities()
    {
        return;
    }

    #endregion
}
