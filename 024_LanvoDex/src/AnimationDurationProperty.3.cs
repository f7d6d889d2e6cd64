/*
 * Models the animation-duration property as a single TimeValue, which is built either from parsed
 * CSS terms or from a ready-made value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class AnimationDurationProperty : PropertyBase<TimeValue>
{
    internal AnimationDurationProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.AnimationDuration, term, terms)
    {
    }

    private AnimationDurationProperty()
    {
    }

    internal AnimationDurationProperty(TimeValue value) : base(PropertyType.AnimationDuration, value)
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
        return new AnimationDurationProperty();
    }

    public static AnimationDurationProperty CreateDefault()
    {
        return new AnimationDurationProperty(TimeValue.CreateDefault());
    }
}
