/*
 * Keeps one static table of default series layouts, filled once, and gives each instance the entry
 * stored under the slot number returned by its context's ahmj().
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class DefaultSeriesStyles : FillStyle2
{
    private static readonly SlotTable styles;

    static DefaultSeriesStyles()
    {
        styles = new SlotTable();
        styles.aizk(1, new ChartSeriesLayout(new ColorReference(0, ThemeColor.Text1, ColorFactory.mal(75d)), (LineStyle3)null, (ColorEffects)null));
        styles.aizk(33, new ChartSeriesLayout(new ColorReference(0, ThemeColor.Dark1, ColorFactory.mal(75d)), new LineStyle3(0, ThemeColor.Dark1, ColorFactory.mal(20d)), (ColorEffects)null));

        // Slots from 35 onward get one entry per ColorFactory.mac colour, and these entries differ
        // only in line colour.
        for (int i = 0; i < ColorFactory.mac.Length; i++)
        {
            styles.aizk(35 + i, new ChartSeriesLayout(new ColorReference(0, ThemeColor.Dark1, ColorFactory.mal(75d)), new LineStyle3(0, ColorFactory.mac[i], ColorFactory.mal(20d)), (ColorEffects)null));
        }

        // Slot 41 has no fill reference, only a line.
        styles.aizk(41, new ChartSeriesLayout((ColorReference)null, new LineStyle3(0, ThemeColor.Dark1, ColorFactory.mal(95d)), (ColorEffects)null));
    }

    public DefaultSeriesStyles(ChartContext3 context)
        : base(context)
    {
        jgw(styles.GetSlot(context.ahmj()));
    }
}
