/*
 * Defines an XMP schema attached to a parent metadata object. It reports "xmpTPg" as both its
 * prefix and namespace string, and exposes a bag array named "jobs".
 */
using LanvoDex.Xmp;

internal class BasicJobTicketSchema2 : XmpSchema
{
    protected internal BasicJobTicketSchema2(XmpMetadata parent) : base(parent)
    {
    }

    protected override string NamespaceUri
    {
        get { return "xmpTPg"; }
    }

    protected override string Prefix
    {
        get { return "xmpTPg"; }
    }

    public override XmpSchemaType SchemaType
    {
        get { return XmpSchemaType.BasicJobTicketSchema; }
    }

    public XmpArray BagProperty
    {
        get { return AddBag("jobs", XmpArrayType.Bag); }
    }
}
