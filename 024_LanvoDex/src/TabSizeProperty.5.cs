/*
 * Defines tab-size with a CssPerspective value, parsed by the CssProperty base since this class
 * has no Create override, and defaulting to a unitless 8.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TabSizeProperty : CssProperty<CssPerspective>
{
    #region Ctor

    internal TabSizeProperty(CssTerm token, IList<CssTerm> tokens)
        : base(PropertyType.TabSize, token, tokens)
    {
    }

    internal TabSizeProperty(CssPerspective value)
        : base(PropertyType.TabSize, value)
    {
    }

    TabSizeProperty()
    {
    }

    #endregion

    #region Properties

    protected override CssProperty<CssPerspective> CreateEmpty()
    {
        return new TabSizeProperty();
    }

    public static TabSizeProperty DefaultValue
    {
        get
        {
            // Each read returns a new property holding its own unitless 8 length.
            return new TabSizeProperty(new CssPerspective(CssTerm.Empty, new CssLength(8f, CssUnitType.Number)));
        }
    }

    #endregion
}
