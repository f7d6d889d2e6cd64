// PlaneRenderer

using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

#pragma warning disable 1591
/// <summary>
/// Maps chart values onto a rectangular plot area and draws its gridlines, tick marks, axis labels
/// and title block. MapPoint is the core conversion: it subtracts the axis minimum, scales the
/// result to the plot extent, mirrors it when the axis flag ᜣ() is set and adds the margins lav and
/// lax; every drawing and placement method goes through it. LayoutElements fills the margins lav,
/// law, lax and lay in a fixed order: label-driven margins, then the title block, then the crossing
/// adjustment, then minimum clamps. The render methods read those margins, so layout must run
/// before drawing. While fitting, layout may rotate the category labels to -45 or -90 degrees, and
/// lbj caches the measured value-label size.
/// </summary>
internal class PlaneRenderer : ChartElementBase
{

    public override System.Drawing.PointF ComputeOrigin() {
      return this.MapPoint(this.laz.ᜬ().ᜄ(), this.lba.ᜬ().ᜄ());
    }

    /// <summary>
    /// lbb decides which argument belongs to the category axis laz: when lbb is true, first is the
    /// category; otherwise the two are swapped, so the same data can be drawn with the axes
    /// transposed. The half-slot offsets then move the point right and up when the axes' ᜨ() flags
    /// are set.
    /// </summary>
    public override System.Drawing.PointF ToChartPoint(float first, float second) {
      float x = this.lbb ? first : second;
      float y = this.lbb ? second : first;
      PointF pointF = this.MapPoint(x, y);
      return new PointF(pointF.X + this.CategoryOffset(), pointF.Y - this.ValueOffset());
    }

    /// <summary>
    /// Example: with ᜯ() = 400, laz.ᜬ().ᜅ() = 10 and a minimum ᜋ() of 0, category 3 scales to 120,
    /// or to 400 - 120 = 280 when laz.ᜣ() is true, and lav is added afterwards.
    /// </summary>
    protected PointF MapPoint(float category, float value) {
      category -= this.laz.ᜬ().ᜋ();
      value -= this.lba.ᜬ().ᜋ();
      float x = this.laz.ᜣ() ? this.ᜯ() - category * this.CategoryScale() : category * this.CategoryScale();
      x += this.lav;
      // Screen y grows downward, so the unmirrored case subtracts from lbh() to put larger values
      // higher on the plot.
      float y = this.lba.ᜣ() ? value * this.ValueScale() : this.lbh() - value * this.ValueScale();
      y += this.lax;
      return new PointF(x, y);
    }

    /// <summary>
    /// Both end points sit at category ᜄ() and span the value axis from ᜋ() to ᜈ(), so each
    /// vertical gridline covers the whole value range. Major lines are drawn when ᜧ() is set, and
    /// minor lines are drawn when leq() is set.
    /// </summary>
    protected override void RenderPrimaryAxisLines() {
      PointF a = this.MapPoint(this.laz.ᜬ().ᜄ(), this.lba.ᜬ().ᜋ());
      PointF b = this.MapPoint(this.laz.ᜬ().ᜄ(), this.lba.ᜬ().ᜈ());
      if (this.laz.ᜧ() != null)
        this.DrawAxisSegments(this.laz, a, b, true, false);
      if (this.laz.leq() == null)
        return;
      this.DrawAxisSegments(this.laz, a, b, true, true);
    }

    protected override void RenderSecondaryAxisLines() {
      PointF a = this.MapPoint(this.laz.ᜬ().ᜋ(), this.lba.ᜬ().ᜄ());
      PointF b = this.MapPoint(this.laz.ᜬ().ᜈ(), this.lba.ᜬ().ᜄ());
      if (this.lba.ᜧ() != null)
        this.DrawAxisSegments(this.lba, a, b, false, false);
      if (this.lba.leq() == null)
        return;
      this.DrawAxisSegments(this.lba, a, b, false, true);
    }

    protected virtual void DrawAxisSegments(AxisModel axis, PointF start, PointF end, bool vertical, bool minor) {
      AxisSegment[] segments = minor ? axis.ᜬ().ᜇ() : axis.ᜬ().ᜊ();
      AxisPoint style = minor ? axis.leq() : axis.ᜧ();
      for (int index = 0; index < segments.Length; ++index)
      {
        AxisSegment segment = segments[index];
        // The segment value is passed as both coordinates because only one of them is used: X for
        // vertical lines and Y for horizontal ones, while the other end comes from start and end.
        PointF point = this.MapPoint(segment.ᜀ(), segment.ᜀ());
        PointF from = vertical ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
        PointF to = vertical ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
        this.ᜀ(from, to, style, minor);
      }
    }

    /// <summary>
    /// The drawing between lbc.ᜀ(label) and lbc.ᜂ() is bracketed by those two calls, so they must
    /// stay paired around every tick and label this method emits.
    /// </summary>
    protected override AxisLabel BuildCategoryTicks() {
      PointF a = this.MapPoint(this.laz.ᜬ().ᜋ(), this.lba.ᜬ().ᜄ());
      PointF b = this.MapPoint(this.laz.ᜬ().ᜈ(), this.lba.ᜬ().ᜄ());
      AxisLabel label = new AxisLabel();
      this.lbc.ᜀ(label);
      this.ᜀ(a, b, this.laz.ᜅ());
      for (int index = 0; index < this.laz.ᜬ().ᜇ().Length; ++index)
      {
        AxisSegment segment = this.laz.ᜬ().ᜇ()[index];
        // Segments whose ᜃ() is false get neither a tick nor a label.
        if (!segment.ᜃ())
          continue;
        PointF point = this.MapPoint(segment.ᜀ(), this.lba.ᜬ().ᜄ());
        if (this.laz.ler() != TickMark.None)
        {
          float from = point.Y;
          float to = point.Y;
          // Cross extends the tick by ᜑ() on both sides of the axis. Inside and Outside extend it
          // on one side only, and the side flips with the axis position ᜍ().
          switch (this.laz.ler())
          {
            case TickMark.Cross:
              from += this.laz.ᜑ();
              to -= this.laz.ᜑ();
              break;
            case TickMark.Inside:
              from += this.laz.ᜍ() == AxisPosition.Top ? this.laz.ᜑ() : -this.laz.ᜑ();
              break;
            case TickMark.Outside:
              from += this.laz.ᜍ() == 0 ? this.laz.ᜑ() : -this.laz.ᜑ();
              break;
          }
          // The index 0 and zero checks come first, so a ᜁ() of 0 never reaches the integer
          // modulo. Example: with ᜁ() = 3, ticks are drawn at indices 0, 3, 6 and so on.
          if (index == 0 || this.laz.ᜁ() == 0 || index % this.laz.ᜁ() == 0)
            this.ᜀ(new PointF(point.X, from), new PointF(point.X, to), this.laz.ᜅ());
        }
        // Category labels are skipped entirely when a title block lbn exists and lbb is true.
        // Otherwise they are thinned to every LabelInterval()-th segment.
        if ((this.lbn == null || !this.lbb) && index % this.LabelInterval() == 0)
          this.ᜁ(segment, false);
      }
      this.lbc.ᜂ();
      return label;
    }

    /// <summary>
    /// This mirrors BuildCategoryTicks for the value axis with horizontal ticks, except that it
    /// does no ᜁ() thinning of tick marks.
    /// </summary>
    protected override AxisLabel BuildValueTicks() {
      PointF a = this.MapPoint(this.laz.ᜬ().ᜄ(), this.lba.ᜬ().ᜋ());
      PointF b = this.MapPoint(this.laz.ᜬ().ᜄ(), this.lba.ᜬ().ᜈ());
      AxisLabel label = new AxisLabel();
      this.lbc.ᜀ(label);
      this.ᜀ(a, b, this.lba.ᜅ());
      for (int index = 0; index < this.lba.ᜬ().ᜇ().Length; ++index)
      {
        AxisSegment segment = this.lba.ᜬ().ᜇ()[index];
        if (!segment.ᜃ())
          continue;
        PointF point = this.MapPoint(this.laz.ᜬ().ᜄ(), segment.ᜀ());
        if (this.lba.ler() != TickMark.None)
        {
          float from = point.X;
          float to = point.X;
          switch (this.lba.ler())
          {
            case TickMark.Cross:
              from += this.lba.ᜑ();
              to -= this.lba.ᜑ();
              break;
            case TickMark.Inside:
              from += this.lba.ᜍ() == AxisPosition.Left ? this.lba.ᜑ() : -this.lba.ᜑ();
              break;
            case TickMark.Outside:
              from += this.lba.ᜍ() == AxisPosition.Right ? this.lba.ᜑ() : -this.lba.ᜑ();
              break;
          }
          this.ᜀ(new PointF(from, point.Y), new PointF(to, point.Y), this.lba.ᜅ());
        }
        if (index % this.ValueLabelInterval() == 0)
          this.ᜁ(segment, true);
      }
      this.lbc.ᜂ();
      return label;
    }

    /// <summary>
    /// The anchor takes the segment's value on its own axis and the other axis's ᜆ() on the cross
    /// axis. Value labels are width-limited by LabelAreaWidth(), and category labels by lbk as
    /// chosen in FitCategoryLabels.
    /// </summary>
    protected override void RenderDataLabel(AxisSegment segment, bool isValueAxis) {
      float x = isValueAxis ? this.laz.ᜬ().ᜆ() : segment.ᜀ();
      float y = isValueAxis ? segment.ᜀ() : this.lba.ᜬ().ᜆ();
      AxisModel axis = isValueAxis ? this.lba : this.laz;
      PointF anchor = this.MapPoint(x, y);
      float maxWidth = isValueAxis ? this.LabelAreaWidth() : this.lbk;
      sprỚ text = segment.ᜀ(maxWidth, axis.ley(), axis.ᜅ(), this.lbc);
      PointF position = isValueAxis ? this.PlaceValueLabel(axis, text, anchor) : this.PlaceCategoryLabel(axis, text, anchor);
      text.ᜃ().ᜀ().ᜀ(position.X, position.Y);
      this.lbc.ᜅ().ᜁ((ChartElement) text.ᜃ());
    }

    protected override void RenderTitleBox() {
      if (this.lbn == null)
        return;
      float left = this.lbb ? this.lav : 0f;
      float right = this.lbb ? this.law : 0f;
      AxisLabel label = this.lbn.ᜁ(left, right);
      // When lbe is true the block's y position comes from the lay margin; otherwise it comes from
      // the block's own ᜅ(). In both cases the position is measured up from the bottom of lbd.
      float y = this.lbe ? this.lbd.Height - this.lay : this.lbd.Height - this.lbn.ᜅ();
      float x = this.lav - this.lbn.ᜆ();
      if (!this.lbe && !this.lbb)
        x = 0f;
      label.ᜀ(new LineStyle());
      label.ᜀ().ᜀ(x, y);
      this.lbc.ᜅ().ᜁ((ChartElement) label);
    }

    private PointF PlaceValueLabel(AxisModel axis, sprỚ text, PointF anchor) {
      float x = anchor.X;
      // Subtracting half the text height centres the label vertically on its tick, after the same
      // half-slot ValueOffset that ToChartPoint applies.
      float y = anchor.Y - this.ValueOffset() - text.ᜂ().Height / 2f;
      // When ᜮ() is true the label sits left of the anchor, moved by its full width plus the ᜆ()
      // gap. Otherwise it starts ᜆ() to the right.
      float shift = axis.ᜮ() ? -(text.ᜂ().Width + this.lba.ᜆ()) : this.lba.ᜆ();
      x += shift;
      return new PointF(x, y);
    }

    private PointF PlaceCategoryLabel(AxisModel axis, sprỚ text, PointF anchor) {
      float x = anchor.X;
      float y = anchor.Y;
      y += axis.ᜮ() ? this.laz.ᜆ() : -(text.ᜂ().Height + this.laz.ᜆ());
      double angle = this.laz.ley().ᜁ().ᜃ().ᜂ();
      double radians = this.laz.ley().ᜁ().ᜃ().ᜃ();
      float extent = AxisHelper.ᜀ(this.laz.ley(), this.lbc, false);
      // A rotated label is shifted sideways by half its extent times the sine of the angle.
      // Example: an extent of 40 at 30 degrees gives 40 / 2 × 0.5 = 10.
      float shift = (float) (extent / 2f * Math.Sin(radians));
      // Positive and negative rotations anchor at opposite ends of the text, depending on ᜮ().
      // Unrotated or fully vertical labels are centred on the tick.
      if (angle > 0.0 && angle < 90.0)
        x += axis.ᜮ() ? this.CategoryOffset() + shift : this.CategoryOffset() - text.ᜂ().Width + shift;
      else if (angle < 0.0 && angle > -90.0)
        x += axis.ᜮ() ? this.CategoryOffset() - text.ᜂ().Width + shift : this.CategoryOffset() + shift;
      else
        x += this.CategoryOffset() - text.ᜂ().Width / 2f;
      return new PointF(x, y);
    }

    /// <summary>
    /// Example: a slot of 60 with 3 series, a gapWidth of 150 and an overlap of 0 gives 60 / 4.5 ≈
    /// 13.3. An overlap of 100 removes 2 from the divisor and gives 60 / 2.5 = 24.
    /// </summary>
    internal float ComputeGapWidth(int seriesCount, int gapWidth, int overlap) {
      float slot = this.lbb ? this.SlotWidth() : this.ValueSlotHeight();
      return slot / (seriesCount + gapWidth / 100f - overlap / 100f * (seriesCount - 1));
    }

    /// <summary>
    /// The order matters: the title layout reads lav and law after they are set from the labels,
    /// and the final clamps must come last so that no later step drops a margin below its minimum.
    /// </summary>
    protected override void LayoutElements() {
      this.UpdateHorizontalMargins();
      this.UpdateVerticalMargins();
      this.LayoutTitle();
      this.AdjustForCrossing();
      this.ClampMargins();
    }

    private void AdjustForCrossing() {
      if (this.laz.ᜏ())
      {
        if (this.laz.ᜮ())
          this.lay = PlaneRenderer.FitMargin(this.lay, this.lbd.Height, this.ValueCrossingSpan(), this.lba.ᜬ().ᜅ(), this.lbi());
        else
          this.lax = PlaneRenderer.FitMargin(this.lax, this.lbd.Height, this.ValueRemainingSpan(), this.lba.ᜬ().ᜅ(), this.lbi());
      }
      if (this.lba.ᜏ())
      {
        if (this.lba.ᜮ())
          this.lav = PlaneRenderer.FitMargin(this.lav, this.lbd.Width, this.CategoryCrossingSpan(), this.laz.ᜬ().ᜅ(), this.LabelOverhang(true));
        else
          this.law = PlaneRenderer.FitMargin(this.law, this.lbd.Width, this.CategoryRemainingSpan(), this.laz.ᜬ().ᜅ(), this.LabelOverhang(false));
      }
    }

    private void ClampMargins() {
      this.ClampHorizontalMargins();
      this.ClampVerticalMargins();
    }

    private void ClampHorizontalMargins() {
      this.lav = System.Math.Max(this.lav, this.ᜰ());
      this.law = System.Math.Max(this.law, this.ᜰ());
    }

    private void ClampVerticalMargins() {
      this.lax = System.Math.Max(this.lax, this.lbi());
      this.lay = System.Math.Max(this.lay, this.lbi());
    }

    /// <summary>
    /// If the margin's share of size is no larger than span's share of total, the fallback is
    /// returned. Otherwise the margin shrinks by (1 - share). Example: margin 150, size 500 and
    /// span 2 of 10 give 0.3 &gt; 0.2, so the result is 0.8 × 150 = 120.
    /// </summary>
    private static float FitMargin(float margin, float size, float span, float total, float fallback) {
      float ratio = margin / size;
      float share = span / total;
      if (ratio <= share)
        return fallback;
      return (1f - share) * margin;
    }

    protected virtual void UpdateHorizontalMargins() {
      // Margins are derived from the value labels only when both lba.leo() and lba.ᜀ() are false.
      // The clamp below runs in every case.
      if (!this.lba.leo() && !this.lba.ᜀ())
      {
        float a = this.ValueLabelsWidth() + this.lba.ᜆ();
        this.lav = this.lba.ᜮ() ? a : this.ᜰ();
        this.law = this.lba.ᜮ() ? this.ᜰ() : a;
      }
      this.ClampHorizontalMargins();
    }

    protected virtual void UpdateVerticalMargins() {
      // This returns without clamping. ClampMargins at the end of LayoutElements enforces the
      // lbi() minimum instead.
      if (this.laz.leo() || this.laz.ᜀ())
        return;
      this.FitCategoryLabels();
      SizeF sizeF = this.MeasureCategoryLabels(this.lbk);
      float a = sizeF.Height + this.laz.ᜆ();
      this.lax = this.laz.ᜮ() ? this.lbi() : a;
      this.lay = this.laz.ᜮ() ? a : this.lbi();
    }

    private void LayoutTitle() {
      if (this.lbm.ᜈ().ᜂ() == null)
        return;
      AxisModel axis = this.lbb ? this.laz : this.lba;
      this.lbn = new AxisLabelBlock(this.lbm.ᜈ(), axis, this.lbc, this.lbd, this.lbe);
      // In the transposed layout the title block needs at least its own ᜆ() on the left, and it is
      // then laid out between lav and law.
      if (this.lbb)
        this.lav = System.Math.Max(this.lav, this.lbn.ᜆ());
      float left = this.lbb ? this.lav : 0f;
      float right = this.lbb ? this.law : 0f;
      this.lbn.ᜂ(left, right);
      if (this.lbb)
      {
        this.lax = this.lbi();
        this.lay = this.lbn.ᜅ();
      }
      else
      {
        this.lay += this.lbn.ᜅ() + this.laz.ᜆ();
      }
    }

    /// <summary>
    /// Fitting proceeds in steps: when AngleMath.ᜀ rejects the current angle, lbk is capped at the
    /// smaller of ᜯ() and lbh() and nothing else changes. Otherwise the labels are tried at full
    /// width, then wrapped to the slot width, then rotated to -45 degrees, then to -90 degrees.
    /// </summary>
    private void FitCategoryLabels() {
      this.lbk = this.ᜯ();
      if (!AngleMath.ᜀ(this.laz.ley().ᜁ().ᜃ().ᜂ()))
      {
        this.lbk = System.Math.Min(this.ᜯ(), this.lbh());
        return;
      }
      float slot = this.CategorySlotSpace();
      SizeF size = this.MeasureCategoryLabels(this.lbk);
      if (size.Width <= slot)
      {
        this.FitLabelMargins();
        return;
      }
      this.lbk = slot;
      if (this.MeasureCategoryLabels(this.lbk).Width <= slot)
      {
        this.FitLabelMargins();
        return;
      }
      this.lbk = this.ᜯ();
      // sqrt(w² / 2) is the height of a width-w label turned by 45 degrees; w = 100 gives about
      // 70.7. If the room outside lbd is smaller than this, the labels are left unrotated.
      if (this.lbe)
      {
        float room = this.laz.ᜮ() ? this.lbc.ᜃ().Height - this.lbd.Bottom : this.lbd.Top;
        float diagonal = (float) System.Math.Sqrt(size.Width * size.Width / 2f);
        if (room < diagonal)
          return;
      }
      if (size.Width >= slot)
        this.laz.ley().ᜁ().ᜀ(new RotationAngle(sprὁ.ᜁ(-45d)));
      // The margins are saved before FitLabelMargins widens them for -45 degrees, so that
      // switching to -90 degrees can restore them.
      float left = this.lav;
      float right = this.law;
      this.FitLabelMargins();
      slot = this.CategorySlotSpace();
      if (AxisHelper.ᜀ(this.laz.ley(), this.lbc, false) >= slot)
      {
        this.laz.ley().ᜁ().ᜀ(new RotationAngle(sprὁ.ᜁ(-90d)));
        this.lav = left;
        this.law = right;
      }
    }

    private void FitLabelMargins() {
      float left = this.LabelOverhang(true);
      float right = this.LabelOverhang(false);
      // Margins only ever grow here. The overhangs are measured again after each raise, and the
      // loop ends once both margins cover the overhangs measured with the current values.
      while (this.lav < left || this.law < right)
      {
        this.lav = System.Math.Max(this.lav, left);
        this.law = System.Math.Max(this.law, right);
        left = this.LabelOverhang(true);
        right = this.LabelOverhang(false);
      }
    }

    private float CategorySlotSpace() {
      // Example: with ᜌ() = 13 and an interval of 3, count is round(4.33) = 4; with an interval of
      // 1 it is 12.
      int count = this.LabelInterval() > 1 ? (int) System.Math.Round((double) this.laz.ᜬ().ᜌ() / (double) this.LabelInterval()) : this.laz.ᜬ().ᜌ() - 1;
      if (this.lbe)
        return this.lbd.Width / count;
      return this.ᜯ() / count;
    }

    private SizeF MeasureCategoryLabels(float maxWidth) {
      float width = 0.0f;
      float height = 0.0f;
      AxisSegment[] segments = this.laz.ᜬ().ᜇ();
      for (int index = 0; index < segments.Length; ++index)
      {
        sprỚ text = segments[index].ᜀ(maxWidth, this.laz.ley(), this.laz.ᜅ(), this.lbc);
        width = System.Math.Max(text.ᜂ().Width, width);
        height = System.Math.Max(text.ᜂ().Height, height);
      }
      return new SizeF(width, height);
    }

    private float LabelOverhang(bool left) {
      if (this.laz.leo() || this.laz.ᜀ())
        return 0.0f;
      // The left edge measures the first label unless ᜣ() mirrors the axis, in which case it
      // measures the last label.
      bool fromStart = left ? !this.laz.ᜣ() : this.laz.ᜣ();
      SizeF sizeF = this.MeasureEdgeLabel(fromStart);
      double angle = this.laz.ley().ᜁ().ᜃ().ᜂ();
      // A positively rotated label overhangs only one side, selected by ᜮ(). When ᜨ() is set, half
      // a slot of that overhang already falls inside the plot.
      if (angle > 0.0 && angle < 90.0)
      {
        if (left == this.laz.ᜮ())
          return 0.0f;
        return this.laz.ᜨ() ? sizeF.Width - this.SlotWidth() / 2f : sizeF.Width;
      }
      if (angle < 0.0 && angle > -90.0)
      {
        if (left != this.laz.ᜮ())
          return 0.0f;
        return this.laz.ᜨ() ? sizeF.Width - this.SlotWidth() / 2f : sizeF.Width;
      }
      // An unrotated label centred on an edge tick overhangs by half its width, or not at all when
      // ᜨ() moves it half a slot inward.
      if (this.laz.ᜨ())
        return 0.0f;
      return sizeF.Width / 2f;
    }

    private SizeF MeasureEdgeLabel(bool fromStart) {
      AxisSegment[] segments = this.laz.ᜬ().ᜇ();
      int index = fromStart ? 0 : segments.Length - 1;
      AxisSegment segment = segments[index];
      if (fromStart)
      {
        // Segments whose ᜉ() is 0 are skipped by scanning inward from the chosen edge.
        while (segment.ᜉ() == 0 && index < segments.Length)
          segment = segments[index++];
      }
      else
      {
        while (segment.ᜉ() == 0 && index >= 0)
          segment = segments[index--];
      }
      sprỚ text = segment.ᜀ(this.lbk, this.laz.ley(), this.laz.ᜅ(), this.lbc);
      return text.ᜂ().Size;
    }

    private SizeF MeasureLabels(AxisSegment[] segments, AxisModel axis) {
      float width = 0.0f;
      float height = 0.0f;
      foreach (AxisSegment segment in segments)
      {
        sprỚ text = segment.ᜀ(this.LabelAreaWidth(), axis.ley(), axis.ᜅ(), this.lbc);
        width = System.Math.Max(width, text.ᜂ().Width);
        height = System.Math.Max(height, text.ᜂ().Height);
      }
      return new SizeF(width, height);
    }

    public override DmlChartPlaneType PlaneType() {
      return DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// With lbe set, the width is the room between the plot rectangle lbd and the canvas edge on
    /// the side ᜮ() selects.
    /// </summary>
    private float LabelAreaWidth() {
      if (!this.lbe)
        return this.lbc.ᜈ();
      if (this.lba.ᜮ())
        return this.lbd.Left + this.ᜰ();
      return this.lbc.ᜃ().Width - this.lbd.Right;
    }

    private float ValueScale() {
      return this.lbh() / this.lba.ᜬ().ᜅ();
    }

    private float CategoryScale() {
      return this.ᜯ() / this.laz.ᜬ().ᜅ();
    }

    private float ValueCrossingSpan() {
      // This is the distance from ᜄ() to the axis end chosen by ᜣ(). The Remaining variants below
      // subtract it from ᜬ().ᜅ() for use in FitMargin.
      float span = this.lba.ᜣ() ? this.lba.ᜬ().ᜈ() - this.lba.ᜬ().ᜄ() : this.lba.ᜬ().ᜄ() - this.lba.ᜬ().ᜋ();
      return System.Math.Abs(span);
    }

    private float ValueRemainingSpan() {
      return this.lba.ᜬ().ᜅ() - this.ValueCrossingSpan();
    }

    private float CategoryCrossingSpan() {
      float span = this.laz.ᜣ() ? this.laz.ᜬ().ᜈ() - this.laz.ᜬ().ᜄ() : this.laz.ᜬ().ᜄ() - this.laz.ᜬ().ᜋ();
      return System.Math.Abs(span);
    }

    private float CategoryRemainingSpan() {
      return this.laz.ᜬ().ᜅ() - this.CategoryCrossingSpan();
    }

    private float ValueLabelsWidth() {
      return this.ValueLabelSize().Width;
    }

    private float ValueSlotHeight() {
      // n segments leave n - 1 gaps; for example, an lbh() of 300 with 7 segments gives 50.
      return this.lbh() / (this.lba.ᜬ().ᜇ().Length - 1);
    }

    private float ValueTickSpacing() {
      return this.lbh() / (this.lba.ᜬ().ᜌ() - 1);
    }

    private int ValueLabelInterval() {
      return AxisHelper.ᜀ(this.ValueTickSpacing(), this.lba.ley(), this.lbc);
    }

    protected float SlotWidth() {
      return this.ᜯ() / (this.laz.ᜬ().ᜇ().Length - 1);
    }

    private float CategoryTickSpacing() {
      return this.ᜯ() / (this.laz.ᜬ().ᜌ() - 1);
    }

    private int LabelInterval() {
      // A positive laz.ᜯ() is used as the label interval directly. Otherwise the interval is
      // computed from the tick spacing and the label settings.
      if (this.laz.ᜯ() <= 0)
        return AxisHelper.ᜀ(this.CategoryTickSpacing(), this.laz.ley(), this.lbc);
      return this.laz.ᜯ();
    }

    private float CategoryOffset() {
      if (!this.laz.ᜨ())
        return 0.0f;
      return this.SlotWidth() / 2f;
    }

    private float ValueOffset() {
      if (!this.lba.ᜨ())
        return 0.0f;
      return this.ValueSlotHeight() / 2f;
    }

    private SizeF ValueLabelSize() {
      // The size is measured on the first call while lbj is empty, and the cached value is reused
      // on every later call.
      if (this.lbj.IsEmpty)
        this.lbj = this.MeasureLabels(this.lba.ᜬ().ᜇ(), this.lba);
      return this.lbj;
    }
}
#pragma warning restore 1591
