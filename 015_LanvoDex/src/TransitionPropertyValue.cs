/*
 * Holds the transition-property value as an AnimationSet. The set is built from the first token
 * only, and the default comes from AnimationSet.afro().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
internal class TransitionPropertyValue : CssPropertyValue<AnimationSet>
{
    internal TransitionPropertyValue(Token item, IList<Token> tokens)
        : base(PropertyType.TransitionProperty, item, tokens)
    {
    }

    private TransitionPropertyValue()
    {
    }
    internal TransitionPropertyValue(AnimationSet item) : base(PropertyType.TransitionProperty, item) { }

    internal override AnimationSet ParseValue(IList<Token> tokens)
    {
        // No validation happens here, so only tokens[0] counts and an empty list fails at the
        // indexer.
        return new AnimationSet(tokens[0]);
    }
    protected override CssPropertyValue<AnimationSet> CreateInstance()
    {
        return new TransitionPropertyValue();
    }
    public static TransitionPropertyValue CreateDefault()
    {
        return new TransitionPropertyValue(AnimationSet.afro());
    }
}
