/// <summary>
/// Represents the speak-as property.
/// </summary>
internal class SpeakAsProperty: EnumProperty<LanvoDex.General.Paper.Css.Model.SpeakAs>
{
    #region Constructors
    internal SpeakAsProperty(ComponentValue2 parent, System.Collections.Generic.IList<ComponentValue2> stylesheetLine)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.SpeakAs, parent, stylesheetLine)
    {
    }
    internal SpeakAsProperty(LanvoDex.General.Paper.Css.Model.SpeakAs value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.SpeakAs, value)
    {
    }
    private SpeakAsProperty()
    {
    }
    #endregion

    #region Helpers

    /// <summary>
    /// Gets a new instance of the property.
    /// </summary>
    /// <returns>The property instance.</returns>
    protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.SpeakAs>> __n5feceb66ffc86f38d952786c()
    { return new SpeakAsProperty(); }
    #endregion

    #region Module functions

    /// <summary>
    /// Gets an instance of <see cref="SpeakAsProperty"/> represeting the specified initial value.
    /// </summary>
    /// <returns>An instance of <see cref="SpeakAsProperty"/> represeting the specified initial value.</returns>
    public static SpeakAsProperty CreateDefault()
    {
        return new SpeakAsProperty(LanvoDex.General.Paper.Css.Model.SpeakAs.Normal);
    }
    #endregion
}
