/// <summary>
/// Maps chart values onto a circle and draws a polar plot's labels, rings, grid polygons and series
/// labels. ksx is the angular axis and kte the radial axis. ConvertToPoint and the drawing
/// overrides all go through PolarToPoint, which scales against Radius() and Center(). ComputeLayout
/// grows the margin fields ktk, ktm, ktn and ktj so angular label text fits beside the circle, and
/// Center() reads ktk and ktn, so layout has to run before points are converted.
/// </summary>
internal class PolarChartPlane : ChartPlaneBase 
{
  internal PolarChartPlane(ChartAxis firstAxis, ChartAxis secondAxis, ChartPlaneModel model, System.Drawing.RectangleF bounds, bool option) : base(firstAxis, secondAxis, model, bounds)
  {
    ᜂ(option);
  }

  public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType GetPlaneType()
  {
    return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
  }

  /// <summary>
  /// Half of the smaller of ᜢ() and ᜤ(), so the circle fits both extents; for example, 300 and 200
  /// give 100.
  /// </summary>
  internal float Radius()
  {
    if (ᜢ() > ᜤ())
    {
      return ᜤ() / 2f;
    }
    return ᜢ() / 2f;
  }

  private float TickSpacing()
  {
    return Radius() / (kte.gwc().Length - 1);
  }

  private int TickInterval()
  {
    return TickCalculator.ᜀ(TickSpacing(), kte.gwa(), ksz);
  }

  private float RadiusScale()
  {
    return Radius() / kte.gwd();
  }

  private float AngleScale()
  {
    return 360f / ksx.gwd();
  }

  /// <summary>
  /// ktf decides which input is the angle: when set, x is the angle and y the radius, and otherwise
  /// the other way round.
  /// </summary>
  public override System.Drawing.PointF ConvertToPoint(float x, float y)
  {
    float angleValue;
    if (ktf)
    {
      angleValue = x;
    }
    else
    {
      angleValue = y;
    }
    float radiusValue;
    if (ktf)
    {
      radiusValue = y;
    }
    else
    {
      radiusValue = x;
    }
    return PolarToPoint(angleValue, radiusValue);
  }

  /// <summary>
  /// Each value is first offset by its axis's ᜋ() and then scaled. With ksx.gwd() at 12, an offset
  /// angle of 3 becomes 3 * 360/12 = 90 degrees. The point comes from an arc on a square of side
  /// 2*radius around Center(), starting at -90 degrees and sweeping that angle.
  /// </summary>
  private System.Drawing.PointF PolarToPoint(float angleValue, float radiusValue)
  {
    angleValue -= ksx.ᜋ();
    radiusValue -= kte.ᜋ();
    if (AngleMath.ᜀ(radiusValue))
    {
      return Center();
    }
    float a = angleValue * AngleScale();
    float num = radiusValue * RadiusScale();
    System.Drawing.PointF pointF = Center();
    System.Drawing.RectangleF rectf = new System.Drawing.RectangleF(pointF.X - num, pointF.Y - num, num * 2f, num * 2f);
    sprᴂ arc = new sprᴂ(rectf, -90.0, a);
    return arc.ᜀ();
  }

  public override System.Drawing.PointF Center()
  {
    return new System.Drawing.PointF(ktk + ᜢ() / 2f, ktn + ᜤ() / 2f);
  }

  protected override void DrawLabels()
  {
    System.Drawing.PointF pointF = Center();
    AxisLabel[] labels = ksx.gwc();
    for (int i = 0; i < labels.Length; i++)
    {
      AxisLabel label = labels[i];
      System.Drawing.PointF pointF2 = PolarToPoint(label.ᜀ(), kte.gwe());
      ᜀ(pointF, pointF2, kte.ᜊ());
      ᜁ(label, false);
    }
  }

  /// <summary>
  /// Only every TickInterval()-th radial label is drawn, which thins the rings when the tick
  /// spacing is small.
  /// </summary>
  protected override void DrawRings()
  {
    
    for (int i = 0; i < kte.gwc().Length; i++)
    {
      if (i % TickInterval() != 0)
      {
        continue;
      }
      ᜁ(kte.gwc()[i], true);
    }
  }

  protected override void DrawSeriesLabel(AxisLabel label, bool radial)
  {
    ChartAxis axis;
    if (radial)
    {
      axis = kte;
    }
    else
    {
      axis = ksx;
    }
    float a;
    float c;
    if (radial)
    {
      a = ksx.gwe();
      c = label.ᜀ();
    }
    else
    {
      a = label.ᜀ();
      c = kte.gwe();
    }
    System.Drawing.PointF pointF = PolarToPoint(a, c);
    System.Drawing.PointF pointF3 = pointF;
    sprᭁ text = label.ᜀ(ksz.ᜆ(), axis.gwa(), axis.ᜊ(), ksz);
    // Angular labels are placed by quadrant: centred above at 0, to the right between 0 and 180,
    // centred below at 180, and to the left between 180 and 360. Any other angle leaves the text
    // at the raw point.
    if (!radial)
    {
      float num = (label.ᜀ() - ksx.ᜋ()) * AngleScale();
      if (num == 0f)
      {
        pointF3 = new System.Drawing.PointF(pointF.X - text.ᜁ().Width / 2f, pointF.Y - (text.ᜁ().Height + kta));
      }
      else if (num > 0f && num < 180f)
      {
        pointF3 = new System.Drawing.PointF(pointF.X + kta, pointF.Y - text.ᜁ().Height / 2f);
      }
      else if (num == 180f)
      {
        pointF3 = new System.Drawing.PointF(pointF.X - text.ᜁ().Width / 2f, pointF.Y + kta);
      }
      else if (num > 180f && num < 360f)
      {
        pointF3 = new System.Drawing.PointF(pointF.X - text.ᜁ().Width - kta, pointF.Y - text.ᜁ().Height / 2f);
      }
    }
    else
    {
      // Radial labels sit left of their point, separated by ktb and centred vertically.
      pointF3 = new System.Drawing.PointF(pointF.X - (text.ᜁ().Width + ktb), pointF.Y - text.ᜁ().Height / 2f);
    }
    text.ᜀ().ᜀ().ᜀ(pointF3.X, pointF3.Y);
    ksz.ᜄ().ᜁ((DrawOperation)text.ᜀ());
  }

  protected override void ResetLayout()
  {
  }

  protected override void DrawAxes()
  {

    if (kte.ᜩ() != null)
    {
      DrawGrid(false);
    }
    if (kte.gvv() != null)
    {
      DrawGrid(true);
    }
  }

  /// <summary>
  /// Builds one polygon per radial label, with one vertex per angular label at that radius.
  /// </summary>
  private void DrawGrid(bool minor)
  {
    System.Drawing.PointF[] array = null;
    sprᾡ style = null;
    AxisLabel[] labels;
    if (minor)
    {
      labels = kte.gwc();
    }
    else
    {
      labels = kte.ᜥ();
    }
    if (!minor)
    {
      style = kte.ᜩ();
    }
    else
    {
      style = kte.gvv();
    }
    int i = 0;
    while (i < labels.Length)
    {
      AxisLabel label = labels[i];
      array = new System.Drawing.PointF[ksx.gwc().Length];
      for (int j = 0; j < ksx.gwc().Length; j++)
      {
        AxisLabel label2 = ksx.gwc()[j];
        System.Drawing.PointF pointF = PolarToPoint(label2.ᜀ(), label.ᜀ());
        array[j] = pointF;
      }
      ᜁ(array, style, minor);
      i++;
    }
  }

  /// <summary>
  /// At 0 or 180 degrees the label is centred, so it spills half its width past the circle on both
  /// sides. For example, a width of 250 with a radius of 100 needs 25 on each side.
  /// </summary>
  protected override void ComputeLayout()
  {
    float num = kti + kta;
    ktn = num;
    AxisLabel[] labels = ksx.gwc();
    for (int i = 0; i < labels.Length; i++)
    {
      AxisLabel label = labels[i];
      float num2 = (label.ᜀ() - ksx.ᜋ()) * AngleScale();
      double num3 = AngleMath.ᜄ(num2);
      sprᭁ text = label.ᜀ(ksz.ᜆ(), ksx.gwa(), ksx.ᜊ(), ksz);
      float width = text.ᜁ().Width + kta;
      if (num2 == 0f || num2 == 180f)
      {
        ktk = System.Math.Max(ktk, width / 2f - Radius());
        ktm = System.Math.Max(ktm, width / 2f - Radius());
      }
      // The free horizontal room shrinks as |sin| of the transformed angle grows, and whatever the
      // label width exceeds is added to the right margin for 0–180 and to the left margin for
      // 180–360.
      float overflow = width - (Radius() - (float)System.Math.Abs(System.Math.Sin(num3)) * Radius());
      if (num2 > 0f && num2 < 180f)
      {
        ktm = System.Math.Max(ktm, overflow);
      }
      else if (num2 > 180f && num2 < 360f)
      {
        ktk = System.Math.Max(ktk, overflow);
      }
      float top = num - (Radius() + (float)System.Math.Cos(num3) * Radius());
      ktj = System.Math.Max(ktj, top);
    }
    AdjustMargins();
  }

  /// <summary>
  /// If both margins on an axis are below half the unused space, both are set to it, which centres
  /// the circle. For example, a width of 300 with a radius of 100 gives 50.
  /// </summary>
  private void AdjustMargins()
  {
    float b = (kth.Width - Radius() * 2f) / 2f;
    float c = (kth.Height - Radius() * 2f) / 2f;
    if (ktk < b && ktm < b)
    {
      ktk = b;
      ktm = b;
    }
    if (ktn < c && ktj < c)
    {
      ktn = c;
      ktj = c;
    }
  }
}
