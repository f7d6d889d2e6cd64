/*
 * Defines an XMP schema that reports the basic job ticket type and gets its prefix, namespace URI
 * and bag property name from PdfNamedAction.b, called on one string with the arguments 7, 6 and 9.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;
using System.Runtime.CompilerServices;


internal class JobTicketXmpSchema : LanvoDex.Xmp.XmpSchema
{
    [SpecialName]
    public override XmpSchemaType SchemaType()
    {
        return XmpSchemaType.BasicJobTicketSchema;
    }

    [SpecialName]
    protected override string PrefixName()
    {
        return PdfNamedAction.b("짝٠٠ૢⴄ敆籈䅊", 7);
    }

    [SpecialName]
    protected override string NamespaceUri()
    {
        return PdfNamedAction.b("짝٠٠ૢⴄ敆籈䅊", 6);
    }

    [SpecialName]
    public spr⃛ CreateBagProperty()
    {
        return ᜀ(PdfNamedAction.b("짝٠٠ૢⴄ敆籈䅊", 9), LanvoDex.Xmp.XmpArrayType.Bag);
    }

    /// <summary>
    /// The metadata object is passed unchanged to the base schema constructor.
    /// </summary>
    protected internal JobTicketXmpSchema(LanvoDex.Xmp.XmpMetadata A_0)
        : base(A_0)
    {
    }
}
