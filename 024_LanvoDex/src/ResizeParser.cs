/*
 * Holds the resize property as a Resize enum value, built from tokens or a ready value, with
 * Create giving Resize.None as the default.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class ResizeParser : EnumProperty<Resize>
{
    internal ResizeParser(ComponentValue2 originalToken, IList<ComponentValue2> tokens) : base(PropertyType.Resize, originalToken, tokens)
    {
    }

    internal ResizeParser(Resize value) : base(PropertyType.Resize, value)
    {
    }

    private ResizeParser()
    {
    }

    /// <summary>
    /// Blank instance from the private constructor.
    /// </summary>
    protected override CssProperty<CssValue2<Resize>> __n5feceb66ffc86f38d952786c()
    {
        return new ResizeParser();
    }

    public static ResizeParser Create()
    {
        return new ResizeParser(Resize.None);
    }
}
