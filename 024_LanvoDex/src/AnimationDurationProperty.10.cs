/*
 * Holds an animation duration as a TimeValue, built either from parsed terms or from a ready
 * value, with a fresh all-default instance as its initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationDurationProperty:PropertyBase<TimeValue>
{
    internal AnimationDurationProperty(CssValue3 value,IList<CssValue3> terms):base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDuration,value,terms){}
    private AnimationDurationProperty(){}
    internal AnimationDurationProperty(TimeValue value):base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDuration,value){}
    internal override TimeValue ParseValue(IList<CssValue3> terms)
    {
        // Only the first term is read, so at least one term must be present; any further terms are
        // ignored here.
        return new TimeValue(terms[0]);
    }
    protected override PropertyBase<TimeValue> CreateDefault()
    {
        return new AnimationDurationProperty();
    }
    
    public static AnimationDurationProperty InitialValue
    {
        get
        {
            return new AnimationDurationProperty(TimeValue.AllDefault());
        }
    }
}
