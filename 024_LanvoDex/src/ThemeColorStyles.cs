/// <summary>
/// Sets a series colour by looking up the context's style id in a shared table. The static
/// constructor builds that table once: id 1 maps to theme Text1, 33 to Dark1, 35 to Dark1 shaded by
/// 25, and 41 to Light1, none with an outline or fill. Each instance passes its looked-up entry to
/// SetColor during construction.
/// </summary>
internal class ThemeColorStyles : ChartDataSeries
{
    private static readonly ColorMapTable StyleTable;

    static ThemeColorStyles()
    {
        ColorMapTable table = new ColorMapTable();
        table.Add(1, new ColorMapEntry(new ThemeColorSpec(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1, (ColorModifier)null), (OutlineStyle)null, (FillStyle)null));
        table.Add(33, new ColorMapEntry(new ThemeColorSpec(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, (ColorModifier)null), (OutlineStyle)null, (FillStyle)null));
        table.Add(35, new ColorMapEntry(new ThemeColorSpec(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, (ColorModifier)LuminanceModifier.Shade(25.0)), (OutlineStyle)null, (FillStyle)null));
        table.Add(41, new ColorMapEntry(new ThemeColorSpec(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Light1, (ColorModifier)null), (OutlineStyle)null, (FillStyle)null));
        ThemeColorStyles.StyleTable = table;
    }

    public ThemeColorStyles(RenderContext3 context)
        : base(context)
    {
        this.SetColor(ThemeColorStyles.StyleTable.Get(context.StyleId()));
    }
}
