using LanvoDex.Xmp;

/// <summary>
/// LanvoDex.Xmp Jobs schema.
/// </summary>
internal class JobTicketXmpSchema : XmpSchema
{
    /// <summary>
    /// Gets schema type.
    /// </summary>
    public override XmpSchemaType GetSchemaType()
    {
        return XmpSchemaType.BasicJobTicketSchema;
    }

    /// <summary>
    /// Gets default alias prefix.
    /// </summary>
    protected override string GetPrefixName()
    {
        return "xmpBJ";
    }

    /// <summary>
    /// Gets default schema xmlns.
    /// </summary>
    protected override string GetNamespaceName()
    {
        return "http://ns.adobe.com/xap/1.0/bj/";
    }

    /// <summary>
    /// Gets job references array.
    /// </summary>
    public XmpArrayProperty CreateBagProperty()
    {
        return CreateArrayProperty("JobRef", XmpArrayType.Bag);
    }

    /// <summary>
    /// Constructs new job ticket schema.
    /// </summary>
    /// <param name="metadata">Parent xmp metadata.</param>
    protected internal JobTicketXmpSchema(XmpMetadata metadata)
        : base(metadata)
    { }
}
