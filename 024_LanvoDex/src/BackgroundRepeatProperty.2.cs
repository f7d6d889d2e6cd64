/// <summary>
/// Models the background-repeat property as an enum property over RepeatType, and each constructor
/// passes PropertyType.BackgroundRepeat to EnumPropertyBase. A parsed instance comes from a name
/// token and its component values. CreateInitial builds one fixed to RepeatType.Repeat.
/// </summary>
internal class BackgroundRepeatProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.RepeatType>
{
    private BackgroundRepeatProperty() { }
    internal BackgroundRepeatProperty(
      ComponentValue2 nameToken,
      System.Collections.Generic.IList<ComponentValue2> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundRepeat, nameToken, values)
    {
    }
    internal BackgroundRepeatProperty(
      LanvoDex.General.Paper.Css.Model.RepeatType value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundRepeat, value)
    { }
    /// <summary>
    /// Returns a blank instance through the private constructor, so the base class gets a new
    /// object of this exact type.
    /// </summary>
    protected override PropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.RepeatType>> CreateNew()
    {
        return
        new BackgroundRepeatProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    static public BackgroundRepeatProperty CreateInitial()
    {
        return new BackgroundRepeatProperty(LanvoDex.General.Paper.Css.Model.RepeatType.Repeat);
    }
}
