/*
 * Describes an XMP schema reported as the paged-text schema type. Its prefix, namespace URI and
 * property names all come from PdfNamedAction.DecryptString. Each accessor hands one of those
 * names to the base class's GetStructure, GetProperty or GetArray, so values live in the
 * XmpMetadata passed to the constructor.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class PagedTextXmpSchema : XmpSchema
{
    public override XmpSchemaType SchemaType
    {
        get { return XmpSchemaType.PagedTextSchema; }
    }
    protected override string SchemaPrefix
    {
        get { return PdfNamedAction.DecryptString("", 2); }
    }
    protected override string SchemaNamespaceUri
    {
        get { return PdfNamedAction.DecryptString("", 11); }
    }
    public DimensionsStructure GetDimensions()
    {
        // The result is cast with "as", so it is null if the stored structure is not a
        // DimensionsStructure.
        return GetStructure(PdfNamedAction.DecryptString("", 11), XmpStructureType.Dimensions) as DimensionsStructure;
    }
    public int GetPageCount()
    {
        // The page count is read through a different DecryptString argument than the one
        // SetPageCount writes through.
        XmpSimpleProperty tmp = GetProperty(PdfNamedAction.DecryptString("", 5));
        return tmp.GetIntValue();
    }
    public void SetPageCount(int pageCount)
    {
        XmpSimpleProperty tmp = GetProperty(PdfNamedAction.DecryptString("", 16));
        tmp.SetIntValue(pageCount);
    }
    public ArrayProperty GetBag()
    {
        // Bag is the unordered XMP array kind, unlike the two Seq accessors below, which keep
        // order.
        return GetArray(PdfNamedAction.DecryptString("", 4), XmpArrayType.Bag);
    }
    public ArrayProperty GetPrimarySequence()
    {
        return GetArray(PdfNamedAction.DecryptString("", 5), XmpArrayType.Seq);
    }
    public ArrayProperty GetSecondarySequence()
    {
        return GetArray(PdfNamedAction.DecryptString("", 11), XmpArrayType.Seq);
    }
    protected internal PagedTextXmpSchema(XmpMetadata meta)
        : base(meta)
    {

    }
}
