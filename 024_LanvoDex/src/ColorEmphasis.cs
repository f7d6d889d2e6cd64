/*
 * Represents a text-emphasis colour as a CSS property of type TextEmphasisColor. It is built
 * either from a parsed CSS term with its inherited terms, or directly from a Color. CreateInstance
 * gives the base class a blank instance.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using System.Drawing;

internal class ColorEmphasis : CssProperty3
{
    /// <summary>
    /// 文本强调颜色
    /// </summary>
    /// <param name="current"></param>
    /// <param name="inheriteds"></param>
    internal ColorEmphasis(CssTerm current, IList<CssTerm> inheriteds)
        : base(PropertyType.TextEmphasisColor, current, inheriteds)
    {
    }

    private ColorEmphasis(ColorSpec palette)
        : base(PropertyType.TextEmphasisColor, palette)
    {
    }

    private ColorEmphasis() { }

    /// <summary>
    /// 创建文本强调颜色.
    /// </summary>
    /// <returns></returns>
    protected override CssProperty2<CssValue> CreateInstance()
    {
        return new ColorEmphasis();
    }

    internal static ColorEmphasis FromColor(Color color)
    {
        return new ColorEmphasis(new ColorSpec(color));
    }

    /// <summary>
    /// Builds a new object around an empty ColorSpec on every read, so no instance is shared
    /// between callers.
    /// </summary>
    internal static ColorEmphasis DefaultValue
    {
        get
        {
            return new ColorEmphasis(new ColorSpec());
        }
    }
}
