/// <summary>
/// Represents the grid-template property.
/// </summary>
internal class GridTemplateProperty: CssProperty<GridTemplateValue>
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="GridTemplateProperty"/> class.
    /// </summary>
    /// <param name="parent">The parent unit.</param>
    /// <param name="stylesheetLine">The line.</param>
    internal GridTemplateProperty(ComponentValue2 parent, System.Collections.Generic.IList<ComponentValue2> stylesheetLine)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridTemplate, parent, stylesheetLine)
    {
    }

    private GridTemplateProperty(GridTemplateValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridTemplate, value)
    {
    }
    private GridTemplateProperty()
    {
    }
    #endregion
    #region Overrides

    /// <summary>
    /// Parses the shorthand unit.
    /// </summary>
    /// <param name="units">The units, composing the shorthand unit.</param>
    /// <returns>The shorthand unit.</returns>
    internal override GridTemplateValue __n5feceb66ffc86f38d952786c(System.Collections.Generic.IList<ComponentValue2> units)
    {
        return new GridTemplateValue(units);
    }
    #endregion

    #region Helpers

    /// <summary>
    /// Gets a new instance of the property.
    /// </summary>
    /// <returns>The property instance.</returns>
    protected override CssProperty<GridTemplateValue> __n5feceb66ffc86f38d952786c()
    { return new GridTemplateProperty(); }
    #endregion

    #region Module functions

    /// <summary>
    /// Gets an instance of <see cref="GridTemplateProperty"/> represeting the specified initial value.
    /// </summary>
    /// <returns>An instance of <see cref="GridTemplateProperty"/> represeting the specified initial value.</returns>
    internal static GridTemplateProperty CreateDefault()
    {
        return new GridTemplateProperty(GridTemplateValue.svo());
    }
    #endregion
}
