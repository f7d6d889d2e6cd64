/*
 * Holds an animation duration as a TimeValue, built either from tokens or from a given value;
 * CreateDefault uses the initial time value and CreateEmpty gives the base a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationDurationProperty : PropertyBase<TimeValue>
{
    #region Constructor

    internal AnimationDurationProperty(CssToken owner, IList<CssToken> tokens)
        : base(PropertyType.AnimationDuration, owner, tokens)
    {
    }

    private AnimationDurationProperty()
    {
    }

    internal AnimationDurationProperty(TimeValue duration)
        : base(PropertyType.AnimationDuration, duration)
    {
    }

    #endregion

    #region AnimationDurationProperty Members

    #region Override methods

    internal override TimeValue Parse(IList<CssToken> tokens)
    {
        // Only the first token is read, so any further tokens are ignored here, and an empty list
        // fails at the indexer.
        return new TimeValue(tokens[0]);
    }

    protected override PropertyBase<TimeValue> CreateEmpty()
    {
        return new AnimationDurationProperty();
    }

    #endregion

    public static AnimationDurationProperty CreateDefault
    {
        get { return new AnimationDurationProperty(TimeValue.InitialValue); }
    }

    #endregion
}
