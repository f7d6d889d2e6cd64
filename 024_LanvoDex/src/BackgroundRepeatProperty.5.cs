using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Summary description for BackgroundRepeatProperty
/// </summary>
internal class BackgroundRepeatProperty : EnumProperty<RepeatType>
{
    private BackgroundRepeatProperty() : base() { }

    /// <summary>
    /// Initializes a new instance of the BackgroundRepeatProperty class
    /// </summary>
    internal BackgroundRepeatProperty(CssTerm token, System.Collections.Generic.IList<CssTerm> values)
        : base(PropertyType.BackgroundRepeat, token, values)
    { }
    /// <summary>
    /// Initializes a new instance of the BackgroundRepeatProperty class
    /// </summary>
    internal BackgroundRepeatProperty(RepeatType generatedValue) : base(PropertyType.BackgroundRepeat, generatedValue) { }
    ///<inheritdoc/>
    protected override CssProperty<CssValue2<RepeatType>> CreateInstance()
    {
        return new BackgroundRepeatProperty();
    }
    /// <summary>
    /// Creates an instance of BackgroundRepeatProperty
    /// </summary>
    /// <remarks>This is a default initializer</remarks>
    public static BackgroundRepeatProperty Default()
    {
        return new BackgroundRepeatProperty(RepeatType.Repeat);
    }
}
