/// <summary>
/// Describes one XMP schema to the base XmpSchema: it reports its schema type, supplies its prefix
/// and namespace URI as strings from PdfActionAnnotation.b, and builds a Bag array property under a
/// name from the same lookup.
/// </summary>
internal class BasicJobTicketSchema2 : LanvoDex.Xmp.XmpSchema
{
	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.Xmp.XmpSchemaType SchemaType()
	{
		return LanvoDex.Xmp.XmpSchemaType.BasicJobTicketSchema;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string Prefix()
	{
		return LanvoDex.Annotations.PdfActionAnnotation.b("", 8);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string NamespaceUri()
	{
		return LanvoDex.Annotations.PdfActionAnnotation.b("", 7);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public spr᳖ CreateBagProperty()
	{
		// The Bag array type marks the property's items as unordered.
		return ᜀ(LanvoDex.Annotations.PdfActionAnnotation.b("", 13), LanvoDex.Xmp.XmpArrayType.Bag);
	}

	protected internal BasicJobTicketSchema2(LanvoDex.Xmp.XmpMetadata A_0)
		: base(A_0)
	{
	}
}
