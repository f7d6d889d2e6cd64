/*
 * Lays out the bar rectangles for a chart's series, either side by side within each category or
 * stacked on one another. PlotBars picks the layout from the series grouping. The layout method
 * then computes a start and an end point for each data point and passes them to PlotBar, which
 * builds the rectangle with GetBarBounds, styles it and adds it to the model. Each layout sets the
 * per-bar size mbe before any bar is drawn, and GetBarBounds reads that value.
 */
using System.Drawing;

using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;


/// <summary>
/// Plots bar and column series as clustered or stacked bars.
/// </summary>
internal partial class BarChartPlotter : ChartPlotter
{
    /// <summary>
    /// init
    /// </summary>
    /// <param name="chart"></param>
    public BarChartPlotter(ChartContext2 chart)
        : base(chart)
    {
        // Every method below reads the series settings through this one reference, so the chart
        // must also implement IChartSeries or the cast throws.
        mbd = (IChartSeries)chart;
    }

    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection Direction
    {
        get 
        {
            return mbd.jqd();
        }
    }

    internal override void PlotBars(ChartData data, ChartModel model)
    {
        switch (mbd.jqg())
        {
            case Grouping.Clustered:
            case Grouping.Standard:
                PlotClustered((PlotArea)data, model);
                break;
            case Grouping.Stacked:
            case Grouping.PercentStacked:
                PlotStacked((PlotArea)data, model);
                break;
            // Any unrecognised grouping is drawn the same way as clustered bars.
            default:
                PlotClustered((PlotArea)data, model);
                break;
        }
        grr().qdy(data, model);
    }

    private void PlotClustered(PlotArea area, ChartModel model)
    {
        Series sd = null;
        int index = 0;
        // One slot is reserved per series, so each series gets its own position within a category.
        mbe = area.npc(mbd.euv().Count, mbd.jqe());
        System.Drawing.PointF est = area.__n5f9c4ab08cac7457e9111a30();
        for (int i = 0; i < mbd.euv().Count; i++)
        {
            sd = (Series)mbd.euv()[i];
            for (index = 0; index < sd.xlu(); index++)
            {
                ChartValueBase prevCatAge = sd.xlr().aevp(index);
                ChartValueBase curCatAge = sd.xls().aevp(index);
                System.Drawing.PointF st = est;
                // If either category value is null, the end point stays at the start point, which
                // gives a zero-length bar.
                if (prevCatAge != null && curCatAge != null)
                    st = area.__nb7a56873cd771f2c446d369b(prevCatAge.__n5feceb66ffc86f38d952786c(), curCatAge.__n5feceb66ffc86f38d952786c());
                PointF lt = st;
                PlotBar(mbd.euv().Count, i, index, est, lt, sd, model);
            }
        }
    }

    private void PlotStacked(PlotArea area, ChartModel model)
    {
        // There is a single slot because stacked bars share one position per category.
        mbe = area.npc(1, mbd.jqe());
        PointF[] times = CreateBasePoints(mbd, area);
        foreach (Series sd in mbd.euv())
        {
            for (int index = 0; index < sd.xlu(); index++)
            {
                ChartValueBase prevCatAge = sd.xlr().aevp(index);
                ChartValueBase curCatAge = sd.xls().aevp(index);
                System.Drawing.PointF st = prevCatAge != null && curCatAge != null ? area.__nb7a56873cd771f2c446d369b(prevCatAge.__n5feceb66ffc86f38d952786c(), curCatAge.__n5feceb66ffc86f38d952786c()) : times[index];
                PointF lt = st;
                PlotBar(1, 0, index, times[index], lt, sd, model);
                // This point is the next series' starting point. For example, if one series ends
                // at y=80, the next series' bar at that index starts at y=80.
                times[index] = lt;
            }
        }
    }

    private static PointF[] CreateBasePoints(IChartSeries series, PlotArea area)
    {
        // Every category starts from the same base point.
        PointF[] ret = new PointF[series.evb()];
        System.Drawing.PointF lastES = area.__nb7a56873cd771f2c446d369b(series.__nd4735e3a265e16eee03f5971().qfy(), 0);
        for (int i = 0; i < ret.Length; i++)
        {
            ret[i] = lastES;
        }
        return ret;
    }

    private void PlotBar(int length, int index, int pointIndex, PointF first, PointF second, Series series, ChartModel model)
    {
        System.Drawing.RectangleF rect = GetBarBounds(length, index, first, second);
        BarGeometry rec = BarGeometry.enh(rect);
        BarStyler.vzf(rec, series.xmb().wbc(pointIndex).svg(), (ChartStyle)model.vzy().mdt(), series.xll());
        model.vzx().emw((ExportResult)rec);

        BarShape bpe = BarShape.maz(pointIndex, series, (ChartContext2)mbd, model,
            rect, first, second);

        __n5feceb66ffc86f38d952786c(bpe);
    }

    private System.Drawing.RectangleF GetBarBounds(int length, int index, System.Drawing.PointF first, System.Drawing.PointF second)
    {
        float left = 0, top = 0, width = 0, height = 0;
        float aw = mbe * length;
        float offset;
        // When this flag is set, the slot order is reversed. For example, with mbe=10 and
        // length=3, aw is 30, and index 0 gets offset 20 instead of 0.
        if (mbd.__nd4735e3a265e16eee03f5971().qgd())
        {
            offset = aw - (mbe * (index + 1));
        }
        else
        {
            offset = mbe * index;
        }
        if (Direction == BarDirection.Column)
        {
            // The group of columns is centred on second.X. With aw=30, left is second.X - 15 +
            // offset.
            left = second.X - (aw / 2) + offset;
            width = mbe;
        }
        else
        {
            left = first.X;
            width = second.X - first.X;
        }
        if (Direction == BarDirection.Bar)
        {
            // Horizontal bars are centred on second.Y in the same way. Here the offset moves
            // upward, and mbe is subtracted so the bar sits above its slot edge.
            top = second.Y + (aw / 2) - mbe - offset;
            height = mbe;
        }
        else
        {
            top = second.Y;
            // This height is positive only when second lies above first in screen coordinates.
            height = first.Y - second.Y;
        }
        return new RectangleF(left, top, width, height);
    }
}
