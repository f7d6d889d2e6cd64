/*
 * Static helpers that turn library values into System.Drawing values: font style flags, a
 * TransformMatrix copied from six spr᷿ values, and a Color2 built from an sprỹ with a chosen
 * alpha.
 */
using System.Drawing;

/// <summary>
/// 类型转换工具
/// </summary>
internal class GraphicsConverter
{
    /// <summary>
    /// 转换字型
    /// </summary>
    /// <param name="style"></param>
    /// <returns></returns>
    public static FontStyle ToDrawingFontStyle(LanvoDex.General.Paper.Font.Common.FontStyle style)
    {
        // Starts from Regular and ORs in each flag it finds, so Bold|Italic gives Bold|Italic; any
        // other input flags are dropped.
        FontStyle result = FontStyle.Regular;
        if ((style & LanvoDex.General.Paper.Font.Common.FontStyle.Bold) != 0)
        {
            result |= FontStyle.Bold;
        }

        if ((style & LanvoDex.General.Paper.Font.Common.FontStyle.Italic) != 0)
        {
            result |= FontStyle.Italic;
        }

        return result;
    }

    public static TransformMatrix CreateFontInfo(spr᷿ source)
    {
        return new TransformMatrix(
            source.ᜉ(),
            source.ᜊ(),
            source.ᜌ(),
            source.ᜍ(),
            source.ᜎ(),
            source.ᜏ()
            );
    }

    public static Color2 ToDrawingColor(sprỹ color, double alpha)
    {
        ColorRgb rgb = color as ColorRgb;
        if (rgb != null)
        {
            // Alpha is scaled to 0–255 and truncated by the cast: 1.0 gives 255 and 0.5 gives 127.
            return new Color2((int)(alpha * 255), (int)rgb.ᜂ(), (int)rgb.ᜄ(), (int)rgb.ᜃ());
        }

        // Any sprỹ that is not a ColorRgb gives Color2(0, 0, 0), and alpha is ignored.
        return new Color2(0, 0, 0);
    }
}
