using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Summary description for ColumnRuleWidthProperty
/// </summary>
internal class ColumnRuleWidthProperty : CssProperty<BorderWidthValue>
{
    /// <summary>
    /// Initializes a new instance of the ColumnRuleWidthProperty class
    /// </summary>
    internal ColumnRuleWidthProperty(CssTerm token, System.Collections.Generic.IList<CssTerm> values)
        : base(PropertyType.ColumnRuleWidth, token, values)
    { }
    /// <summary>
    /// Initializes a new instance of the ColumnRuleWidthProperty class
    /// </summary>
    internal ColumnRuleWidthProperty(BorderWidthValue generatedValue)
        : base(PropertyType.ColumnRuleWidth, generatedValue)
    {
    }

    private ColumnRuleWidthProperty() : base() { }
    protected override CssProperty<BorderWidthValue> CreateInstance()
    {
        return new ColumnRuleWidthProperty();
    }
    /// <summary>
    /// Creates an instance of ColumnRuleWidthProperty
    /// </summary>
    /// <remarks>This is a default initializer</remarks>
    public static ColumnRuleWidthProperty Default()
    {
        return new ColumnRuleWidthProperty(BorderWidthValue.Medium());
    }

}
