/*
 * Wraps an animation delay as a typed CSS property holding a TimeValue, built either from parsed
 * tokens or from a supplied value. CreateDefaultAnimationDelay supplies the TimeValue.swp()
 * default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationDelayProperty : TypedCssProperty<TimeValue>
{
    internal AnimationDelayProperty(CssTokenReader token, IList<CssTokenReader> tokens) : base(PropertyType.AnimationDelay, token, tokens)
    {
    }

    private AnimationDelayProperty() : base()
    {
    }

    internal AnimationDelayProperty(TimeValue value) : base(PropertyType.AnimationDelay, value)
    {
    }

    internal override TimeValue Parse(IList<CssTokenReader> tokens)
    {
        // Only the first token is read, so later tokens are ignored and an empty list makes the
        // indexer throw.
        return new TimeValue(tokens[0]);
    }

    protected override TypedCssProperty<TimeValue> CreateEmpty22()
    {
        return new AnimationDelayProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static AnimationDelayProperty CreateDefaultAnimationDelay()
    {
        return new AnimationDelayProperty(TimeValue.swp());
    }
}
