/*
 * Describes the XMP rights-management schema over an XmpMetadata passed to the base class. It
 * reports its schema type, prefix and namespace URI, and exposes web statement, marked flag,
 * owners, usage terms and certificate values. Each property is reached by a name from
 * PdfNamedAction.b through this.ᜅ, this.ᜀ or this.ᜄ.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

class RightsManagementSchema2 : XmpSchema
{
  protected internal RightsManagementSchema2 ( LanvoDex.Xmp.XmpMetadata metadata )
    : base ( metadata )
  {
  }

  public override XmpSchemaType SchemaType
  {
    get
    {
      return XmpSchemaType.RightsManagementSchema;
    }
  }

  protected override string Prefix
  {
    get
    {
      return PdfNamedAction.b ( "" , 2 );
    }
  }

  protected override string NamespaceUri
  {
    get
    {
      return PdfNamedAction.b ( "" , 6 );
    }
  }

  public Uri WebStatement
  {
    get
    {
      return this.ᜅ ( PdfNamedAction.b ( "" , 16 ) ).ᜃ ();
    }
    set
    {
      // Null is rejected before anything is written, so the stored value is left unchanged.
      if ( value == (Uri) null )
        throw new ArgumentNullException ( PdfNamedAction.b ( "" , 0 ) );
      this.ᜅ ( PdfNamedAction.b ( "" , 0 ) ).ᜀ ( value );
    }
  }

  public bool Marked
  {
    get
    {
      return this.ᜅ ( PdfNamedAction.b ( "" , 7 ) ).ᜀ ();
    }
    set
    {
      this.ᜅ ( PdfNamedAction.b ( "" , 17 ) ).ᜀ ( value );
    }
  }

  public sprᯱ Owners
  {
    get
    {
      // Owners is fetched through this.ᜀ as an XmpArrayType.Bag, which is an unordered XMP array.
      return this.ᜀ ( PdfNamedAction.b ( "" , 15 ) , XmpArrayType.Bag );
    }
  }

  public XmpQualifier UsageTerms
  {
    get
    {
      return this.ᜄ ( PdfNamedAction.b ( "" , 19 ) );
    }
  }

  public Uri Certificate
  {
    get
    {
      return this.ᜅ ( PdfNamedAction.b ( "" , 16 ) ).ᜃ ();
    }
    set
    {
      if ( value == (Uri) null )
        throw new ArgumentNullException ( PdfNamedAction.b ( "" , 6 ) );
      this.ᜅ ( PdfNamedAction.b ( "" , 6 ) ).ᜀ ( value );
    }
  }
}
