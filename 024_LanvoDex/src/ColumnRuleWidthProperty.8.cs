/// <summary>
/// Models column-rule-width with a BorderWidthValue and overrides no BuildValue, so parsing is left
/// to the base class; CreateDefault starts from BorderWidthValue.ocb.
/// </summary>
internal class ColumnRuleWidthProperty : CssPropertyBase<BorderWidthValue> { internal ColumnRuleWidthProperty(
CssTerm name,
System.Collections.Generic.IList<CssTerm> value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleWidth,
          name,
          value)
{ }
internal ColumnRuleWidthProperty(
BorderWidthValue value)
 : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleWidth,
          value)
{ }
private ColumnRuleWidthProperty() { }
    protected override CssPropertyBase<BorderWidthValue> CreateInstance() => new ColumnRuleWidthProperty() ;
public static ColumnRuleWidthProperty CreateDefault() => new ColumnRuleWidthProperty(BorderWidthValue.ocb()) ;
}
