/// <summary>
/// Exposes the paged-text XMP schema as an XmpSchema subclass tied to one XmpMetadata instance.
/// Each accessor builds a key with PdfActionAnnotation.b and hands it to an inherited lookup,
/// sometimes together with a structure or array type, then returns or adapts the result. The class
/// holds no state of its own beyond what the base constructor keeps.
/// </summary>
internal class XmpPagedTextSchema : LanvoDex.Xmp.XmpSchema
{
    [System.Runtime.CompilerServices.SpecialName]
    public override global::LanvoDex.Xmp.XmpSchemaType SchemaType()
    {
        // A fixed enum value, so every instance reports PagedTextSchema whatever metadata it
        // wraps.
        return global::LanvoDex.Xmp.XmpSchemaType.PagedTextSchema;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string ResolveLabel()
    {
        return global::LanvoDex.Annotations.PdfActionAnnotation.b(@"", 15);
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string ResolveAlias()
    {
        return global::LanvoDex.Annotations.PdfActionAnnotation.b(@"", 5);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public sprὃ GetDimensions()
    {
        global::LanvoDex.Xmp.XmpStructure structure;
        structure = ᜀ(global::LanvoDex.Annotations.PdfActionAnnotation.b(
            @"", 2), global::LanvoDex.Xmp.XmpStructureType.Dimensions);
        // The as conversion yields null instead of throwing when the returned structure is null or
        // not an sprὃ.
        return (object)structure as sprὃ;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetIntValue()
    {
        sprṛ value;
        value = ᜆ(global::LanvoDex.Annotations.PdfActionAnnotation.b(
            @"", 11));
        return value.ᜁ();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetIntValue(int A_0)
    {
        sprṛ value;
        value = ᜆ(global::LanvoDex.Annotations.PdfActionAnnotation.b(
            @"", 13));
        value.ᜀ(A_0);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public spr᳖ GetBag()
    {
        spr᳖ bag;
        bag = ᜀ(global::LanvoDex.Annotations.PdfActionAnnotation.b(
            @"", 15), global::LanvoDex.Xmp.XmpArrayType.Bag);
        return bag;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public spr᳖ GetSeq()
    {
        spr᳖ seq;
        // Both this and GetOrderedList request a Seq array; only the number passed to b differs,
        // 11 here and 14 there.
        seq = ᜀ(global::LanvoDex.Annotations.PdfActionAnnotation.b(
            @"", 11), global::LanvoDex.Xmp.XmpArrayType.Seq);
        return seq;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public spr᳖ GetOrderedList()
    {
        spr᳖ list;
        list = ᜀ(global::LanvoDex.Annotations.PdfActionAnnotation.b(
            @"", 14), global::LanvoDex.Xmp.XmpArrayType.Seq);
        return list;
    }
    /// <summary>
    /// Protected internal, so only derived classes or code in this assembly can create the schema.
    /// </summary>
    protected internal XmpPagedTextSchema(global::LanvoDex.Xmp.XmpMetadata A_0) : base(A_0)
    {
    }
}
