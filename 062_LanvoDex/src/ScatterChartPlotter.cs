/// <summary>
/// Plots scatter charts: for each series it asks the plane for point positions, then draws lines,
/// markers or both according to the group's scatter style, and collects data labels for the base
/// class to render later. Three switches turn the style into flags: None draws nothing, Marker and
/// Line draw one part each, LineMarker draws both, and the Smooth styles curve the lines. Legend
/// entries go to BezierPathWriter, passing whether markers are shown.
/// </summary>
class ScatterChartPlotter : ChartPlotter
{
  readonly ScatterSeries scatterSeries;

  /// <summary>
  /// The group must be a ScatterSeries, or the cast throws.
  /// </summary>
  public ScatterChartPlotter(ChartGroup group)
    : base(group) {
    scatterSeries = (ScatterSeries)group;
  }

  /// <summary>
  /// Any style not listed here still draws lines.
  /// </summary>
  bool HasLines() {
    switch (scatterSeries.GetScatterStyle()) {
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.None: {
          return false;
        }
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.Line: {
          return true;
        }
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.LineMarker: {
          return true;
        }
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.Marker: {
          return false;
        }
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.Smooth: {
          return true;
        }
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.SmoothMarker: {
          return true;
        }
      default: {
          return true;
        }
    }
  }

  /// <summary>
  /// Any style not listed here draws no markers.
  /// </summary>
  bool HasMarkers() {
    switch (scatterSeries.GetScatterStyle()) {
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.None: {
          return false;
        }
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.Line: {
          return false;
        }
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.LineMarker: {
          return true;
        }
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.Marker: {
          return true;
        }
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.Smooth: {
          return false;
        }
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.SmoothMarker: {
          return true;
        }
      default: {
          return false;
        }
    }
  }

  /// <summary>
  /// Only Smooth and SmoothMarker bend the stroked line; the other styles keep it straight.
  /// </summary>
  bool IsSmooth() {
    switch (scatterSeries.GetScatterStyle()) {
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.None: {
          return false;
        }
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.Line: {
          return false;
        }
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.LineMarker: {
          return false;
        }
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.Marker: {
          return false;
        }
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.Smooth: {
          return true;
        }
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.SmoothMarker: {
          return true;
        }
      default: {
          return false;
        }
    }
  }

  internal override void Plot(IChartPlane plane, ChartContext2 context) {
    foreach (ChartModel serieXXX in scatterSeries.Series()) {
      // Runs the shared axis plotter once per series, before that series' points are drawn.
      this.PrimaryGroup().Plot(plane, context);

      ChartModel b = serieXXX;

      var c = plane.PointsFor(b);

      if (HasLines()) {
        BezierPathWriter.StrokeCurve(c, context, b, false, this.IsSmooth());
      }

      if (HasMarkers()) {
        BezierPathWriter.EmitPoints(c, context, b);
      }

      // The labels built from the same points are stored in the base class until RenderElements
      // attaches them.
      var d = DataLabelLayout.CreateAll(b, scatterSeries, context, c);
      AddElements(d);
    }
  }

  /// <summary>
  /// Per-point legend entries, drawn with or without markers according to HasMarkers.
  /// </summary>
  protected override void PlotValues(LegendLayout chart, ChartContext2 context) {
    BezierPathWriter.WriteSegments(scatterSeries, HasMarkers(), chart, context);
  }

  /// <summary>
  /// Per-series legend entries, with the same marker flag.
  /// </summary>
  protected override void PlotSeries(LegendLayout chart, ChartContext2 context) {
    BezierPathWriter.WriteAllSegments(scatterSeries, HasMarkers(), chart, context);
  }
}
