/// <summary>
/// Supplies the XMP schema reported as BasicJobTicketSchema, with its prefix and namespace URI
/// taken from PdfNamedAction.b and built on the metadata object passed to the base class.
/// </summary>
internal class XmpBasicSchema : LanvoDex.Xmp.XmpSchema {
    public override LanvoDex.Xmp.XmpSchemaType SchemaType { get {
        return LanvoDex.Xmp.XmpSchemaType.BasicJobTicketSchema;
    } }
    protected override string Prefix { get {
        return LanvoDex.Actions.PdfNamedAction.b("", 5);
    } }
    protected override string NamespaceUri { get {
        return LanvoDex.Actions.PdfNamedAction.b("", 2);
    } }
    public XmpArrayField BagArray { get {
        // Each read calls GetArray again with the Bag array type under the key string.
        return GetArray(LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Xmp.XmpArrayType.Bag);
    } }
    protected internal XmpBasicSchema(LanvoDex.Xmp.XmpMetadata metadata) : base(metadata)
{
    }
}
