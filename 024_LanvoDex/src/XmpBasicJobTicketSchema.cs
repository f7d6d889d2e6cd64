/*
 * Overrides XmpSchema to report the basic job ticket schema type, with prefix and namespace
 * strings built at run time by PdfNamedAction.b.
 */
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpBasicJobTicketSchema : XmpSchema
{
    [SpecialName]
    public override XmpSchemaType SchemaType()
    {
        return XmpSchemaType.BasicJobTicketSchema;
    }

    [SpecialName]
    protected override string Prefix()
    {
        return PdfNamedAction.b("婴敬㌱㐲临匶吸柺堼夾", 17);
    }

    [SpecialName]
    protected override string NamespaceUri()
    {
        return PdfNamedAction.b("┼氀ᬂ刄㥆㍈㵊㝌㹎㘐", 5);
    }

    [SpecialName]
    public sprᵭ CreateBag()
    {
        return this.ᜀ(PdfNamedAction.b("欼朾㔀㜂大愄漆漈昊㬌㬎敐匒㔔漖斘", 11), XmpArrayType.Bag);
    }

    /// <summary>
    /// Passes A_0 straight to the XmpSchema constructor.
    /// </summary>
    protected internal XmpBasicJobTicketSchema(XmpMetadata A_0) : base(A_0)
    {
    }
}
