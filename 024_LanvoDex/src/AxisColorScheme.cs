/// <summary>
/// Builds one shared map from three color indices to the Text1, Dark1 and Light1 theme colors. Each
/// instance looks up the entry for its render context's color index and passes it to the base class
/// as its data source.
/// </summary>
internal class AxisColorScheme : SeriesBase
{
    private static readonly ThemeColorMap colorMap;

    static AxisColorScheme()
    {
        colorMap = new ThemeColorMap();
        colorMap.SetEntry(1, new ColorSchemeEntry(new ThemeColorReference(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1, null)));
        colorMap.SetEntry(33, new ColorSchemeEntry(new ThemeColorReference(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
        colorMap.SetEntry(41, new ColorSchemeEntry(new ThemeColorReference(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Light1, null)));
    }

    public AxisColorScheme(RenderContext context)
        : base(context)
    {
        DataSource(colorMap.GetEntry(context.GetColorIndex()));
    }
}
