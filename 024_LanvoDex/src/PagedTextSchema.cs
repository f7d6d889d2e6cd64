internal class PagedTextSchema : LanvoDex.Xmp.XmpSchema
{
    #region Constants

    /// <summary>
    /// Namespace prefix for the schema.
    /// </summary>
    protected override string Prefix()
    {
        return LanvoDex.Actions.PdfNamedAction.GetString("", 6);
    }

    /// <summary>
    /// Namespace for the schema.
    /// </summary>
    protected override string NamespaceUri()
    {
        return LanvoDex.Actions.PdfNamedAction.GetString("", 7);
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets the dimensions.
    /// </summary>
    public DimensionsStructure Dimensions()
    {
        LanvoDex.Xmp.XmpStructure _dimensions = GetStructure(LanvoDex.Actions.PdfNamedAction.GetString("", 1), LanvoDex.Xmp.XmpStructureType.Dimensions);
        return _dimensions as DimensionsStructure;
    }

    public int Count()
    {
        XmpPropertyNode _node = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.GetString("", 3));
        return _node.IntValue();
    }

    public void Count(int value)
    {
        XmpPropertyNode _node = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.GetString("", 9));
        _node.SetValue(value);
    }

    /// <summary>
    /// Gets the unordered collection.
    /// </summary>
    public XmpArray Bag()
    {
        XmpArray _languageArray = GetArray(LanvoDex.Actions.PdfNamedAction.GetString("", 0), LanvoDex.Xmp.XmpArrayType.Bag);
        return _languageArray;
    }

    /// <summary>
    /// Gets the ordered collection.
    /// </summary>
    public XmpArray Sequence()
    {
        XmpArray _array = GetArray(LanvoDex.Actions.PdfNamedAction.GetString("", 12), LanvoDex.Xmp.XmpArrayType.Seq);
        return _array;
    }

    /// <summary>
    /// Gets the ordered items collection.
    /// </summary>
    public XmpArray OrderedItems()
    {
        XmpArray _array = GetArray(LanvoDex.Actions.PdfNamedAction.GetString("", 14), LanvoDex.Xmp.XmpArrayType.Seq);
        return _array;
    }
    #endregion
   
    #region Overrides

    /// <summary>
    /// Gets the type of the schema.
    /// </summary>
    public override LanvoDex.Xmp.XmpSchemaType SchemaType()
    {
        return LanvoDex.Xmp.XmpSchemaType.PagedTextSchema;
    }
    #endregion

    #region Object Model

    /// <summary>
    /// Initializes a new instance of the <see cref="PagedTextSchema"/> class.
    /// </summary>
    /// <param name="metadata">The metadata.</param>
    protected internal PagedTextSchema(LanvoDex.Xmp.XmpMetadata metadata)
        :
        base(metadata)
    {
    }
    #endregion
}
