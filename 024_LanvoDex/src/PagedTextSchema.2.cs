/*
 * Gives access to the XMP paged-text properties under the namespace and prefix returned below.
 * Each accessor asks the base schema for one named property in a set shape: a dimensions
 * structure, an integer slot, an unordered bag or an ordered sequence. The page count reads and
 * writes the Value of the slot the base returns.
 */
using LanvoDex.Xmp;

internal class PagedTextSchema : XmpSchema
{
    #region Accessors
    public override XmpSchemaType SchemaType
    {
        get { return XmpSchemaType.PagedTextSchema; }
    }

    protected override string NamespaceUri
    {
        get { return "http://ns.adobe.com/xap/1.0/t/pg/"; }
    }

    protected override string Prefix
    {
        get { return "xmpTPg"; }
    }

    public XmpDimensionsStructure Dimensions
    {
        // The "as" cast gives null, not an exception, if the base returns a structure of another
        // class.
        get { return GetStructure("MaxPageSize", XmpStructureType.Dimensions) as XmpDimensionsStructure; }
    }

    public int ItemCount
    {
        get
        {
            ArraySlot integer = GetInteger("NPages");
            return integer.Value;
        }
        set
        {
            ArraySlot integer = GetInteger("NPages");
            integer.Value = value;
        }
    }

    public XmpArray Bag
    {
        get { return GetArray("Fonts", XmpArrayType.Bag); }
    }

    /// <summary>
    /// Colorants and PlateNames are both ordered sequences, exposed under the names SequenceItems
    /// and Sequence.
    /// </summary>
    public XmpArray SequenceItems
    {
        get { return GetArray("Colorants", XmpArrayType.Seq); }
    }

    public XmpArray Sequence
    {
        get { return GetArray("PlateNames", XmpArrayType.Seq); }
    }
    #endregion

    #region Constructors
    protected internal PagedTextSchema(XmpMetadata metadata) : base(metadata)
    {
    }
    #endregion
}
