using LanvoDex.ColorSpace;
using LanvoDex.Xmp;

/// <summary>
/// XMP Schema for Basic Job Ticket properties.
/// </summary>
internal class JobTicketSchema : XmpSchema
{
	/// <summary>
	/// Schema type.
	/// </summary>
    public override XmpSchemaType SchemaType
    {
        get
        {
            return XmpSchemaType.BasicJobTicketSchema;
        }
    }

    protected internal JobTicketSchema(XmpMetadata container)
		: base(container)
	{
	}


    protected override string DocumentIDProperty
    {
        get
        {
            return PdfICCColor.b("DocumentID", 18);
        }
    }

    /// <summary>
    /// Namespace URI of the schema.
    /// </summary>
    protected override string NamespaceUri
    {
        get
        {
            return PdfICCColor.b("DocumentVersion", 1);
        }
    }

	public XmpArrayNode BagProperties
	{
		get
		{
            return cep(PdfICCColor.b("Jobs", 12), XmpArrayType.Bag);
		}
	}
}
