/*
 * Models the animation-duration property on top of PropertyBase2: tokens are parsed into a
 * DurationValue, and CreateInitial wraps DurationValue's own initial value.
 */
using System.Collections.Generic;

internal class AnimationDurationProperty : PropertyBase2<DurationValue>
{
    internal AnimationDurationProperty(CssToken nameToken, IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDuration, nameToken, tokens)
    {
    }

    private AnimationDurationProperty()
    {
    }
    
    internal AnimationDurationProperty(DurationValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDuration, value)
    {
    }
    
    internal override DurationValue ParseValue(IList<CssToken> tokens)
    {
        // Only the first token is used, and this method does not look at any tokens after it.
        return new DurationValue(tokens[0]);
    }
    
    protected override PropertyBase2<DurationValue> CreateDefault()
    {
        return new AnimationDurationProperty();
    }
    
    public static AnimationDurationProperty CreateInitial()
    {
        return new AnimationDurationProperty(DurationValue.CreateInitial());
    }
}
