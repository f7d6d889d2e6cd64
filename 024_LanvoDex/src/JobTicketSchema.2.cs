/*
 * Describes an XMP schema reported as BasicJobTicketSchema, whose prefix, namespace URI and bag
 * property name each come from PdfNamedAction.b given the same string with a different integer
 * key.
 */
using System.Runtime.CompilerServices;
using LanvoDex.Xmp;
using LanvoDex.Actions;

internal class JobTicketSchema : XmpSchema
{
  [SpecialName]
    public override XmpSchemaType SchemaType()
    {
    return XmpSchemaType.BasicJobTicketSchema;
  }

  [SpecialName]
    protected override string Prefix()
    {
    int key = 12;
    return PdfNamedAction.b("靗", key);
  }

  [SpecialName]
    protected override string NamespaceUri()
    {
    int key = 18;
    return PdfNamedAction.b("靗", key);
  }

  [SpecialName]
    public BagArrayValue GetBagArray()
    {
    int key = 1;
    BagArrayValue bag = this.ᜀ(PdfNamedAction.b("靗", key), XmpArrayType.Bag);
    return bag;
  }

  /// <summary>
  /// Only code in this assembly or in derived types can construct the schema over the given
  /// metadata.
  /// </summary>
  protected internal JobTicketSchema(XmpMetadata A_0):
    base(A_0)
  {
  }
}
