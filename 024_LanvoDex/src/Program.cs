/*
 * Describes an XMP job ticket schema: it reports its schema type, supplies default and alternate
 * namespace prefixes, and exposes one array property, with every string obtained from
 * PdfNamedAction.DecodeString.
 */
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class JobTicketSchema : XmpSchema
{
    [SpecialName]
    public override XmpSchemaType SchemaType()
    {
        return XmpSchemaType.BasicJobTicketSchema;
    }

    [SpecialName]
    protected override string DefaultPrefix()
    {
        return PdfNamedAction.DecodeString("", 1);
    }

    [SpecialName]
    protected override string AlternatePrefix()
    {
        return PdfNamedAction.DecodeString("", 4);
    }

    [SpecialName]
    public XmpArray BagProperty()
    {
        // The base class fetches the array as an XMP Bag, meaning an unordered collection of
        // items.
        return base.GetArray(PdfNamedAction.DecodeString("", 0x10), XmpArrayType.Bag);
    }

    protected internal JobTicketSchema(XmpMetadata A_0) : base(A_0)
    {
    }
}
