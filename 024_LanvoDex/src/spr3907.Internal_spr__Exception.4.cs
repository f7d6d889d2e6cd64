/*
 * Exposes an XMP schema of the paged-text type. Its namespace URI, prefix and every property name
 * come from PdfNamedAction.DecodeString with a numeric key. The accessors read those properties as
 * a structure, a simple value or an array through the inherited XmpSchema helpers.
 */
using LanvoDex.Actions;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using LanvoDex.Xmp;

internal class XmpPagedTextSchema : XmpSchema
{
	[SpecialName]
	public override XmpSchemaType SchemaType()
	{
		return XmpSchemaType.PagedTextSchema;
	}

	[SpecialName]
	protected override string NamespaceUri()
	{
		int key = 7;
		return PdfNamedAction.DecodeString(string.Empty, key);
	}

	[SpecialName]
	protected override string NamespacePrefix()
	{
		int key = 4;
		return PdfNamedAction.DecodeString(string.Empty, key);
	}

	[SpecialName]
	public XmpDimensions GetDimensions()
	{
		int key = 16;
		// The cast uses as, so a structure of another class yields null rather than an exception.
		return getStructure(PdfNamedAction.DecodeString(string.Empty, key), XmpStructureType.Dimensions) as XmpDimensions;
	}

	[SpecialName]
	public int ItemCount()
	{
		int key = 6;
		// The stored simple value is converted with ToInt, so this method never returns a raw
		// string.
		return getSimpleValue(PdfNamedAction.DecodeString(string.Empty, key)).ToInt();
	}

	[SpecialName]
	public void SetItemCount(int value)
	{
		int key = 1;
		getSimpleValue(PdfNamedAction.DecodeString(string.Empty, key)).setInteger(value);
	}

	[SpecialName]
	public XmpArray BagArray()
	{
		int key = 0;
		// This array is requested as an unordered Bag, while the two accessors below request Seq
		// arrays.
		return getArray(PdfNamedAction.DecodeString(string.Empty, key), XmpArrayType.Bag);
	}

	[SpecialName]
	public XmpArray OrderedArray()
	{
		int key = 11;
		return getArray(PdfNamedAction.DecodeString(string.Empty, key), XmpArrayType.Seq);
	}

	[SpecialName]
	public XmpArray CreatorArray()
	{
		int key = 17;
		return getArray(PdfNamedAction.DecodeString(string.Empty, key), XmpArrayType.Seq);
	}

	/// <summary>
	/// Only the owning metadata object can be passed in, and it is handed to the base schema.
	/// </summary>
	protected internal XmpPagedTextSchema(XmpMetadata metadata)
		: base(metadata)
	{
	}
}
