/*
 * Enum-valued property over Resize: EnumProperty does the parsing and storage, and this class
 * fixes the property type to PropertyType.Resize, builds blank instances and sets the default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// 表示指定元素的收缩方式。
/// </summary>
internal class ResizeProperty : EnumProperty<Resize>
{
    /// <summary>
    /// 初始化 <see cref="ResizeProperty"/> 类的新实例。
    /// </summary>
    internal ResizeProperty(TokenReader value, IList<TokenReader> values)
        : base(PropertyType.Resize, value, values)
    {
    }

    /// <summary>
    /// 初始化 <see cref="ResizeProperty"/> 类的新实例。
    /// </summary>
    internal ResizeProperty(Resize value)
        : base(PropertyType.Resize, value)
    {
    }

    private ResizeProperty()
    {
    }

    /// <summary>
    /// Returns a parameterless instance of the concrete type for the base class to fill.
    /// </summary>
    protected override TypedStyleProperty<EnumPropertyValue<Resize>> CreateInstance()
    {
        return new ResizeProperty();
    }

    public static ResizeProperty CreateDefault()
    {
        // The default is Resize.None.
        return new ResizeProperty(Resize.None);
    }
}
