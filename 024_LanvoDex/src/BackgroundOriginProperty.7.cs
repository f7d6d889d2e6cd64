/*
 * Represents the CSS background-origin property as an enumeration over Box values, built from CSS
 * terms or directly from a Box.
 */
#region Using Directives
using System.Collections.Generic;
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
#endregion

internal class BackgroundOriginProperty : EnumProperty<Box>
{    
    internal BackgroundOriginProperty(CssTerm A_0, IList<CssTerm> A_1)
        : base(PropertyType.BackgroundOrigin, A_0, A_1)
    { }

    internal BackgroundOriginProperty(Box A_0)
        : base(PropertyType.BackgroundOrigin, A_0)
    { }

    private BackgroundOriginProperty()
    { }

    public static BackgroundOriginProperty PaddingBoxValue
    {
        // A new instance is created on every read, so no instance is shared between callers.
        get { return new BackgroundOriginProperty(Box.PaddingBox); }
    }

    /// <summary>
    /// Returns a blank instance of this exact type through the private parameterless constructor.
    /// </summary>
    protected override CssProperty<CssValue2<Box>> CreateEmpty()
    {
        return new BackgroundOriginProperty();
    }
}
