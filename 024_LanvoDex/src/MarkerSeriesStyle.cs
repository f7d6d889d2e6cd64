/*
 * Series style that gives each series index one of nine marker shapes in a fixed cycle. The
 * constructor passes jgw a layout built from ThemeCatalog for the context's ahmj() value. The two
 * overrides pass the index to jgw with values taken from jgv().ahnt() and jgv().ahnu().
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class MarkerSeriesStyle : FillStyle2
{
    private static readonly MarkerStyle[] markers = new MarkerStyle[] {MarkerStyle.Diamond,
                                                                       MarkerStyle.Square,
                                                                       MarkerStyle.Triangle,
                                                                       MarkerStyle.X,
                                                                       MarkerStyle.Star,
                                                                       MarkerStyle.Circle,
                                                                       MarkerStyle.Plus,
                                                                       MarkerStyle.Dot,
                                                                       MarkerStyle.Dash};

    public MarkerSeriesStyle(ChartContext3 context)
        : base(context)
    {
        jgw(new ChartSeriesLayout(ThemeCatalog.CreateSimpleVariant(context.ahmj()), ThemeCatalog.CreateRecord(context.ahmj(), false), ThemeCatalog.GetSlot(context.ahmj())));
    }

    internal override INodeCollection __n5feceb66ffc86f38d952786c(int index)
    {
        return jgw(index, jgv().ahnt().afad());
    }

    internal override INodeCollection GetLineFormat(int index)
    {
        return jgw(index, jgv().ahnu().afad());
    }

    internal MarkerStyle GetMarkerStyle(int index)
    {
        // Indices wrap every nine, so 10 maps to Square. A negative index leaves a negative
        // remainder, and the array access then throws.
        int i = index % 9;

        return markers[i];
    }
}
