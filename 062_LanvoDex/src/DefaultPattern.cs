/*
 * Gives a themed shape its effects by looking up the series count in a shared static table that
 * holds one entry, under key 1, whose three colour arguments are all null.
 */
using LanvoDex.General.Paper.Vector;
using LanvoDex.General.Paper.Vector.Brush;
using LanvoDex.General.Paper.Vector.Color;

internal class DefaultPattern : ThemedShapeBase
{
    private static readonly ChartItemTable Styles;

    static DefaultPattern()
    {
        DefaultPattern.Styles = new ChartItemTable();
        DefaultPattern.Styles.SetItem(1, new ThemeEffects((OffsetColorSet)null, (ColorSet)null, (ColorSetVariant)null));
    }

    public DefaultPattern(ChartContext2 context)
        : base(context)
    {
        this.Effects = DefaultPattern.Styles.GetItem(context.SeriesCount);
    }
}
