/*
 * Represents the animation-duration property, whose value is a TimeValue. The token constructor
 * hands the source and raw tokens to PropertyBase, Parse builds the value from the first token
 * only, CreateInstance returns a parameterless instance, and CreateDefault wraps TimeValue.rtw().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class AnimationDurationProperty : PropertyBase<TimeValue>
{
    internal AnimationDurationProperty(ComponentValue source, IList<ComponentValue> tokens)
        :
        base(PropertyType.AnimationDuration, source, tokens)
    {
    }
    private AnimationDurationProperty()
        :
        base()
    {
    }
    internal AnimationDurationProperty(TimeValue value)
        :
        base(PropertyType.AnimationDuration, value)
    {
    }

    internal override TimeValue Parse(IList<ComponentValue> tokens)
    {
        // Any tokens after the first are ignored here, and an empty list fails at the indexer
        // before a TimeValue is built.
        return new TimeValue(tokens[0]);
    }

    protected override PropertyBase<TimeValue> CreateInstance()
    {
        return new AnimationDurationProperty();
    }

    public static AnimationDurationProperty CreateDefault()
    {
        return new AnimationDurationProperty(TimeValue.rtw());
    }


}
