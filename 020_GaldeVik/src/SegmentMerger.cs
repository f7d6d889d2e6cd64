/*
 * Adds a barcode read to a list unless it continues an item already there.
 */
using GaldeVik;
using System;

internal abstract class SegmentMerger : FrequencyEncoder
{
    internal SegmentMerger(ScanImage source) : base(source)
    {
    }

    /// <summary>
    /// A candidate extends the first item with equal text and category whose end points 3 and 2 lie
    /// within 10 of the candidate's start points 0 and 1. The run trace along that item's row must
    /// also find fewer than two runs. The item then takes the candidate's points 2 and 3 and has
    /// its text appended, and the candidate is not added.
    /// </summary>
    internal override void Merge(PathBuilderList items, BarcodeItem candidate)
    {
        bool flag = false;
        foreach (BarcodeItem item in items)
        {
            if (string.Compare(item.Text(), candidate.Text()) != 0)
            {
                continue;
            }
            if (item.Category != candidate.Category)
            {
                continue;
            }
            double num = PointGeometry.Distance(item.Points()[3], candidate.Points()[0]);
            double num2 = PointGeometry.Distance(item.Points()[2], candidate.Points()[1]);
            if (num < 10.0 && num2 < 10.0)
            {
                RegionTracer tracer = new RegionTracer(item.Points()[3].X, item.Points()[3].Y, candidate.Points()[0].X, candidate.Points()[0].Y, Source(), (ScanOptions2)null, (Border)null);
                int row = Source().RowOf(item.GetBounds());
                RunList runs = tracer.ComputeRow(row);
                if (runs.Count < 2)
                {
                    flag = true;
                    item.Points()[2] = candidate.Points()[2];
                    item.Points()[3] = candidate.Points()[3];
                    item.AddText(candidate.Text());
                    break;
                }
            }
        }
        if (!flag)
        {
            items.Add(candidate);
        }
    }
}
