/// <summary>
/// Models column-rule-width as a PropertyBase over LengthValue, built from parsed tokens or from a
/// given LengthValue; CreateInitial wraps LengthValue.CreateInitial.
/// </summary>
internal class ColumnRuleWidthProperty : PropertyBase<LengthValue>
{
    internal ColumnRuleWidthProperty(ComponentValue2 nameToken, System.Collections.Generic.IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleWidth, nameToken, values) { }
    internal ColumnRuleWidthProperty(LengthValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleWidth, value) { }
    private ColumnRuleWidthProperty() { }
    /// <summary>
    /// Gives the base class a blank instance of this concrete type.
    /// </summary>
    protected override PropertyBase<LengthValue> CreateNew()
    {
            return new ColumnRuleWidthProperty();
            }
    [System.Runtime.CompilerServices.SpecialName]
    static public ColumnRuleWidthProperty CreateInitial()
    {
        return new ColumnRuleWidthProperty(LengthValue.CreateInitial()); }
}
