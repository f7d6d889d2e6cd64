/*
 * Represents the animation-direction property with an enumerated value. The token constructor
 * hands the property token and the value tokens to the base constructor, and the value constructor
 * stores an AnimationDirection directly.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationDirectionProperty : EnumPropertyBase<AnimationDirection>
{
    internal AnimationDirectionProperty(CssToken other, IList<CssToken> value)
        : base(PropertyType.AnimationDirection, other, value) 
    {
    }

    private AnimationDirectionProperty()
        : base() 
    {
    }

    internal AnimationDirectionProperty(AnimationDirection value)
        : base (PropertyType.AnimationDirection, value) 
    {
    }

    protected override PropertyBase<StructValueNode<AnimationDirection>> CreateBlank() 
    {
        return new AnimationDirectionProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static AnimationDirectionProperty Initial() 
    {
        // The initial value is Normal, stored through the value constructor rather than read from
        // tokens.
        return new AnimationDirectionProperty (AnimationDirection.Normal);
    }
}
