/*
 * Lays out and draws a polar chart plane, with fig as the angular axis and fin as the radial axis.
 * MapToPoint uses fio to decide which coordinate is the angle, and ToPolarPoint turns the angle
 * and radius values into a point around Center(); the spoke, ring and label drawing all go through
 * that mapping. LayoutLabels widens the margins fit, fiv, fiw and fis so the angle labels fit, and
 * CenterPlot then evens them out. Center() reads fit and fiw, so points mapped before LayoutLabels
 * runs use the old margins.
 */
using System;
using System.Linq;
using System.Drawing;
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
  class PolarChartPlane:sprៈ
  {
    internal PolarChartPlane(sprỗ firstAxis, sprỗ secondAxis, AxisInfo axisInfo, RectangleF bounds, bool flag):base(firstAxis, secondAxis, axisInfo, bounds)
    {
      ᜂ(flag);
    }
    public override DmlChartPlaneType PlaneType()
    {
      return DmlChartPlaneType.Polar;
    }
    internal float Radius()
    {
      if (ᜢ() > ᜤ())
        return ᜤ() / 2;
      else
        return ᜢ() / 2;
    }
    /// <summary>
    /// Pixel distance between radial values, spread over count minus one gaps; for example, a
    /// radius of 100 with 5 values gives 25.
    /// </summary>
    private float LabelSpacing()
    {
      return Radius() / (fin.mbb().Length - 1);
    }
    private int LabelInterval()
    {
      return sprា.ᜀ(LabelSpacing(), fin.maz(), fii);
    }
    private float RadiusPerUnit()
    {
      return Radius() / fin.mbc();
    }
    /// <summary>
    /// For example, if fig.mbc() is 4, each angular unit is 90 degrees.
    /// </summary>
    private float DegreesPerUnit()
    {
      return 360f / fig.mbc();
    }
    public override PointF MapToPoint(float x, float y)
    {
      float angleValue = fio ? x : y;
      float radiusValue = fio ? y : x;
      return ToPolarPoint(angleValue, radiusValue);
    }
    /// <summary>
    /// Both values are first shifted by their axis's ᜋ() value, and a zero radius collapses to the
    /// center. Otherwise the angle in degrees and the radius in pixels come from the per-unit
    /// factors. The point is taken from an arc on a circle of that radius, starting at -90 degrees
    /// and sweeping the angle, so angle 0 maps to the top of the circle.
    /// </summary>
    private PointF ToPolarPoint(float angleValue, float radiusValue)
    {
      angleValue -= fig.ᜋ();
      radiusValue -= fin.ᜋ();
      if (MathUtil.ᜀ(radiusValue))
        return Center();
      else
      {
        float angle = angleValue * DegreesPerUnit();
        float radius = radiusValue * RadiusPerUnit();
        PointF center = Center();
        RectangleF bounds = new RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2);
        ArcSegment arc = new ArcSegment(bounds, -90, angle);
        return arc.ᜀ();
      }
    }
    public override PointF Center()
    {
      return new PointF(fit + ᜢ() / 2, fiw + ᜤ() / 2);
    }
    /// <summary>
    /// For each angular value, this draws a spoke from the center out to the radial value
    /// fin.mbd(), then draws that value's angle label.
    /// </summary>
    protected override void DrawSeries()
    {
      PointF center = Center();
      sprᷯ[] values = fig.mbb();
      for (int index = 0; index < values.Length; index++)
      {
        sprᷯ value = values[index];
        PointF end = ToPolarPoint(value.ᜀ(), fin.mbd());
        ᜀ(center, end, fin.ᜊ());
        ᜁ(value, false);
      }
    }
    /// <summary>
    /// Only every LabelInterval()-th radial value gets a label, which thins the labels when they
    /// are close together.
    /// </summary>
    protected override void DrawAxisLabels()
    {
      for (int index = 0; index < fin.mbb().Length; index++)
      {
        if (index % LabelInterval() == 0)
          ᜁ(fin.mbb()[index], true);
      }
    }
    /// <summary>
    /// Radial labels sit on the spoke at angle fig.mbd(), right-aligned to the left of it and
    /// vertically centred; angle labels sit on the outer circle at fin.mbd().
    /// </summary>
    protected override void DrawLabel(sprᷯ value, bool isRadial)
    {
      sprỗ axis = isRadial ? fin : fig;
      float angleValue = isRadial ? fig.mbd() : value.ᜀ();
      float radiusValue = isRadial ? value.ᜀ() : fin.mbd();
      PointF anchor = ToPolarPoint(angleValue, radiusValue);
      PointF location = anchor;
      LabelFormat label = value.ᜀ(fii.ᜆ(), axis.maz(), axis.ᜊ(), fii);
      if (isRadial)
      {
        location = new PointF(anchor.X - (label.ᜁ().Width + fik), anchor.Y - label.ᜁ().Height / 2);
      }
      else
      {
        // An angle of 0 puts the label above the point, 0 to 180 to its right, 180 below it, and
        // 180 to 360 to its left; any other angle leaves the label at the anchor.
        float angle = (value.ᜀ() - fig.ᜋ()) * DegreesPerUnit();
        if (angle == 0)
          location = new PointF(anchor.X - label.ᜁ().Width / 2, anchor.Y - (label.ᜁ().Height + fij));
        else if (angle > 0 && angle < 180)
          location = new PointF(anchor.X + fij, anchor.Y - label.ᜁ().Height / 2);
        else if (angle == 180)
          location = new PointF(anchor.X - label.ᜁ().Width / 2, anchor.Y + fij);
        else if (angle > 180 && angle < 360)
          location = new PointF(anchor.X - label.ᜁ().Width - fij, anchor.Y - label.ᜁ().Height / 2);
      }
      label.ᜀ().ᜀ().ᜀ(location.X, location.Y);
      fii.ᜄ().ᜁ((IDrawingElement)label.ᜀ());
    }
    protected override void ClearState()
    {
      return;
    }
    /// <summary>
    /// The minor rings are drawn first, then the major ones, and each kind is skipped when its
    /// layout is null.
    /// </summary>
    protected override void DrawRings()
    {
      if (fin.ᜩ() != null)
        DrawGridLines(false);
      if (fin.mat() != null)
        DrawGridLines(true);
    }
    private void DrawGridLines(bool major)
    {
      sprᷯ[] values = major ? fin.mbb() : fin.ᜥ();
      LabelLayout layout = major ? fin.mat() : fin.ᜩ();
      foreach (sprᷯ value in values)
      {
        PointF[] points = new PointF[fig.mbb().Length];
        for (int i = 0; i < fig.mbb().Length; i++)
        {
          sprᷯ angleValue = fig.mbb()[i];
          points[i] = ToPolarPoint(angleValue.ᜀ(), value.ᜀ());
        }
        ᜁ(points, layout, major);
      }
    }
    /// <summary>
    /// fiw starts as one label height. Each angle label can only raise a margin, so the widest
    /// label on each side wins.
    /// </summary>
    protected override void LayoutLabels()
    {
      float labelHeight = fir + fij;
      fiw = labelHeight;
      sprᷯ[] values = fig.mbb();
      for (int index = 0; index < values.Length; index++)
      {
        sprᷯ value = values[index];
        float angle = (value.ᜀ() - fig.ᜋ()) * DegreesPerUnit();
        double radians = MathUtil.ᜄ(angle);
        LabelFormat label = value.ᜀ(fii.ᜆ(), fig.maz(), fig.ᜊ(), fii);
        float labelWidth = label.ᜁ().Width + fij;
        if (angle == 0 || angle == 180)
        {
          fit = Math.Max(fit, labelWidth / 2 - Radius());
          fiv = Math.Max(fiv, labelWidth / 2 - Radius());
        }
        // The right-hand side of this is the gap between the label's point and the circle's
        // bounding edge; at 90 degrees the sine is 1, so the whole label width spills into fiv.
        float overflow = labelWidth - (Radius() - (float)Math.Abs(Math.Sin(radians)) * Radius());
        if (angle > 0 && angle < 180)
          fiv = Math.Max(fiv, overflow);
        else if (angle > 180 && angle < 360)
          fit = Math.Max(fit, overflow);
        // At 180 degrees the cosine is -1 and the point lies on the bottom edge, so fis grows to
        // the full label height; at 0 degrees the result is usually negative and fis is left
        // unchanged.
        float bottom = labelHeight - (Radius() + (float)Math.Cos(radians) * Radius());
        fis = Math.Max(fis, bottom);
      }
      CenterPlot();
    }
    /// <summary>
    /// If both opposing margins are below an even split of the spare space, both are set to it. For
    /// example, a width of 300 and a radius of 100 give 50 on each side.
    /// </summary>
    private void CenterPlot()
    {
      float horizontalMargin = (fiq.Width - Radius() * 2) / 2;
      float verticalMargin = (fiq.Height - Radius() * 2) / 2;
      if (fit < horizontalMargin && fiv < horizontalMargin)
      {
        fit = horizontalMargin;
        fiv = horizontalMargin;
      }
      if (fiw < verticalMargin && fis < verticalMargin)
      {
        fiw = verticalMargin;
        fis = verticalMargin;
      }
    }
  }
}
