/*
 * Builds a ChartStyle from a shared table of theme color references. The static constructor fills
 * the table once, with entries under keys 1, 33 and 41. Each instance initializes from the entry
 * found by its context's Theme.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class DefaultChartStyle : ChartStyle
{
    private static readonly ChartStyleTable Styles;

    static DefaultChartStyle()
    {
        Styles = new ChartStyleTable();
        Styles.Add(1, new ColorReference(new ColorRef(0, ThemeColor.Text1, ColorModifier.CreatePercentAmount(75d), 0d)));
        Styles.Add(33,
            new ColorReference(new ColorRef(0, ThemeColor.Dark1, ColorModifier.CreatePercentAmount(75d), 0d))
            );
        Styles.Add(41,
            new ColorReference(new ColorRef(0, ThemeColor.Light1, null, 0d))
            );
    }

    public DefaultChartStyle(ChartContext context)
        : base(context)
    {
        InitializeStyle(Styles[context.Theme]);
    }
}
