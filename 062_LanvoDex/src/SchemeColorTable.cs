/// <summary>
/// Holds static six-entry tables of theme colors and color modifiers, one entry per accent slot,
/// meant to be read side by side. Two helpers turn a percentage into a fraction, for example 88.5
/// into 0.885, wrapped in a ScaleTransformer or a ClampOperation. The private constructor leaves
/// only the static members usable.
/// </summary>
class SchemeColorTable
{
    internal static readonly LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] 
        AccentColors = { 
          LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent1, 
          LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent2, 
          LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent3,
          LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent4,
          LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent5,
          LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Accent6};
    /// <summary>
    /// Six entries left at the enum's default value.
    /// </summary>
    internal static readonly LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[]
        BlankColors = new LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[6];
    /// <summary>
    /// Each percentage is divided by 100 before wrapping, so 55 becomes 0.55.
    /// </summary>
    internal static readonly ColorModifier[] LightTints = new ColorModifier[]{
        SchemeColorWithPercent(88.5), SchemeColorWithPercent(55), SchemeColorWithPercent(78), SchemeColorWithPercent(92.5), SchemeColorWithPercent(70), SchemeColorWithPercent(30), 
        };
    /// <summary>
    /// This shares the AccentColors array instance rather than copying it. Static initializers run
    /// in textual order, so this must stay below AccentColors or it would be null.
    /// </summary>
    internal static readonly LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[]
     LightColors = AccentColors;
    /// <summary>
    /// Six null modifiers, one per slot.
    /// </summary>
    internal static readonly ColorModifier[] MidTints = new ColorModifier[6];

    internal static readonly LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[]
     MidColors = AccentColors;
    /// <summary>
    /// Each slot gets its own ClampOperation over 0.5.
    /// </summary>
    internal static readonly ColorModifier[] DarkTints = new ColorModifier[]{
        ColorWithPercent(50), ColorWithPercent(50), ColorWithPercent(50), ColorWithPercent(50), ColorWithPercent(50), ColorWithPercent(50), 
        };
    /// <summary>
    /// Shares the BlankColors array, so the dark tints pair with default-valued colors.
    /// </summary>
    internal static readonly LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[]
          DarkColors = BlankColors;
    internal static readonly ColorModifier[] DarkerTints = new ColorModifier[]{
        SchemeColorWithPercent(5), SchemeColorWithPercent(55), SchemeColorWithPercent(78), SchemeColorWithPercent(15), SchemeColorWithPercent(70), SchemeColorWithPercent(30), 
        };

    private SchemeColorTable()
    {
    }

    internal static ScaleTransformer SchemeColorWithPercent(double percent)
    {
        return new ScaleTransformer(ScaledValue.FromValue(percent / 100));
    }
    internal static ClampOperation ColorWithPercent(double percent)
    {
        return new ClampOperation(ScaledValue.FromValue(percent / 100));
    }
}
