/// <summary>
/// Exposes typed accessors for XMP paged-text properties whose names come from decoded strings.
/// Each accessor delegates to a base helper: GetStructure, GetIntProperty or GetArray, choosing Bag
/// or Seq as the array type. GetPageCount and SetPageCount both fetch the int property object first
/// and then read it or write to it. GetDimensions casts with as, so it returns null when the stored
/// structure is not an XmpDimensions. The constructor only passes the owning metadata to the base
/// class.
/// </summary>
internal class PagedTextSchema2 : LanvoDex.Xmp.XmpSchema
{
	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.Xmp.XmpSchemaType GetSchemaType()
	{
		return LanvoDex.Xmp.XmpSchemaType.PagedTextSchema;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string GetPrefix()
	{
		return LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ使伐部丁", 14);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string GetNamespaceUri()
	{
		return LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ主佤张䨆", 16);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public XmpDimensions GetDimensions()
	{
		return this.GetStructure(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ丰䘲場乶丸伺䐻䜽", 7), LanvoDex.Xmp.XmpStructureType.Dimensions) as XmpDimensions;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetPageCount()
	{
		XmpIntValue intValue = this.GetIntProperty(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ丰䘲場乶丨", 11));
		return intValue.GetValue();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPageCount(int pageCount)
	{
		XmpIntValue intValue = this.GetIntProperty(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ丰䘲場乶丨", 2));
		intValue.SetValue(pageCount);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public XmpArray GetBagArray()
	{
		return this.GetArray(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ丰䘲場乶丼", 1), LanvoDex.Xmp.XmpArrayType.Bag);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public XmpArray GetOrderedArray()
	{
		return this.GetArray(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ丰䘲場乶丨", 7), LanvoDex.Xmp.XmpArrayType.Seq);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public XmpArray GetSeqArray()
	{
		return this.GetArray(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ丰䘲場乶丨", 7), LanvoDex.Xmp.XmpArrayType.Seq);
	}

	protected internal PagedTextSchema2(LanvoDex.Xmp.XmpMetadata metadata) : base(metadata)
	{
	}
}
