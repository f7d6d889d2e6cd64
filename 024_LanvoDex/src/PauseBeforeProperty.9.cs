/// <summary>
/// Models pause-before with a FontSizeAdjustValue that keeps both the term and its parsed length.
/// BuildValue checks the term with a LengthParser that accepts unitless numbers.
/// </summary>
internal class PauseBeforeProperty : CssPropertyBase<FontSizeAdjustValue> { internal PauseBeforeProperty(
    CssTerm name,
    System.Collections.Generic.IList<CssTerm> value)
    : base(
          LanvoDex.General.Paper.Css.Model.PropertyType.PauseBefore,
          name,
          value)
{ }

private PauseBeforeProperty()
{ }

internal PauseBeforeProperty(
    FontSizeAdjustValue value)
    : base(
          LanvoDex.General.Paper.Css.Model.PropertyType.PauseBefore,
          value)
{ }
internal override FontSizeAdjustValue BuildValue(
            System.Collections.Generic.IList<CssTerm> expression)
{
PerspectiveFunction p = new PerspectiveFunction(
                    this.ivk(),
                    expression);
CssLength number;


            // LengthParser(true) takes unitless numbers, so "500ms" gives 500 Ms and "2" gives 2
            // Number rather than 2 Px; a term with no leading number throws CssParseException
            // carrying that term.
            if (!new LengthParser(true).TryParse(
                p.accw(),
                out number))
            {
                throw new CssParseException(
                    p.accw());
            }return new FontSizeAdjustValue(
                p.accw(),
                number);
}

    protected override CssPropertyBase<FontSizeAdjustValue> CreateInstance()
        => new PauseBeforeProperty();
public static PauseBeforeProperty CreateDefault()
{

// The default pairs the term from CssTerm.xob with a unitless 0 length.
return new PauseBeforeProperty(
        new FontSizeAdjustValue(
            CssTerm.xob(),
            new CssLength(
                0,
                LanvoDex.General.Paper.Css.Model.CssUnitType.Number))) ;
}
}
