/*
 * Defines the nav-left property. Parse hands the token list to a CssValueParser seeded with ikz()
 * and wraps its aaom() result in a NavigationValue. Initial() builds the default from
 * NavigationValue.npv() through a private constructor, and CreateEmpty uses the parameterless one.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class NavLeftProperty : PropertyBase<NavigationValue>
{
     #region ctors

    internal NavLeftProperty(CssToken unparsed, IList<CssToken> tokens)
        : base(PropertyType.NavLeft, unparsed, tokens)
    {
    }

    private NavLeftProperty(NavigationValue value)
        : base(PropertyType.NavLeft, value)
    {
    }

    private NavLeftProperty()
    {
    }
    #endregion

    internal override NavigationValue Parse(IList<CssToken> tokens)
    {
        CssValueParser parser=new CssValueParser(this.ikz(),tokens);
        return new NavigationValue(parser.aaom());
    }

    protected override PropertyBase<NavigationValue> CreateEmpty()
    {
        return new NavLeftProperty();
    }

    #region static

    internal static NavLeftProperty Initial()
    {
        return new NavLeftProperty(NavigationValue.npv());
    }

    #endregion

}
