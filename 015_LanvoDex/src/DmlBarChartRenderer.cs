/*
 * Picks a chart style preset by the chart's ChartColorStyle. A static table, built once, maps the
 * ids 1, 33, 35 and 41 to ColorReference presets, and each new renderer looks up its id and stores
 * the result as Engine.
 */
using System.Linq;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

/// <summary>
/// The chart style that takes its colors from presets chosen by the chart's style id.
/// </summary>
internal class DmlBarChartRenderer : ChartStyle
{
    private static readonly ColorReferenceTable Default;

    static DmlBarChartRenderer()
    {
        Default = new ColorReferenceTable();
        Default.Add(1, new ColorReference(new DmlAnsiFonts(0, ThemeColor.Text1, Utility.GetHalfPoints(75.0)), null, null));
        Default.Add(33, new ColorReference(new DmlAnsiFonts(0, ThemeColor.Dark1, Utility.GetHalfPoints(75.0)), new DmlComplexScriptFont(0, ThemeColor.Dark1, Utility.GetHalfPoints(20.0)), null));
        ColorReferenceTable defaultProp = Default;
        // Id 35 pairs a Dark1 ANSI font with a complex-script font built from
        // Utility.DefaultThemeColors and a new one-element ColorItem array.
        int id = 35;
        DmlAnsiFonts defaultAnsi = new DmlAnsiFonts(0, ThemeColor.Dark1, Utility.GetHalfPoints(75.0));
        DmlComplexScriptFont defaultComplex = new DmlComplexScriptFont(0, Utility.DefaultThemeColors, new ColorItem[1]);
        defaultProp.Add(id, new ColorReference(defaultAnsi, defaultComplex, null));
        Default.Add(41, new ColorReference(null, new DmlComplexScriptFont(0, ThemeColor.Dark1, Utility.GetHalfPoints(95.0)), null));
    }

    #region Constructors
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="chart"></param>
    public DmlBarChartRenderer(ChartContext chart)
        : base(chart)
    {
        // Only ids 1, 33, 35 and 41 were added to the table above.
        this.Engine = Default.Get(chart.ChartColorStyle);
    }

    #endregion
}
