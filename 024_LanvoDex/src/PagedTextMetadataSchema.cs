/// <summary>
/// An XMP schema that reports itself as the paged-text schema type and exposes typed accessors over
/// the base class's metadata. Each accessor builds a key with PdfNamedAction.b from a different
/// index and passes it to a base lookup, together with the structure or array kind it expects; the
/// class keeps no state of its own.
/// </summary>
internal class PagedTextMetadataSchema : LanvoDex.Xmp.XmpSchema
{
	public override LanvoDex.Xmp.XmpSchemaType GetSchemaType()
	{
		return LanvoDex.Xmp.XmpSchemaType.PagedTextSchema;
	}

	protected override string LookupActionName()
	{
		return LanvoDex.Actions.PdfNamedAction.b("", 18);
	}

	protected override string LookupAltActionName()
	{
		return LanvoDex.Actions.PdfNamedAction.b("", 3);
	}

	public DimensionsStructure GetDimensionsStructure()
	{
		LanvoDex.Xmp.XmpStructure xmpStructure = fsd(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Xmp.XmpStructureType.Dimensions);
		// The `as` cast yields null, rather than throwing, when the lookup returns a structure of
		// another type.
		return xmpStructure as DimensionsStructure;
	}

	public int ReadValue()
	{
		XmpScalarProperty property = fsb(LanvoDex.Actions.PdfNamedAction.b("", 16));
		// The property is used without a null check, so a missing property fails here.
		return property.GetInt();
	}

	public void WriteValue(int value)
	{
		XmpScalarProperty property = fsb(LanvoDex.Actions.PdfNamedAction.b("", 19));
		property.SetInt(value);
	}

	public ArrayValue GetBagArray()
	{
		ArrayValue array = fsd(LanvoDex.Actions.PdfNamedAction.b("", 12), LanvoDex.Xmp.XmpArrayType.Bag);
		return array;
	}

	public ArrayValue GetSeqArray()
	{
		ArrayValue array = fsd(LanvoDex.Actions.PdfNamedAction.b("", 17), LanvoDex.Xmp.XmpArrayType.Seq);
		return array;
	}

	public ArrayValue GetSequenceArray()
	{
		// This uses the same Seq kind as GetSeqArray but index 15 instead of 17, so it reads a
		// separate property.
		ArrayValue array = fsd(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Xmp.XmpArrayType.Seq);
		return array;
	}

	protected internal PagedTextMetadataSchema(LanvoDex.Xmp.XmpMetadata metadata)
		: base(metadata)
	{
	}
}
