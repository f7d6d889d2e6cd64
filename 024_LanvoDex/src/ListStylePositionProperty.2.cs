/// <summary>
/// Models list-style-position as an enum property over ListStylePosition, and each constructor
/// passes PropertyType.ListStylePosition to the base. CreateInitial builds one fixed to Outside,
/// and CreateNew gives the base a blank instance through the private constructor.
/// </summary>
internal class ListStylePositionProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.ListStylePosition>
{
    internal ListStylePositionProperty(ComponentValue2 nameToken, System.Collections.Generic.IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ListStylePosition, nameToken, values) { }
    internal ListStylePositionProperty(LanvoDex.General.Paper.Css.Model.ListStylePosition value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ListStylePosition, value) { }
    private ListStylePositionProperty() { }
    protected override PropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.ListStylePosition>> CreateNew()
    {
        return new ListStylePositionProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    static public ListStylePositionProperty CreateInitial()
    {
        return
        new ListStylePositionProperty(
        LanvoDex.General.Paper.Css.Model.ListStylePosition.Outside);
    }
}
