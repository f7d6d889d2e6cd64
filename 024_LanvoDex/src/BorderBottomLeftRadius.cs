/*
 * Models the bottom-left border radius property, either parsed from a declaration's terms into a
 * BorderRadiusValue or wrapped around a ready value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class BorderBottomLeftRadius : CssProperty<BorderRadiusValue>
{
    internal BorderBottomLeftRadius(CssTokenReader declaration, IList<CssTokenReader> terms)
        : base(PropertyType.BorderBottomLeftRadius, declaration, terms)
    {
    }

    internal BorderBottomLeftRadius(BorderRadiusValue value)
        : base(PropertyType.BorderBottomLeftRadius, value)
    {
    }

    /// <summary>
    /// Parameterless constructor, reachable only through CreateInstance below.
    /// </summary>
    private BorderBottomLeftRadius()
    {
    }

    internal override BorderRadiusValue Build(IList<CssTokenReader> terms)
    {
        // An empty term list is rejected here, so BorderRadiusValue never receives zero terms.
        if (terms.Count == 0) throw new CssSyntaxException(GetNotEnoughArgumentsMessage());

        return new BorderRadiusValue(terms);
    }

    protected override CssProperty<BorderRadiusValue> CreateInstance()
    {
        return new BorderBottomLeftRadius();
    }

    public static BorderBottomLeftRadius CreateDefault()
    {
        // The default instance wraps BorderRadiusValue's own default.
        return new BorderBottomLeftRadius(BorderRadiusValue.CreateDefault());
    }
}
