/*
 * Exposes one XMP structure node as ten real-valued and three text-valued properties, each read or
 * written through a simple property that GetSimpleProperty, from the XmpStructure base, finds by
 * name. The constructor only forwards the metadata, parent XML node, qualified name and array flag
 * to the base. Prefix and NamespaceUri give the base the structure's own namespace. Every name
 * comes from a PdfActionAnnotation.DecryptString call made on each access, and the class keeps no
 * fields, so all state lives in the XML node the base manages.
 */
using System;
using System.Xml;
using LanvoDex.Annotations;
using LanvoDex.Xmp;

internal class XmpRealTextStructure : XmpStructure
{
    /// <summary>
    /// insideArray is passed to the base unchanged; this class never reads it.
    /// </summary>
    internal XmpRealTextStructure(XmpMetadata metadata, XmlNode parent, string prefix, string localName, string namespaceUri, bool insideArray)
        : base(metadata, parent, prefix, localName, namespaceUri, insideArray)
    {
    }

    /// <summary>
    /// Empty override, so this structure adds no entities of its own through this hook.
    /// </summary>
    protected override void InitializeEntities()
    {
    }

    /// <summary>
    /// Recomputed on every read, because no field stores the result.
    /// </summary>
    protected override string Prefix
    {
        get
        {
            return PdfActionAnnotation.DecryptString("", 13);
        }
    }

    /// <summary>
    /// Like Prefix, this is rebuilt on each read and not cached.
    /// </summary>
    protected override string NamespaceUri
    {
        get
        {
            return PdfActionAnnotation.DecryptString("", 10);
        }
    }

    /// <summary>
    /// Reals go through GetReal and SetReal on the named simple property; each accessor makes its
    /// own lookup and keeps nothing between calls.
    /// </summary>
    public float Value1
    {
        get
        {
            // The looked-up property is used directly, with no null check in this class.
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 0));
            return property.GetReal();
        }
        set
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 11));
            property.SetReal(value);
        }
    }

    public float Value2
    {
        get
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 14));
            return property.GetReal();
        }
        set
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 13));
            property.SetReal(value);
        }
    }

    public float Value3
    {
        get
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 17));
            return property.GetReal();
        }
        set
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 10));
            property.SetReal(value);
        }
    }

    /// <summary>
    /// Same read and write pattern as Value1, with its own DecryptString arguments for the getter
    /// and the setter.
    /// </summary>
    public float Value4
    {
        get
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 2));
            return property.GetReal();
        }
        set
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 15));
            property.SetReal(value);
        }
    }

    public float Value5
    {
        get
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 8));
            return property.GetReal();
        }
        set
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 16));
            property.SetReal(value);
        }
    }

    /// <summary>
    /// Each of Value6 to Value10 follows the Value1 pattern, with no range check on the float
    /// passed to SetReal.
    /// </summary>
    public float Value6
    {
        get
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 3));
            return property.GetReal();
        }
        set
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 16));
            property.SetReal(value);
        }
    }

    public float Value7
    {
        get
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 13));
            return property.GetReal();
        }
        set
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 16));
            property.SetReal(value);
        }
    }

    public float Value8
    {
        get
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 8));
            return property.GetReal();
        }
        set
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 18));
            property.SetReal(value);
        }
    }

    public float Value9
    {
        get
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 13));
            return property.GetReal();
        }
        set
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 8));
            property.SetReal(value);
        }
    }

    /// <summary>
    /// NaN or infinity reaches SetReal unchanged, since this class does not filter values.
    /// </summary>
    public float Value10
    {
        get
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 19));
            return property.GetReal();
        }
        set
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 3));
            property.SetReal(value);
        }
    }

    /// <summary>
    /// Text properties differ from the real ones only in their setters, which reject null.
    /// </summary>
    public string Text1
    {
        get
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 5));
            return property.GetText();
        }
        set
        {
            // The check runs before any lookup, so a null value throws without touching the node;
            // an empty string passes and is stored.
            if (value == null)
            {
                // The exception's parameter name is built from the same DecryptString arguments as
                // the property lookup just below.
                throw new ArgumentNullException(PdfActionAnnotation.DecryptString("", 12));
            }
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 12));
            property.SetText(value);
        }
    }

    /// <summary>
    /// Same null rule as Text1: null throws, and anything else is written through SetText.
    /// </summary>
    public string Text2
    {
        get
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 5));
            return property.GetText();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfActionAnnotation.DecryptString("", 14));
            }
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 14));
            property.SetText(value);
        }
    }

    /// <summary>
    /// Same pattern as Text1 and Text2; reading returns whatever GetText yields, with no null
    /// handling here.
    /// </summary>
    public string Text3
    {
        get
        {
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 15));
            return property.GetText();
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfActionAnnotation.DecryptString("", 8));
            }
            XmpSimpleType property = GetSimpleProperty(PdfActionAnnotation.DecryptString("", 8));
            property.SetText(value);
        }
    }
}
