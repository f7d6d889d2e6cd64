/*
 * Parses an expected length from the token once in the constructor, then matches a media context
 * whose Resolution value exactly equals it.
 */
using LanvoDex.General.Paper.Css.Parser;

internal class CssEqualityCondition : CssActionBase, ICondition
{
    public CssEqualityCondition(Token function, Token token)
        : base(function, token)
    {
        Expected = new CssValueParser().ParseLength(token);
    }

    public override bool Matches(MediaContext element)
    {
        return element.Resolution.Value() == Expected.Value();
    }
}
