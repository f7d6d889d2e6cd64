using LanvoDex.Actions;
using LanvoDex.Xmp;

#pragma warning disable
/// <summary>
/// A class represents the paged-text XMP schema.
/// </summary>
internal class PagedTextXmpSchema : XmpSchema
{
	protected internal PagedTextXmpSchema(XmpMetadata metadata)
		: base(metadata)
	{
	}

	/// <summary>
	/// Gets the schema type.
	/// </summary>
	public override XmpSchemaType SchemaType
	{
		get
		{
			return XmpSchemaType.PagedTextSchema;
		}
	}

	/// <summary>
	/// Gets the schema prefix.
	/// </summary>
	protected override string SchemaPrefix
	{
		get
		{
			return PdfNamedAction.b("", 18);
		}
	}

	/// <summary>
	/// Gets the schema URI.
	/// </summary>
	protected override string SchemaUri
	{
		get
		{
			return PdfNamedAction.b("", 19);
		}
	}

	/// <summary>
	/// Gets the dimensions structure.
	/// </summary>
	public sprᰄ DimensionsStructure
	{
		get
		{
			XmpStructure structure = ᜀ(PdfNamedAction.b("", 17), XmpStructureType.Dimensions);
			return structure as sprᰄ;
		}
	}

	/// <summary>
	/// Gets or sets the page count.
	/// </summary>
	public int PageCount
	{
		get
		{
			fz node = ᜆ(PdfNamedAction.b("", 1));
			return node.ᜁ();
		}
		set
		{
			fz node = ᜆ(PdfNamedAction.b("", 9));
			node.ᜀ(value);
		}
	}

	/// <summary>
	/// Gets the tag bag.
	/// </summary>
	public spr᭬ TagBag
	{
		get
		{
			return ᜀ(PdfNamedAction.b("", 9), XmpArrayType.Bag);
		}
	}

	/// <summary>
	/// Gets the creator sequence.
	/// </summary>
	public spr᭬ CreatorSeq
	{
		get
		{
			return ᜀ(PdfNamedAction.b("", 11), XmpArrayType.Seq);
		}
	}

	/// <summary>
	/// Gets the author sequence.
	/// </summary>
	public spr᭬ AuthorSeq
	{
		get
		{
			return ᜀ(PdfNamedAction.b("", 4), XmpArrayType.Seq);
		}
	}
}
#pragma warning restore
