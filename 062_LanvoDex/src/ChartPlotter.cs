/*
 * Base class for chart plotters: a subclass supplies Plot, and this class adds the shared legend
 * entries, drop lines, high-low lines and data-label bookkeeping for one ChartGroup. Draw adds one
 * legend entry per data point when the legend has a single entry, and one entry per series
 * otherwise. Both connector-line kinds go through DrawConnectorLines, which reads two range models
 * that BuildRangeSeries fills together, on first use, from every series in the group. Data labels
 * collected by AddElement or AddElements get their shapes attached only when RenderElements runs,
 * so plotting has to happen before it.
 */
using System.Collections;
using System.Drawing;

abstract class ChartPlotter
{
  ChartGroup chartGroup;
  /// <summary>
  /// Created on the first PrimaryGroup call and reused after that.
  /// </summary>
  AxisPlotter primaryGroup;
  /// <summary>
  /// valueSeries and categorySeries are always filled together by BuildRangeSeries, so both stay
  /// null until the first call to either accessor.
  /// </summary>
  ChartModel valueSeries;
  ChartModel categorySeries;
  /// <summary>
  /// Labels waiting for RenderElements; AddElement skips nulls, so this list never holds any.
  /// </summary>
  readonly ArrayList elements = new ArrayList();
  internal abstract void Plot(IChartPlane plane, ChartContext2 context);

  internal ChartPlotter(ChartGroup group) {
    chartGroup = group;
  }

  protected AxisPlotter PrimaryGroup() {
    if (primaryGroup == null) {
      primaryGroup = new AxisPlotter(chartGroup);
    }
    return primaryGroup;
  }

  /// <summary>
  /// Calling either this accessor or CategorySeries builds both models.
  /// </summary>
  protected virtual ChartModel ValueSeries() {
    if (valueSeries == null) {
      this.BuildRangeSeries();
    }
    return valueSeries;
  }

  protected virtual ChartModel CategorySeries() {
    if (categorySeries == null) {
      this.BuildRangeSeries();
    }
    return categorySeries;
  }

  internal void Draw(LegendLayout chart, ChartContext2 context) {
    // With a single legend entry, each point gets its own entry; otherwise each series gets one
    // entry showing its label.
    if (chart.HasSingleEntry) {
      this.PlotValues(chart, context);
      return;
    }
    PlotSeries(chart, context);
  }

  /// <summary>
  /// Attaches shapes to the labels that Plot collected, so it must run after plotting.
  /// </summary>
  internal void RenderElements(ChartContext2 context) {
    foreach (DataLabelLayout serieXXX in elements) {
      ((DataLabelLayout)serieXXX).AttachShape();
    }
  }

  protected virtual void PlotValues(LegendLayout chart, ChartContext2 context) {
    // Only the first series feeds per-point entries, so the group must hold at least one series.
    ChartModel b = (ChartModel)chartGroup.GetSeriesList()[0];
    string[] c = BuildLabels(chartGroup, b);
    for (int i = 0; i < c.Length; i++) {
      DocumentNode d = ShapeFactory.CreatePathFromRectangle(b.Index(), b.Axes().ItemAt(i), chart.LegendBounds, context);
      chart.AddEntries(d, c[i]);
    }
  }

  protected virtual void PlotSeries(LegendLayout chart, ChartContext2 context) {
    ChartModel serieYYY;
    foreach (ChartModel serieXXX in chartGroup.GetSeriesList()) {
      serieYYY = serieXXX;
      DocumentNode d = ShapeFactory.CreatePathFromRectangle(serieYYY.Index(), serieYYY.Options(), chart.LegendBounds, context);
      chart.AddEntries(d, serieYYY.Label());
    }
    return;
  }

  protected void DrawFilled(ChartPlane plane, ChartContext2 context) {
    // Drop lines apply to area, 3D area, line, 3D line and stock charts; any other type draws
    // nothing here.
    if (chartGroup.GetChartType() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.AreaChart
        && chartGroup.GetChartType() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Area3DChart
        && chartGroup.GetChartType() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.LineChart
        && chartGroup.GetChartType() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Line3DChart
        && chartGroup.GetChartType() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.StockChart) {
      return;
    }
    this.DrawConnectorLines(plane, context, true);
  }

  protected void DrawLinear(ChartPlane plane, ChartContext2 context) {
    // High-low lines apply only to line, 3D line and stock charts.
    if (chartGroup.GetChartType() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.LineChart
        && chartGroup.GetChartType() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Line3DChart
        && chartGroup.GetChartType() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.StockChart) {
      return;
    }
    this.DrawConnectorLines(plane, context, false);
  }

  /// <summary>
  /// dropLines chooses both the style attribute, DropLines or HiLowLines, and the geometry drawn
  /// for each point index.
  /// </summary>
  void DrawConnectorLines(ChartPlane plane, ChartContext2 context, bool dropLines) {
    var a = plane.Center();

    SeriesStyle b;

    if (dropLines) {
      b = (SeriesStyle)chartGroup.GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.DropLines);
    } else {
      b = (SeriesStyle)chartGroup.GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.HiLowLines);
    }

    // A point is skipped whenever any of the three range values is missing at that index.
    for (int i = 0; i < chartGroup.GetMaxPointCount(); i++) {
      var serieXXX = ValueSeries().PrimarySeries().GetValue(i);

      var serieYYY = ValueSeries().SecondarySeries().GetValue(i);

      var serieZZZ = CategorySeries().SecondarySeries().GetValue(i);

      if (serieXXX == null) {
        continue;
      }

      if (serieYYY == null) {
        continue;
      }

      if (serieZZZ == null) {
        continue;
      }

      var DropLine = plane.PointAt(serieXXX.Value(), serieYYY.Value());

      var HiLowLine = plane.PointAt(serieXXX.Value(), serieZZZ.Value());

      if (dropLines) {
        // Drop lines end on the plane centre's Y: a DropLine point at (40, 10) with centre Y 100
        // gives a line from (40, 10) to (40, 100), and a second line runs from HiLowLine to the
        // same end point.
        var x = new PointF(DropLine.X, a.Y);

        DrawLine(DropLine, x, b, context);

        DrawLine(HiLowLine, x, b, context);
      } else {
        // High-low mode draws one line per point, joining the two range points at the same X
        // value.
        DrawLine(DropLine, HiLowLine, b, context);
      }
    }
  }

  internal static void DrawLine(PointF start, PointF end, SeriesStyle style, ChartContext2 context) {
    ShapePath t = ShapePath.FromLine(start, end);
    // The style is resolved against the context's theme with index 0, and the path goes into the
    // current drawing state.
    t.Style(ChartRenderHelper.GetOrCreateElement(style, context.StyleResolver().Theme(), 0));
    context.CurrentState().Add3(t);
  }

  internal static string[] BuildLabels(ChartGroup group, ChartModel series) {
    // The array holds one truncated label per point of the series, taken from its primary values.
    string[] a = new string[series.PointCount()];
    for (int i = 0; i < series.PointCount(); i++) {
      a[i] = ChartRenderHelper.TruncateLabel(series.PrimarySeries().GetValue(i));
    }
    return a;
  }

  internal void AddElement(DataLabelLayout element) {
    if (element != null) {
      elements.Add(element);
    }
  }

  internal void AddElements(DataLabelLayout[] items) {
    foreach (DataLabelLayout serieXXX in items) {
      this.AddElement(serieXXX);
    }
  }

  void BuildRangeSeries() {
    // Reads element 0, so the group needs at least one series before either range accessor is
    // called.
    ChartModel b0 = (ChartModel)chartGroup.GetSeriesList()[0];

    valueSeries = new ChartModel();

    // The new value lists copy the value types of the first series' primary and secondary values.
    valueSeries.PrimarySeries().SetValues(new ChartSeriesValues(b0.PrimarySeries().Values().ValueType(), false));

    valueSeries.SecondarySeries().SetValues(new ChartSeriesValues(b0.SecondarySeries().Values().ValueType(), false));

    categorySeries = new ChartModel();

    categorySeries.PrimarySeries().SetValues(new ChartSeriesValues(b0.PrimarySeries().Values().ValueType(), false));

    categorySeries.SecondarySeries().SetValues(new ChartSeriesValues(b0.SecondarySeries().Values().ValueType(), false));

    foreach (ChartModel serieXXX in chartGroup.GetSeriesList()) {
      for (int i = 0; i < chartGroup.GetMaxPointCount(); i++) {
        var xxx = serieXXX.PrimarySeries().GetValue(i);

        // Every non-null primary value, from every series, is added to both models' primary lists.
        if (xxx != null) {
          valueSeries.PrimarySeries().Values().Add(xxx);

          categorySeries.PrimarySeries().Values().Add(xxx);
        }

        var yyy = serieXXX.SecondarySeries().GetValue(i);

        if (yyy == null) {
          continue;
        }

        var min = categorySeries.SecondarySeries().GetValue(i);

        // A secondary value goes to categorySeries when nothing is stored at index i yet or when
        // it is lower than the value stored there.
        if ((min == null) || (yyy.Value() < min.Value())) {
          categorySeries.SecondarySeries().Values().Add(yyy);
        }

        var max = valueSeries.SecondarySeries().GetValue(i);

        // It goes to valueSeries when nothing is stored at index i yet or when it is higher than
        // the value stored there.
        if ((max == null) || (yyy.Value() > max.Value())) {
          valueSeries.SecondarySeries().Values().Add(yyy);
        }
      }
    }
  }
}
