/// <summary>
/// XMP schema reporting the PagedTextSchema type, with its prefix and namespace URI taken from
/// PdfNamedAction.b. Its accessors fetch named properties through the inherited ᜀ and ᜆ lookups and
/// return them as a Dimensions structure, an integer property, or Bag and Seq arrays.
/// </summary>
internal class XmpPagedTextSchema : LanvoDex.Xmp.XmpSchema
{
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.Xmp.XmpSchemaType GetSchemaType()
    {
        return LanvoDex.Xmp.XmpSchemaType.PagedTextSchema;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string GetPrefix()
    {
        return LanvoDex.Actions.PdfNamedAction.b("", 7);
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string GetNamespaceUri()
    {
        return LanvoDex.Actions.PdfNamedAction.b("", 11);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DimensionsStructure GetDimensionsStructure()
    {
        LanvoDex.Xmp.XmpStructure xmpStructure = this.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 16), LanvoDex.Xmp.XmpStructureType.Dimensions);
        // The as cast returns null when the structure found is not a DimensionsStructure.
        return xmpStructure as DimensionsStructure;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetArrayItem()
    {
        sprḾ property = this.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 9));
        // The integer comes from GetIntegerValue on the property found by ᜆ.
        return property.GetIntegerValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetArrayItem(int value)
    {
        sprḾ property = this.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 11));
        property.SetIntegerValue(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public XmpArrayField GetBagArray()
    {
        return this.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Xmp.XmpArrayType.Bag);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public XmpArrayField GetSeqArray()
    {
        return this.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 3), LanvoDex.Xmp.XmpArrayType.Seq);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public XmpArrayField GetOrderedArray()
    {
        // Requests a Seq-typed array like GetSeqArray but passes a different name argument, so the
        // two return different properties.
        return this.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 18), LanvoDex.Xmp.XmpArrayType.Seq);
    }

    /// <summary>
    /// Only code in this assembly or a subclass can create the schema; the metadata goes to the
    /// XmpSchema base.
    /// </summary>
    protected internal XmpPagedTextSchema(LanvoDex.Xmp.XmpMetadata metadata) : base(metadata)
    {
    }
}
