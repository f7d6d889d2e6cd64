/*
 * Represents the right border's style property, built from parsed CSS terms or a BorderStyle
 * value, and also supplies blank and none-styled instances.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderRightStyleProperty : CssProperty2<BorderStyle>
{
    internal BorderRightStyleProperty(CssTerm cas, IList<CssTerm> cas_list) : base(PropertyType.BorderRightStyle, cas, cas_list) 
    { 
    }
    private BorderRightStyleProperty() 
    { 
    }
    internal BorderRightStyleProperty
     (BorderStyle style) : base(PropertyType.BorderRightStyle, style) { }

    /// <summary>
    /// Uses the private parameterless constructor, so no property type or style is passed to the
    /// base here.
    /// </summary>
    protected override CssProperty3<CssValue2<BorderStyle>> CreateEmptyProperty()
    {
        return new BorderRightStyleProperty();
    }

    /// <summary>
    /// Gives a right border style of BorderStyle.None.
    /// </summary>
    public static BorderRightStyleProperty CreateNone()
    {
        return new BorderRightStyleProperty(BorderStyle.None);
    }
}
