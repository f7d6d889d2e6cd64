/// <summary>
/// Represents the padding-left property.
/// </summary>
internal class PaddingLeftProperty: CssProperty<ColumnWidthValue>
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PaddingLeftProperty"/> class.
    /// </summary>
    /// <param name="parent">The parent unit.</param>
    /// <param name="stylesheetLine">The line.</param>
    internal PaddingLeftProperty(ComponentValue2 parent, System.Collections.Generic.IList<ComponentValue2> stylesheetLine)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingLeft, parent, stylesheetLine)
    {
    }

    internal PaddingLeftProperty(ColumnWidthValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingLeft, value)
    {
    }
    private PaddingLeftProperty()
    {
    }
    #endregion

    #region Helpers

    /// <summary>
    /// Gets a new instance of the property.
    /// </summary>
    /// <returns>The property instance.</returns>
    protected override CssProperty<ColumnWidthValue> __n5feceb66ffc86f38d952786c()
    { return new PaddingLeftProperty(); }
    #endregion

    #region Module functions

    /// <summary>
    /// Gets an instance of <see cref="PaddingLeftProperty"/> represeting the specified initial value.
    /// </summary>
    /// <returns>An instance of <see cref="PaddingLeftProperty"/> represeting the specified initial value.</returns>
    public static PaddingLeftProperty CreateDefault()
    {
        return new PaddingLeftProperty(new ColumnWidthValue(ComponentValue2.wiv(), new CssAngle(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
    #endregion
}
