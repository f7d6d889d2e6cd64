/*
 * Holds a transition delay as a TimeValue, from tokens or a given value, with CreateDefault using
 * the initial time value and CreateEmpty a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TransitionDelayProperty : PropertyBase<TimeValue>
{
    #region Constructor

    internal TransitionDelayProperty(CssToken owner, IList<CssToken> tokens)
        : base(PropertyType.TransitionDelay, owner, tokens)
    {
    }

    private TransitionDelayProperty()
    {
    }

    internal TransitionDelayProperty(TimeValue delay)
        : base(PropertyType.TransitionDelay, delay)
    {
    }

    #endregion

    #region TransitionDelayProperty Members

    #region Override methods

    internal override TimeValue Parse(IList<CssToken> tokens)
    {
        // Only the first token becomes the delay; extra tokens are not examined and an empty list
        // fails at the indexer.
        return new TimeValue(tokens[0]);
    }

    protected override PropertyBase<TimeValue> CreateEmpty()
    {
        return new TransitionDelayProperty();
    }

    #endregion

    public static TransitionDelayProperty CreateDefault
    {
        get { return new TransitionDelayProperty(TimeValue.InitialValue); }
    }

    #endregion
}
