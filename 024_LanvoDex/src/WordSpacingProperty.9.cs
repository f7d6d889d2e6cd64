/// <summary>
/// A word-spacing CSS property holding an spr2098 value, built either from a parsed term and term
/// list or from a ready value. CreateDefault wraps spr2098.wqq(), and CreateEmpty returns a blank
/// instance through the private constructor.
/// </summary>
internal class WordSpacingProperty : CssPropertyGeneric<spr2098>
{
    internal WordSpacingProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.WordSpacing, term, terms)
    {
    }

    internal WordSpacingProperty(spr2098 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.WordSpacing, value)
    {
    }

    private WordSpacingProperty()
    {
    }

    protected override CssPropertyGeneric<spr2098> CreateEmpty()
    {
        return new WordSpacingProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static WordSpacingProperty CreateDefault()
    {
        return new WordSpacingProperty(spr2098.wqq());
    }
}
