/*
 * Represents the animation timing function property: token input is parsed by handing the whole
 * token list to a TimingFunction, and CreateDefault wraps TimingFunction.CreateDefault.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class AnimationTimingProperty : ValueProperty<TimingFunction>
{
    internal AnimationTimingProperty(TokenReader token, IList<TokenReader> tokens)
        : base(PropertyType.AnimationTimingFunction, token, tokens)
    {
    }

    /// <summary>
    /// Parameterless constructor used only by CreateInstance below, which builds an instance with
    /// no type or value passed in.
    /// </summary>
    private AnimationTimingProperty()
    {
    }

    internal AnimationTimingProperty(TimingFunction value)
        : base(PropertyType.AnimationTimingFunction, value)
    {
    }

    internal override TimingFunction Parse(IList<TokenReader> tokens)
    {
        return new TimingFunction(tokens);
    }

    protected override ValueProperty<TimingFunction> CreateInstance()
    {
        return new AnimationTimingProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static AnimationTimingProperty CreateDefault()
    {
        return new AnimationTimingProperty(TimingFunction.CreateDefault());
    }
}
