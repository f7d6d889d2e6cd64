/*
 * Parses the animation-duration property into a DurationValue built from the first component
 * value. The base CssProperty drives parsing, using the blank instance from CreateValidator.
 * CreateDefault supplies a zero duration.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class AnimationDurationParser : CssProperty<DurationValue>
{
    internal AnimationDurationParser(ComponentValue2 token, IList<ComponentValue2> values)
        : base(PropertyType.AnimationDuration, token, values)
    {
    }

    private AnimationDurationParser()
    {
    }

    internal AnimationDurationParser(DurationValue value)
        : base(PropertyType.AnimationDuration, value)
    {
    }

    internal override DurationValue Parse(IList<ComponentValue2> values)
    {
        // Values after the first are not read here.
        return new DurationValue(values[0]);
    }

    protected override CssProperty<DurationValue> CreateValidator()
    {
        return new AnimationDurationParser();
    }

    public static AnimationDurationParser CreateDefault()
    {
        return new AnimationDurationParser(DurationValue.Zero());
    }
}
