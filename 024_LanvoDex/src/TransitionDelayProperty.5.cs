/*
 * Holds one transition-delay value as a TimeValue. The value is built either from parsed terms or
 * from a ready value. Default gives a zero delay, and CreateEmpty hands the generic base a blank
 * instance of this type.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class TransitionDelayProperty : CssProperty<TimeValue>
{
    internal TransitionDelayProperty(CssTerm nameTerm, IList<CssTerm> terms) : base(PropertyType.TransitionDelay, nameTerm, terms)
    {
    }

    private TransitionDelayProperty()
    {
    }

    internal TransitionDelayProperty(TimeValue value) : base(PropertyType.TransitionDelay, value)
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
        return new TransitionDelayProperty();
    }

    public static TransitionDelayProperty Default()
    {
        return new TransitionDelayProperty(TimeValue.Zero());
    }
}
