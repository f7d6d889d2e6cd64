/*
 * Lays out and draws a two-axis chart plane. It maps values on koy (horizontal) and kpf (vertical)
 * to plot coordinates, draws axis lines, tick marks, gridlines and upright or 45-degree labels,
 * and sizes the four margins around the plot. Every drawing method turns axis values into points
 * through MapToPlot, which depends on the scales and on the left and top margins kpl and kpo.
 * ArrangeElements fixes the margins in order: side margins, then top and bottom, then the crossing
 * adjustment and the minimums. Label sizes are measured once and cached in njr and njs.
 */
using System;
using System.Linq;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal partial class CartesianChartPlane : ChartPlaneBase
{
    internal CartesianChartPlane(sprὐ horizontalAxis, sprὐ verticalAxis, ChartDataSource dataSource, RectangleF bounds, bool transposed)
      :
      base(horizontalAxis, verticalAxis, dataSource, bounds)
    {
      // Empty caches make the first read of HorizontalLabelSize and VerticalLabelSize measure the
      // labels.
      this.njr = SizeF.Empty;
      this.njs = SizeF.Empty;
      this.ᜂ(transposed);
    }


    public override DmlChartPlaneType PlaneType
    {
      get
      {
        return DmlChartPlaneType.Cartesian;
      }
    }


    /// <summary>
    /// Gives pixels per axis unit, e.g. ᜤ() of 200 over gqd() of 50 gives 4.
    /// </summary>
    private float VerticalScale
    {
      get
      {
        return this.ᜤ() / kpf.gqd();
      }
    }


    private float HorizontalScale
    {
      get
      {
        return this.ᜢ() / koy.gqd();
      }
    }


    /// <summary>
    /// Measures from the crossing value ᜆ() to gqe() when gqg() is true, otherwise from ᜋ(); Abs
    /// keeps it non-negative. With ᜋ 0, ᜆ 30 and gqg false it is 30, and VerticalRemainder is gqd()
    /// minus 30.
    /// </summary>
    private float VerticalCrossOffset
    {
      get
      {
        return System.Math.Abs(kpf.gqg() ? kpf.gqe() - kpf.ᜆ() : kpf.ᜆ() - kpf.ᜋ());
      }
    }


    private float VerticalRemainder
    {
      get
      {
        return kpf.gqd() - this.VerticalCrossOffset;
      }
    }


    private float HorizontalCrossOffset
    {
      get
      {
        return System.Math.Abs(koy.gqg() ? koy.gqe() - koy.ᜆ() : koy.ᜆ() - koy.ᜋ());
      }
    }


    private float HorizontalRemainder
    {
      get
      {
        return koy.gqd() - this.HorizontalCrossOffset;
      }
    }


    /// <summary>
    /// Rotates when the widest label needs more than the room of one label step, e.g. width 60
    /// against spacing 25 and step 2 (50) rotates.
    /// </summary>
    private bool HorizontalLabelsRotated
    {
      get
      {
        return this.HorizontalLabelWidth > this.HorizontalTickSpacing * (float)this.HorizontalLabelStep;
      }
    }


    private float VerticalLabelWidth
    {
      get
      {
        return this.VerticalLabelSize.Width;
      }
    }


    private float HorizontalLabelWidth
    {
      get
      {
        return this.HorizontalLabelSize.Width;
      }
    }


    /// <summary>
    /// A rotated label takes the height of its 45-degree footprint, not its own height.
    /// </summary>
    private float HorizontalLabelHeight
    {
      get
      {
        return this.HorizontalLabelsRotated ? CartesianChartPlane.Diagonal(this.HorizontalLabelSize) : this.HorizontalLabelSize.Height;
      }
    }


    /// <summary>
    /// With n ticks there are n-1 gaps, so 200 over 5 ticks gives 50.
    /// </summary>
    private float VerticalTickSpacing
    {
      get
      {
        return this.ᜤ() / (float)(kpf.gqc().Length - 1);
      }
    }


    private int VerticalLabelStep
    {
      get
      {
        return spr៉.ᜀ(this.VerticalTickSpacing, kpf.gqa(), this.kpa);
      }
    }


    private float HorizontalTickSpacing
    {
      get
      {
        return this.ᜢ() / (float)(koy.gqc().Length - 1);
      }
    }


    private int HorizontalLabelStep
    {
      get
      {
        return spr៉.ᜀ(this.HorizontalTickSpacing, koy.gqa(), this.kpa);
      }
    }


    /// <summary>
    /// When ᜪ() is true, points move half a gap so they sit between ticks rather than on them.
    /// </summary>
    private float HorizontalTickOffset
    {
      get
      {
        return !koy.ᜪ() ? 0.0f : this.HorizontalTickSpacing / 2f;
      }
    }


    private float VerticalTickOffset
    {
      get
      {
        return !kpf.ᜪ() ? 0.0f : this.VerticalTickSpacing / 2f;
      }
    }


    private SizeF HorizontalLabelSize
    {
      get
      {
        if (this.njr.IsEmpty)
          this.njr = this.MeasureLabels(koy.gqc(), koy);
        return this.njr;
      }
    }


    private SizeF VerticalLabelSize
    {
      get
      {
        if (this.njs.IsEmpty)
          this.njs = this.MeasureLabels(kpf.gqc(), kpf);
        return this.njs;
      }
    }


    /// <summary>
    /// The point where both axes' crossing values ᜆ() meet.
    /// </summary>
    public override PointF Origin()
    {
      return this.MapToPlot(koy.ᜆ(), kpf.ᜆ());
    }


    /// <summary>
    /// kpg decides which argument is horizontal. Subtracting the vertical offset moves the point
    /// toward larger values, which are drawn higher.
    /// </summary>
    public override PointF OffsetPoint(float first, float second)
    {
      float x = kpg ? first : second;
      float y = kpg ? second : first;
      PointF point = this.MapToPlot(x, y);
      return new PointF(point.X + this.HorizontalTickOffset, point.Y - this.VerticalTickOffset);
    }


    /// <summary>
    /// Subtracts ᜋ() and scales; gqg() reverses direction. With ᜋ 0, value 25, scale 4 and gqg
    /// false, x is 100 plus kpl. Vertically, y counts down from ᜤ(), so larger values sit higher
    /// unless gqg() flips it.
    /// </summary>
    private PointF MapToPlot(float horizontalValue, float verticalValue)
    {
      horizontalValue -= koy.ᜋ();
      verticalValue -= kpf.ᜋ();
      float x = koy.gqg() ? this.ᜢ() - horizontalValue * this.HorizontalScale : horizontalValue * this.HorizontalScale;
      x += kpl;
      float y = kpf.gqg() ? verticalValue * this.VerticalScale : this.ᜤ() - verticalValue * this.VerticalScale;
      y += kpo;
      return new PointF(x, y);
    }


    /// <summary>
    /// Spans the full vertical range at the horizontal crossing. The ᜩ() set is drawn before the
    /// gpv() set, so those lines end up on top, and each set is drawn only when its line object is
    /// present.
    /// </summary>
    protected override void DrawHorizontalGridlines()
    {
      PointF start = this.MapToPlot(koy.ᜆ(), kpf.ᜋ());
      PointF end = this.MapToPlot(koy.ᜆ(), kpf.gqe());
      if (koy.ᜩ() != null)
        this.DrawGridlines(this.koy, start, end, true, false);
      if (koy.gpv() != null)
        this.DrawGridlines(this.koy, start, end, true, true);
    }


    protected override void DrawVerticalGridlines()
    {
      PointF start = this.MapToPlot(koy.ᜋ(), kpf.ᜆ());
      PointF end = this.MapToPlot(koy.gqe(), kpf.ᜆ());
      if (kpf.ᜩ() != null)
        this.DrawGridlines(this.kpf, start, end, false, false);
      if (kpf.gpv() != null)
        this.DrawGridlines(this.kpf, start, end, false, true);
    }


    private void DrawGridlines(sprὐ axis, PointF start, PointF end, bool vertical, bool major)
    {
      sprṜ[] ticks = major ? axis.gqc() : axis.ᜥ();
      sprṢ line = major ? axis.gpv() : axis.ᜩ();
      foreach (sprṜ tick in ticks)
      {
        // The tick value fills both coordinates, but only X is kept for vertical lines and only Y
        // otherwise.
        PointF tickPoint = this.MapToPlot(tick.ᜀ(), tick.ᜀ());
        PointF lineStart = vertical ? new PointF(tickPoint.X, start.Y) : new PointF(start.X, tickPoint.Y);
        PointF lineEnd = vertical ? new PointF(tickPoint.X, end.Y) : new PointF(end.X, tickPoint.Y);
        this.ᜀ(lineStart, lineEnd, line, major);
      }
    }


    /// <summary>
    /// Tick marks run koz above the axis when it sits at the top, below otherwise.
    /// </summary>
    protected override void DrawHorizontalAxis()
    {
      PointF start = this.MapToPlot(koy.ᜋ(), kpf.ᜆ());
      PointF end = this.MapToPlot(koy.gqe(), kpf.ᜆ());
      this.ᜀ(start, end, koy.ᜊ());
      for (int index = 0; index < koy.gqc().Length; ++index)
      {
        sprṜ tick = koy.gqc()[index];
        PointF point = this.MapToPlot(tick.ᜀ(), kpf.ᜆ());
        float tickY = koy.ᜬ() == AxisPosition.Top ? point.Y - this.koz : point.Y + this.koz;
        this.ᜀ(new PointF(point.X, tickY), point, koy.ᜊ());
        // Labels every step-th tick from index 0, so step 3 labels ticks 0, 3, 6.
        if (index % this.HorizontalLabelStep == 0)
          this.ᜁ(tick, false);
      }
    }


    protected override void DrawVerticalAxis()
    {
      PointF start = this.MapToPlot(koy.ᜆ(), kpf.ᜋ());
      PointF end = this.MapToPlot(koy.ᜆ(), kpf.gqe());
      this.ᜀ(start, end, kpf.ᜊ());
      for (int index = 0; index < kpf.gqc().Length; ++index)
      {
        sprṜ tick = kpf.gqc()[index];
        PointF point = this.MapToPlot(koy.ᜆ(), tick.ᜀ());
        // Tick marks run kph left of the axis when it sits at the left, right otherwise.
        float tickX = kpf.ᜬ() == AxisPosition.Left ? point.X - this.kph : point.X + this.kph;
        this.ᜀ(new PointF(tickX, point.Y), point, kpf.ᜊ());
        if (index % this.VerticalLabelStep == 0)
          this.ᜁ(tick, true);
      }
    }


    /// <summary>
    /// Anchors the label at the tick's value on its own axis and at ᜐ() on the other axis.
    /// </summary>
    protected override void DrawAxisLabel(sprṜ tick, bool vertical)
    {
      float horizontalValue = vertical ? koy.ᜐ() : tick.ᜀ();
      float verticalValue = vertical ? tick.ᜀ() : kpf.ᜐ();
      sprὐ axis = vertical ? kpf : koy;
      PointF anchor = this.MapToPlot(horizontalValue, verticalValue);
      LabelLayout layout = tick.ᜀ(kpa.ᜆ(), axis.gqa(), axis.ᜊ(), kpa);
      float top = anchor.Y;
      float left = anchor.X;
      if (vertical)
      {
        // Vertical labels are centred on the tick, and ᜮ() puts them kpc to the right or their
        // width plus kpc to the left.
        top += -this.VerticalTickOffset - layout.ᜁ().Height / 2f;
        left += !axis.ᜮ() ? this.kpc : -(layout.ᜁ().Width + this.kpc);
      }
      else
      {
        // Horizontal labels sit above the anchor when ᜮ() is false and kpb below it when true.
        top += !axis.ᜮ() ? -(layout.ᜁ().Height + this.kpb) : this.kpb;
        if (!this.HorizontalLabelsRotated)
          left += this.HorizontalTickOffset - layout.ᜁ().Width / 2f;
        else
          left += !axis.ᜮ() ? this.HorizontalTickOffset : this.HorizontalTickOffset - layout.ᜁ().Width;
      }
      PointF position = new PointF(left, top);
      // The label is positioned before grouping, so the rotation pivot below uses its final
      // corner.
      layout.ᜀ().ᜀ().ᜀ(position.X, position.Y);
      spr᪺ group = new spr᪺();
      group.ᜁ((IDrawingElement) layout.ᜀ());
      if (!vertical && this.HorizontalLabelsRotated)
      {
        // The pivot is the corner nearest the axis: top-right when ᜮ() is true, bottom-left
        // otherwise. The group then turns -45 degrees around it.
        float pivotX = axis.ᜮ() ? position.X + layout.ᜁ().Width : position.X;
        float pivotY = axis.ᜮ() ? position.Y : position.Y + layout.ᜁ().Height;
        group.ᜀ(new TextRotation());
        group.ᜀ().ᜀ(-45f, new PointF(pivotX, pivotY));
      }
      kpa.ᜄ().ᜁ((IDrawingElement) group);
    }


    /// <summary>
    /// The spacing is shared between the divisions plus a gap given in percent, e.g. 60 over 2 plus
    /// 100 percent gives 20.
    /// </summary>
    internal float ComputeTickScale(int divisions, int gapPercent)
    {
      return (kpg ? this.HorizontalTickSpacing : this.VerticalTickSpacing) / ((float) divisions + (float) gapPercent / 100f);
    }


    protected override void ArrangeElements()
    {
      this.ComputeSideMargins();
      this.ComputeTopBottomMargins();
      this.FitMarginsToCrossing();
    }


    /// <summary>
    /// When gqf() is true, only the margin on the labelled side (chosen by ᜮ()) is rescaled against
    /// the share of the range beyond the crossing.
    /// </summary>
    private void FitMarginsToCrossing()
    {
      if (koy.gqf())
      {
        if (!koy.ᜮ())
          this.kpo = CartesianChartPlane.ScaleMargin(this.kpo, this.kpi.Height, this.VerticalRemainder, kpf.gqd(), this.kpe);
        else
          this.kpk = CartesianChartPlane.ScaleMargin(this.kpk, this.kpi.Height, this.VerticalCrossOffset, kpf.gqd(), this.kpe);
      }
      if (kpf.gqf())
      {
        if (!kpf.ᜮ())
          this.kpn = CartesianChartPlane.ScaleMargin(this.kpn, this.kpi.Width, this.HorizontalRemainder, koy.gqd(), this.ComputeInset(false));
        else
          this.kpl = CartesianChartPlane.ScaleMargin(this.kpl, this.kpi.Width, this.HorizontalCrossOffset, koy.gqd(), this.ComputeInset(true));
      }
      // Runs last so no rescaled margin falls below kpd or kpe.
      this.ApplyMinimumMargins();
    }


    private void ApplyMinimumMargins()
    {
      this.kpl = System.Math.Max(this.kpl, this.kpd);
      this.kpn = System.Math.Max(this.kpn, this.kpd);
      this.kpo = System.Math.Max(this.kpo, this.kpe);
      this.kpk = System.Math.Max(this.kpk, this.kpe);
    }


    /// <summary>
    /// With margin 40 of length 400 (0.1) and span 30 of range 100 (0.3), 0.1 ≤ 0.3 returns the
    /// fallback. A margin of 200 (0.5) returns 0.7 times 200, which is 140.
    /// </summary>
    private static float ScaleMargin(float margin, float length, float span, float range, float fallback)
    {
      float marginShare = margin / length;
      float spanShare = span / range;
      if (!(marginShare <= spanShare))
        return (1f - spanShare) * margin;
      return fallback;
    }


    private void ComputeTopBottomMargins()
    {
      // When gpt() or ᜄ() is true, the margins are left as they were.
      if (!koy.gpt() && !koy.ᜄ())
      {
        float labelBand = this.HorizontalLabelHeight + this.kpb;
        this.kpo = koy.ᜮ() ? this.kpe : labelBand;
        this.kpk = koy.ᜮ() ? labelBand : this.kpe;
      }
    }


    private void ComputeSideMargins()
    {
      if (!kpf.gpt() && !kpf.ᜄ())
      {
        // The label band goes on the side ᜮ() selects, and the other side gets the plain minimum
        // kpd.
        float labelBand = this.VerticalLabelWidth + this.kpc;
        this.kpl = kpf.ᜮ() ? labelBand : this.kpd;
        this.kpn = kpf.ᜮ() ? this.kpd : labelBand;
      }
      float leftInset = this.ComputeInset(true);
      float rightInset = this.ComputeInset(false);
      // The insets are recomputed after each widening, and the loop stops once both margins cover
      // the latest values.
      while (this.kpl < leftInset || this.kpn < rightInset)
      {
        this.kpl = System.Math.Max(this.kpl, leftInset);
        this.kpn = System.Math.Max(this.kpn, rightInset);
        leftInset = this.ComputeInset(true);
        rightInset = this.ComputeInset(false);
      }
    }


    private float ComputeInset(bool leftSide)
    {
      if (koy.gpt() || koy.ᜄ())
        return 0.0f;
      // The left edge takes the first tick unless gqg() reverses the axis.
      bool fromStart = leftSide ? !koy.gqg() : koy.gqg();
      SizeF labelSize = this.MeasureEdgeLabel(fromStart);
      if (!this.HorizontalLabelsRotated)
        return koy.ᜪ() ? 0.0f : labelSize.Width / 2f;
      float diagonal = CartesianChartPlane.Diagonal(labelSize);
      // A rotated label leans toward one side only, so only that side needs its diagonal.
      if (leftSide != koy.ᜮ())
        return 0.0f;
      return koy.ᜪ() ? diagonal - this.HorizontalTickSpacing / 2f : diagonal;
    }


    private SizeF MeasureEdgeLabel(bool fromStart)
    {
      int index = fromStart ? 0 : koy.gqc().Length - 1;
      sprṜ tick = koy.gqc()[index];
      if (fromStart)
      {
        // Walks inward past ticks whose ᜈ() is zero to reach the first one that counts.
        while (tick.ᜈ() == 0 && index < koy.gqc().Length)
          tick = koy.gqc()[index++];
      }
      else
      {
        while (tick.ᜈ() == 0 && index >= 0)
          tick = koy.gqc()[index--];
      }
      LabelLayout layout = tick.ᜀ(kpa.ᜆ(), koy.gqa(), koy.ᜊ(), kpa);
      return layout.ᜁ().Size;
    }


    /// <summary>
    /// Width and height maxima are taken separately and may come from different labels. An empty
    /// array yields a zero size, which the cache treats as empty and measures again.
    /// </summary>
    private SizeF MeasureLabels(sprṜ[] ticks, sprὐ axis)
    {
      float maxWidth = 0.0f;
      float maxHeight = 0.0f;
      for (int index = 0; index < ticks.Length; ++index)
      {
        LabelLayout layout = ticks[index].ᜀ(kpa.ᜆ(), axis.gqa(), axis.ᜊ(), this.kpa);
        maxWidth = System.Math.Max(maxWidth, layout.ᜁ().Width);
        maxHeight = System.Math.Max(maxHeight, layout.ᜁ().Height);
      }
      return new SizeF(maxWidth, maxHeight);
    }


    /// <summary>
    /// A box turned 45 degrees spans (w+h)/√2, e.g. 60 by 20 gives about 42.4 + 14.1 = 56.6.
    /// </summary>
    private static float Diagonal(SizeF size)
    {
      float widthPart = (float) System.Math.Sqrt(size.Width * size.Width / 2f);
      float heightPart = (float) System.Math.Sqrt(size.Height * size.Height / 2f);
      return widthPart + heightPart;
    }
}
