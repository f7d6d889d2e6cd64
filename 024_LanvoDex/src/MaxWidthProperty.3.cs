/*
 * Defines the max-width property over a LengthValue, built from tokens or a ready value. Its
 * default holds LengthValue.Undefined().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 属性 ：宽(最大宽)
/// </summary>
internal class MaxWidthProperty : PropertyBase2<LengthValue>
{
    internal MaxWidthProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.MaxWidth, token, tokens)
    {
    }

    internal MaxWidthProperty(LengthValue measure)
        : base(PropertyType.MaxWidth, measure)
    {
    }

    private MaxWidthProperty()
    {
    }

    /// <summary>
    /// Uses the private constructor so that cloning keeps this exact type.
    /// </summary>
    protected override PropertyBase2<LengthValue> CreateEmpty()
    {
        return new MaxWidthProperty();
    }

    public static MaxWidthProperty CreateDefault()
    {
        return new MaxWidthProperty(LengthValue.Undefined());
    }
}
