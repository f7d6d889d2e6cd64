/*
 * Holds one animation-duration value as a TimeValue. The value is built either from parsed terms
 * or from a ready value. Default gives a zero duration, and CreateEmpty hands the generic base a
 * blank instance of this type.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class AnimationDurationProperty : CssProperty<TimeValue>
{
    internal AnimationDurationProperty(CssTerm nameTerm, IList<CssTerm> terms) : base(PropertyType.AnimationDuration, nameTerm, terms)
    {
    }

    private AnimationDurationProperty()
    {
    }

    internal AnimationDurationProperty(TimeValue value) : base(PropertyType.AnimationDuration, value)
    {
    }

    internal override TimeValue ParseValue(IList<CssTerm> terms)
    {
        // Only the first term is read and any later terms are ignored; an empty list fails at the
        // indexer.
        return new TimeValue(terms[0]);
    }

    protected override CssProperty<TimeValue> CreateEmpty()
    {
        return new AnimationDurationProperty();
    }

    public static AnimationDurationProperty Default()
    {
        return new AnimationDurationProperty(TimeValue.Zero());
    }
}
