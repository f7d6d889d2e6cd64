/// <summary>
/// Exposes the XMP paged-text schema through typed accessors built on the XmpSchema base. The
/// overrides supply the schema type, namespace URI and prefix. Each getter or setter fetches one
/// named property through the base helpers fmn or fmp and converts it.
/// </summary>
internal class PagedTextSchema2 : LanvoDex.Xmp.XmpSchema {
    public override LanvoDex.Xmp.XmpSchemaType GetSchemaType() {
        return LanvoDex.Xmp.XmpSchemaType.PagedTextSchema;
    }
    protected override string GetNamespaceUri() {
        return LanvoDex.Actions.PdfNamedAction.b("", 13);
    }
    protected override string GetPrefix() {
        return LanvoDex.Actions.PdfNamedAction.b("", 17);
    }
    public XmpDimensionStructure GetDimensions() {
        LanvoDex.Xmp.XmpStructure val = fmp(LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Xmp.XmpStructureType.Dimensions);
        // The as cast returns null instead of throwing when the fetched structure is not an
        // XmpDimensionStructure.
        return (object)val as XmpDimensionStructure;
    }
    public int GetPageCount() {
        XmpScalarProperty obj = fmn(LanvoDex.Actions.PdfNamedAction.b("", 13));
        return obj.GetInt();
    }
    public void SetPageCount(int value) {
        XmpScalarProperty obj = fmn(LanvoDex.Actions.PdfNamedAction.b("", 0));
        obj.SetInt(value);
    }
    public XmpArrayProperty2 GetBagArray() {
        XmpArrayProperty2 array = fmp(LanvoDex.Actions.PdfNamedAction.b("", 2), LanvoDex.Xmp.XmpArrayType.Bag);
        return array;
    }
    public XmpArrayProperty2 GetOrderedArray() {
        // GetOrderedArray and GetSequenceArray both request a Seq array and differ only in the
        // property name they pass.
        XmpArrayProperty2 array = fmp(LanvoDex.Actions.PdfNamedAction.b("", 9), LanvoDex.Xmp.XmpArrayType.Seq);
        return array;
    }
    public XmpArrayProperty2 GetSequenceArray() {
        XmpArrayProperty2 array = fmp(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Xmp.XmpArrayType.Seq);
        return array;
    }
    protected internal PagedTextSchema2(LanvoDex.Xmp.XmpMetadata metadata) : base(metadata) {
    }
}
