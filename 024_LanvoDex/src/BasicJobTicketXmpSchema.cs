/// <summary>
/// Identifies a basic job ticket XMP schema by its schema type, entry name and alternate name, and
/// returns its property node as a bag-typed array from adi.
/// </summary>
internal class BasicJobTicketXmpSchema : LanvoDex.Xmp.XmpSchema
{
    public override LanvoDex.Xmp.XmpSchemaType GetSchemaType()
    {
        return LanvoDex.Xmp.XmpSchemaType.BasicJobTicketSchema;
    }

    protected override string GetEntryName()
    {
        return "BasicJobTicket";
    }

    protected override string GetAlternateName()
    {
        return "xap";
    }

    public XmpArrayNode GetBagProperty()
    {
        // The name literal repeats the one returned by GetEntryName, so changing one without the
        // other makes them differ.
        return adi("BasicJobTicket", LanvoDex.Xmp.XmpArrayType.Bag);
    }

    protected internal BasicJobTicketXmpSchema(LanvoDex.Xmp.XmpMetadata metadata) : base(metadata) { }
}
