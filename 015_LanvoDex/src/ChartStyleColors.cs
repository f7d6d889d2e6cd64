/*
 * Holds fixed per-accent color tables for chart styles, built once in the static constructor: six
 * theme accent colors and four arrays of six color modifiers. PercentageOf and FractionOf both
 * divide their argument by 100 before wrapping it, so the tables are written in percent.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ChartStyleColors
{
    internal static readonly ThemeColor[] AccentColors;

    internal static readonly ThemeColor[] PlaceholderColors;

    internal static readonly ColorModifier[] FirstShades;

    /// <summary>
    /// Refers to the same array instance as AccentColors, as does SecondShadeColors, so a change
    /// made through any of these names is seen through all three.
    /// </summary>
    internal static readonly ThemeColor[] FirstShadeColors;

    internal static readonly ColorModifier[] SecondShades;

    internal static readonly ThemeColor[] SecondShadeColors;

    internal static readonly ColorModifier[] ThirdShades;

    internal static readonly ThemeColor[] ThirdShadeColors;

    internal static readonly ColorModifier[] FourthShades;

    private ChartStyleColors()
    {
    }

    /// <summary>
    /// Example: PercentageOf(88.5) passes 0.885 to ColorSpaceInfo.FromDouble.
    /// </summary>
    internal static GammaFilter PercentageOf(double value)
    {
        return new GammaFilter(ColorSpaceInfo.FromDouble(value / 100.0));
    }

    internal static ClampScaleOperator FractionOf(double value)
    {
        return new ClampScaleOperator(ColorSpaceInfo.FromDouble(value / 100.0));
    }

    static ChartStyleColors()
    {
        AccentColors = new ThemeColor[6]
        {
            ThemeColor.Accent1,
            ThemeColor.Accent2,
            ThemeColor.Accent3,
            ThemeColor.Accent4,
            ThemeColor.Accent5,
            ThemeColor.Accent6
        };
        // Six entries left at their default value; ThirdShadeColors shares this same array.
        PlaceholderColors = new ThemeColor[6];
        FirstShades = new ColorModifier[6]
        {
            PercentageOf(88.5),
            PercentageOf(55.0),
            PercentageOf(78.0),
            PercentageOf(92.5),
            PercentageOf(70.0),
            PercentageOf(30.0)
        };
        FirstShadeColors = AccentColors;
        // Left as six default entries, unlike the other shade arrays, which are filled with
        // modifiers.
        SecondShades = new ColorModifier[6];
        SecondShadeColors = AccentColors;
        ThirdShades = new ColorModifier[6]
        {
            FractionOf(50.0),
            FractionOf(50.0),
            FractionOf(50.0),
            FractionOf(50.0),
            FractionOf(50.0),
            FractionOf(50.0)
        };
        ThirdShadeColors = PlaceholderColors;
        FourthShades = new ColorModifier[6]
        {
            PercentageOf(5.0),
            PercentageOf(55.0),
            PercentageOf(78.0),
            PercentageOf(15.0),
            PercentageOf(70.0),
            PercentageOf(30.0)
        };
    }
}
