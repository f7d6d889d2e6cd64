/// <summary>
/// Models tab-size as a PropertyBase over CssValue, with no Parse override of its own.
/// CreateInitial pairs an empty component with a CssLength of 8 in the Number unit, and CreateNew
/// returns a blank instance.
/// </summary>
internal class TabSizeProperty : PropertyBase<CssValue>
{
    internal TabSizeProperty(ComponentValue2 nameToken, System.Collections.Generic.IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TabSize, nameToken, values) { }
    internal TabSizeProperty(CssValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TabSize, value) { }
    private TabSizeProperty() { }
    protected override PropertyBase<CssValue> CreateNew()
    {
        return new TabSizeProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    static public TabSizeProperty CreateInitial()
    {
        return
        new TabSizeProperty(
        new CssValue(ComponentValue2.CreateEmpty(),
        new CssLength(8f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
