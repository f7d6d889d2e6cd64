/*
 * Describes the border-top-width property, built either from parsed terms or from a given
 * BorderWidthValue, with thin as its default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderWidthTopFactory : CssProperty<BorderWidthValue>
{
    internal BorderWidthTopFactory(CssTerm source, IList<CssTerm> values)
        : base(PropertyType.BorderTopWidth, source, values) { }

    internal BorderWidthTopFactory(BorderWidthValue value)
        : base(PropertyType.BorderTopWidth, value) { }

    private BorderWidthTopFactory() { }

    protected override CssProperty<BorderWidthValue> CreateInstance()
    {
        return new BorderWidthTopFactory();
    }

    /// <summary>
    /// Returns a new instance on each read, set to BorderWidthValue.Thin.
    /// </summary>
    public static BorderWidthTopFactory DefaultValue
    {
        get
        {
            return new BorderWidthTopFactory(BorderWidthValue.Thin);
        }
    }
}
