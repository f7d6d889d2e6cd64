/*
 * Strokes a preset six-point outline shaped by up to three adjustment values, then draws the
 * shape's label. DrawShape reads the adjustments and passes them to CreateGeometry. CreateGeometry
 * wraps them as guides in a PresetGeometry with fixed formulas, handles and a single path.
 * BuildPaths then turns that geometry into GraphicsPaths sized to the shape's bounds. The canvas
 * is switched to anti-aliasing while drawing and set back after the label.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class GaugeRenderer : ShapeRenderer7
{
  internal GaugeRenderer(Canvas canvas, float left, float top, ShapeStyle5 shape)
    : base(canvas, left, top, shape)
  {
  }

  internal override void DrawShape()
  {
    long adjust1;
    long adjust2;
    long adjust3;
    // Missing trailing values fall back one at a time: with a single adjustment, only adjust1
    // takes it and adjust2 and adjust3 keep the defaults used below.
    if (this.Shape.Adjustments != null && this.Shape.Adjustments.Values.Count > 0)
    {
      adjust1 = Convert.ToInt64(this.Shape.Adjustments.Values[0]);
      adjust2 = this.Shape.Adjustments.Values.Count > 1 ? Convert.ToInt64(this.Shape.Adjustments.Values[1]) : -670584L;
      adjust3 = this.Shape.Adjustments.Values.Count > 2 ? Convert.ToInt64(this.Shape.Adjustments.Values[2]) : 75000L;
    }
    else
    {
      adjust1 = -25532L;
      adjust2 = -670584L;
      adjust3 = 75000L;
    }
    PresetGeometry defaultGeometry = GaugeRenderer.CreateGeometry(adjust1, adjust2, adjust3);
    float X;
    float Y;
    // Rotatable or rotation-swapping shapes use the stored original origin; others use the negated
    // Bounds() position. Width and height come from GetBounds in both cases.
    if (this.Shape.swapOnRotation || this.Shape.isRotatable)
    {
      X = this.OriginalLeft;
      Y = this.OriginalTop;
    }
    else
    {
      X = -this.Shape.Bounds().X;
      Y = -this.Shape.Bounds().Y;
    }
    RectangleF bounds = new RectangleF(X, Y, this.Shape.GetBounds().Width, this.Shape.GetBounds().Height);
    SmoothingMode smoothingMode = this.Canvas.SmoothingMode();
    this.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
    GraphicsPath boundsPath = new GraphicsPath();
    boundsPath.AddRectangle(bounds);
    CapRenderer.CreatePathBrush(this.Shape.GetFill(), boundsPath);
    Pen pen = CapRenderer.CreatePen(this.Shape.GetLine());
    GraphicsPath[] graphicsPathArray = defaultGeometry.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
    int length = graphicsPathArray.Length;
    // With no paths, nothing is stroked and the label is not drawn.
    if (length == 0)
      return;
    for (int index = 0; index < length; ++index)
    {
      // Paths are only stroked, never filled, and only when the shape has a line.
      if (!this.Shape.GetLine().IsEmpty())
        this.Canvas.DrawPath(pen, graphicsPathArray[index]);
    }
    base.DrawLabel();
    this.Canvas.SetSmoothingMode(smoothingMode);
  }

  private static PresetGeometry CreateGeometry(long adjust1, long adjust2, long adjust3)
  {
    // Guides are built in the order adjust1, adjust2, adjust3; every other value in the geometry
    // is fixed.
    NamedValue[] guides = new NamedValue[]
    {
      new NamedValue("", adjust1),
      new NamedValue("", adjust2),
      new NamedValue("", adjust3)
    };
    FormulaToken5[] formulas = new FormulaToken5[]
    {
      new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
      new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, 27273042316903L, 100000L, false),
      new FormulaToken5("", SegmentKind.AddDivide, -27273042329612L, -27273042329613L, 2L, false),
      new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
      new FormulaToken5("", SegmentKind.AddDivide, -27273042329609L, -27273042329615L, 2L, false),
      new FormulaToken5("", SegmentKind.AddDivide, -27273042329611L, -27273042329615L, 2L, false)
    };
    FontMetricsData[] handles = new FontMetricsData[]
    {
      new FontMetricsData(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329616L),
      new FontMetricsData(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L),
      new FontMetricsData(false, 27273042316903L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329617L)
    };
    PathPointType[] pointTypes = new PathPointType[]
    {
      PathPointType.MoveTo,
      PathPointType.LineTo,
      PathPointType.LineTo,
      PathPointType.LineTo,
      PathPointType.LineTo,
      PathPointType.LineTo
    };
    // Twelve values, two for each of the six entries in pointTypes (one MoveTo and five LineTo),
    // so adding or removing a point means editing both arrays together.
    long[] pointValues = new long[]
    {
      -27273042329608L, -27273042329609L,
      -27273042329612L, -27273042329609L,
      -27273042329612L, -27273042329615L,
      -27273042329613L, -27273042329615L,
      -27273042329613L, -27273042329611L,
      -27273042329610L, -27273042329611L
    };
    PathGeometry[] paths = new PathGeometry[]
    {
      new PathGeometry(pointTypes, pointValues, 0L, 0L, FillMode2.Normal, true, true)
    };
    // Null is passed as the third argument, and two SegmentBounds built from fixed values complete
    // the geometry.
    PresetGeometry geometry = new PresetGeometry(guides, formulas, null, handles, paths, new SegmentBounds(-27273042329608L, -27273042329609L), new SegmentBounds(-27273042329610L, -27273042329611L));
    geometry.Kind(RenderFlags.None);
    return geometry;
  }
}
