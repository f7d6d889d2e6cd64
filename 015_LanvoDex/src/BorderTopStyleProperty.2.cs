/*
 * Represents the top border style as an enum-valued property over BorderStyle; EnumProperty does
 * the parsing and storage, and this class only fixes the property type, supplies blank instances
 * and sets the default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 表示指定元素的上边框样式。
/// </summary>
internal class BorderTopStyleProperty : EnumProperty<BorderStyle>
{
    /// <summary>
    /// 初始化 <see cref="BorderTopStyleProperty"/> 类的新实例。
    /// </summary>
    internal BorderTopStyleProperty(TokenReader value, IList<TokenReader> values)
        : base(PropertyType.BorderTopStyle, value, values)
    {
    }

    private BorderTopStyleProperty()
    {
    }

    internal BorderTopStyleProperty(BorderStyle value)
        : base(PropertyType.BorderTopStyle, value)
    {
    }

    protected override TypedStyleProperty<EnumPropertyValue<BorderStyle>> CreateInstance()
    {
        return new BorderTopStyleProperty();
    }

    public static BorderTopStyleProperty CreateDefault()
    {
        // The default is BorderStyle.None.
        return new BorderTopStyleProperty(BorderStyle.None);
    }
}
