/*
 * An XMP schema whose properties each fetch a named entry of the metadata through base helpers. ᜀ
 * returns a structure or an array of a given kind, and ᜆ returns an item read and written as an
 * integer. The property names, prefix and namespace URI all come from PdfNamedAction.b calls.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class PagedTextSchema : XmpSchema
{
	protected internal PagedTextSchema(XmpMetadata metadata) : base(metadata)
	{
	}

	public override XmpSchemaType SchemaType
	{
		get
		{
			return XmpSchemaType.PagedTextSchema;
		}
	}

	protected override String Prefix
	{
		get
		{
			return PdfNamedAction.b("׳֌צ\u0605\u0607", 12);
		}
	}

	protected override String Uri
	{
		get
		{
			return PdfNamedAction.b("؋\u0603", 6);
		}
	}

	public ScalarStructure Dimensions
	{
		get
		{
			XmpStructure xsStructure = ᜀ(PdfNamedAction.b("ؖ؝؂؜؟؜", 7), XmpStructureType.Dimensions);
			// The as cast yields null when the returned structure is not a ScalarStructure.
			return xsStructure as ScalarStructure;
		}
	}

	public Int32 PageCount
	{
		get
		{
			spr᷁ xpi = ᜆ(PdfNamedAction.b("؊؛؝؜؟\u0601؅؜", 8));
			// ᜁ reads the item's integer value; the setter writes through ᜀ instead.
			return xpi.ᜁ();
		}

		set
		{
			spr᷁ xpi = ᜆ(PdfNamedAction.b("؊؛؝؜؟\u0601؅؜", 0));
			xpi.ᜀ(value);
		}
	}

	public XmpArray BagItems
	{
		get
		{
			// Bag is the XMP array kind for unordered values, while the Seq arrays below are
			// ordered.
			XmpArray aField = ᜀ(PdfNamedAction.b("؊؛؝؜؟\u0601؅؜", 8), XmpArrayType.Bag);
			return aField;
		}
	}

	public XmpArray GetSimpleProperty
	{
		get
		{
			XmpArray aField = ᜀ(PdfNamedAction.b("؊\u0605؛؜؟\u0601؋", 5), XmpArrayType.Seq);
			return aField;
		}
	}

	public XmpArray SeqPages
	{
		get
		{
			XmpArray aField = ᜀ(PdfNamedAction.b("؆\u0605؂؛ؗ؝؜؞", 10), XmpArrayType.Seq);
			return aField;
		}
	}
}
