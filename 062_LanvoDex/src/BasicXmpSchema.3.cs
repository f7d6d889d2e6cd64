/*
 * Exposes XMP schema values as typed properties and reports itself as XmpSchemaType.BasicSchema.
 * Every accessor gets a key from PdfNamedAction.b with a fixed number and passes it to base-class
 * members, either with an XmpArrayType for the array properties or alone for single values. The
 * property's declared type (string, Uri or DateTime) decides which member of the returned object
 * is called to read or write. Setters that take a reference type throw ArgumentNullException on
 * null before any write happens.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class BasicXmpSchema : XmpSchema
{
  public override XmpSchemaType SchemaType
  {
    get
    {
      return XmpSchemaType.BasicSchema;
    }
  }

  protected override string Prefix
  {
    get
    {
      int num1 = 16;
      return PdfNamedAction.b("", num1);
    }
  }

  protected override string NamespaceUri
  {
    get
    {
      int num1 = 15;
      if (this.Xmp.XmlData.InnerXml.ToString().Contains(PdfNamedAction.b("", num1)))
        return PdfNamedAction.b("", num1);
      return PdfNamedAction.b("", num1);
    }
  }

  public XmpArray BagValues
  {
    get
    {
      int num = 5;
      return this.ᜀ(PdfNamedAction.b("", num), XmpArrayType.Bag);
    }
  }

  public XmpArray ExtraBagValues
  {
    get
    {
      int num = 11;
      return this.ᜀ(PdfNamedAction.b("", num), XmpArrayType.Bag);
    }
  }

  public string Label
  {
    get
    {
      int num = 6;
      return this.ᜆ(PdfNamedAction.b("", num)).ᜆ();
    }
    set
    {
      int num = 1;
      // Null is rejected before the write, so this setter cannot store a null value; the
      // Description, Author and Link setters use the same guard.
      if (value == null)
        throw new ArgumentNullException(PdfNamedAction.b("", num));
      this.ᜆ(PdfNamedAction.b("", num)).ᜀ(value);
    }
  }

  public string Description
  {
    get
    {
      int num = 10;
      return this.ᜆ(PdfNamedAction.b("", num)).ᜆ();
    }
    set
    {
      int num = 7;
      if (value == null)
        throw new ArgumentNullException(PdfNamedAction.b("", num));
      this.ᜆ(PdfNamedAction.b("", num)).ᜀ(value);
    }
  }

  /// <summary>
  /// Author has only a setter, so it cannot be read back through this property.
  /// </summary>
  public string Author
  {
    set
    {
      int num = 12;
      if (value == null)
        throw new ArgumentNullException(PdfNamedAction.b("", num));
      this.ᜆ(PdfNamedAction.b("", num)).ᜀ(value);
    }
  }

  public Uri Link
  {
    get
    {
      int num = 7;
      return this.ᜆ(PdfNamedAction.b("", num)).ᜃ();
    }
    set
    {
      int num = 15;
      // The cast makes this comparison use Uri's equality operator against null.
      if (value == (Uri) null)
        throw new ArgumentNullException(PdfNamedAction.b("", num));
      this.ᜆ(PdfNamedAction.b("", num)).ᜀ(value);
    }
  }

  public string Comment
  {
    get
    {
      int num = 6;
      return this.ᜆ(PdfNamedAction.b("", num)).ᜆ();
    }
  }

  public DateTime Created
  {
    get
    {
      int num = 18;
      return this.ᜆ(PdfNamedAction.b("", num)).ᜂ();
    }
    set
    {
      // DateTime is a value type, so the Created, Published and Issued setters need no null guard.
      int num = 14;
      this.ᜆ(PdfNamedAction.b("", num)).ᜀ(value);
    }
  }

  public DateTime Published
  {
    get
    {
      int num = 19;
      return this.ᜆ(PdfNamedAction.b("", num)).ᜂ();
    }
    set
    {
      int num = 0;
      this.ᜆ(PdfNamedAction.b("", num)).ᜀ(value);
    }
  }

  public DateTime Issued
  {
    get
    {
      int num = 1;
      return this.ᜆ(PdfNamedAction.b("", num)).ᜂ();
    }
    set
    {
      int num = 9;
      this.ᜆ(PdfNamedAction.b("", num)).ᜀ(value);
    }
  }

  public XmpArray AltValues
  {
    get
    {
      int num = 7;
      return this.ᜀ(PdfNamedAction.b("", num), XmpArrayType.Alt);
    }
  }

  public XmpArray SeqValues
  {
    get
    {
      int num = 9;
      return this.ᜀ(PdfNamedAction.b("", num), XmpArrayType.Bag);
    }
  }

  /// <summary>
  /// The metadata goes straight to the XmpSchema base constructor, and only this assembly or
  /// derived types can call it.
  /// </summary>
  protected internal BasicXmpSchema(XmpMetadata metadata)
    : base(metadata)
  {
  }
}
