using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal abstract class DmlChartBase
{
    private readonly AttributeStore attributes = new AttributeStore();

    private int axisIdCount;

    private int maxPointCount = -1;

    private AxisCollection plotter;

    private ChartSeriesBuilder seriesBuilder;

    internal abstract DmlChartType GetChartType();

    internal AxisCollection GetAxes()
    {
        return plotter;
    }

    internal DataPoint GetFirstSeries()
    {
        return (DataPoint)GetSeriesList()[0];
    }

    internal ArrayList GetSeriesList()
    {
        return
            (ArrayList)attributes.GetValue(DmlChartAttrs.Series);
    }

    internal bool GetVaryColors()
    {
        return (bool)GetAttributes().GetValue(DmlChartAttrs.VaryColors);
    }

    internal void SetVaryColors(bool value)
    {
        GetAttributes().SetValue(DmlChartAttrs.VaryColors, value);
    }

    internal ItemRegistry GetDataLabels()
    {
        return
            (ItemRegistry)GetAttributes().GetValue(DmlChartAttrs.DLbls);
    }

    internal void SetDataLabels(ItemRegistry value)
    {
        GetAttributes().SetValue(DmlChartAttrs.DLbls, value);
    }

    internal AttributeStore GetAttributes()
    {
        return attributes;
    }

    internal bool HasAxes()
    {
        DmlChartType dct = GetChartType();
        switch (dct)
        {
            case DmlChartType.AreaChart:
            case DmlChartType.Area3DChart:
            case DmlChartType.LineChart:
            case DmlChartType.Line3DChart:
            case DmlChartType.StockChart:
            case DmlChartType.RadarChart:
            case DmlChartType.ScatterChart:
            case DmlChartType.BarChart:
            case DmlChartType.Bar3DChart:
            case DmlChartType.SurfaceChart:
            case DmlChartType.Surface3DChart:
            case DmlChartType.BubbleChart:
                return true;
            case DmlChartType.PieChart:
            case DmlChartType.Pie3DChart:
            case DmlChartType.DoughnutChart:
            case DmlChartType.OfPieChart:
            default:
                return false;
        }
    }

    internal int GetMaxPointCount()
    {
        if (maxPointCount < 0)
            foreach (DataPoint i in GetSeriesList())
                maxPointCount = System.Math.Max(maxPointCount, i.GetValueCount());

        return maxPointCount;
    }

#if LANVODEX_015_CHART_FACTORY // the series renderer made by 015 ChartFactory.cs (listed in no project file, its renderers out); DrawPlane/RenderSeries/Draw, its only callers, are called by no built file (LegendLayout's call is under #if)
    private ChartSeriesBuilder GetSeriesBuilder()
    {
        if (seriesBuilder == null)
        {
            seriesBuilder = ChartFactory.CreateChart(this);
        }

        return seriesBuilder;
    }
#endif

    internal void AssignAxisId(int axisId)
    {
        switch (axisIdCount)
        {
            case 0:
                attributes.SetValue(DmlChartAttrs.AxIdX, axisId);
                break;
            case 1:
                attributes.SetValue(DmlChartAttrs.AxIdY, axisId);
                break;
            case 2:
                attributes.SetValue(DmlChartAttrs.AxIdZ, axisId);
                break;
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }

        axisIdCount++;
    }

    internal void SetAxes(AxisCollection value)
    {
        plotter = value;
    }

    internal void AddSeries(DataPoint series)
    {
        series.SetSeries(this);
        GetSeriesList().Add(series);
    }

    internal void ComputeStackedTotals()
    {
        Grouping a = (Grouping)GetAttributes().GetValue(DmlChartAttrs.Grouping);
        if (a == Grouping.Clustered || a == Grouping.Standard)
            return;

        bool percentStacked = a == Grouping.PercentStacked;
        float[] maximums = TextLayoutHelper.GetNormalizedValues(this);
        float[] accumulation = new float[GetMaxPointCount()];
        foreach (object a0 in GetSeriesList())
        {
            DataPoint b = (DataPoint)a0;
            SeriesData c = b.GetBubbleSizes();
            if (c.ActiveSeries.GetValueType() == DmlChartValueType.Numeric)
            {
                for (int d = 0; d < GetMaxPointCount(); d++)
                {
                    FormattedNumericValue e = (FormattedNumericValue)c.GetEntry(d);
                    string arg = e != null ? e.GetFormatCode() : null;
                    accumulation[d] += e != null ? e.GetValue() : 0.0f;
                    float a1 = percentStacked
                                   ? accumulation[d] / maximums[d]
                                   : accumulation[d];
                    c.ActiveSeries.AddValue(new FormattedNumericValue(d, a1, arg));
                }
            }
        }
    }

#if LANVODEX_015_CHART_FACTORY // the series renderer made by 015 ChartFactory.cs (listed in no project file, its renderers out); DrawPlane/RenderSeries/Draw, its only callers, are called by no built file (LegendLayout's call is under #if)
    internal void DrawPlane(IPlaneLayout layout, ChartRenderContext context)
    {
        GetSeriesBuilder().DrawPlane(layout, context);
    }

    internal void RenderSeries(LegendLayout layout, ChartRenderContext context)
    {
        GetSeriesBuilder().RenderSeries(layout, context);
    }

    internal void Draw(ChartRenderContext context)
    {
        GetSeriesBuilder().Draw(context);
    }
#endif
}
