/*
 * An XMP schema whose SchemaType is fixed to the basic job ticket value; its Name, its Prefix and
 * the name of its JobRef property each come from PdfNamedAction.b, called with the arguments 12,
 * 13 and 14.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class BasicJobTicketSchema : LanvoDex.Xmp.XmpSchema
{
  public override LanvoDex.Xmp.XmpSchemaType SchemaType
  {
    get
    {
      return LanvoDex.Xmp.XmpSchemaType.BasicJobTicketSchema;
    }
  }

  protected override string Name
  {
    get
    {
      return LanvoDex.Actions.PdfNamedAction.b("", 12);
    }
  }

  protected override string Prefix
  {
    get
    {
      int a = 13;
      return LanvoDex.Actions.PdfNamedAction.b("", a);
    }
  }

  public XmpArray JobRef
  {
    get
    {
      int a = 14;
      // CreateArray is called on every read, with the XMP Bag type, which marks the array's items
      // as unordered.
      return this.CreateArray(LanvoDex.Actions.PdfNamedAction.b("", a), LanvoDex.Xmp.XmpArrayType.Bag);
    }
  }

  /// <summary>
  /// The metadata object goes straight to the base constructor, and protected internal limits
  /// construction to this assembly and to subclasses.
  /// </summary>
  protected internal BasicJobTicketSchema(LanvoDex.Xmp.XmpMetadata A_0)
    : base(A_0)
  {
  }
}
