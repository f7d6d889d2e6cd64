/// <summary>
/// Represents the target-new property.
/// </summary>
internal class TargetNewProperty: EnumProperty<LanvoDex.General.Paper.Css.Model.TargetNew>
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TargetNewProperty"/> class.
    /// </summary>
    /// <param name="parent">The parent unit.</param>
    /// <param name="stylesheetLine">The line.</param>
    internal TargetNewProperty(ComponentValue2 parent, System.Collections.Generic.IList<ComponentValue2> stylesheetLine)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TargetNew, parent, stylesheetLine)
    {
    }

    internal TargetNewProperty(LanvoDex.General.Paper.Css.Model.TargetNew value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TargetNew, value)
    {
    }
    private TargetNewProperty()
    {
    }
    #endregion

    #region Helpers

    /// <summary>
    /// Gets a new instance of the property.
    /// </summary>
    /// <returns>The property instance.</returns>
    protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.TargetNew>> __n5feceb66ffc86f38d952786c()
    { return new TargetNewProperty(); }
    #endregion

    #region Module functions

    /// <summary>
    /// Gets an instance of <see cref="TargetNewProperty"/> represeting the specified initial value.
    /// </summary>
    /// <returns>An instance of <see cref="TargetNewProperty"/> represeting the specified initial value.</returns>
    public static TargetNewProperty CreateDefault()
    {
        return new TargetNewProperty(LanvoDex.General.Paper.Css.Model.TargetNew.Window);
    }
    #endregion
}
