/*
 * Describes one XMP schema tied to a metadata object; its prefix, URI and array property name each
 * come from PdfNamedAction.b applied to a literal and a number.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class BasicJobTicketXmpSchema : XmpSchema
{
	public override XmpSchemaType SchemaType
	{
		get
		{
			return XmpSchemaType.BasicJobTicketSchema;
		}
	}

	protected override string SchemaPrefix
	{
		get
		{
			return PdfNamedAction.b("http://ns.adobe.com/xap/1.0/bj/", 6);
		}
	}

	protected override string SchemaUri
	{
		get
		{
			return PdfNamedAction.b("xapBJ", 15);
		}
	}

	protected internal BasicJobTicketXmpSchema(XmpMetadata metadata) : base(metadata)
	{
	}

	public sprό CreateBag
	{
		get
		{
			// Every read of this property calls the base method again, passing the Bag array type.
			return base.ᜀ(PdfNamedAction.b("JobRef", 3), XmpArrayType.Bag);
		}
	}
}
