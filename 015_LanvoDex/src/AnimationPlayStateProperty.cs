/*
 * Wires the animation play state property into the shared enum-property handling by supplying its
 * property type. It also gives the base class a blank instance of this concrete type and provides
 * a default of Running.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class AnimationPlayStateProperty : EnumProperty<AnimationPlayState>
{
    internal AnimationPlayStateProperty(TokenReader reader, IList<TokenReader> tokens)
        : base(PropertyType.AnimationPlayState, reader, tokens)
    {
    }

    private AnimationPlayStateProperty()
    {
    }

    internal AnimationPlayStateProperty(AnimationPlayState value)
        : base(PropertyType.AnimationPlayState, value)
    {
    }

    /// <summary>
    /// Builds the blank instance with the private parameterless constructor, so the result has no
    /// property type or value of its own.
    /// </summary>
    protected override TypedStyleProperty<EnumPropertyValue<AnimationPlayState>> CreateInstance()
    {
        return new AnimationPlayStateProperty();
    }

    public static AnimationPlayStateProperty Default()
    {
        return new AnimationPlayStateProperty(AnimationPlayState.Running);
    }
}
