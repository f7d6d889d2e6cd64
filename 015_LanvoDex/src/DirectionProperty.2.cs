using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// 表示方向， ltr 或 rtl。
/// </summary>
internal class DirectionProperty : EnumProperty<Direction>
{
    /// <summary>
    /// 初始化 <see cref="DirectionProperty"/> 类的新实例。
    /// </summary>
    internal DirectionProperty(TokenReader value, IList<TokenReader> values)
        : base(PropertyType.Direction, value, values)
    {
    }

    /// <summary>
    /// 初始化 <see cref="DirectionProperty"/> 类的新实例。
    /// </summary>
    internal DirectionProperty(Direction value)
        : base(PropertyType.Direction, value)
    {
    }

    private DirectionProperty()
    {
    }

    /// <summary>
    /// 获取指定样式值的结果处理实体。
    /// </summary>
    protected override TypedStyleProperty<EnumPropertyValue<Direction>> CreateInstance()
    {
        return new DirectionProperty();
    }

    /// <summary>
    /// 初始化 Ltr 方向值。
    /// </summary>
    public static DirectionProperty CreateDefault()
    {
        return new DirectionProperty(Direction.Ltr);
    }
}
