/*
 * Describes the basic job ticket XMP schema: it reports its schema type, supplies namespace URI
 * and prefix strings, and creates a bag-typed array property through the base schema.
 */
using System.Data;


using LanvoDex.Xmp;
using LanvoDex.Actions;

internal class JobTicketSchema : XmpSchema
{
	public override XmpSchemaType SchemaType()
	{
		return XmpSchemaType.BasicJobTicketSchema;
	}

	protected override string NamespaceUri()
	{
		return PdfNamedAction.DecryptString("", 16);
	}

	protected override string Prefix()
	{
		return PdfNamedAction.DecryptString("", 14);
	}

	public XmpArrayProperty CreateBag()
	{
		return this.CreateArray(PdfNamedAction.DecryptString("", 13), XmpArrayType.Bag);
	}

	protected internal JobTicketSchema(XmpMetadata metadata) : base(metadata)
	{
	}
}
