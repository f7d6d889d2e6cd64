/// <summary>
/// A chart group that always reports the pie chart type and keeps its first slice angle as an int
/// in its attributes under FirstSliceAng.
/// </summary>
class PieChartGroup : ChartGroup
{
  internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType get_ChartType() {
    return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.PieChart;
  }

  internal virtual int get_FirstSliceAngle() {
    return (int)Attributes().Get(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.FirstSliceAng);
  }

  internal virtual void set_FirstSliceAngle(int angle) {
    Attributes().Set(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.FirstSliceAng, angle);
  }
}
