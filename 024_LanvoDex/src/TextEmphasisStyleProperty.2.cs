/// <summary>
/// Represents the text-emphasis style property.
/// </summary>
internal class TextEmphasisStyleProperty: CssProperty<EmphasisStyleValue>
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TextEmphasisStyleProperty"/> class.
    /// </summary>
    /// <param name="parent">The parent unit.</param>
    /// <param name="stylesheetLine">The line.</param>
    internal TextEmphasisStyleProperty(ComponentValue2 parent, System.Collections.Generic.IList<ComponentValue2> stylesheetLine)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextEmphasisStyle, parent, stylesheetLine)
    {
    }
    private TextEmphasisStyleProperty(EmphasisStyleValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextEmphasisStyle, value)
    {
    }
    private TextEmphasisStyleProperty()
    {
    }
    #endregion

    #region Overrides

    /// <summary>
    /// Parses the shorthand unit.
    /// </summary>
    /// <param name="units">The units, composing the shorthand unit.</param>
    /// <returns>The shorthand unit.</returns>
    internal override EmphasisStyleValue __n5feceb66ffc86f38d952786c(System.Collections.Generic.IList<ComponentValue2> units)
    {
        CssTokenReader reader = new CssTokenReader(ilz(), units);
        return new EmphasisStyleValue(reader.aaow());
    }
    #endregion

    #region Helpers

    /// <summary>
    /// Gets a new instance of the property.
    /// </summary>
    /// <returns>The property instance.</returns>
    protected override CssProperty<EmphasisStyleValue> __n5feceb66ffc86f38d952786c()
    { return new TextEmphasisStyleProperty(); }
    #endregion

    #region Module functions

    /// <summary>
    /// Gets an instance of <see cref="TextEmphasisStyleProperty"/> represeting the specified initial value.
    /// </summary>
    /// <returns>An instance of <see cref="TextEmphasisStyleProperty"/> represeting the specified initial value.</returns>
    internal static TextEmphasisStyleProperty CreateDefault()
    {
        return new TextEmphasisStyleProperty(EmphasisStyleValue.suv());
    }
    #endregion
}
