/*
 * Holds the animation-duration style as a TimeValue. The token constructor hands the raw terms to
 * the base class, and Parse turns the first term into a TimeValue. The value constructor takes a
 * ready TimeValue, and CreateDefault builds the property from TimeValue's default.
 */
#region Using
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

#endregion

internal class AnimationDurationProperty : CssProperty<TimeValue>
{
    internal AnimationDurationProperty(CssTerm token, IList<CssTerm> inheritedTokens) : base(PropertyType.AnimationDuration, token, inheritedTokens) { }
    private AnimationDurationProperty() { }
    internal AnimationDurationProperty(TimeValue value) : base(PropertyType.AnimationDuration, value)
    { }

    internal override TimeValue Parse(IList<CssTerm> terms)
    {
        // Only the first term is read; any later terms are ignored.
        return new TimeValue(terms[0]);
    }

    /// <summary>
    /// Overrides the base hook with a blank instance of this same type, using the private
    /// parameterless constructor.
    /// </summary>
    protected override CssProperty<TimeValue> CreateInstance()
    {
        return new AnimationDurationProperty();
    }

    public static AnimationDurationProperty CreateDefault()
    {
        return new AnimationDurationProperty(TimeValue.CreateDefault());
    }
}
