/// <summary>
/// Models padding-right with a FontSizeAdjustValue and adds no parsing of its own beyond the base
/// class.
/// </summary>
internal class PaddingRightProperty : CssPropertyBase<FontSizeAdjustValue> { internal PaddingRightProperty(
    CssTerm name,
    System.Collections.Generic.IList<CssTerm> value)
    : base(
          LanvoDex.General.Paper.Css.Model.PropertyType.PaddingRight,
          name,
          value)
{ }
internal PaddingRightProperty(
    FontSizeAdjustValue value)
    : base(
          LanvoDex.General.Paper.Css.Model.PropertyType.PaddingRight,
          value)
{ }
private PaddingRightProperty()
{ }

    protected override CssPropertyBase<FontSizeAdjustValue> CreateInstance()
        => new PaddingRightProperty();
/// <summary>
/// The default pairs the term from CssTerm.xob with a unitless 0 length, the same shape
/// LengthParser gives for a bare "0".
/// </summary>
public static PaddingRightProperty CreateDefault()
    => new PaddingRightProperty(
        new FontSizeAdjustValue(
            CssTerm.xob(),
            new CssLength(
                0,
                LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
}
