/*
 * Declares an XMP schema subclass that reports the basic job ticket schema type and supplies two
 * overridden strings and one bag-typed array.
 */
using LanvoDex.Xmp;
using LanvoDex;

internal class XmpBasicJobTicketSchema : XmpSchema
{
    /// <summary>
    /// Returns a fixed enum value, so every instance reports the same schema type.
    /// </summary>
    public override XmpSchemaType ᜃ()
    {
        return XmpSchemaType.BasicJobTicketSchema;
    }

    protected override string ᜁ()
    {
        int i = 5;
        return LanvoDex.Annotations.Pdf3DAnnotation.b("", i);
    }

    protected override string ᜂ()
    {
        int i = 15;
        return LanvoDex.Annotations.Pdf3DAnnotation.b("", i);
    }

    /// <summary>
    /// Passing XmpArrayType.Bag requests an unordered XMP array.
    /// </summary>
    public sprᵜ ᜀ()
    {
        sprᵜ a;
        int i = 7;
        a = ᜀ(LanvoDex.Annotations.Pdf3DAnnotation.b("", i), XmpArrayType.Bag);
        return a;
    }

    /// <summary>
    /// The metadata object goes straight to the base constructor.
    /// </summary>
    protected internal XmpBasicJobTicketSchema(XmpMetadata A_0) : base(A_0)
    {
    }
}
