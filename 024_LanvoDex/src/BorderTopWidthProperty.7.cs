/*
 * Declares the border-top-width property over BorderWidthValue. It can be built from parsed terms
 * or from a ready value, with PropertyType.BorderTopWidth passed to the base; CreateInstance
 * returns a blank instance and CreateDefault wraps BorderWidthValue.odd().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderTopWidthProperty : CssProperty<BorderWidthValue>
{
    internal BorderTopWidthProperty(CssTerm owner, IList<CssTerm> terms)
        : base(PropertyType.BorderTopWidth, owner, terms)
    {
    }
    internal BorderTopWidthProperty(BorderWidthValue value)
        : base(PropertyType.BorderTopWidth, value)
    {
    }
    private BorderTopWidthProperty()
    {
    }
    protected override CssProperty<BorderWidthValue> CreateInstance()
    {
        return new BorderTopWidthProperty();
    }
    public static BorderTopWidthProperty CreateDefault()
    {
        return new BorderTopWidthProperty(BorderWidthValue.odd());
    }
}
