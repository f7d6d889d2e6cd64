/*
 * Holds an animation play state as an enum-backed CSS property whose default instance is Running.
 * It has no parse override, so token parsing comes from StructCssProperty.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class AnimationPlayStateProperty : StructCssProperty<AnimationPlayState>
{
    internal AnimationPlayStateProperty(CssTokenReader token, IList<CssTokenReader> tokens) : base(PropertyType.AnimationPlayState, token, tokens)
    {
    }

    private AnimationPlayStateProperty() : base()
    {
    }

    internal AnimationPlayStateProperty(AnimationPlayState value) : base(PropertyType.AnimationPlayState, value)
    {
    }

    protected override TypedCssProperty<EnumPropertyValue<AnimationPlayState>> CreateEmpty26()
    {
        // Returns a bare instance from the private constructor, which passes no property type or
        // value to the base.
        return new AnimationPlayStateProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static AnimationPlayStateProperty CreateRunningAnimationPlayState()
    {
        return new AnimationPlayStateProperty(AnimationPlayState.Running);
    }
}
