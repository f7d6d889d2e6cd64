/*
 * Keeps one static table of series layouts for slots 1 to 48, and each SlotCacheChart passes to
 * jgw the layout for its context's ahmj() slot. GetSlot falls back to the nearest lower slot that
 * is set. Since only slot 1 is set, every valid index from 1 to 48 gets that layout.
 */
using System;

internal class SlotCacheChart : FillStyle2
{
    private static readonly SlotTable slotTable;

    static SlotCacheChart()
    {
        slotTable = new SlotTable();
        slotTable.SetSlot(1, new ChartSeriesLayout((ColorReference)null, (LineStyle3)null, (ColorEffects)null));
    }

    public SlotCacheChart(ChartContext3 context) : base(context)
    {
        jgw(slotTable.GetSlot(context.ahmj()));
    }
}

internal class SlotTable
{
    /// <summary>
    /// Holds 49 entries so that indexes 1 to 48 map directly. Entry 0 is never read or written.
    /// </summary>
    private readonly ChartSeriesLayout[] slots = new ChartSeriesLayout[49];

    internal ChartSeriesLayout GetSlot(int index)
    {
        ValidateIndex(index);
        ChartSeriesLayout layout = null;
        int i = index;
        // Searches downward from the index and stops at the first slot that is set. It returns
        // null only if no slot from 1 up to the index is set.
        while (i >= 1 && layout == null)
        {
            layout = slots[i];
            i--;
        }
        return layout;
    }

    internal void SetSlot(int index, ChartSeriesLayout layout)
    {
        ValidateIndex(index);
        slots[index] = layout;
    }

    private static void ValidateIndex(int index)
    {
        if (index < 1 || index > 48)
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
    }
}
