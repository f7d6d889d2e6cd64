/// <summary>
/// Represents the text-transform property.
/// </summary>
internal class TextTransformProperty: EnumProperty<LanvoDex.General.Paper.Css.Model.TextTransform>
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TextTransformProperty"/> class.
    /// </summary>
    /// <param name="parent">The parent unit.</param>
    /// <param name="stylesheetLine">The line.</param>
    internal TextTransformProperty(ComponentValue2 parent, System.Collections.Generic.IList<ComponentValue2> stylesheetLine)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextTransform, parent, stylesheetLine)
    {
    }

    internal TextTransformProperty(LanvoDex.General.Paper.Css.Model.TextTransform value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextTransform, value)
    {
    }
    private TextTransformProperty()
    {
    }
    #endregion
    #region Helpers

    /// <summary>
    /// Gets a new instance of the property.
    /// </summary>
    /// <returns>The property instance.</returns>
    protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.TextTransform>> __n5feceb66ffc86f38d952786c()
    { return new TextTransformProperty(); }
    #endregion

    #region Module functions

    /// <summary>
    /// Gets an instance of <see cref="TextTransformProperty"/> represeting the specified initial value.
    /// </summary>
    /// <returns>An instance of <see cref="TextTransformProperty"/> represeting the specified initial value.</returns>
    public static TextTransformProperty CreateDefault()
    {
        return new TextTransformProperty(LanvoDex.General.Paper.Css.Model.TextTransform.None);
    }
    #endregion
}
