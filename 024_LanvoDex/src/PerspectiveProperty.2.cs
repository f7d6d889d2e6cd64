/*
 * Represents the perspective property, holding a CssPerspective. Terms go through ComputeValue,
 * which walks them with a CssValueCursor and wraps the value it reads. CreateDefault returns a
 * bare instance, and Default wraps CssPerspective.ivm().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PerspectiveProperty
    : CssProperty<CssPerspective>
{
    internal PerspectiveProperty(CssTerm tokenValue, IList<CssTerm> values)
        : base(PropertyType.Perspective, tokenValue, values)
    { }

    internal PerspectiveProperty(CssPerspective position)
        : base(PropertyType.Perspective, position)
    { }

    private PerspectiveProperty()
        : base()
    { }

    internal override CssPerspective ComputeValue(IList<CssTerm> values)
    {
        // The cursor starts with itt() and the raw terms; its aclg() result becomes the
        // perspective value.
        CssValueCursor cursor = new CssValueCursor(itt(), values);
        return new CssPerspective(cursor.aclg());
    }

    protected override CssProperty<CssPerspective> CreateDefault()
    {
        return new PerspectiveProperty();
    }

    public static PerspectiveProperty Default
    {
        get { return new PerspectiveProperty(CssPerspective.ivm()); }
    }
}
