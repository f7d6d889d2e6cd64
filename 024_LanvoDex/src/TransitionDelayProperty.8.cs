/*
 * Holds a transition delay as a TimeValue, read from the first parsed term, with an all-default
 * TimeValue as its initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TransitionDelayProperty:PropertyBase<TimeValue>
{
    internal TransitionDelayProperty(CssValue3 value,IList<CssValue3> terms):base(LanvoDex.General.Paper.Css.Model.PropertyType.TransitionDelay,value,terms){}
    private TransitionDelayProperty(){}
    internal TransitionDelayProperty(TimeValue value):base(LanvoDex.General.Paper.Css.Model.PropertyType.TransitionDelay,value){}
    internal override TimeValue ParseValue(IList<CssValue3> terms)
    {
        // Later terms are ignored, and the list must hold at least one term.
        return new TimeValue(terms[0]);
    }
    
    protected override PropertyBase<TimeValue> CreateDefault()
    {
        return new TransitionDelayProperty();
    }
    public static TransitionDelayProperty InitialValue
    {
        get
        {
            // Each access builds a new property around TimeValue.AllDefault().
            return new TransitionDelayProperty(TimeValue.AllDefault());
        }
    }
}
