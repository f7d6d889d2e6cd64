/*
 * Scatter chart whose style and axis IDs live in its attribute set; the X and Y axes are looked up
 * by ID in the chart's axis collection.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ScatterChart2 : ChartBase, IAxisProvider
{
  internal override DmlChartType GetChartType()
  {
    return DmlChartType.ScatterChart;
  }

  internal ScatterStyle GetScatterStyle()
  {
    return (ScatterStyle) this.Attributes().GetValue(DmlChartAttrs.ScatterStyle);
  }

  internal void SetScatterStyle(ScatterStyle value)
  {
    this.Attributes().SetValue(DmlChartAttrs.ScatterStyle, value);
  }

  public ChartAxis GetXAxis()
  {
    return this.Axes().FindById((int) this.Attributes().GetValue(DmlChartAttrs.AxIdX));
  }

  public ChartAxis GetYAxis()
  {
    return this.Axes().FindById((int) this.Attributes().GetValue(DmlChartAttrs.AxIdY));
  }

  /// <summary>
  /// Callers asking this provider for a category axis get the Y axis.
  /// </summary>
  ChartAxis IAxisProvider.GetCategoryAxis() => this.GetYAxis();
}
