/*
 * Draws a connector chart as bars spanning two point series, plus up to four related series. Build
 * is the single entry point: it prepares the axes, sorts the connector's series into four slots by
 * key through CollectSeries, and caches each one's plotted points and the bar width. It then draws
 * one bar per point index and turns each found series into paths. Paint runs separately and adds
 * one layout element per series to the canvas, keyed by that series' key.
 */
#nullable disable
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using System.Drawing;

internal class ConnectorEndRenderer : ChartRendererBase
{
    private readonly ConnectorShape connector;
    private float barWidth;
    /// <summary>
    /// Each series field below pairs with the point array after it; CollectSeries fills both by
    /// matching the series key, and a pair stays null when no series carries that key.
    /// </summary>
    private ChartSeries barEndSeries;
    private PointF[] barEndPoints;
    private ChartSeries startEndSeries;
    private PointF[] startEndPoints;
    private ChartSeries midEndSeries;
    private PointF[] midEndPoints;
    private ChartSeries barStartSeries;
    private PointF[] barStartPoints;

    public ConnectorEndRenderer(ChartHost host)
      : base(host)
    {
      // The cast throws InvalidCastException for any host that is not a ConnectorShape, so this
      // renderer is only built for connector hosts.
      this.connector = (ConnectorShape) host;
    }

    protected override ChartSeries StartEnd() => this.startEndSeries;

    protected override ChartSeries MidEnd() => this.midEndSeries;

    internal override void Build(RenderNode node, RenderContext context)
    {
      this.Axes().Prepare(node, context);
      CartesianPlaneRenderer plane = (CartesianPlaneRenderer) node;
      this.CollectSeries(plane);
      // The two base-class overloads run only when both series are present, and the mid-end step
      // also needs the connector to allow it.
      if (this.StartEnd() != null && this.MidEnd() != null)
      {
        if (this.connector.DrawsMidEnd())
          this.MidEnd(plane, context);
        this.StartEnd(plane, context);
      }
      // Bars come first, so the series paths added below are appended after them in the output.
      for (int index = 0; index < this.connector.PointCount(); ++index)
        this.DrawBarAt(index, context);
      this.DrawSeries(this.barStartPoints, this.barStartSeries, context);
      this.DrawSeries(this.barEndPoints, this.barEndSeries, context);
      this.DrawSeries(this.startEndPoints, this.startEndSeries, context);
      this.DrawSeries(this.midEndPoints, this.midEndSeries, context);
    }

    protected override void Paint(ChartCanvas canvas, RenderContext context) => this.PaintEach(canvas, context);

    protected override void PaintEach(ChartCanvas canvas, RenderContext context)
    {
      foreach (ChartSeries series in this.connector.Series())
      {
        DefaultSeriesLayout layout = LabelFactory.Create(series.Index(), series.Format().Outline(), canvas.Bounds(), context);
        canvas.AddElement((PathElement) layout, series.Key());
      }
    }

    private void DrawBarAt(int index, RenderContext context)
    {
      // Both ends are needed to span a bar, so without either series no bars are drawn at all.
      if (this.barStartSeries == null || this.barEndSeries == null)
        return;
      // Both arrays are read at the same index, so each must hold at least PointCount entries.
      ConnectorEndRenderer.DrawBar(this.barStartPoints[index], this.barEndPoints[index], this.barWidth, this.connector.Arrow(), context);
    }

    internal static void DrawBar(
      PointF from,
      PointF to,
      float width,
      ArrowSizing sizing,
      RenderContext context)
    {
      // The sign of this offset picks the style: zero or positive uses the down-bar look, negative
      // the up-bar look.
      float y = to.Y - from.Y;
      // The bar is centred on from.X and its height is the vertical offset; for example, from
      // (10,20) to (10,50) with width 6 gives x 7, y 20, width 6, height 30.
      RectangleF bounds = new RectangleF(from.X - width / 2f, from.Y, width, y);
      BinderBase style = y >= 0f ? context.Theme().DownBarStyle() : context.Theme().UpBarStyle();
      // Without arrow sizing, a fresh default AxisLine is used for the outline in both directions.
      AxisLine line = sizing != null ? (y >= 0f ? sizing.DownBarLine() : sizing.UpBarLine()) : new AxisLine();
      ElementCollection2 parts = ElementCollection2.FromRectangle(bounds);
      TextMeasurer.AppendParts(parts, line, style, 0);
      context.Output().Add((PathElement) parts);
    }

    private void DrawSeries(PointF[] points, ChartSeries series, RenderContext context)
    {
      if (series == null)
        return;
      // The points are prepared and adjusted in place before the paths are built from them.
      ChartDrawingHelper.PreparePoints(points, context, series, false, false);
      ChartDrawingHelper.AdjustPoints(points, context, series);
      ConnectorPath[] paths = ConnectorPath.Create(series, (ChartHost) this.connector, context, points);
      this.AddPaths(paths);
    }

    private void CollectSeries(CartesianPlaneRenderer plane)
    {
      foreach (ChartSeries series in this.connector.Series())
      {
        string str;
        // The null test guards only this first comparison; the later comparisons are simply false
        // for a null key. When two series share a key, the later one overwrites the earlier.
        if ((str = series.Key()) != null && str == Pdf3DActivation.DecodeString("ݴਂ\u0A47\u1CE5\u2F00\u0027瘒", 16))
        {
          this.midEndSeries = series;
          this.midEndPoints = plane.GetPoints(this.midEndSeries);
        }
        else if (str == Pdf3DActivation.DecodeString("ݴਂ\u0A47\u1CE5\u2F00\u0026瘒", 16))
        {
          this.barEndSeries = series;
          this.barEndPoints = plane.GetPoints(this.barEndSeries);
        }
        else if (str == Pdf3DActivation.DecodeString("ݴਂ\u0A47\u1CE5\u2F00\u0027瘑", 16))
        {
          this.startEndSeries = series;
          this.startEndPoints = plane.GetPoints(this.startEndSeries);
        }
        else if (str == Pdf3DActivation.DecodeString("ݴਂ\u0A47\u1CE5\u2F00\u0026瘑", 16))
        {
          this.barStartSeries = series;
          this.barStartPoints = plane.GetPoints(this.barStartSeries);
        }
      }
      // The width is computed once per collection, from the arrow's gap width or from 0 when the
      // connector has no arrow.
      this.barWidth = plane.ComputeScale(1, this.connector.Arrow() != null ? this.connector.Arrow().GapWidth() : 0);
    }
}
