/// <summary>
/// Represents the top property.
/// </summary>
internal class TopProperty: CssProperty<LengthValue>
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TopProperty"/> class.
    /// </summary>
    /// <param name="parent">The parent unit.</param>
    /// <param name="stylesheetLine">The line.</param>
    internal TopProperty(ComponentValue2 parent, System.Collections.Generic.IList<ComponentValue2> stylesheetLine)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Top, parent, stylesheetLine)
    {
    }

    internal TopProperty(LengthValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Top, value)
    {
    }
    private TopProperty()
    {
    }
    #endregion

    #region Helpers

    /// <summary>
    /// Gets a new instance of the property.
    /// </summary>
    /// <returns>The property instance.</returns>
    protected override CssProperty<LengthValue> __n5feceb66ffc86f38d952786c()
    { return new TopProperty(); }
    #endregion

    #region Module functions

    /// <summary>
    /// Gets an instance of <see cref="TopProperty"/> represeting the specified initial value.
    /// </summary>
    /// <returns>An instance of <see cref="TopProperty"/> represeting the specified initial value.</returns>
    public static TopProperty CreateDefault()
    {
        return new TopProperty (LengthValue.kww());
    }
    #endregion
}
