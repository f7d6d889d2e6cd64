/*
 * Gives typed access to one XMP schema's properties over the XmpMetadata passed to the
 * constructor: a dimensions structure under "MaxPageSize", an integer "NPages" count with getter
 * and setter overloads, and three arrays fetched by property name and array kind, each lookup
 * delegated to the base XmpSchema helpers.
 */
using LanvoDex.Xmp;
using LanvoDex;


internal class PagedTextXmpSchema : XmpSchema
{
  public override XmpSchemaType SchemaType()
  {
    return XmpSchemaType.PagedTextSchema;
  }

  protected override string Prefix()
  {
    return "Fonts";
  }

  protected override string NamespaceUri()
  {
    return "MaxPageSize";
  }

  public XmpDimensions DimensionsStructure()
  {
    XmpStructure structure = GetStructure("MaxPageSize",
        XmpStructureType.Dimensions);
    // The as cast yields null when the structure found is not an XmpDimensions.
    return structure as XmpDimensions;
  }

  public int Count()
  {
    XmpValueNode node = GetSimpleProperty("NPages");
    return node.IntValue();
  }

  public void Count(int value)
  {
    XmpValueNode node = GetSimpleProperty("NPages");
    node.SetIntValue(value);
  }

  public BagValue BagArray()
  {
    BagValue array = GetArray("Fonts",
        XmpArrayType.Bag);
    return array;
  }

  public BagValue SequenceArray()
  {
    BagValue array = GetArray("Colorants",
        XmpArrayType.Seq);
    return array;
  }

  public BagValue OrderedArray()
  {
    BagValue array = GetArray("PlateNames",
        XmpArrayType.Seq);
    return array;
  }

  protected internal PagedTextXmpSchema(XmpMetadata metadata)
    : base(metadata)
  {

  }
}
