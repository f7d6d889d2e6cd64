/// <summary>
/// Holds one static table of default chart style entries keyed by integer, and gives each instance
/// the entry whose key equals its context's SeriesCount as its Effects. The table is filled once in
/// the static constructor and shared by all instances. Each entry combines an optional
/// OffsetColorSet, a ColorSet and an optional ColorSetVariant. Their colors come from theme colors
/// such as Text1, Dark1 and Light1, or from the accent colors, sometimes with a percentage
/// modifier.
/// </summary>
internal class DefaultChartStyleTable : ThemedShapeBase {
    /// <summary>
    /// Shared by every instance and never replaced after the static constructor runs.
    /// </summary>
    private static readonly ChartItemTable Styles;

    /// <summary>
    /// The static constructor runs once, before the first instance is created, so every lookup sees
    /// a fully filled table.
    /// </summary>
    static DefaultChartStyleTable() {
        Styles = new ChartItemTable();
        // Keys come in runs of three (1–3, 9–11, 17–19, 25–27, 33–35, 41–43). Within a run, the
        // first two entries use a fixed theme color and the third uses the accent colors.
        Styles.SetItem(1, new ChartStyleEntry(new OffsetColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1, null), new ColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(25d)), null));
        Styles.SetItem(2, new ChartStyleEntry(new OffsetColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1, null), new ColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(5d)), null));
        Styles.SetItem(3, new ChartStyleEntry(new OffsetColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1, null), new ColorSet(0, SchemeColorTable.AccentColors, SchemeColorTable.ColorWithPercent(25d)), null));
        // From key 9 on, each entry also gets a ColorSetVariant based on Dark1. Keys 1–3 and 33–35
        // pass null for it.
        Styles.SetItem(9, new ChartStyleEntry(new OffsetColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1, null), new ColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(25d)), new ColorSetVariant(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
        Styles.SetItem(10, new ChartStyleEntry(new OffsetColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1, null), new ColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(5d)), new ColorSetVariant(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
        Styles.SetItem(11, new ChartStyleEntry(new OffsetColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1, null), new ColorSet(0, SchemeColorTable.AccentColors, SchemeColorTable.SchemeColorWithPercent(25d)), new ColorSetVariant(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
        // Keys 17–27 and 41–43 pass null for the OffsetColorSet. Their ColorSet uses first
        // argument 2 instead of 0.
        Styles.SetItem(17, new ChartStyleEntry(null, new ColorSet(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(25d)), new ColorSetVariant(1, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
        Styles.SetItem(18, new ChartStyleEntry(null, new ColorSet(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(5d)), new ColorSetVariant(1, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
        Styles.SetItem(19, new ChartStyleEntry(null, new ColorSet(2, SchemeColorTable.AccentColors, SchemeColorTable.SchemeColorWithPercent(25d)), new ColorSetVariant(1, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
        // Keys 17–19 use 1 as the first argument of ColorSetVariant, while keys 25–27 and 41–43
        // use 2.
        Styles.SetItem(25, new ChartStyleEntry(null, new ColorSet(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(25d)), new ColorSetVariant(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
        Styles.SetItem(26, new ChartStyleEntry(null, new ColorSet(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(5d)), new ColorSetVariant(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
        Styles.SetItem(27, new ChartStyleEntry(null, new ColorSet(2, SchemeColorTable.AccentColors, SchemeColorTable.SchemeColorWithPercent(25d)), new ColorSetVariant(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
        // Keys 33–35 use Dark1 or the accent colors for the offset set and plain Light1 with no
        // modifier for the ColorSet.
        Styles.SetItem(33, new ChartStyleEntry(new OffsetColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null), new ColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Light1, null), null));
        Styles.SetItem(34, new ChartStyleEntry(new OffsetColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null), new ColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Light1, null), null));
        Styles.SetItem(35, new ChartStyleEntry(new OffsetColorSet(0, SchemeColorTable.AccentColors, SchemeColorTable.SchemeColorWithPercent(25d)), new ColorSet(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Light1, null), null));
        Styles.SetItem(41, new ChartStyleEntry(null, new ColorSet(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(25d)), new ColorSetVariant(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
        // Key 42 differs from keys 26 and 41 by using Light1 with no modifier for its ColorSet.
        Styles.SetItem(42, new ChartStyleEntry(null, new ColorSet(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Light1, null), new ColorSetVariant(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
        Styles.SetItem(43, new ChartStyleEntry(null, new ColorSet(2, SchemeColorTable.AccentColors, SchemeColorTable.SchemeColorWithPercent(25d)), new ColorSetVariant(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
    }

    public DefaultChartStyleTable(ChartContext2 context)
        : base(context) {

        // SeriesCount is the lookup key. For example, a SeriesCount of 9 selects the entry with a
        // Text1 offset, Dark1 at 25 percent and a Dark1 variant. For counts not set above, such as
        // 4, Effects is whatever GetItem returns for an absent key.
        this.Effects = Styles.GetItem(context.SeriesCount);
    }
}
