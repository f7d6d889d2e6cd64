/*
 * Holds the Icon CSS property as a CssImageValue, starting from CssImageValue.NoneValue.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class IconProperty : CssProperty<CssImageValue>
{
    private IconProperty()
    {

    }

    internal IconProperty( ComponentValue2 expression, IList<ComponentValue2> style)
        : base(PropertyType.Icon, expression, style)
    {

    }

    internal IconProperty(CssImageValue value)
        : base(PropertyType.Icon, value)
    {

    }

    /// <summary>
    /// Unlike CueAfter, no token type is checked here. Whatever the first token is, keyword or url,
    /// it is passed straight to the CssImageValue constructor.
    /// </summary>
    internal override CssImageValue Parse( IList<ComponentValue2> list)
    {
        CssTokenReader parser = new CssTokenReader(Expression, list);
        ComponentValue2 token = parser.BaseToken;
        return new CssImageValue(token);
    }

    protected override CssProperty<CssImageValue> CreateInstance()
    {
        return new IconProperty();
    }

    public static IconProperty CreateInitial()
    {
        return new IconProperty(CssImageValue.NoneValue);
    }
}
