/*
 * Tab width as a CssExpression property; no CreateValue override exists here, so reading tokens is
 * inherited, and the default is a unitless 8 with an empty source token, built fresh each time.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class TabSizeProperty : PropertyBase<CssExpression>
{
    internal TabSizeProperty(CssToken source, IList<CssToken> args)
        : base(PropertyType.TabSize, source, args)
    {
    }

    internal TabSizeProperty(CssExpression value)
        : base(PropertyType.TabSize, value)
    {
    }

    private TabSizeProperty()
    {
    }

    /// <summary>
    /// Returns a blank instance from the private constructor.
    /// </summary>
    protected override PropertyBase<CssExpression> CreateEmpty()
    {
        return new TabSizeProperty();
    }

    public static TabSizeProperty DefaultInstance
    {
        get
        {
            return new TabSizeProperty(new CssExpression(CssToken.Empty, new CssLength(8f, CssUnitType.Number)));
        }
    }
}
