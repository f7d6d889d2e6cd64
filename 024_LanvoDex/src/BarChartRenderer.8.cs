using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class BarChartRenderer : ChartRendererBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BarChartRenderer" /> class
    /// </summary>
    /// <param name="pServie">The chart element to be drawn</param>
    public BarChartRenderer(ChartElement pServie)
        : base(pServie)
    {
        m_barSeries = (ChartData)pServie;
    }

    /// <summary>
    /// Return if this service should draw horizontal or vertical bars
    /// </summary>
    private BarDirection Direction
    {
        get
        {
            return m_barSeries.iit();
        }
    }

    internal override void RenderGroupedSeries(RenderContext pRenderer, ChartDataContext pRenderingInfo)
    {
        switch (m_barSeries.iiw())
        {
            case Grouping.Clustered:
            case Grouping.Standard:
                this.DrawBarChart((CartesianPlaneRenderer)pRenderer, pRenderingInfo);
                break;
            case Grouping.PercentStacked:
            case Grouping.Stacked:
                this.DrawStackedBarChart((CartesianPlaneRenderer)pRenderer, pRenderingInfo);
                break;
            default:
                this.DrawBarChart((CartesianPlaneRenderer)pRenderer, pRenderingInfo);
                break;
        }

        kzr().nof(pRenderer, pRenderingInfo);
    }

    /// <summary>
    /// Draws the bars of all series side by side
    /// </summary>
    /// <param name="pRenderer">The renderer that is handling the operation</param>
    /// <param name="pRenderingInfo">The rendering info</param>
    private void DrawBarChart(CartesianPlaneRenderer pRenderer, ChartDataContext pRenderingInfo)
    {
        m_barsSize = pRenderer.ComputeScaledValue(m_barSeries.iij().Count, m_barSeries.iiu());

        PointF origin = pRenderer.__n9f14025af0065b30e47e23eb();
        for (int seriesIndex = 0; seriesIndex < m_barSeries.iij().Count; seriesIndex++)
        {
            ChartSeries service = (ChartSeries)m_barSeries.iij()[seriesIndex];

            for (int i = 0; i < service.alyi(); i++)
            {
                AxisLabel xValue = service.alyf().aokv(i);
                AxisLabel yValue = service.alyg().aokv(i);

                PointF pt2 = origin;
                if (xValue != null && yValue != null)
                {
                    pt2 = pRenderer.__n86e50149658661312a9e0b35(xValue.__n5feceb66ffc86f38d952786c(), yValue.__n5feceb66ffc86f38d952786c());
                }
                this.DrawBarRectangle(m_barSeries.iij().Count, seriesIndex, i, origin, pt2, service, pRenderingInfo);
            }
        }
    }

    /// <summary>
    /// Draw bar charts with bars stacked on top of each other
    /// </summary>
    private void DrawStackedBarChart(CartesianPlaneRenderer pRenderer, ChartDataContext pRenderingInfo)
    {
        m_barsSize = pRenderer.ComputeScaledValue(1, m_barSeries.iiu());
        PointF[] origin = CreateStackedBarReferences(m_barSeries, pRenderer);

        foreach (ChartSeries serie in m_barSeries.iij())
        {
            for (int i = 0; i < serie.alyi(); i++)
            {
                AxisLabel xValue = serie.alyf().aokv(i);
                AxisLabel yValue = serie.alyg().aokv(i);

                PointF pt2 = xValue != null && yValue != null ? pRenderer.__n86e50149658661312a9e0b35(xValue.__n5feceb66ffc86f38d952786c(), yValue.__n5feceb66ffc86f38d952786c()) : origin[i];

                this.DrawBarRectangle(1, 0, i, origin[i], pt2, serie, pRenderingInfo);
                origin[i] = pt2;
            }
        }
    }

    /// <summary>
    /// Creates the starting point of every stacked bar
    /// </summary>
    private static PointF[] CreateStackedBarReferences(ChartData pBarSeries, CartesianPlaneRenderer pRenderer)
    {
        PointF[] references = new PointF[pBarSeries.iip()];
        PointF start = pRenderer.__n86e50149658661312a9e0b35(pBarSeries.__nd4735e3a265e16eee03f5971().tap(), 0f);

        for (int i = 0; i < references.Length; i++)
        {
            references[i] = start;
        }
        return references;
    }

    private void DrawBarRectangle(int pBarCount, int barIndex, int pCategoryIndex, PointF pt1, PointF pt2, ChartSeries currentSeries, ChartDataContext pInfo)
    {
        RectangleF barRectangle = CalculateBarRectangle(pBarCount, barIndex, pt1, pt2);
        ArcPath rect = ArcPath.ida(barRectangle);
        ChartMath.afmh(rect, currentSeries.alyp().qev(pCategoryIndex).won(), (ColorPalette)pInfo.aeck().nqy(), currentSeries.alxz());

        pInfo.aecj().icp(rect);

        BarElement barInfo =
            BarElement.alxf(pCategoryIndex, currentSeries, m_barSeries, pInfo, barRectangle, pt1, pt2);
        this.__n5feceb66ffc86f38d952786c(barInfo);
    }

    /// <summary>
    /// Calculates the Bar Rectangle for bar rendering
    /// </summary>
    /// <param name="pBarCount">The drawn bar count</param>
    /// <param name="pBarIndex">Bar drawing index</param>
    /// <param name="pt1">The reference value point in pixels</param>
    /// <param name="pt2">Value relative point converted to pixels</param>
    /// <returns>the bars rectangle</returns>
    private RectangleF CalculateBarRectangle( int pBarCount, int pBarIndex, PointF pt1, PointF pt2 )
    {
        float height = m_barsSize * pBarCount;
        float x = 0, y = 0, width = 0, widthHeight = 0;
        float offset = m_barSeries.__nd4735e3a265e16eee03f5971().tau()
            ? height - m_barsSize * ( pBarIndex + 1 )
            : m_barsSize * pBarIndex;

        if ( Direction == BarDirection.Column )
        {
            x = pt2.X - height / 2f + offset;
            y = pt2.Y;
            width = m_barsSize;
            widthHeight = pt1.Y - pt2.Y;
        }
        else
        {
            x = pt1.X;
            y = pt2.Y + height / 2f - m_barsSize - offset;
            width = pt2.X - pt1.X;
            widthHeight = m_barsSize;
        }

        return new RectangleF( x, y, width, widthHeight );
    }

    /// <summary>
    /// The bar chart data
    /// </summary>
    private ChartData m_barSeries;

    /// <summary>
    /// The size of a single bar
    /// </summary>
    private float m_barsSize;
}//end BarChartRenderer
