/*
 * Exposes a paged-text XMP schema over the metadata passed to its constructor. Most properties
 * decode a property name from a numeric key with PdfNamedAction.DecodeString, then ask the base
 * schema for a structure, simple value or typed array. Nothing is cached here, so every access
 * repeats the base lookup.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class PagedTextXmpSchema : XmpSchema
{
	public override XmpSchemaType SchemaType
	{
		get
		{
			return XmpSchemaType.PagedTextSchema;
		}
	}

	protected override string NamespacePrefix
	{
		get
		{
			int num = 16;
			return PdfNamedAction.DecodeString("", num);
		}
	}

	protected override string NamespaceUri
	{
		get
		{
			int num = 17;
			return PdfNamedAction.DecodeString("", num);
		}
	}

	public XmpDimensions DimensionsStructure
	{
		get
		{
			int num = 10;
			XmpStructure structure = base.GetStructure(PdfNamedAction.DecodeString("", num), XmpStructureType.Dimensions);
			// The as cast yields null instead of throwing when the returned structure is not
			// XmpDimensions.
			return structure as XmpDimensions;
		}
	}

	public int ItemCount
	{
		get
		{
			int num = 8;
			XmpValue xmpValue = base.GetSimpleValue(PdfNamedAction.DecodeString("", num));
			return xmpValue.IntValue;
		}
		set
		{
			int num = 16;
			XmpValue xmpValue = base.GetSimpleValue(PdfNamedAction.DecodeString("", num));
			// The new value is written into the object the lookup returns, and no separate store
			// call follows.
			xmpValue.IntValue = value;
		}
	}

	public XmpItemArray BagValues
	{
		get
		{
			int num = 17;
			// This array is requested as an unordered Bag, while the two below are requested as
			// ordered Seq arrays.
			return base.GetArray(PdfNamedAction.DecodeString("", num), XmpArrayType.Bag);
		}
	}

	public XmpItemArray SequenceItems
	{
		get
		{
			int num = 12;
			return base.GetArray(PdfNamedAction.DecodeString("", num), XmpArrayType.Seq);
		}
	}

	public XmpItemArray CreatorList
	{
		get
		{
			int num = 5;
			return base.GetArray(PdfNamedAction.DecodeString("", num), XmpArrayType.Seq);
		}
	}

	/// <summary>
	/// Protected internal, so only this assembly or derived types can create it, bound to the given
	/// metadata.
	/// </summary>
	protected internal PagedTextXmpSchema(XmpMetadata xmpMetadata) : base(xmpMetadata)
	{
	}
}
