/// <summary>
/// Models the column-count property with a FontSizeAdjustValue: parsed terms reach BuildValue,
/// CreateDefault starts from FontSizeAdjustValue.ixe, and CreateInstance gives the base class a
/// blank instance to fill.
/// </summary>
internal class ColumnCountProperty : CssPropertyBase<FontSizeAdjustValue> { internal ColumnCountProperty(
            CssTerm name,
            System.Collections.Generic.IList<CssTerm> value)
            : base(
                  LanvoDex.General.Paper.Css.Model.PropertyType.ColumnCount,
                  name,
                  value)
        { }
internal ColumnCountProperty(
    FontSizeAdjustValue value)
    : base(
          LanvoDex.General.Paper.Css.Model.PropertyType.ColumnCount,
          value)
{ }
private ColumnCountProperty()
{ }
internal override FontSizeAdjustValue BuildValue(
    System.Collections.Generic.IList<CssTerm> expression)
{

PerspectiveFunction p = new PerspectiveFunction(
                this.ivk(),
                expression);

// accy runs on the wrapped expression before accw is read, so the value is built only after that
// call returns.
p.accy();
return new FontSizeAdjustValue(
            p.accw());
}
    protected override CssPropertyBase<FontSizeAdjustValue> CreateInstance() => new ColumnCountProperty() ;
public static ColumnCountProperty CreateDefault() => new ColumnCountProperty(FontSizeAdjustValue.ixe()) ;
}
