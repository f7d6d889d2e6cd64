/*
 * Exposes the paged-text properties of an XmpMetadata instance: the maximum page size as a
 * dimensions structure, the page count as an integer, and the layer-name, font and colorant
 * arrays. Each call fetches its property by name from the base schema, and nothing is cached.
 */
using LanvoDex.Xmp;

class PagedTextMetadata : XmpSchema
{
    public override XmpSchemaType SchemaType()
    {
        return XmpSchemaType.PagedTextSchema;
    }

    protected override string NamespaceUri()
    {
        return "xmpTPg";
    }

    protected override string PreferredPrefix()
    {
        return "PagedTextSchema";
    }

    public MeasureStructure Dimensions()
    {
        // The as cast yields null when the stored structure is not a MeasureStructure.
        XmpStructure structure = GetStructure("MaxPageSize", XmpStructureType.Dimensions);

        return structure as MeasureStructure;
    }

    public int IntegerValue()
    {
        XmpValue value = GetSimpleProperty("NPages");

        return value.GetInt32();
    }

    public void IntegerValue(int A_0)
    {
        // The getter and the setter both use NPages, so a value written here is the one
        // IntegerValue() reads back.
        XmpValue value = GetSimpleProperty("NPages");

        value.SetValue(A_0);
    }

    public XmpArray BagArray()
    {
        XmpArray array = GetArray("LayerNames", XmpArrayType.Bag);

        return array;
    }

    public XmpArray SequenceArray()
    {
        XmpArray array = GetArray("Fonts", XmpArrayType.Seq);

        return array;
    }

    public XmpArray OrderedArray()
    {
        XmpArray array = GetArray("Colorants", XmpArrayType.Seq);

        return array;
    }

    protected internal PagedTextMetadata(XmpMetadata A_0)
        : base(A_0)
    {
    }
}
