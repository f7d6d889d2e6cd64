/*
 * Ties the animation-direction property to the shared enum-property base: one constructor hands
 * name and tokens to the base, another wraps a direction already chosen, and CreateDefault gives
 * Normal.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class AnimationDirectionValue : EnumPropertyBase<AnimationDirection>
{
    internal AnimationDirectionValue(CssToken2 name, IList<CssToken2> tokens)
        : base(PropertyType.AnimationDirection, name, tokens)
    {
    }

    private AnimationDirectionValue()
    {
    }

    internal AnimationDirectionValue(AnimationDirection value)
        : base(PropertyType.AnimationDirection, value)
    {
    }

    /// <summary>
    /// Gives the base a blank instance of this exact property type, built with the private
    /// parameterless constructor.
    /// </summary>
    protected override CssPropertyBase<EnumValue<AnimationDirection>> CreateEmpty()
    {
        return new AnimationDirectionValue();
    }

    public static AnimationDirectionValue CreateDefault()
    {
        return new AnimationDirectionValue(AnimationDirection.Normal);
    }
}
