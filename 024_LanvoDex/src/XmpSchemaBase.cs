/*
 * Reports its schema type as the basic job ticket schema and takes its prefix, its namespace URI
 * and its array property name from PdfNamedAction.b calls with different numbers.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpSchemaBase : XmpSchema
{
    public override XmpSchemaType SchemaType()
    {
        return XmpSchemaType.BasicJobTicketSchema;
    }

    protected override string Prefix()
    {
        return PdfNamedAction.b("bvo", 4);
    }

    protected override string NamespaceUri()
    {
        return PdfNamedAction.b("bvo", 14);
    }

    public XmpArray CreateBagArray()
    {
        // Builds an unordered Bag array through the base clf call.
        return this.clf(PdfNamedAction.b("bvo", 12), XmpArrayType.Bag);
    }

    protected internal XmpSchemaBase(XmpMetadata metadata)
        : base(metadata)
    {
    }
}
