/*
 * Lays out one row of axis labels. LayoutRow builds an ElementLayout for each tick whose wba value
 * is not the default and keeps the tallest height seen. Arrange then places the labels left to
 * right in equal-width slots, each centred in its slot. LayoutRow must run before Arrange, because
 * Arrange only reads the items that LayoutRow collected.
 */
using System;
using System.Collections;

internal class LineLayout
{
    private readonly AxisLabelLayout labelLayout;

    private readonly ChartSeries series;

    private readonly spr5982 frame;

    private readonly int index;

    private readonly ArrayList items = new ArrayList();

    private float height;

    internal LineLayout(AxisLabelLayout labelLayout, ChartSeries series, spr5982 frame, int index)
    {
        this.labelLayout = labelLayout;
        this.series = series;
        this.frame = frame;
        this.index = index;
        // Row height starts at the frame's height, so labels can only make it taller.
        height = frame.akjv().Height;
    }

    internal void LayoutRow(float width, AxisTick[] ticks, bool reverse)
    {
        if (!reverse)
        {
            for (int i = 0; i < ticks.Length; i++)
            {
                AxisTick tick = ticks[i];
                if (tick.wba() == default(DifferenceEntryType))
                {
                    continue;
                }
                spr6200 label = series.apty().asmo(tick.waz());
                ElementLayout layout = labelLayout.oci(width, label);
                items.Add(layout);
                height = Math.Max(height, layout.amoy().Height);
            }
            return;
        }
        // Works like the forward loop but visits ticks from last to first, so the items and their
        // slots come out in reverse order.
        for (int num = ticks.Length - 1; num >= 0; num--)
        {
            AxisTick tick = ticks[num];
            if (tick.wba() == default(DifferenceEntryType))
            {
                continue;
            }
            spr6200 label = series.apty().asmo(tick.waz());
            ElementLayout layout = labelLayout.oci(width, label);
            items.Add(layout);
            height = Math.Max(height, layout.amoy().Height);
        }
    }

    internal GraphicItemNode Arrange(float width, float left)
    {
        GraphicItemNode obj = new GraphicItemNode();
        obj.ihh(frame.akjw());
        float num = left;
        foreach (ElementLayout item in items)
        {
            if (!item.amow())
            {
                // Centres the label in its slot: a slot width of 50 and a label width of 30 give
                // an offset of 10 from the slot's left edge.
                float offsetX = (width - item.amoy().Width) / 2f;
                float offsetY = (height - item.amoy().Height) / 2f;
                item.amox().Transform().akov(num + offsetX, offsetY);
                obj.ihh(item.amox());
            }
            // The cursor moves on even for items skipped by amow, so their slots stay empty.
            num += width;
        }
        return obj;
    }

    internal int Index()
    {
        return index;
    }

    internal float TotalHeight()
    {
        return height;
    }
}
