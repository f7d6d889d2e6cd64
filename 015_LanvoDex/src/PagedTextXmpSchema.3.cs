/*
 * Describes an XMP schema that reports PagedTextSchema as its type. Its prefix and namespace URI
 * come from PdfNamedAction.b, and each accessor builds its property name the same way before
 * asking the base XmpSchema for the matching node. Dimensions returns a structure, Version and
 * SetVersion read or write an int on a property node, Bag returns a Bag-typed array, and Sequence
 * and Sequence2 return Seq-typed arrays under different names.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;
using System;

internal class PagedTextXmpSchema : XmpSchema
{
	public override XmpSchemaType SchemaType()
	{
		return XmpSchemaType.PagedTextSchema;
	}

	protected override string Prefix()
	{
		int num = 2;
		return PdfNamedAction.b("濍瘏睑瀓濕瀗睙瀛瀝睟瘡瘣睥瀧睩瀫", num);
	}

	protected override string NamespaceUri()
	{
		int num = 17;
		return PdfNamedAction.b("矨瞪矬癮瞰瞲矶盀矺矼瞾瞠瞢矦瞨", num);
	}

	public XmpDimensions Dimensions()
	{
		int num = 3;
		XmpStructure xmpStructure = this.ᜀ(PdfNamedAction.b("瀍瀏瀑瀓瀕瀗瀙瀛瀝瀟瀡瀣瀥瀧", num), XmpStructureType.Dimensions);
		// The as cast yields null rather than throwing when the returned structure is not an
		// XmpDimensions.
		return xmpStructure as XmpDimensions;
	}

	public int Version()
	{
		int num = 9;
		XmpPropertyNode node = this.ᜅ(PdfNamedAction.b("癍癏癑癓癕癗癙癛癝癟癡癣癥癧癩癫癭癯癱癳癵癷癹", num));
		return node.ᜁ();
	}

	public void SetVersion(int value)
	{
		int num = 10;
		XmpPropertyNode node = this.ᜅ(PdfNamedAction.b("瘩瘌瘏瘑瘓瘕瘗瘙瘛瘝瘟瘡瘣瘥瘧瘩瘫瘭瘯瘱瘳瘵瘷瘹", num));
		node.ᜀ(value);
	}

	public XmpArray Bag()
	{
		int num = 7;
		XmpArray result = this.ᜀ(PdfNamedAction.b("睈睊睌睎睐睒睔睖睘睚睜睞睠睢睤睦睨睪睬睮睰睲睴睶睸睺睼睾", num), XmpArrayType.Bag);
		return result;
	}

	public XmpArray Sequence2()
	{
		int num = 19;
		XmpArray result = this.ᜀ(PdfNamedAction.b("睐瞽瞹瞚瞜瞞瞠瞢瞤瞥瞩瞫瞭瞯瞱瞳瞵睴睯瞹瞀瞂瞄门瞸矼", num), XmpArrayType.Seq);
		return result;
	}

	public XmpArray Sequence()
	{
		int num = 15;
		XmpArray result = this.ᜀ(PdfNamedAction.b("睳瞵瞷瞹瞻瞝瞟瞡瞣瞥瞧瞩瞫瞭瞯瞱瞳瞵瞷瞹瞻瞝瞟瞡", num), XmpArrayType.Seq);
		return result;
	}

	/// <summary>
	/// The metadata is passed to the base XmpSchema.
	/// </summary>
	protected internal PagedTextXmpSchema(XmpMetadata metadata) : base(metadata)
	{
	}
}
