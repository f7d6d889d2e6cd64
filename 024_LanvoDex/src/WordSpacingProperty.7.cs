/*
 * Models the word-spacing property with a CssValue2 value, built from token streams or from a
 * ready value; CreateEmpty and CreateDefault give blank and default instances.
 */
using LanvoDex.General.Paper.Css.Model;

internal class WordSpacingProperty : PropertyBase<CssValue2>
{
    internal WordSpacingProperty(CssTokenStream A_0, System.Collections.Generic.IList<CssTokenStream> A_1) : base(PropertyType.WordSpacing, A_0, A_1)
    {
    }

    internal WordSpacingProperty(CssValue2 A_0) : base(PropertyType.WordSpacing, A_0)
    {
    }

    private WordSpacingProperty()
    {
    }

    protected override PropertyBase<CssValue2> CreateEmpty()
    {
        return new WordSpacingProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static WordSpacingProperty CreateDefault()
    {
        // The default instance wraps the value that CssValue2.wlx returns.
        return new WordSpacingProperty(CssValue2.wlx());
    }
}
