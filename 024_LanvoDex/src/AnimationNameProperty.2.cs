/*
 * Represents the animation-name property as a PropertyBase over CssValue, built from parsed
 * component values or from a ready CssValue.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;


internal  class AnimationNameProperty : PropertyBase<CssValue>
{
    internal AnimationNameProperty(ComponentValue value0, IList<ComponentValue> valueMore)
        : base(PropertyType.AnimationName, value0, valueMore)
    {
    }

    private AnimationNameProperty()
    {
    }

    internal AnimationNameProperty(CssValue value0)
        : base(PropertyType.AnimationName, value0)
    {
    }


    internal override CssValue CreateValue(IList<ComponentValue> values)
    {
        // Only the first component value becomes the value; any later entries are ignored.
        return new CssValue(values[0]);
    }


    protected override PropertyBase<CssValue> CreateProperty()
    {
        // Returns a blank instance from the private parameterless constructor.
        return new AnimationNameProperty();
    }

    public static AnimationNameProperty CreateInitial()
    {
        return new AnimationNameProperty(CssValue.CreateInitial());
    }
}
