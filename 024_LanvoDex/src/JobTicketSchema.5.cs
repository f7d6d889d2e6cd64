/*
 * Describes an XMP schema of the basic job ticket type, supplying fixed prefix and namespace
 * strings and exposing one bag-typed array value obtained through ᜀ.
 */
using LanvoDex.Xmp;

internal class JobTicketSchema : XmpSchema
{
    [System.Runtime.CompilerServices.SpecialName]
    public override XmpSchemaType GetSchemaType()
    {
        return XmpSchemaType.BasicJobTicketSchema;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string GetPrefix()
    {
        return "Advisory";

    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string GetNamespaceUri()
    {
        return "xmpBJ";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public XmpArrayValue GetBagArray()
    {
        XmpArrayValue obj;
        // Passes the same "Advisory" string that GetPrefix returns, together with the Bag array
        // type, and returns the result unchanged.
        obj = this.ᜀ("Advisory", XmpArrayType.Bag);
        return obj;
    }

    /// <summary>
    /// Only code in this assembly or in subclasses can construct the schema, and each instance is
    /// bound to the given XmpMetadata through the base constructor.
    /// </summary>
    protected internal JobTicketSchema(XmpMetadata A_0)
        : base(A_0)
    {
    }
}
