/*
 * Defines the basic job ticket XMP schema, reporting its schema type, a prefix and namespace URI
 * decoded from encoded strings at run time, and a job list.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class JobTicketSchema : XmpSchema
{
	[System.Runtime.CompilerServices.SpecialName]
	public override XmpSchemaType SchemaType()
	{
		return XmpSchemaType.BasicJobTicketSchema;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string Prefix()
	{
		return PdfNamedAction.b("鯨鮘鯈鮖鯪膊鮬鯞鯰鯑鯷鯣鮐鰃鮔鮣鯄鮚鯹鰙鯤", 18);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string NamespaceUri()
	{
		return PdfNamedAction.b("鯬", 2);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprὬ JobList()
	{
		// A Bag array leaves job entries unordered, unlike a Seq array.
		return ᜀ(PdfNamedAction.b("鯬鰊鰛鰄鰔鯯鰎鯮鰀鰗鯴", 6), XmpArrayType.Bag);
	}

	protected internal JobTicketSchema(XmpMetadata A_0)
		: base(A_0)
	{
	}
}
