/*
 * Holds a CSS border-top-style property whose value is a BorderStyle. It can be built from token
 * readers or from a direct value, and CreateEmpty gives the base class a blank instance. S_Default
 * returns a new None-valued instance on every access.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class BorderTopStyleSpecification : CssEnumProperty<BorderStyle>
{
    internal BorderTopStyleSpecification(TokenReader oriPropertyData, IList<TokenReader> mulPropertyDatas)
        : base(PropertyType.BorderTopStyle, oriPropertyData, mulPropertyDatas)
    {
    }

    /// <summary>
    /// This constructor is private, so only CreateEmpty uses it.
    /// </summary>
    private BorderTopStyleSpecification() { }

    internal BorderTopStyleSpecification(BorderStyle data)
        : base(PropertyType.BorderTopStyle, data)
    {
    }

    protected override ValueProperty<CssValue3<BorderStyle>> CreateEmpty()
    {
        return new BorderTopStyleSpecification();
    }

    public static BorderTopStyleSpecification S_Default
    {
        get
        {
            return new BorderTopStyleSpecification(BorderStyle.None);
        }
    }
}
