using LanvoDex.Xmp;

internal class PagedTextSchema2 : XmpSchema
{
    public override XmpSchemaType SchemaType
    {
        get { return XmpSchemaType.PagedTextSchema; }
    }


    /// <summary>
    /// The namespace URI of this XMP schema.
    /// </summary>
    protected override string NamespaceURI
    {
        get { return NamespaceConstants.NsPagedTextSchema; }
    }

    /// <summary>
    /// The preferred namespace prefix of this XMP schema.
    /// </summary>
    protected override string PreferedPrefix
    {
        get { return NamespaceConstants.NsPagedTextSchemaPrefix; }
    }


    /// <summary>
    /// /** PagedTextSchema2.Colorants
    /// from PagedText namespaces
    /// **/
    /// </summary>
    public XmpArray Colorants
    {
        get
        {
            const string path = "xmpTPg:Colorants";
            return GetArray(path, XmpArrayType.Seq);
        }
    }


    /// <summary>
    /// /** PagedTextSchema2.MaxPageSize
    /// from PagedText namespaces
    /// **/
    /// </summary>
    public XmpDimensionsStructure MaxPageSize
    {
        get
        {
            const string path = "xmpTPg:MaxPageSize";
            return GetStructure(path, XmpStructureType.Dimensions) as XmpDimensionsStructure;
        }
    }


    /// <summary>
    /// /** PagedTextSchema2.NPages
    /// from PagedText namespaces
    /// **/
    /// </summary>
    public int NPages
    {
        get
        {
            const string path = "xmpTPg:NPages";
            XmpValue value = GetProperty(path);
            return value.AsInteger;
        }
        set
        {
            const string path = "xmpTPg:NPages";
            XmpValue property = GetProperty(path);
            property.AsInteger = value;
        }
    }


    /// <summary>
    /// /** PagedTextSchema2.Fonts
    /// from PagedText namespaces
    /// **/
    /// </summary>
    public XmpArray Fonts
    {
        get
        {
            const string path = "xmpTPg:Fonts";
            return GetArray(path, XmpArrayType.Bag);
        }
    }


    /// <summary>
    /// /** PagedTextSchema2.PlateNames
    /// from PagedText namespaces
    /// **/
    /// </summary>
    public XmpArray PlateNames
    {
        get
        {
            const string path = "xmpTPg:PlateNames";
            return GetArray(path, XmpArrayType.Seq);
        }
    }

    protected internal PagedTextSchema2(XmpMetadata metadata)
        : base(metadata)
    {
    }
}
