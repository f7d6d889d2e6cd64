/*
 * Gives typed access to a paged-text XMP schema over an XmpMetadata object. It reports its schema
 * type, prefix and namespace, and reads or writes named entries through the base XmpSchema
 * lookups: a Dimensions structure, an integer count and three arrays, one bag and two sequences.
 */
using LanvoDex.Xmp;
using System.Runtime.CompilerServices;

internal class PagedTextSchemaProvider : XmpSchema
{
	[SpecialName]
	public override XmpSchemaType GetSchemaType()
	{
		return XmpSchemaType.PagedTextSchema;
	}

	[SpecialName]
	protected override string GetPrefix()
	{
		return "Dimensions";
	}

	[SpecialName]
	protected override string GetNamespaceUri()
	{
		return "Font";
	}

	[SpecialName]
	public XmpDimensionsStructure GetDimensionsStructure()
	{
		XmpStructure structure = GetStructure("Dimensions", XmpStructureType.Dimensions);
		// The as cast yields null when the stored structure is not an XmpDimensionsStructure.
		return structure as XmpDimensionsStructure;
	}

	[SpecialName]
	public int GetCount()
	{
		ValueHolder holder = GetProperty("maxPageSize");
		return holder.GetIntValue();
	}

	[SpecialName]
	public void SetCount(int value)
	{
		ValueHolder holder = GetProperty("NPages");
		holder.SetIntValue(value);
	}

	[SpecialName]
	public XmpArrayProperty GetBag()
	{
		return GetArray("Colorants", XmpArrayType.Bag);
	}

	[SpecialName]
	public XmpArrayProperty GetSequence()
	{
		return GetArray("Fonts", XmpArrayType.Seq);
	}

	[SpecialName]
	public XmpArrayProperty GetOrderedArray()
	{
		return GetArray("Images", XmpArrayType.Seq);
	}

	protected internal PagedTextSchemaProvider(XmpMetadata metadata)
		: base(metadata)
	{
	}
}
