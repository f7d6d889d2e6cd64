using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Summary description for BorderLeftWidthProperty
/// </summary>
internal class BorderLeftWidthProperty : CssProperty<BorderWidthValue>
{
    /// <summary>
    /// Initializes a new instance of the BorderLeftWidthProperty class
    /// </summary>
    internal BorderLeftWidthProperty(CssTerm token, System.Collections.Generic.IList<CssTerm> values)
        : base(PropertyType.BorderLeftWidth, token, values)
    { }
    /// <summary>
    /// Initializes a new instance of the BorderLeftWidthProperty class
    /// </summary>
    internal BorderLeftWidthProperty(BorderWidthValue generatedValue)
        : base(PropertyType.BorderLeftWidth, generatedValue)
    { }
    private BorderLeftWidthProperty() : base() { }
    protected override CssProperty<BorderWidthValue> CreateInstance()
    {
        return new BorderLeftWidthProperty();
    }
    /// <summary>
    /// Creates an instance of BorderLeftWidthProperty
    /// </summary>
    /// <remarks>This is a default initializer</remarks>
    public static BorderLeftWidthProperty Default()
    {
        return new BorderLeftWidthProperty(BorderWidthValue.Medium());
    }
    /// <summary>
    /// Creates an instance of BorderLeftWidthProperty
    /// </summary>
    public static BorderLeftWidthProperty Alternative()
    {
        return new BorderLeftWidthProperty(BorderWidthValue.Thin());
    }
}
