/*
 * Represents the animation-duration CSS property; its computed value wraps only the first parsed
 * value, and GetInstance builds one seeded with CssValue3.rwl().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class AnimationDurationProperty : CssProperty<CssValue3>
{
    internal AnimationDurationProperty(CssValue2 value, IList<CssValue2> unparsedStyleValue) : base(PropertyType.AnimationDuration, value, unparsedStyleValue) { }

    private AnimationDurationProperty() { }

    internal AnimationDurationProperty(CssValue3 initialValue) : base(PropertyType.AnimationDuration, initialValue) { }

    internal override CssValue3 ComputeValue(IList<CssValue2> t)
    {
        // Values after the first are ignored; an empty list makes this index fail.
        return new CssValue3(t[0]);
    }
    protected override CssProperty<CssValue3> CreateEmpty()
    {
        return new AnimationDurationProperty();
    }

    public static AnimationDurationProperty GetInstance()
    {
        return new AnimationDurationProperty(CssValue3.rwl());
    }
}
