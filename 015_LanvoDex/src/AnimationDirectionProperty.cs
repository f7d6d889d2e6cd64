/*
 * Represents the animation-direction declaration as a struct-valued property. Tokens or an enum
 * value go to the CssStructValue base, tagged with PropertyType.AnimationDirection. No ParseValue
 * override exists here, so the base handles parsing.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class AnimationDirectionProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.AnimationDirection>
{
    internal AnimationDirectionProperty(Token name, IList<Token> tokens) : base(PropertyType.AnimationDirection, name, tokens) { }

    /// <summary>
    /// Used only by CreateInstance, to give the base a blank instance.
    /// </summary>
    private AnimationDirectionProperty() { }

    internal AnimationDirectionProperty(LanvoDex.General.Paper.Css.Model.AnimationDirection value) : base(PropertyType.AnimationDirection, value) { }

    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.AnimationDirection>> CreateInstance()
    {
        return new AnimationDirectionProperty();
    }

    /// <summary>
    /// Each read builds a new instance set to Normal, so callers never share one object.
    /// </summary>
    public static AnimationDirectionProperty Initial
    {
        get { return new AnimationDirectionProperty(LanvoDex.General.Paper.Css.Model.AnimationDirection.Normal); }
    }
}
