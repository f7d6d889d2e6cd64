/*
 * An XMP schema subclass for the basic job ticket schema type. Its prefix, its namespace URI and
 * the name of its jobs array all come from one string lookup, selected by index.
 */
using LanvoDex.Xmp;

internal class BasicJobTicketSchema : XmpSchema
{
    public XmpArrayNode Jobs()
    {
        // Each call asks the base class for the jobs array as a Bag, meaning an unordered XMP
        // array.
        return base.CreateArray(LanvoDex.Actions.PdfNamedAction.b("", 11), XmpArrayType.Bag);
    }

    protected internal BasicJobTicketSchema(XmpMetadata metadata) : base(metadata)
    {
    }

    public override XmpSchemaType SchemaType()
    {
        return XmpSchemaType.BasicJobTicketSchema;
    }

    protected override string Prefix()
    {
        return LanvoDex.Actions.PdfNamedAction.b("", 0);
    }

    protected override string NamespaceUri()
    {
        return LanvoDex.Actions.PdfNamedAction.b("", 1);
    }
}
