using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontSizeAdjustProperty : CssProperty<CssPerspective>
{
    internal FontSizeAdjustProperty(CssTerm owner, IList<CssTerm> terms)
        : base(PropertyType.FontSizeAdjust, owner, terms)
    {
    }
    internal FontSizeAdjustProperty(CssPerspective value)
        : base(PropertyType.FontSizeAdjust, value)
    {
    }
    private FontSizeAdjustProperty()
    {
    }
    /// <summary>
    /// The whole term list goes to the cursor, not just the first term, and the result of aclg() is
    /// wrapped in a new CssPerspective.
    /// </summary>
    internal override CssPerspective Parse(IList<CssTerm> terms)
    {
        return new CssPerspective(new CssValueCursor(itt(), terms).aclg());
    }
    protected override CssProperty<CssPerspective> CreateInstance()
    {
        return new FontSizeAdjustProperty();
    }
    public static FontSizeAdjustProperty CreateDefault()
    {
        return new FontSizeAdjustProperty(CssPerspective.ivm());
    }
}
