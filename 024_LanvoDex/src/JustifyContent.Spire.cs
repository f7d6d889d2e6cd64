/*
 * Models the CSS justify-content property as an enum-valued property, passing its fixed
 * PropertyType to the EnumProperty base from either term-based or direct-value constructors.
 */
using System.Collections.Generic;

internal class JustifyContentProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.JustifyContent>
{
    internal JustifyContentProperty(CssTerm A_0, System.Collections.Generic.IList<CssTerm> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, A_0, A_1)
    {
    }

    internal JustifyContentProperty(LanvoDex.General.Paper.Css.Model.JustifyContent A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, A_0)
    {
    }

    private JustifyContentProperty()
    {
    }

    /// <summary>
    /// Override returning a blank instance of this same type through the private parameterless
    /// constructor.
    /// </summary>
    protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.JustifyContent>> CreateEmpty()
    {
        return new JustifyContentProperty();
    }

    /// <summary>
    /// Each call builds a new property set to FlexStart.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static JustifyContentProperty CreateFlexStart()
    {
        return new JustifyContentProperty(LanvoDex.General.Paper.Css.Model.JustifyContent.FlexStart);
    }
}
