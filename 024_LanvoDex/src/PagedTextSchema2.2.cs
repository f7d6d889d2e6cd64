/*
 * Wraps the paged-text XMP schema: the namespace URI, the prefix and each property name come from
 * PdfNamedAction.DecodeString, and every accessor fetches a structure, simple value or typed array
 * from the base XmpSchema under that name. Dimensions returns a structure, ItemCount and
 * SetItemCount read and write an integer value, and Bag, SequenceAlt and Sequence return arrays.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class PagedTextSchema2 : XmpSchema {
    public override XmpSchemaType SchemaType() {
        return LanvoDex.Xmp.XmpSchemaType.PagedTextSchema;
    }
    protected override string NamespaceUri() {
        return PdfNamedAction.DecodeString("", 6);
    }
    protected override string Prefix() {
        return PdfNamedAction.DecodeString("", 4);
    }
    public DimensionsStructure Dimensions() {
        XmpStructure structure = GetStructure(PdfNamedAction.DecodeString("", 2), XmpStructureType.Dimensions);
        // The as cast yields null when the stored structure is not a DimensionsStructure.
        return (object)structure as DimensionsStructure;
    }
    public int ItemCount() {
        XmpSimpleValue value = GetSimpleValue(PdfNamedAction.DecodeString("", 3));
        return value.IntValue();
    }
    public void SetItemCount(int count) {
        XmpSimpleValue value = GetSimpleValue(PdfNamedAction.DecodeString("", 0));
        value.SetIntValue(count);
    }
    public XmpArray Bag() {
        XmpArray array = GetArray(PdfNamedAction.DecodeString("", 2), XmpArrayType.Bag);
        return array;
    }
    public XmpArray SequenceAlt() {
        XmpArray array = GetArray(PdfNamedAction.DecodeString("", 14), XmpArrayType.Seq);
        return array;
    }
    public XmpArray Sequence() {
        XmpArray array = GetArray(PdfNamedAction.DecodeString("", 1), XmpArrayType.Seq);
        return array;
    }
    /// <summary>
    /// Protected internal, so only code in this assembly or a subclass can create the schema for a
    /// given metadata object.
    /// </summary>
    protected internal PagedTextSchema2(XmpMetadata metadata) : base(metadata) {
    }
}
