/*
 * Presents one kind of XMP schema over an XmpMetadata object. The SchemaType, Prefix and
 * NamespaceUri overrides identify the schema to the XmpSchema base. Each public property fetches a
 * named structure, value property or array through the base class's GetStructure, GetValueProperty
 * and GetArray methods.
 */
using LanvoDex.Xmp;

class PagedTextXmpSchema : XmpSchema {
  public override XmpSchemaType SchemaType {
    get {
      return XmpSchemaType.PagedTextSchema;
    }
  }

  protected override string Prefix {
    get {
      return "xmpg_BaseState";
    }
  }

  protected override string NamespaceUri {
    get {
      return "xmpTPg_HasVisibleTransparency";
    }
  }

  public XmpGeometryStructure MaxPageSize {
    get {
      return this.GetStructure("xmpTPg_MaxPageSize", XmpStructureType.Dimensions) as XmpGeometryStructure;
    }
  }

  /// <summary>
  /// The getter and setter both address the same named value property, read with GetInt and written
  /// with SetInt.
  /// </summary>
  public int PageCount {
    get {
      return this.GetValueProperty("xmpTPg_NPages").GetInt();
    }
    set {
      this.GetValueProperty("xmpTPg_NPages").SetInt(value);
    }
  }

  /// <summary>
  /// Fonts is fetched as an unordered bag, while PlateNames and Colorants below are fetched as
  /// ordered sequences.
  /// </summary>
  public XmpArray Fonts {
    get {
      return this.GetArray("xmpg_Colorants", XmpArrayType.Bag);
    }
  }

  public XmpArray PlateNames {
    get {
      return this.GetArray("xmpg_Fonts", XmpArrayType.Seq);
    }
  }

  public XmpArray Colorants {
    get {
      return this.GetArray("xmpg_Inks", XmpArrayType.Seq);
    }
  }

  /// <summary>
  /// Being protected internal, this constructor can be called only from this assembly or from
  /// derived types. It passes the metadata object straight to the base.
  /// </summary>
  protected internal PagedTextXmpSchema(XmpMetadata xmpMeta)
    : base(xmpMeta)
  {
  }
}
