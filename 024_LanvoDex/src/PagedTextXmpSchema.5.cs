/*
 * Reports itself as the paged-text XMP schema. Each accessor fetches a property, structure or
 * array from the base XmpSchema by a key string from PdfNamedAction.GetString. Typed helpers such
 * as GetInt32 and SetValue then convert the value.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class PagedTextXmpSchema : XmpSchema
{
    public override XmpSchemaType SchemaType()
    {
        return XmpSchemaType.PagedTextSchema;
    }
    protected override string NamespacePrefix() {
 return PdfNamedAction.GetString("", 9); }
    protected override string NamespaceUri() {
 return PdfNamedAction.GetString("", 8); }
    /// <summary>
    /// The as cast yields null when the stored structure is not an XmpDimensions.
    /// </summary>
    public XmpDimensions DimensionsStructure() {
        XmpStructure a;

        a = GetStructure(PdfNamedAction.GetString("", 16)
            , XmpStructureType.Dimensions);

        return a as XmpDimensions;
    }
    /// <summary>
    /// Reads the simple value under this key and converts it with GetInt32.
    /// </summary>
    public int ArrayCount() {
        XmpSimpleValue a;

        a = GetProperty(PdfNamedAction.GetString("", 16));
        return a.GetInt32();
    }
    public void ArrayCount(int A_0)
    {
        XmpSimpleValue a;

        a = GetProperty(PdfNamedAction.GetString("", 19));
        a.SetValue(A_0);
    }
    /// <summary>
    /// Requested as a Bag, the XMP unordered array kind. The Seq accessors below request ordered
    /// arrays.
    /// </summary>
    public XmpArrayEntry KeywordBag() {
        XmpArrayEntry a;

        a = GetArray(PdfNamedAction.GetString("", 8)
            , XmpArrayType.Bag);

        return a;
    }
    public XmpArrayEntry SequenceItems() {
        XmpArrayEntry a;

        a = GetArray(PdfNamedAction.GetString("", 13)
            , XmpArrayType.Seq);

        return a;
    }
    public XmpArrayEntry OrderedList() {
        XmpArrayEntry a;

        a = GetArray(PdfNamedAction.GetString("", 2)
            , XmpArrayType.Seq);

        return a;
    }
    /// <summary>
    /// Binds the schema to the metadata object given to the base constructor.
    /// </summary>
    protected internal PagedTextXmpSchema(XmpMetadata A_0) : base(A_0)
    {
    }
}
