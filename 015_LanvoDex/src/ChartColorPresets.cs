/// <summary>
/// Holds fixed color presets for charts, built once by the static constructor: the six accent theme
/// colors and six-entry tables of brightness and tint transforms. Several fields refer to the same
/// array instance rather than to copies. The fields are readonly, but the arrays they hold are
/// mutable, so an element written through one alias shows through every alias. The private
/// constructor keeps the class from being instantiated.
/// </summary>
internal class ChartColorPresets
{
    internal static readonly LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] AccentColors;
    internal static readonly LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] BlankThemeColors;
    internal static readonly ColorTransform[] BrightnessTransforms;
    internal static readonly LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] SeriesAccentColors;
    internal static readonly ColorTransform[] EmptyColorTransforms;
    internal static readonly LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] MarkerAccentColors;
    internal static readonly ColorTransform[] TintTransforms;
    internal static readonly LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] EmptyThemeColors;
    internal static readonly ColorTransform[] ShadeTransforms;

    private ChartColorPresets()
    {
    }

    /// <summary>
    /// Turns a percentage into a fraction before passing it to Coordinate2.wcp, so 88.5 becomes
    /// 0.885.
    /// </summary>
    internal static BrightnessColorTransform BrightnessColor(double percent)
    {
        return new BrightnessColorTransform(Coordinate2.wcp(percent / 100.0));
    }

    /// <summary>
    /// TintColor(50) passes 0.5 to Coordinate2.wcp.
    /// </summary>
    internal static TintColorTransform TintColor(double percent)
    {
        return new TintColorTransform(Coordinate2.wcp(percent / 100.0));
    }

    /// <summary>
    /// AccentColors and BlankThemeColors must be assigned before the lines that alias them, or the
    /// aliases would hold null.
    /// </summary>
    static ChartColorPresets()
    {
        AccentColors = new LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] { LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent1, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent3, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent4, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent5, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent6 };
        // Six entries, each left at the enum's default value.
        BlankThemeColors = new LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[6];
        BrightnessTransforms = new ColorTransform[] { BrightnessColor(88.5), BrightnessColor(55), BrightnessColor(78), BrightnessColor(92.5), BrightnessColor(70), BrightnessColor(30) };
        // Same array instance as AccentColors, not a copy, and the same holds for
        // MarkerAccentColors.
        SeriesAccentColors = AccentColors;
        // Six null transforms.
        EmptyColorTransforms = new ColorTransform[6];
        MarkerAccentColors = AccentColors;
        TintTransforms = new ColorTransform[] { TintColor(50), TintColor(50), TintColor(50), TintColor(50), TintColor(50), TintColor(50) };
        // Aliases BlankThemeColors.
        EmptyThemeColors = BlankThemeColors;
        // Differs from BrightnessTransforms only at index 0 (5 against 88.5) and index 3 (15
        // against 92.5), and each entry is a separate object.
        ShadeTransforms = new ColorTransform[] { BrightnessColor(5), BrightnessColor(55), BrightnessColor(78), BrightnessColor(15), BrightnessColor(70), BrightnessColor(30) };
    }
}
