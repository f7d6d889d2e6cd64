/// <summary>
/// Theme shape whose effects come from a static table built once, with keys 1, 0x21 and 0x29 mapped
/// to Text1, Dark1 and Light1 theme colour sets. The constructor looks up the context's series
/// count as the key; other counts get whatever GetItem returns for that key.
/// </summary>
internal class ThemeColorMap : ThemedShapeBase
{
    private static readonly ChartItemTable styles;

    static ThemeColorMap()
    {
        styles = new ChartItemTable();
        styles.SetItem(1, new sprἪ(new OffsetColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1, (sprḧ)null)));
        styles.SetItem(0x21, new sprἪ(new OffsetColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, (sprḧ)null)));
        styles.SetItem(0x29, new sprἪ(new OffsetColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Light1, (sprḧ)null)));
    }

    public ThemeColorMap(ChartContext2 context) : base(context)
    {
        this.Effects(styles.GetItem(context.SeriesCount()));
    }
}
