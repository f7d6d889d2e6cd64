/// <summary>
/// Provides a paged-text XMP schema on top of the base schema class: it reports its schema kind,
/// prefix and namespace, and gives typed access to its properties. Each accessor gets a name string
/// from PdfNamedAction.b with an index and passes it to an inherited helper, in some cases with a
/// structure or array kind. The integer accessors then read or write through the object that helper
/// returns. Only the assembly or subclasses can create instances, and each is bound to the
/// XmpMetadata handed to the base constructor.
/// </summary>
internal class PagedTextXmpSchema : LanvoDex.Xmp.XmpSchema
{
	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.Xmp.XmpSchemaType SchemaType()
	{
		return LanvoDex.Xmp.XmpSchemaType.PagedTextSchema;
	}
	[System.Runtime.CompilerServices.SpecialName]
	protected override string Prefix()
	{
		return LanvoDex.Actions.PdfNamedAction.b("", 0);
	}
	[System.Runtime.CompilerServices.SpecialName]
	protected override string NamespaceUri()
	{
		return LanvoDex.Actions.PdfNamedAction.b("", 13);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public XmpFloatStructure Dimensions()
	{
		// The result is cast with as, so it is null when the helper returns anything other than an
		// XmpFloatStructure.
		return acp(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Xmp.XmpStructureType.Dimensions) as XmpFloatStructure;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int GetWidth()
	{
		return acn(LanvoDex.Actions.PdfNamedAction.b("", 10)).ReadInt();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetHeight(int set)
	{
		acn(LanvoDex.Actions.PdfNamedAction.b("", 12)).WriteInt(set);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public XmpArrayProperty Keywords()
	{
		// Keywords are requested as an unordered bag, while Creators and Contributors below use
		// ordered sequences.
		return acp(LanvoDex.Actions.PdfNamedAction.b("", 8), LanvoDex.Xmp.XmpArrayType.Bag);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public XmpArrayProperty Creators()
	{
		return acp(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Xmp.XmpArrayType.Seq);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public XmpArrayProperty Contributors()
	{
		return acp(LanvoDex.Actions.PdfNamedAction.b("", 12), LanvoDex.Xmp.XmpArrayType.Seq);
	}
	/// <summary>
	/// The metadata goes straight to the base constructor, and this class keeps no fields of its
	/// own.
	/// </summary>
	protected internal PagedTextXmpSchema(LanvoDex.Xmp.XmpMetadata metadata)
		: base(metadata)
	{
	}
}
