/*
 * Wraps a transition delay token in a CssValue2, and Instance supplies the default value.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class TransitionDelayValue : CssProperty<CssValue2>
{
    internal TransitionDelayValue(CssTerm Sign, IList<CssTerm> LexicalTokens)
        : base(PropertyType.TransitionDelay, Sign, LexicalTokens)
    {

    }

    private TransitionDelayValue()
    {

    }

    internal TransitionDelayValue(CssValue2 DerivedValue)
        : base(PropertyType.TransitionDelay, DerivedValue)
    {

    }

    internal override CssValue2 CreateValue(IList<CssTerm> LexicalTokens)
    {
        // Only the first token is read, so any later tokens are ignored. An empty list fails at
        // the indexer.
        return new CssValue2(LexicalTokens[0]);
    }

    protected override CssProperty<CssValue2> CreateEmpty()
    {
        return new TransitionDelayValue();
    }

    public static TransitionDelayValue Instance()
    {
        return new TransitionDelayValue(CssValue2.GetDefaultValue());
    }
}
