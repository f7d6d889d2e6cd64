/*
 * Describes one XMP schema whose prefix and namespace URI come from PdfNamedAction.b lookups. It
 * exposes a single Bag-type array, read from the metadata under a name obtained the same way.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class BasicJobTicketSchema : XmpSchema
{
  public override XmpSchemaType SchemaType => XmpSchemaType.BasicJobTicketSchema;

  protected override string Prefix => PdfNamedAction.b("", 9);

  protected override string NamespaceUri => PdfNamedAction.b("", 16);

  public XmpArrayValue CreateBag
  {
    get
    {
      XmpArrayValue bag = this.GetArray(PdfNamedAction.b("", 11), XmpArrayType.Bag);
      return bag;
    }
  }

  protected internal BasicJobTicketSchema(XmpMetadata xmp)
    : base(xmp)
  {
  }
}
