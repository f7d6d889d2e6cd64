/*
 * Represents the animation-duration property, whose value is a single TimeValue. It is built
 * either from parsed component values or directly from a TimeValue, and Initial() wraps
 * TimeValue.Initial().
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

class AnimationDurationProperty : PropertyBase<TimeValue>
{
    internal AnimationDurationProperty(ComponentValue2 firstValue, IList<ComponentValue2> nextValues) : base(PropertyType.AnimationDuration, firstValue, nextValues) { }
    private AnimationDurationProperty() { }
    internal AnimationDurationProperty(TimeValue value) : base(PropertyType.AnimationDuration, value) { }

    /// <summary>
    /// Only the first component value is read and any later ones are ignored. The list must hold at
    /// least one entry, because values[0] is read without a check.
    /// </summary>
    internal override TimeValue ParseValue(IList<ComponentValue2> values)
    {
        return new TimeValue(values[0]);
    }

    /// <summary>
    /// Returns an instance made by the private parameterless constructor, with no value supplied.
    /// </summary>
    protected override PropertyBase<TimeValue> CreateDefault()
    {
        return new AnimationDurationProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static AnimationDurationProperty Initial()
    {
        return new AnimationDurationProperty(TimeValue.Initial());
    }
}
