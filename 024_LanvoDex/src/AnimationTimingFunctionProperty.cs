/*
 * Wraps a TimingFunction2 value as the animation-timing-function property, built either from
 * tokens handed to the base class or from a ready value. Header turns the source tokens into a
 * TimingFunction2, and CreateDefault wraps TimingFunction2's own default.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Spire.License;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Factory;

internal class AnimationTimingFunctionProperty : TypedProperty<TimingFunction2>
{
    internal AnimationTimingFunctionProperty(TokenReader token, IList<TokenReader> src) : base(PropertyType.AnimationTimingFunction, token, src)
    {

    }
    private AnimationTimingFunctionProperty()
    {
    }

    internal AnimationTimingFunctionProperty(TimingFunction2 val) : base(PropertyType.AnimationTimingFunction, val)
    {

    }

    internal override TimingFunction2 Header(IList<TokenReader> src)
    {
        return new TimingFunction2(src);
    }

    /// <summary>
    /// Returns a blank instance through the private parameterless constructor, so the base type can
    /// get a new object of this exact class.
    /// </summary>
    protected override TypedProperty<TimingFunction2> CreateEmpty()
    {
        return new AnimationTimingFunctionProperty();
    }

    public static AnimationTimingFunctionProperty CreateDefault()
    {
        return new AnimationTimingFunctionProperty(TimingFunction2.CreateDefault());
    }
}
