/*
 * Exposes named XMP properties of a Paged-Text schema through typed accessors, each passing a
 * property name and expected kind to inherited lookups; the class holds no fields of its own, so
 * every read goes back through the base.
 */
using LanvoDex.Xmp;

/// <summary>
/// Represents a Paged-Text schema.
/// </summary>
internal class PagedTextXmpSchema : XmpSchema
{
  #region Overrides

  public override XmpSchemaType SchemaKind => XmpSchemaType.PagedTextSchema;

  protected override string Prefix => "http://ns.adobe.com/pdf/1.3/";

  protected override string NamespaceUri => "pdf";
  #endregion

  #region Accessors

  /// <summary>
  /// Dimensions structure.
  /// </summary>
  public sprᩱ DimensionsStructure
  {
    get
    {
      // The as-cast gives null instead of throwing when the result is not sprᩱ.
      var structure = ᜀ("MaxPageSize", XmpStructureType.Dimensions);
      return structure as sprᩱ;
    }
  }

  /// <summary>
  /// Integer value.
  /// </summary>
  public int ItemCount
  {
    get
    {
      var value = ᜅ("Copyright");
      return value.ᜁ();
    }
    set
    {
      var integer = ᜅ("Copyright");
      integer.ᜀ(value);
    }
  }

  /// <summary>
  /// Unordered array.
  /// </summary>
  public sprύ BagArray
  {
    get
    {
      // Bag marks the array as unordered, unlike the Seq arrays below.
      var text = ᜀ("NPages", XmpArrayType.Bag);
      return text;
    }
  }

  /// <summary>
  /// Ordered array.
  /// </summary>
  public sprύ SeqArray
  {
    get
    {
      var text = ᜀ("Keywords", XmpArrayType.Seq);
      return text;
    }
  }

  /// <summary>
  /// Ordered array.
  /// </summary>
  public sprύ DefaultSeqArray
  {
    get
    {
      var text = ᜀ("Trapped", XmpArrayType.Seq);
      return text;
    }
  }
  #endregion

  #region Ctor construction

  /// <summary>
  /// Takes the owning metadata and hands it to the base.
  /// </summary>
  protected internal PagedTextXmpSchema(XmpMetadata metadata)
    : base(metadata)
  {
  }
  #endregion
}
