/// <summary>
/// Holds letter-spacing as a LetterSpacingValue. No ParseValue is declared here, so parsed terms go
/// through whatever the base class provides. Default yields the Normal value, and CreateEmpty gives
/// the base a blank instance.
/// </summary>
internal class LetterSpacingProperty : CssProperty<LetterSpacingValue>
{
    internal LetterSpacingProperty(CssTerm nameTerm, System.Collections.Generic.IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LetterSpacing, nameTerm, terms)
    {
    }

    internal LetterSpacingProperty(LetterSpacingValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LetterSpacing, value)
    {
    }

    private LetterSpacingProperty()
    {
    }

    protected override CssProperty<LetterSpacingValue> CreateEmpty()
    {
        return new LetterSpacingProperty();
    }

    public static LetterSpacingProperty Default()
    {
        return new LetterSpacingProperty(LetterSpacingValue.Normal());
    }
}
