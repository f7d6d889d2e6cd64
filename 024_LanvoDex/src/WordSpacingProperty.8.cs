/// <summary>
/// Holds the CSS word-spacing property as a CssWordSpacingValue, built from a token and its token
/// list or from a ready value; the private empty constructor backs CreateNew, and CreateDefault
/// wraps CssWordSpacingValue.wry().
/// </summary>
internal class WordSpacingProperty : CssPropertyBase2<CssWordSpacingValue>
{
    internal WordSpacingProperty(CssToken token, System.Collections.Generic.IList<CssToken> tokens) :
        base(LanvoDex.General.Paper.Css.Model.PropertyType.WordSpacing, token, tokens)
    {
    }
    internal WordSpacingProperty(CssWordSpacingValue value) :
        base(LanvoDex.General.Paper.Css.Model.PropertyType.WordSpacing, value)
    {
    }
    private WordSpacingProperty()
    {
    }
    protected override CssPropertyBase2<CssWordSpacingValue> CreateNew()
    {
        return new WordSpacingProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static WordSpacingProperty CreateDefault()
    {
        return new WordSpacingProperty(CssWordSpacingValue.wry());
    }
}
