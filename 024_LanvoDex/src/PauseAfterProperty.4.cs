/// <summary>
/// Represents the pause-after property.
/// </summary>
internal class PauseAfterProperty: CssProperty<ColumnWidthValue>
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PauseAfterProperty"/> class.
    /// </summary>
    /// <param name="parent">The parent unit.</param>
    /// <param name="stylesheetLine">The line.</param>
    internal PauseAfterProperty(ComponentValue2 parent, System.Collections.Generic.IList<ComponentValue2> stylesheetLine)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PauseAfter, parent, stylesheetLine)
    {
    }
    private PauseAfterProperty()
    {
    }

    internal PauseAfterProperty(ColumnWidthValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PauseAfter, value)
    {
    }
    #endregion

    #region Overrides

    /// <summary>
    /// Parses the shorthand unit.
    /// </summary>
    /// <param name="units">The units, composing the shorthand unit.</param>
    /// <returns>The shorthand unit.</returns>
    internal override ColumnWidthValue __n5feceb66ffc86f38d952786c(System.Collections.Generic.IList<ComponentValue2> units)
    {
        CssTokenReader reader = new CssTokenReader(ilz(), units);
        CssAngle number;
        if (!new NumberParser(true).__n5feceb66ffc86f38d952786c(reader.aaow(), out number))
            throw new CssParseException(reader.aaow());
        return new ColumnWidthValue(reader.aaow(), number);
    }
    #endregion
    #region Helpers

    /// <summary>
    /// Gets a new instance of the property.
    /// </summary>
    /// <returns>The property instance.</returns>
    protected override CssProperty<ColumnWidthValue> __n5feceb66ffc86f38d952786c()
    { return new PauseAfterProperty(); }
    #endregion

    #region Module functions

    /// <summary>
    /// Gets an instance of <see cref="PauseAfterProperty"/> represeting the specified initial value.
    /// </summary>
    /// <returns>An instance of <see cref="PauseAfterProperty"/> represeting the specified initial value.</returns>
    public static PauseAfterProperty CreateDefault()
    {
        return new PauseAfterProperty(new ColumnWidthValue(ComponentValue2.wiv(), new CssAngle(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
    #endregion
}
