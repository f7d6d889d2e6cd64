/*
 * Ties the AnimationFillMode enum to its CSS property through CssStructValue. A value comes either
 * from declaration tokens or from an enum member, and the default is None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationFillModeProperty : CssStructValue<AnimationFillMode>
{
    internal AnimationFillModeProperty(Token expression, IList<Token> original) : base(PropertyType.AnimationFillMode, expression, original) { }
    private AnimationFillModeProperty() { }
    internal AnimationFillModeProperty(AnimationFillMode AnimationFillMode) : base(PropertyType.AnimationFillMode, AnimationFillMode) { }

    protected override CssPropertyValue<StructValue<AnimationFillMode>> CreateInstance()
    {
        return new AnimationFillModeProperty();
    }

    /// <summary>
    /// Each call returns a new instance holding AnimationFillMode.None.
    /// </summary>
    public static AnimationFillModeProperty CreateDefault()
    {
        return new AnimationFillModeProperty(AnimationFillMode.None);
    }

}
