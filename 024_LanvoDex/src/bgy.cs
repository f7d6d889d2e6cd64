/// <summary>
/// Defines a pass-through effect processor that adds nothing beyond construction with a parent
/// context, and a line chart model whose settings live in its base attribute store. Each LineChart2
/// accessor reads or writes one DmlChartAttrs key through Attributes() and casts the stored object
/// to the expected type, so a missing or mistyped entry fails at the cast. Axes are not held
/// directly. The X and Y accessors read integer axis ids from attributes and resolve them through
/// Axes().GetById.
/// </summary>
class PassThroughEffect : EffectProcessorBase
{
public PassThroughEffect(ParentContext context) : base(context)
{
}
}
class LineChart2 : ChartModel, GroupSeriesView
{
[System.Runtime.CompilerServices.SpecialName]
internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType ChartType()
{
return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.LineChart;
}
[System.Runtime.CompilerServices.SpecialName]
internal AxisGroup DropLines()
{
return (AxisGroup)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.DropLines);
}
[System.Runtime.CompilerServices.SpecialName]
internal bool HasDropLines()
{
// Unboxing cast: if the IsDropLinesVisible entry holds null rather than a bool, this throws.
// Visibility is kept under a separate key from the DropLines format object.
return (bool)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.IsDropLinesVisible);
}
[System.Runtime.CompilerServices.SpecialName]
internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping Grouping()
{
return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping);
}
[System.Runtime.CompilerServices.SpecialName]
internal void SetGrouping(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping value)
{
Attributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping, value);
}
[System.Runtime.CompilerServices.SpecialName]
internal AxisGroup HiLowLines()
{
return (AxisGroup)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.HiLowLines);
}
[System.Runtime.CompilerServices.SpecialName]
internal bool HasHiLowLines()
{
return (bool)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.IsHiLowLinesVisible);
}
[System.Runtime.CompilerServices.SpecialName]
internal bool ShowMarker()
{
return (bool)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.ShowMarker);
}
[System.Runtime.CompilerServices.SpecialName]
internal void SetShowMarker(bool value)
{
Attributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.ShowMarker, value);
}
[System.Runtime.CompilerServices.SpecialName]
internal bool Smooth()
{
return (bool)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Smooth);
}
[System.Runtime.CompilerServices.SpecialName]
internal void SetSmooth(bool value)
{
Attributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Smooth, value);
}
[System.Runtime.CompilerServices.SpecialName]
internal UpDownBarsFormat UpDownBars()
{
return (UpDownBarsFormat)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.UpDownBars);
}
[System.Runtime.CompilerServices.SpecialName]
public ChartAxis XAxis()
{
// The AxIdX entry must hold a boxed int, and that id must match an axis registered in Axes() for
// the lookup to find it.
return Axes().GetById((int)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdX));
}
/// <summary>
/// Explicit interface implementation: code that sees the chart as GroupSeriesView gets the X axis
/// as its category axis.
/// </summary>
ChartAxis GroupSeriesView.CategoryAxis()
{
return this.XAxis();
}
[System.Runtime.CompilerServices.SpecialName]
public ChartAxis YAxis()
{
return Axes().GetById((int)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdY));
}
public LineChart2()
{
}
}
