/*
 * Max-width property holding a MaxWidthValue, built from tokens or from a ready value.
 * CreateDefault wraps MaxWidthValue.wgb(), and CreateEmpty returns the private blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MaxWidthProperty : PropertyBase<MaxWidthValue>
{
    internal MaxWidthProperty(CssToken token, IList<CssToken> values) : base(PropertyType.MaxWidth, token, values)
    {
    }

    internal MaxWidthProperty(MaxWidthValue value) : base(PropertyType.MaxWidth, value)
    {
    }

    private MaxWidthProperty()
    {
    }

    protected override PropertyBase<MaxWidthValue> CreateEmpty()
    {
        return new MaxWidthProperty();
    }

    public static MaxWidthProperty CreateDefault()
    {
        return new MaxWidthProperty(MaxWidthValue.wgb());
    }
}
