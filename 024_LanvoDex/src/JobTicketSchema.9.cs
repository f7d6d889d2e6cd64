/*
 * Describes the basic job ticket XMP schema to the XmpSchema base class, taking its prefix, name
 * and bag property name from PdfNamedAction.b lookups.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class JobTicketSchema : XmpSchema
{
	public override XmpSchemaType SchemaType
	{
		get { return XmpSchemaType.BasicJobTicketSchema; }
	}

	protected override string Prefix
	{
		get { return PdfNamedAction.b("", 4); }
	}

	protected override string Name
	{
		get { return PdfNamedAction.b("", 7); }
	}

	public XmpArrayProperty CreateBag
	{
		// Every read of this property calls CreateArray again.
		get { return this.CreateArray(PdfNamedAction.b("", 14), XmpArrayType.Bag); }
	}

	protected internal JobTicketSchema(XmpMetadata xmp) : base(xmp)
	{
	}
}
