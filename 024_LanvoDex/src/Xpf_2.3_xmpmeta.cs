/// <summary>
/// Exposes the PDF schema of XMP metadata. SchemaType reports PDFSchema, and Prefix and
/// NamespaceUri come from PdfNamedAction.b lookups. Keywords, PdfVersion and Producer each fetch a
/// simple property through GetSimpleProperty with a key from PdfNamedAction.b; their getters return
/// its value, and their setters throw ArgumentNullException on null before storing. The owning
/// XmpMetadata is required at construction and handed to the base schema.
/// </summary>
internal class PdfXmpSchema : LanvoDex.Xmp.XmpSchema
{
    public override LanvoDex.Xmp.XmpSchemaType SchemaType
    {
        get
        {
            return LanvoDex.Xmp.XmpSchemaType.PDFSchema;
        }
    }

    protected override string Prefix
    {
        get
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 1);
        }
    }

    protected override string NamespaceUri
    {
        get
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 6);
        }
    }

    public string Keywords
    {
        get
        {
            XmpSimpleValue property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 15));
            return property.GetValue();
        }
        set
        {
            if (value == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
            }

            XmpSimpleValue property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 10));
            property.SetValue(value);
        }
    }

    public string PdfVersion
    {
        get
        {
            XmpSimpleValue property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 6));
            return property.GetValue();
        }
        set
        {
            if (value == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
            }

            XmpSimpleValue property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 12));
            property.SetValue(value);
        }
    }

    public string Producer
    {
        get
        {
            XmpSimpleValue property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 9));
            return property.GetValue();
        }
        set
        {
            if (value == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
            }

            XmpSimpleValue property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 14));
            property.SetValue(value);
        }
    }

    protected internal PdfXmpSchema(LanvoDex.Xmp.XmpMetadata metadata) : base(metadata)
    {
    }
}
