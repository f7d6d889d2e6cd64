/*
 * An XMP schema that reports itself as the basic job ticket type; its namespace URI, prefix and
 * bag array name all come from PdfDocumentActions.b calls rather than literals.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

class InternalXmpSchema : XmpSchema
{
    public override XmpSchemaType SchemaType
    {
        get { return XmpSchemaType.BasicJobTicketSchema; }
    }
    protected override string ResolveNamespaceUri
    {
        get { return PdfDocumentActions.b("", 19); }
    }
    protected override string ResolvePrefix
    {
        get { return PdfDocumentActions.b("", 13); }
    }
    /// <summary>
    /// Each read of this property calls CreateArray again with XmpArrayType.Bag.
    /// </summary>
    public InternalXmpArray CreateBagArray
    {
        get { return CreateArray(PdfDocumentActions.b("", 15), XmpArrayType.Bag); }
    }
    protected internal InternalXmpSchema(XmpMetadata metadata) : base(metadata)
    {
    }
}
