/*
 * Holds the unicode-bidi CSS property, built either from parsed tokens or from a given mode.
 * CreateEmpty gives the base class a blank instance, and each read of Default returns a new Normal
 * value.
 */
using LanvoDex.General.Paper.Css.Model;

internal class CssUnicodeBidi : PropertyBase<UnicodeBidi>
{
    internal CssUnicodeBidi(TokenReader expr, System.Collections.Generic.IList<TokenReader> exprs) : base(PropertyType.UnicodeBidi, expr, exprs)
    {
    }

    internal CssUnicodeBidi(UnicodeBidi mode) : base(PropertyType.UnicodeBidi, mode)
    {
    }

    private CssUnicodeBidi()
    {
    }

    protected override TypedProperty<CssTypedValue<UnicodeBidi>> CreateEmpty()
    {
        return new CssUnicodeBidi();
    }

    public static CssUnicodeBidi Default
    {
        get { return new CssUnicodeBidi(UnicodeBidi.Normal); }
    }
}
