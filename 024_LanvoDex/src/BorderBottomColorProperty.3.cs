/*
 * Models the CSS border-bottom-color property as a ColorValue property, passing
 * PropertyType.BorderBottomColor to the base whether built from parsed terms, a Color or a
 * CssNamedColor.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class BorderBottomColorProperty : CssProperty3<ColorValue>
{
    #region Constructor

    internal BorderBottomColorProperty(CssTerm A_0, IList<CssTerm> A_1)
        : base(PropertyType.BorderBottomColor, A_0, A_1)
    {
    }

    internal BorderBottomColorProperty(Color A_0)
        : base(PropertyType.BorderBottomColor, new ColorValue(CssTerm.yqe(), A_0))
    {
    }

    internal BorderBottomColorProperty(CssNamedColor A_0)
        : base(PropertyType.BorderBottomColor, new ColorValue(CssTerm.yqe(), A_0))
    {
    }

    private BorderBottomColorProperty()
    {
    }

    /// <summary>
    /// Gives the base class an empty instance of this exact subtype through the private
    /// parameterless constructor.
    /// </summary>
    protected override CssProperty3<ColorValue> CreateNew()
    {
        return new BorderBottomColorProperty();
    }

    internal static BorderBottomColorProperty CreateDefault()
    {
        // Builds the default from a default-constructed CssNamedColor via the named-colour
        // constructor.
        return new BorderBottomColorProperty(new CssNamedColor());
    }
    #endregion
}
