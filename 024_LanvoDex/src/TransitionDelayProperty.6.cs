/*
 * Holds the transition-delay style as a TimeValue. Parse builds the value from the first term
 * only, and CreateDefault wraps TimeValue's default.
 */
#region Using
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

#endregion

internal class TransitionDelayProperty : CssProperty<TimeValue>
{
    internal TransitionDelayProperty(CssTerm token, IList<CssTerm> inheritedTokens) : base(PropertyType.TransitionDelay, token, inheritedTokens) { }
    private TransitionDelayProperty() { }
    internal TransitionDelayProperty(TimeValue value) : base(PropertyType.TransitionDelay, value)
    { }

    internal override TimeValue Parse(IList<CssTerm> terms)
    {
        // Any terms after the first are ignored.
        return new TimeValue(terms[0]);
    }

    /// <summary>
    /// Overrides the base hook with a blank instance of this type.
    /// </summary>
    protected override CssProperty<TimeValue> CreateInstance()
    {
        return new TransitionDelayProperty();
    }

    public static TransitionDelayProperty CreateDefault()
    {
        return new TransitionDelayProperty(TimeValue.CreateDefault());
    }
}
