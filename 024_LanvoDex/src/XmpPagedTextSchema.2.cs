/*
 * Exposes one XMP schema over an XmpMetadata object. Each accessor gets its property name from
 * PdfNamedAction.DecryptString with a fixed integer and passes it to the base class's
 * GetStructure, GetInteger or GetArray lookup, which does the reading. Count reads and SetCount
 * writes the Value of the XmpInteger that GetInteger returns.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpPagedTextSchema : XmpSchema
{
	public override XmpSchemaType SchemaType()
	{
		return XmpSchemaType.PagedTextSchema;
	}

	protected override string Namespace()
	{
		int num = 2;
		return PdfNamedAction.DecryptString("xmpTPg:MaxPageSize", num);
	}

	protected override string PreferredPrefix()
	{
		int num = 11;
		return PdfNamedAction.DecryptString("xmpTPg:PlateNames", num);
	}

	public XmpDimensions Dimensions()
	{
		int num = 19;
		return this.GetStructure(PdfNamedAction.DecryptString("xmpTPg:MaxPageSize", num), XmpStructureType.Dimensions) as XmpDimensions;
	}

	public int Count()
	{
		int num = 16;
		XmpInteger value = GetInteger(PdfNamedAction.DecryptString("xmpTPg:NPages", num));
		return value.Value();
	}

	public void SetCount(int A_0)
	{
		int num = 14;
		XmpInteger value = GetInteger(PdfNamedAction.DecryptString("xmpTPg:NPages", num));
		value.SetValue(A_0);
	}

	public XmpArray BagItems()
	{
		int num = 6;
		// BagItems and SeqItems differ in the array type they request, Bag or Seq, as well as in
		// the property name.
		XmpArray result = this.GetArray(PdfNamedAction.DecryptString("xmpTPg:Colorants", num), XmpArrayType.Bag);
		return result;
	}

	public XmpArray SeqItems()
	{
		int num = 13;
		XmpArray result = this.GetArray(PdfNamedAction.DecryptString("xmpTPg:Fonts", num), XmpArrayType.Seq);
		return result;
	}

	public XmpArray DefaultSeqItems()
	{
		int num = 17;
		XmpArray result = this.GetArray(PdfNamedAction.DecryptString("xmpTPg:PlateNames", num), XmpArrayType.Seq);
		return result;
	}

	/// <summary>
	/// Protected internal, so only derived types or code in the same assembly create instances,
	/// each bound to the metadata handed to the base.
	/// </summary>
	protected internal XmpPagedTextSchema(XmpMetadata A_0) : base(A_0)
	{
	}
}
