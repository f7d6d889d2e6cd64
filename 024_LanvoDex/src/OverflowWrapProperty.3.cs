/*
 * Defines the overflow-wrap property as an enum value, read from tokens or given directly, with
 * Normal as its default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 属性：溢出断开
/// </summary>
internal class OverflowWrapProperty : PropertyBase<OverflowWrap>
{
    internal OverflowWrapProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.OverflowWrap, token, tokens)
    {
    }

    internal OverflowWrapProperty(OverflowWrap value)
        : base(PropertyType.OverflowWrap, value)
    {
    }

    private OverflowWrapProperty()
    {
    }

    /// <summary>
    /// Uses the private constructor so that cloning keeps this exact type.
    /// </summary>
    protected override PropertyBase2<EnumValue<OverflowWrap>> CreateEmpty()
    {
        return new OverflowWrapProperty();
    }

    public static OverflowWrapProperty CreateNormal()
    {
        return new OverflowWrapProperty(OverflowWrap.Normal);
    }
}
