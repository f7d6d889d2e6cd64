using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Summary description for ListStyleTypeProperty
/// </summary>
internal class ListStyleTypeProperty : EnumProperty<ListStyleType>
{
    /// <summary>
    /// Initializes a new instance of the ListStyleTypeProperty class
    /// </summary>
    internal ListStyleTypeProperty(CssTerm token, System.Collections.Generic.IList<CssTerm> values)
        : base(PropertyType.ListStyleType, token, values)
    { }
    internal ListStyleTypeProperty(ListStyleType generatedValue) : base(PropertyType.ListStyleType, generatedValue) { }
    private ListStyleTypeProperty() : base() { }
    ///<inheritdoc/>
    protected override CssProperty<CssValue2<ListStyleType>> CreateInstance()
    {
        return new ListStyleTypeProperty();
    }
    /// <summary>
    /// Creates an instance of ListStyleTypeProperty
    /// </summary>
    /// <remarks>This is a default initializer</remarks>
    public static ListStyleTypeProperty Default()
    {
        return new ListStyleTypeProperty(ListStyleType.Disc);
    }
}
