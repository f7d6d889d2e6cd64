/// <summary>
/// Exposes a PDF-type XMP schema over the metadata given to the constructor, which only passes it
/// to the base schema. The prefix, the URI and each element name are built by PdfNamedAction.b from
/// an integer key on every access, and nothing is cached. Each string property looks up its element
/// through ᜅ with that name. A getter returns the element's ᜆ() text. A setter throws
/// ArgumentNullException for null before any lookup, then stores the value through ᜀ.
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

    protected override string NamespacePrefix
    {
        get
        {
            // Only the key passed to PdfNamedAction.b tells the prefix, the URI and the element
            // names apart.
            int key = 11;

            return LanvoDex.Actions.PdfNamedAction.b("", key);
        }
    }

    protected override string NamespaceUri
    {
        get
        {
            int key = 3;

            return LanvoDex.Actions.PdfNamedAction.b("", key);
        }
    }

    public string Keywords
    {
        get
        {
            fv element;
            int key = 13;

            element = ᜅ(LanvoDex.Actions.PdfNamedAction.b("", key));
            return element.ᜆ();
        }
        set
        {
            fv element;
            int key = 15;

            // The null check comes first, so a rejected value never reaches ᜅ and never changes an
            // element.
            if (value == null)
            {
                // The key that names the element also supplies the exception's parameter name.
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
            }

            element = ᜅ(LanvoDex.Actions.PdfNamedAction.b("", key));
            element.ᜀ(value);
        }
    }

    public string Value
    {
        get
        {
            fv element;
            int key = 13;

            element = ᜅ(LanvoDex.Actions.PdfNamedAction.b("", key));
            return element.ᜆ();
        }
        set
        {
            fv element;
            int key = 9;

            if (value == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
            }

            element = ᜅ(LanvoDex.Actions.PdfNamedAction.b("", key));
            element.ᜀ(value);
        }
    }

    public string PdfVersion
    {
        get
        {
            fv element;
            int key = 6;

            element = ᜅ(LanvoDex.Actions.PdfNamedAction.b("", key));
            return element.ᜆ();
        }
        set
        {
            fv element;
            int key = 15;

            if (value == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
            }

            element = ᜅ(LanvoDex.Actions.PdfNamedAction.b("", key));
            element.ᜀ(value);
        }
    }

    protected internal PdfXmpSchema(LanvoDex.Xmp.XmpMetadata metadata)
    : base(metadata)
    {
    }
}
