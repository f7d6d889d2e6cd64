/*
 * Models the transition-delay property as a single TimeValue, which is built either from parsed
 * CSS terms or from a ready-made value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TransitionDelayProperty : PropertyBase<TimeValue>
{
    internal TransitionDelayProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.TransitionDelay, term, terms)
    {
    }

    private TransitionDelayProperty()
    {
    }

    internal TransitionDelayProperty(TimeValue value) : base(PropertyType.TransitionDelay, value)
    {
    }

    /// <summary>
    /// Only the first term is read, and any later terms are ignored. An empty list makes the
    /// indexer throw.
    /// </summary>
    internal override TimeValue Parse(IList<CssTerm> terms)
    {
        return new TimeValue(terms[0]);
    }

    protected override PropertyBase<TimeValue> CreateInstance()
    {
        return new TransitionDelayProperty();
    }

    public static TransitionDelayProperty CreateDefault()
    {
        return new TransitionDelayProperty(TimeValue.CreateDefault());
    }
}
