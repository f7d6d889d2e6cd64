/*
 * Models the animation timing function as a typed property holding a TimingFunction, built either
 * from CSS tokens or from a ready value. ParseValue turns the token list into that value,
 * CreateProperty gives the base class a blank instance through the private constructor, and
 * CreateInitial supplies the default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class AnimationTimingFunctionProperty : PropertyBase<TimingFunction>
{
    internal AnimationTimingFunctionProperty(CssToken A_0, IList<CssToken> A_1)
      : base(PropertyType.AnimationTimingFunction, A_0, A_1)
    {
    }

    private AnimationTimingFunctionProperty()
    {
    }

    internal AnimationTimingFunctionProperty(TimingFunction A_0)
      : base(PropertyType.AnimationTimingFunction, A_0)
    {
    }

    internal override TimingFunction ParseValue(
      IList<CssToken> A_0)
    {
        // The token list is passed on whole; this method adds no checks of its own.
        return new TimingFunction(A_0);
    }

    protected override PropertyBase<TimingFunction> CreateProperty()
    {
        return new AnimationTimingFunctionProperty();
    }

    public static AnimationTimingFunctionProperty CreateInitial()
    {
        return new AnimationTimingFunctionProperty(TimingFunction.CreateDefault());
    }
}
