using System;
using System.ComponentModel;

/// <summary>
/// 上下标对齐属性
/// </summary>
internal class VerticalAlignValue : PropertyBase
{
    /// <summary>
    /// 上下模式类型枚举
    /// </summary>
    internal enum OmlverticalAlignRunType
    {
        /// <summary>
        /// 正常模式
        /// </summary>
        [Description("baseline")]
        Baseline,

        /// <summary>
        /// 上标
        /// </summary>
        [Description("superscript")]
        Superscript,

        /// <summary>
        /// 下标
        /// </summary>
        [Description("subscript")]
        Subscript,

        /// <summary>
        /// 空值
        /// </summary>
        [Description("null value")]
        NullValue
    }

    /// <summary>
    /// 当前的修饰类型
    /// </summary>
    private OmlverticalAlignRunType _type = OmlverticalAlignRunType.NullValue;

    /// <summary>
    /// 初始化一个实体类的新实例。
    /// </summary>
    /// <param name="alignType">Type of the vertical align.</param>
    internal VerticalAlignValue(OmlverticalAlignRunType alignType)
    {
        _type = alignType;
    }

    /// <summary>
    /// 获取属性的数据
    /// </summary>
    public ChildNode[] GetAttributes()
    {
        return new ChildNode[]
        {
            new ChildNode("", _type)
        };
    }

    /// <summary>
    /// 获取实体类下的子项
    /// </summary>
    public NamedActionItem[] GetChildren()
    {
        return new NamedActionItem[0];
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    /// <param name="formatWriter">The format writer.</param>
    internal void Write(ElementContainer2 formatWriter)
    {
        switch (_type)
        {
            case OmlverticalAlignRunType.Subscript:
                formatWriter.AddDrawing(new PdfEntry("", ""));
                formatWriter.AddDrawing(new PdfEntry("", ""));
                return;
            case OmlverticalAlignRunType.Superscript:
                formatWriter.AddDrawing(new PdfEntry("", ""));
                formatWriter.AddDrawing(new PdfEntry("", ""));
                return;
            default:
                return;
        }
    }
}
