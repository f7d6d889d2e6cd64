/*
 * Maps pairs of axis values onto a circle: the horizontal axis sets the angle, with its span
 * spread over a full 360 degrees, and the vertical axis sets the distance from the centre.
 * ToPlanePoint orders the pair according to IsHorizontal, and PolarToPoint turns it into a point.
 * The grid polygons, spokes and labels are all placed through PolarToPoint. ComputeLayout sets the
 * margins from the label sizes, then ClampMargins centres the circle when there is room to spare.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarPlaneRenderer : AxisRendererBase
{
  internal PolarPlaneRenderer(Axis horizontalAxis, Axis verticalAxis, RenderContext context, RectangleF bounds, bool flag)
    : base(horizontalAxis, verticalAxis, context, bounds)
  {
    Initialize(flag);
  }

  public override DmlChartPlaneType PlaneType
  {
    get { return DmlChartPlaneType.Polar; }
  }

  internal float Radius
  {
    // Half the smaller plot side keeps the whole circle inside the plot; for a 300 by 200 plot the
    // radius is 100.
    get { return GetPlotWidth() <= GetPlotHeight() ? GetPlotWidth() / 2f : GetPlotHeight() / 2f; }
  }

  private float LabelSpacing
  {
    // Distance between neighbouring ring labels along a radius; with radius 100 and five vertical
    // items this is 25.
    get { return Radius / (float) (VerticalAxis.GetItems().Length - 1); }
  }

  private int LabelInterval
  {
    get { return IndexCalculator.GetInterval(LabelSpacing, VerticalAxis.GetTextFormat(), Context); }
  }

  private float RadiusScale
  {
    // Pixels per unit of vertical value, so the vertical maximum lands on the outer edge.
    get { return Radius / (float) VerticalAxis.GetSpan(); }
  }

  private float AngleScale
  {
    // Degrees per unit of horizontal value; a span of 12 gives 30 degrees per unit.
    get { return 360f / (float) HorizontalAxis.GetSpan(); }
  }

  public override PointF ToPlanePoint(float x, float y)
  {
    if (IsHorizontal)
      return PolarToPoint(x, y);
    return PolarToPoint(y, x);
  }

  private PointF PolarToPoint(float angleValue, float radiusValue)
  {
    // Both values are shifted so that each axis minimum maps to angle zero and to the centre.
    angleValue -= HorizontalAxis.GetMinimum();
    radiusValue -= VerticalAxis.GetMinimum();
    // A zero radius returns the centre directly instead of building an empty arc.
    if (ColorMath.IsZero((double) radiusValue))
      return Center();
    float angle = angleValue * AngleScale;
    float radius = radiusValue * RadiusScale;
    PointF center = Center();
    RectangleF arcBounds = new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
    // The point is the end of an arc that starts at -90 degrees. DrawSeriesItem treats angle 0 as
    // above the centre and angle 180 as below it.
    ArcGeometry arc = new ArcGeometry(arcBounds, -90.0, (double) angle);
    return arc.GetEndPoint();
  }

  public override PointF Center()
  {
    return new PointF(LeftMargin + GetPlotWidth() / 2f, TopMargin + GetPlotHeight() / 2f);
  }

  protected override void DrawSeriesLabels()
  {
    PointF center = Center();
    CategoryItem[] items = HorizontalAxis.GetItems();
    for (int index = 0; index < items.Length; index++)
    {
      CategoryItem item = items[index];
      // Each horizontal item gets a spoke from the centre out to the vertical maximum.
      PointF outerPoint = PolarToPoint(item.GetValue(), VerticalAxis.GetMaximum());
      DrawLine(center, outerPoint, VerticalAxis.GetLineStyle());
      DrawItemLabel(item, false);
    }
  }

  protected override void DrawCategoryItems()
  {
    for (int index = 0; index < VerticalAxis.GetItems().Length; index++)
    {
      // Only every LabelInterval-th ring label is drawn, so labels closer than their text allows
      // are skipped.
      if (index % LabelInterval == 0)
        DrawItemLabel(VerticalAxis.GetItems()[index], true);
    }
  }

  protected override void DrawSeriesItem(CategoryItem item, bool isValueLabel)
  {
    Axis axis = isValueLabel ? VerticalAxis : HorizontalAxis;
    // Value labels sit on the spoke at the horizontal maximum, which maps to (max - min) * 360 /
    // span = 360 degrees, the same direction as the minimum.
    float angleValue = isValueLabel ? HorizontalAxis.GetMaximum() : item.GetValue();
    float radiusValue = isValueLabel ? item.GetValue() : VerticalAxis.GetMaximum();
    PointF anchor = PolarToPoint(angleValue, radiusValue);
    PointF position = anchor;
    TextLabel label = item.CreateLabel(Context.GetFont(), axis.GetTextFormat(), axis.GetLineStyle(), Context);
    if (isValueLabel)
    {
      RectangleF bounds = label.GetBounds();
      position = new PointF(anchor.X - (bounds.Width + ValueLabelGap), anchor.Y - bounds.Height / 2f);
    }
    else
    {
      float angle = (item.GetValue() - HorizontalAxis.GetMinimum()) * AngleScale;
      RectangleF bounds = label.GetBounds();
      // Category labels are placed by angle: above the anchor at 0, to the right between 0 and
      // 180, below at 180, and to the left between 180 and 360. Any other angle leaves the label
      // on the anchor.
      if (angle == 0f)
        position = new PointF(anchor.X - bounds.Width / 2f, anchor.Y - (bounds.Height + LabelGap));
      else if (angle > 0f && angle < 180f)
        position = new PointF(anchor.X + LabelGap, anchor.Y - bounds.Height / 2f);
      else if (angle == 180f)
        position = new PointF(anchor.X - bounds.Width / 2f, anchor.Y + LabelGap);
      else if (angle > 180f && angle < 360f)
        position = new PointF(anchor.X - bounds.Width - LabelGap, anchor.Y - bounds.Height / 2f);
    }
    label.GetShape().GetTransform().Translate(position.X, position.Y);
    Context.GetCanvas().Add((DrawingObject) label.GetShape());
  }

  protected override void Reset()
  {
  }

  protected override void DrawPlane()
  {
    // Minor rings are drawn first, so the major rings end up on top of them.
    if (VerticalAxis.GetMinorGridLines() != null)
      DrawGridLines(false);
    if (VerticalAxis.GetMajorGridLines() != null)
      DrawGridLines(true);
  }

  private void DrawGridLines(bool major)
  {
    CategoryItem[] rings = major ? VerticalAxis.GetItems() : VerticalAxis.GetMinorItems();
    LineStyle lineStyle = major ? VerticalAxis.GetMajorGridLines() : VerticalAxis.GetMinorGridLines();
    for (int ringIndex = 0; ringIndex < rings.Length; ringIndex++)
    {
      CategoryItem ring = rings[ringIndex];
      // Each ring is a polygon with one vertex per horizontal item, not a true circle.
      PointF[] points = new PointF[HorizontalAxis.GetItems().Length];
      for (int index = 0; index < HorizontalAxis.GetItems().Length; index++)
      {
        CategoryItem spoke = HorizontalAxis.GetItems()[index];
        points[index] = PolarToPoint(spoke.GetValue(), ring.GetValue());
      }
      DrawPolygon(points, lineStyle, major);
    }
  }

  protected override void ComputeLayout()
  {
    float top = TopOffset + LabelGap;
    TopMargin = top;
    CategoryItem[] items = HorizontalAxis.GetItems();
    for (int index = 0; index < items.Length; index++)
    {
      CategoryItem item = items[index];
      float angle = (item.GetValue() - HorizontalAxis.GetMinimum()) * AngleScale;
      double radians = ColorMath.ToRadians(angle);
      TextLabel label = item.CreateLabel(Context.GetFont(), HorizontalAxis.GetTextFormat(), HorizontalAxis.GetLineStyle(), Context);
      RectangleF bounds = label.GetBounds();
      float width = bounds.Width + LabelGap;
      if (angle == 0f || angle == 180f)
      {
        // Labels at 0 and 180 degrees are centred on the vertical line through the centre, so only
        // half their width minus Radius can overflow at each side.
        LeftMargin = Math.Max(LeftMargin, width / 2f - Radius);
        RightMargin = Math.Max(RightMargin, width / 2f - Radius);
      }
      // The room beside an anchor is Radius minus its sideways offset. At 90 degrees sin is 1, so
      // there is no room and the whole width becomes margin.
      float overflow = width - (Radius - (float) Math.Abs(Math.Sin(radians)) * Radius);
      if (angle > 0f && angle < 180f)
        RightMargin = Math.Max(RightMargin, overflow);
      else if (angle > 180f && angle < 360f)
        LeftMargin = Math.Max(LeftMargin, overflow);
      // At 0 degrees cos is 1, so this is top minus twice the radius. At 180 degrees it is top, so
      // a bottom label needs as much margin as the top.
      float bottomOverflow = top - (Radius + (float) Math.Cos(radians) * Radius);
      BottomMargin = Math.Max(BottomMargin, bottomOverflow);
    }
    ClampMargins();
  }

  private void ClampMargins()
  {
    // Spare space is split evenly on each side. Margins are raised to it only when both margins of
    // the pair are smaller.
    float horizontal = (Bounds.Width - Radius * 2f) / 2f;
    float vertical = (Bounds.Height - Radius * 2f) / 2f;
    if (LeftMargin < horizontal && RightMargin < horizontal)
    {
      LeftMargin = horizontal;
      RightMargin = horizontal;
    }
    if (TopMargin < vertical && BottomMargin < vertical)
    {
      TopMargin = vertical;
      BottomMargin = vertical;
    }
  }
}
