/*
 * Models the animation duration property as a single time value. Parse turns the first component
 * value into a TimeValue. The other constructors wrap a ready-made value or build an empty
 * instance, which Create returns. CreateDefault wraps TimeValue.qwh().
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationDurationProperty : PropertyBase<TimeValue>
{
    #region Construct

    internal AnimationDurationProperty(ComponentValue token, IList<ComponentValue> values)
        : base(PropertyType.AnimationDuration, token, values)
    {
    }

    private AnimationDurationProperty()
    {
    }

    internal AnimationDurationProperty(TimeValue value)
        : base(PropertyType.AnimationDuration, value)
    {
    }

    #endregion

    internal override TimeValue Parse(IList<ComponentValue> values)
    {
        // Only the first component value is read, and any later ones are not looked at here.
        return new TimeValue(values[0]);
    }

    #region G/S

    protected override PropertyBase<TimeValue> Create()
    {
        return new AnimationDurationProperty();
    }

    #endregion

    #region Constants

    public static AnimationDurationProperty CreateDefault()
    {
        return new AnimationDurationProperty(TimeValue.qwh());
    }

    #endregion
}
