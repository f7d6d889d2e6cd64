/*
 * Draws bar or column series as rectangles on a chart page, laying them out side by side or
 * stacked according to the chart's grouping. Render picks RenderStandard or RenderStacked, and
 * each maps every data point to a screen point and hands a start and end point to draw_single_bar.
 * draw_single_bar sizes the rectangle through GetBarBounds, styles it, adds it to the page
 * elements and records its point info. The chosen layout method must set zerolinePosOffset before
 * any bar is sized. Once all bars are drawn, the inner renderer draws on top of them.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;


internal class BarChartRenderer : SeriesRendererBase
{
    #region Constructor
    public BarChartRenderer(ChartContext2 chart)
        : base(chart)
    {
        this.m_chart = (ChartModel)chart;
    }
    #endregion
    #region Properties
    ChartModel m_chart;
    /// <summary>
    /// Thickness of one bar slot along the category axis, recomputed on every render by the layout
    /// method.
    /// </summary>
    float zerolinePosOffset;

    private BarDirection Direction
    {
        get { return this.m_chart.GetBarDirection(); }
    }
    #endregion
    #region Method
    internal override void Render(RenderContext2 renderer, ChartContext parentStory)
    {
        switch (this.m_chart.GetGrouping())
        {
            case (Grouping.Stacked):
            case (Grouping.PercentStacked):
                RenderStacked((CartesianChartLayout)renderer, parentStory);
                break;
            case (Grouping.Clustered):
            case (Grouping.Standard):
            // Any grouping other than the two stacked kinds falls back to side-by-side bars.
            default:
                RenderStandard((CartesianChartLayout)renderer, parentStory);
                break;
        }
        this.GetInnerRenderer().Draw(renderer, parentStory);
    }

    void RenderStandard(CartesianChartLayout renderer, ChartContext parentStory)
    {

        // Each series gets its own slot of this width, so one category's cluster spans series
        // count times this value.
        this.zerolinePosOffset = renderer.ComputeScaledExtent(this.m_chart.GetSeries().Count, this.m_chart.GetGapWidth());
        PointF zeroPoint = renderer.GetZeroPoint();
        for (int barIdx = 0, barCount = this.m_chart.GetSeries().Count; barIdx < barCount; ++barIdx)
        {
            ChartSeries set = (ChartSeries)m_chart.GetSeries()[barIdx];
            for (int idx = 0; idx < set.GetPointCount(); idx++)
            {
                var vX = set.GetXValues().GetAt(idx);
                var vY = set.GetYValues().GetAt(idx);
                // When either value is missing, the end equals the zero point and the bar
                // collapses to zero size.
                PointF pt = (vX == null || vY == null) ?
                    zeroPoint :
                    renderer.GetPoint(vX.GetValue(), vY.GetValue());
                draw_single_bar(barCount, barIdx, idx, zeroPoint, pt, set, parentStory);
            }
        }
    }

    private void RenderStacked(CartesianChartLayout renderer, ChartContext parentStory)
    {
        ChartSeries set = null;
        int idx = -1;

        // The width is computed for a single series because all stacked segments share one slot.
        this.zerolinePosOffset = renderer.ComputeScaledExtent(1, m_chart.GetGapWidth());
        // lastPos is indexed by point index, so no series may have more points than the chart has
        // categories.
        PointF[] lastPos = get_startpos_group(m_chart, renderer);

        foreach (ChartSeries v in this.m_chart.GetSeries())
        {
            set = v;
            for (idx = 0; idx < set.GetPointCount(); idx++)
            {
                var vX = set.GetXValues().GetAt(idx);
                var vY = set.GetYValues().GetAt(idx);
                // A missing value reuses the previous top, which draws an empty segment and leaves
                // the stack height unchanged.
                PointF end = vX != null && vY != null ? renderer.GetPoint(vX.GetValue(), vY.GetValue()) : lastPos[idx];
                // Passing a count of 1 and index 0 puts every segment in the same full slot,
                // starting where the previous series ended.
                draw_single_bar(1, 0, idx, lastPos[idx], end, set, parentStory);
                lastPos[idx] = end;
            }
        }
    }

    static PointF[] get_startpos_group(ChartModel chart, CartesianChartLayout renderer)
    {
        PointF[] ret = new PointF[chart.GetCategoryCount()];
        // Bottom left
        PointF start = renderer.GetPoint(chart.GetAxis().GetMinimum(), 0f);
        for (int sIdx = 0; sIdx < ret.Length; ++sIdx)
        {
            ret[sIdx] = start;
        }
        return ret;
    }

    private void draw_single_bar(int setCount, int seriesIndex, int pointIndex, PointF start, PointF end, ChartSeries set, ChartContext parentStory)
    {

        RectangleF singleBar = this.GetBarBounds(setCount, seriesIndex, start, end);

        RectangleShape rect = RectangleShape.FromRectangle(singleBar);

        ShapeStyler.Apply(rect, set.GetDataPointOptions().GetAt(pointIndex).GetShapeProperties(), (PdfBrushInfo)parentStory.GetStyle().GetBrush(), set.GetSeriesIndex());//从图表中获取数据格式化,用于呈现PdfFillBrush

        parentStory.GetElements().Add((IPageElement)rect);
        BarPointInfo dataitem = BarPointInfo.Create(pointIndex, set, (ChartContext2)m_chart, parentStory, singleBar, start, end);
        this.AddPointInfo(dataitem);
    }

    private RectangleF GetBarBounds(int setCount, int seriesIndex, PointF start, PointF end)
    {
        float barX;
        float barY;

        // With a slot of 10 and 3 series the cluster is 30 wide; series 0 gets offset 0, or 30 -
        // 10 = 20 when the axis is reversed, which flips the series order.
        float barWidth = zerolinePosOffset * setCount;
        float barOffset = m_chart.GetAxis().IsReversed() ?
            (barWidth - zerolinePosOffset * (seriesIndex + 1)) :
            (zerolinePosOffset * seriesIndex);

        // Columns centre the cluster on end.X, while horizontal bars start at start.X and extend
        // toward end.X.
        barX = (Direction == BarDirection.Column) ?
            (end.X - barWidth / 2f + barOffset) :
            (start.X);

        // For horizontal bars the cluster is centred on end.Y by adding half its width, then moved
        // up by one slot and the offset so the rectangle's top edge lands in place.
        barY = (Direction == BarDirection.Bar) ?
            (end.Y + barWidth / 2f - zerolinePosOffset - barOffset) :
            (end.Y);

        float barWidth2 = (Direction == BarDirection.Column) ?
            zerolinePosOffset :
            (end.X - start.X);
        // Column height is start.Y - end.Y, which is positive when the end lies above the start in
        // screen coordinates.
        float barHeight2 = (Direction == BarDirection.Bar) ?
            zerolinePosOffset :
            (start.Y - end.Y);

        return new RectangleF(barX, barY, barWidth2, barHeight2);
    }
    #endregion

}
