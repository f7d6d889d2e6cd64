/*
 * Lays out and draws a two-axis Cartesian chart plane. It maps category/value pairs to pixel
 * points, and draws axis lines, grid lines, tick marks, axis labels and an optional GridLines
 * block. LayoutChart must run before any drawing, because it sets the margins uev, uew, uex and
 * uey, and ComputeAxisPoint adds uev and uex to every point. The methods share several fields: ufn
 * (the width limit for category labels), ufq (the GridLines object, which stays null when there
 * are none), and ufm, a lazily cached size for the value labels. Fitting the category labels can
 * also rotate them by writing a new angle into the axis text properties.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.Graphics;

internal class AxisRendererBase : PlaneRendererBase
{
  public override PointF GetOriginPoint()
  {
    // Uses each axis's rep() value, which is also the fixed coordinate that grid lines and tick
    // marks use for the opposite axis.
    return ComputeAxisPoint(uez.uld().rep(), ufa.uld().rep());
  }

  public override PointF __n4e07408562bedb8b60ce05c1(float first, float second)
  {
    // When ufb is set, the first argument is the category coordinate; otherwise the two are
    // swapped.
    float categoryValue = ufb ? first : second;
    float value = ufb ? second : first;
    PointF pointF = ComputeAxisPoint(categoryValue, value);
    // Adds the half-step offsets. The value offset is subtracted because screen Y grows downward.
    return new PointF(pointF.X + GetCategoryOffset(), pointF.Y - GetValueOffset());
  }

  protected PointF ComputeAxisPoint(float categoryValue, float value)
  {
    // Makes both values relative to each axis's rem() value, so rem() maps to pixel 0 before
    // scaling.
    categoryValue -= uez.uld().rem();
    value -= ufa.uld().rem();

    float x;
    // With ull() set, x is measured back from the far end. Example: ufi()=400, rek()=10, value 3
    // gives 120 normally or 400-120=280 reversed, before uev is added.
    if (uez.ull())
    {
      x = ufi() - categoryValue * GetCategoryUnitLength();
    }
    else
    {
      x = categoryValue * GetCategoryUnitLength();
    }

    x += uev;

    float y;
    // Y is inverted unless ull() is set, so larger values sit higher. Example: ufj()=300, rek()=6,
    // value 2 gives unit 50 and y=300-100=200, before uex is added.
    if (ufa.ull())
    {
      y = value * GetValueUnitLength();
    }
    else
    {
      y = ufj() - value * GetValueUnitLength();
    }

    y += uex;
    return new PointF(x, y);
  }

  protected override void DrawGridLines()
  {
    // Category grid lines are vertical segments spanning the value range from rem() to rel().
    PointF start = ComputeAxisPoint(uez.uld().rep(), ufa.uld().rem());
    PointF end = ComputeAxisPoint(uez.uld().rep(), ufa.uld().rel());
    if (uez.ukq() != null)
    {
      DrawGridSegments(uez, start, end, true, false);
    }

    if (uez.ukn() != null)
    {
      DrawGridSegments(uez, start, end, true, true);
    }
  }

  protected override void DrawValueGridLines()
  {
    // Value grid lines are horizontal segments spanning the category range from rem() to rel().
    PointF start = ComputeAxisPoint(uez.uld().rem(), ufa.uld().rep());
    PointF end = ComputeAxisPoint(uez.uld().rel(), ufa.uld().rep());
    if (ufa.ukq() != null)
    {
      DrawGridSegments(ufa, start, end, false, false);
    }

    if (ufa.ukn() != null)
    {
      DrawGridSegments(ufa, start, end, false, true);
    }
  }

  protected virtual void DrawGridSegments(Axis axis, PointF start, PointF end, bool isCategoryAxis, bool isMajor)
  {
    // isMajor selects both the label set (rei or rej) and the line style (ukn or ukq).
    AxisLabel[] labels = isMajor ? axis.uld().rei() : axis.uld().rej();
    AxisLine line = isMajor ? axis.ukn() : axis.ukq();
    for (int i = 0; i < labels.Length; i++)
    {
      AxisLabel label = labels[i];
      // Passing one value for both coordinates works because only X (category) or Y (value) of the
      // result is used below.
      PointF point = ComputeAxisPoint(label.wfb(), label.wfb());
      PointF lineStart = isCategoryAxis ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
      PointF lineEnd = isCategoryAxis ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
      __nd4735e3a265e16eee03f5971(lineStart, lineEnd, line, isMajor);
    }
  }

  protected override ShapeNode BuildTickMarks()
  {
    PointF start = ComputeAxisPoint(uez.uld().rem(), ufa.uld().rep());
    PointF end = ComputeAxisPoint(uez.uld().rel(), ufa.uld().rep());
    ShapeNode node = new ShapeNode();
    ufc.agzk(node);
    // Draws the category axis line at the value rep() before the ticks and labels, all inside the
    // node opened by agzk and closed by agzu.
    __nd4735e3a265e16eee03f5971(start, end, uez.ukw());
    for (int i = 0; i < uez.uld().rei().Length; i++)
    {
      AxisLabel label = uez.uld().rei()[i];
      // Labels rejected here skip both tick and text, but i still advances, so the interval checks
      // below count them.
      if (!label.__nef2d127de37b942baad06145())
      {
        continue;
      }

      PointF point = ComputeAxisPoint(label.wfb(), ufa.uld().rep());
      if (uez.ukp() != TickMark.None)
      {
        float tickStart = point.Y;
        float tickEnd = point.Y;
        // Cross extends both ways by ulq(); Outside and Inside move only tickStart, in a direction
        // chosen by ulj().
        switch (uez.ukp())
        {
          case TickMark.Cross:
            tickStart += uez.ulq();
            tickEnd -= uez.ulq();
            break;
          case TickMark.Outside:
            tickStart += ((uez.ulj() == 0) ? uez.ulq() : (0f - uez.ulq()));
            break;
          case TickMark.Inside:
            tickStart += ((uez.ulj() == AxisPosition.Top) ? uez.ulq() : (0f - uez.ulq()));
            break;
        }

        // Draws a tick at index 0, at every index when uko() is 0, and otherwise at every uko()-th
        // index. For example, uko()=3 gives 0, 3, 6.
        if (i == 0 || uez.uko() == 0 || i % uez.uko() == 0)
        {
          __nd4735e3a265e16eee03f5971(new PointF(point.X, tickStart), new PointF(point.X, tickEnd), uez.ukw());
        }
      }

      // Category labels are skipped when a GridLines object exists and ufb is set; otherwise every
      // GetCategoryLabelInterval()-th label is placed.
      if ((ufq == null || !ufb) && i % GetCategoryLabelInterval() == 0)
      {
        __n4e07408562bedb8b60ce05c1(label, false);
      }
    }

    ufc.agzu();
    return node;
  }

  /// <summary>
  /// Mirrors BuildTickMarks for the value axis: ticks are horizontal and drawn for every visible
  /// label, with no uko() thinning.
  /// </summary>
  protected override ShapeNode BuildValueTickMarks()
  {
    PointF start = ComputeAxisPoint(uez.uld().rep(), ufa.uld().rem());
    PointF end = ComputeAxisPoint(uez.uld().rep(), ufa.uld().rel());
    ShapeNode node = new ShapeNode();
    ufc.agzk(node);
    __nd4735e3a265e16eee03f5971(start, end, ufa.ukw());
    for (int i = 0; i < ufa.uld().rei().Length; i++)
    {
      AxisLabel label = ufa.uld().rei()[i];
      if (!label.__nef2d127de37b942baad06145())
      {
        continue;
      }

      PointF point = ComputeAxisPoint(uez.uld().rep(), label.wfb());
      if (ufa.ukp() != TickMark.None)
      {
        float tickStart = point.X;
        float tickEnd = point.X;
        switch (ufa.ukp())
        {
          case TickMark.Cross:
            tickStart += ufa.ulq();
            tickEnd -= ufa.ulq();
            break;
          case TickMark.Outside:
            tickStart += ((ufa.ulj() == AxisPosition.Right) ? ufa.ulq() : (0f - ufa.ulq()));
            break;
          case TickMark.Inside:
            tickStart += ((ufa.ulj() == AxisPosition.Left) ? ufa.ulq() : (0f - ufa.ulq()));
            break;
        }

        __nd4735e3a265e16eee03f5971(new PointF(tickStart, point.Y), new PointF(tickEnd, point.Y), ufa.ukw());
      }

      if (i % GetValueLabelInterval() == 0)
      {
        __n4e07408562bedb8b60ce05c1(label, true);
      }
    }

    ufc.agzu();
    return node;
  }

  protected override void PlaceAxisLabel(AxisLabel label, bool isValueLabel)
  {
    // Value labels anchor at the category req() position, and category labels anchor at the value
    // req() position.
    float categoryValue = isValueLabel ? uez.uld().req() : label.wfb();
    float value = isValueLabel ? label.wfb() : ufa.uld().req();
    Axis axis = isValueLabel ? ufa : uez;
    PointF anchor = ComputeAxisPoint(categoryValue, value);
    // Category labels are wrapped to ufn, the width chosen by FitCategoryLabels, while value
    // labels use GetLabelWidthLimit.
    float maxWidth = isValueLabel ? GetLabelWidthLimit() : ufn;
    LabelItem item = label.wfb(maxWidth, axis.ulb(), axis.ukw(), ufc);
    PointF position = isValueLabel ? GetValueLabelPosition(axis, item, anchor) : GetCategoryLabelPosition(axis, item, anchor);
    item.amvj().Fill().akvc(position.X, position.Y);
    ufc.agzl().ilk(item.amvj());
  }

  protected override void DrawAxisFrame()
  {
    if (ufq != null)
    {
      float left = ufb ? uev : 0f;
      float top = ufb ? uew : 0f;
      ShapeNode frame = ufq.ogn(left, top);
      // When ufe is set, the block's top is at the bottom margin uey; otherwise it sits its own
      // ogq() height above the bottom.
      float y = ufe ? (ufd.Height - uey) : (ufd.Height - ufq.ogq());
      float x = uev - ufq.ogp();
      // Pins the block to the left edge when neither ufe nor ufb is set.
      if (!ufe && !ufb)
      {
        x = 0f;
      }

      frame.Fill(new ImageSource2());
      frame.Fill().akvc(x, y);
      ufc.agzl().ilk(frame);
    }
  }

  private PointF GetValueLabelPosition(Axis axis, LabelItem item, PointF anchor)
  {
    float x = anchor.X;
    float y = anchor.Y;
    // Centres the label vertically on its tick. The x offset puts it left of the anchor (width
    // plus ulr gap) when uli() is set, and right by ulr otherwise.
    y += -GetValueOffset() - item.amvk().Height / 2f;
    x += (axis.uli() ? (-(item.amvk().Width + ufa.ulr())) : ufa.ulr());
    return new PointF(x, y);
  }

  private PointF GetCategoryLabelPosition(Axis axis, LabelItem item, PointF anchor)
  {
    float x = anchor.X;
    float y = anchor.Y;
    // With uli() set the label goes below the anchor by ulr; otherwise it goes above by its own
    // height plus ulr.
    y += (axis.uli() ? uez.ulr() : (-(item.amvk().Height + uez.ulr())));
    double angle = uez.ulb().aqcd().adco().aojy();
    double radians = uez.ulb().aqcd().adco().aojx();
    float rotatedWidth = ChartMath.aimh(uez.ulb(), ufc, false);
    // The horizontal shift is half the rotated label width scaled by the sine of the angle in
    // radians from aojx().
    float shift = (float)(rotatedWidth / 2f * Math.Sin(radians));
    // For tilted labels, one edge is aligned to the tick, with the side depending on the tilt sign
    // and uli(). Any other angle centres the label on the tick.
    if (angle > 0.0 && angle < 90.0)
    {
      x += (axis.uli() ? (GetCategoryOffset() + shift) : (GetCategoryOffset() - item.amvk().Width + shift));
    }
    else if (angle < 0.0 && angle > -90.0)
    {
      x += (axis.uli() ? (GetCategoryOffset() - item.amvk().Width + shift) : (GetCategoryOffset() + shift));
    }
    else
    {
      x += (GetCategoryOffset() - item.amvk().Width / 2f);
    }

    return new PointF(x, y);
  }

  internal float ComputeSpacingFactor(int seriesCount, int gapWidth, int overlap)
  {
    float step = ufb ? GetCategoryStep() : GetValueStep();
    // Divides the step among series and the gap, with overlap taking back space. Example: step 60,
    // 3 series, gap 150, overlap 0 gives 60/4.5≈13.3; overlap 100 gives 60/2.5=24.
    return step / (seriesCount + gapWidth / 100f - overlap / 100f * (seriesCount - 1));
  }

  protected override void LayoutChart()
  {
    // The order matters. Later steps read margins set by earlier ones: CreateGridLines uses uev
    // and grows uey, ApplyAxisCrossing rescales them, and the minimums are applied last as a
    // floor.
    ReserveLabelSpace();
    ReserveTitleSpace();
    CreateGridLines();
    ApplyAxisCrossing();
    ApplyMinimumMargins();
  }

  private void ApplyAxisCrossing()
  {
    // When ulk() is set, the margin on the side chosen by uli() is recomputed from where the
    // crossing value falls along the opposite axis.
    if (uez.ulk())
    {
      if (uez.uli())
      {
        uey = ComputeCrossingMargin(uey, ufd.Height, GetValueCrossingOffset(), ufa.uld().rek(), ufk());
      }
      else
      {
        uex = ComputeCrossingMargin(uex, ufd.Height, GetValueCrossingRemainder(), ufa.uld().rek(), ufk());
      }
    }

    if (ufa.ulk())
    {
      if (ufa.uli())
      {
        // The fallback is the label overhang on that side, so crossing never leaves less than the
        // labels need.
        uev = ComputeCrossingMargin(uev, ufd.Width, GetCategoryCrossingOffset(), uez.uld().rek(), GetLabelOverhang(true));
      }
      else
      {
        uew = ComputeCrossingMargin(uew, ufd.Width, GetCategoryCrossingRemainder(), uez.uld().rek(), GetLabelOverhang(false));
      }
    }
  }

  private void ApplyMinimumMargins()
  {
    ApplyMinimumHorizontalMargins();
    ApplyMinimumVerticalMargins();
  }

  private void ApplyMinimumHorizontalMargins()
  {
    uev = Math.Max(uev, ufl());
    uew = Math.Max(uew, ufl());
  }

  private void ApplyMinimumVerticalMargins()
  {
    uex = Math.Max(uex, ufk());
    uey = Math.Max(uey, ufk());
  }

  private static float ComputeCrossingMargin(float margin, float extent, float crossingOffset, float range, float fallback)
  {
    // Example: margin 40 over extent 400 is 0.1. A crossing of 2 in a range of 10 is 0.2, so the
    // fallback is returned. A crossing of 0.5 gives 0.05, so the result is 0.95*40=38.
    float ratio = margin / extent;
    float crossingRatio = crossingOffset / range;
    if (!(ratio <= crossingRatio))
    {
      return (1f - crossingRatio) * margin;
    }

    return fallback;
  }

  protected virtual void ReserveLabelSpace()
  {
    // Only runs when both ukj() and ujz() are false. The side chosen by uli() gets the label width
    // plus the ulr gap, and the other side gets ufl().
    if (!ufa.ukj() && !ufa.ujz())
    {
      float labelSpace = GetValueLabelsWidth() + ufa.ulr();
      uev = (ufa.uli() ? labelSpace : ufl());
      uew = (ufa.uli() ? ufl() : labelSpace);
    }

    ApplyMinimumHorizontalMargins();
  }

  protected virtual void ReserveTitleSpace()
  {
    if (!uez.ukj() && !uez.ujz())
    {
      // Category labels must be fitted (possibly rotated or wrapped) before their height is
      // measured for the vertical margin.
      FitCategoryLabels();
      float labelSpace = MeasureCategoryLabels(ufn).Height + uez.ulr();
      uex = (uez.uli() ? ufk() : labelSpace);
      uey = (uez.uli() ? labelSpace : ufk());
    }
  }

  private void CreateGridLines()
  {
    // Leaves ufq null when ahar().aqbv() is null; DrawAxisFrame and BuildTickMarks check for that.
    if (ufp.ahar().aqbv() == null)
    {
      return;
    }

    Axis axis = ufb ? uez : ufa;
    ufq = new GridLines(ufp.ahar(), axis, ufc, ufd, ufe);
    if (ufb)
    {
      uev = Math.Max(uev, ufq.ogp());
    }

    float left = ufb ? uev : 0f;
    float top = ufb ? uew : 0f;
    ufq.ogm(left, top);
    if (!ufb)
    {
      // Without ufb, the GridLines height and gap are added below the plot. With ufb, the bottom
      // margin is replaced by that height.
      uey += ufq.ogq() + uez.ulr();
    }
    else
    {
      uex = ufk();
      uey = ufq.ogq();
    }
  }

  private void FitCategoryLabels()
  {
    ufn = ufi();
    // When ajer() rejects the current label angle, the limit becomes the smaller plot dimension
    // and no rotation is tried.
    if (!MathUtil.ajer(uez.ulb().aqcd().adco().aojy()))
    {
      ufn = Math.Min(ufi(), ufj());
      return;
    }

    float slotWidth = GetLabelSlotWidth();
    SizeF labelsSize = MeasureCategoryLabels(ufn);
    // Tries, in order: unwrapped labels; labels wrapped to one slot; then rotation to -45 degrees
    // and, if still too wide, -90 degrees.
    if (labelsSize.Width <= slotWidth)
    {
      ReserveLabelOverhang();
      return;
    }

    ufn = slotWidth;
    SizeF fittedSize = MeasureCategoryLabels(ufn);
    if (fittedSize.Width <= slotWidth)
    {
      ReserveLabelOverhang();
      return;
    }

    ufn = ufi();
    if (ufe)
    {
      float available = uez.uli() ? (ufc.agzp().Height - ufd.Bottom) : ufd.Top;
      // sqrt(w²/2) is w/√2, the height of a w-wide label turned 45 degrees. Example: w=100 needs
      // about 70.7 pixels of room, or the labels are left as they are.
      float diagonal = (float)Math.Sqrt(labelsSize.Width * labelsSize.Width / 2f);
      if (available < diagonal)
      {
        return;
      }
    }

    if (labelsSize.Width >= slotWidth)
    {
      uez.ulb().aqcd().adce(new Angle(AngleFactory.alkp(-45.0)));
    }

    float savedLeft = uev;
    float savedRight = uew;
    ReserveLabelOverhang();
    slotWidth = GetLabelSlotWidth();
    float rotatedWidth = ChartMath.aimh(uez.ulb(), ufc, false);
    if (rotatedWidth >= slotWidth)
    {
      uez.ulb().aqcd().adce(new Angle(AngleFactory.alkp(-90.0)));
      // The -90 rotation restores the margins saved before the -45 overhang was reserved.
      uev = savedLeft;
      uew = savedRight;
    }
  }

  private void ReserveLabelOverhang()
  {
    float leftOverhang = GetLabelOverhang(true);
    float rightOverhang = GetLabelOverhang(false);
    // Repeats because the overhangs are measured again after the margins grow. It stops once both
    // margins cover the latest values.
    while (uev < leftOverhang || uew < rightOverhang)
    {
      uev = Math.Max(uev, leftOverhang);
      uew = Math.Max(uew, rightOverhang);
      leftOverhang = GetLabelOverhang(true);
      rightOverhang = GetLabelOverhang(false);
    }
  }

  private float GetLabelSlotWidth()
  {
    int slotCount;
    if (GetCategoryLabelInterval() > 1)
    {
      // Example: reo()=11 with interval 3 gives round(3.67)=4 slots; with interval 1 it gives 10.
      slotCount = (int)Math.Round((double)uez.uld().reo() / GetCategoryLabelInterval());
    }
    else
    {
      slotCount = uez.uld().reo() - 1;
    }

    if (ufe)
    {
      return ufd.Width / slotCount;
    }

    return ufi() / slotCount;
  }

  private SizeF MeasureCategoryLabels(float maxWidth)
  {
    float width = 0f;
    float height = 0f;
    AxisLabel[] labels = uez.uld().rei();
    for (int i = 0; i < labels.Length; i++)
    {
      LabelItem item = labels[i].wfb(maxWidth, uez.ulb(), uez.ukw(), ufc);
      width = Math.Max(item.amvk().Width, width);
      height = Math.Max(item.amvk().Height, height);
    }

    return new SizeF(width, height);
  }

  private float GetLabelOverhang(bool left)
  {
    if (uez.ukj() || uez.ujz())
    {
      return 0f;
    }

    // On the left, the first label is measured unless ull() reverses the axis.
    SizeF size = MeasureEdgeLabel(left ? !uez.ull() : uez.ull());
    double angle = uez.ulb().aqcd().adco().aojy();
    // Positive tilts overhang only on the side opposite uli(), and negative tilts mirror this.
    // With ulh() set, half a category step is already available and is subtracted. Untilted labels
    // overhang by half their width, or not at all with ulh().
    if (angle > 0.0 && angle < 90.0)
    {
      if (uez.uli() == left)
      {
        return 0f;
      }

      if (uez.ulh())
      {
        return size.Width - GetCategoryStep() / 2f;
      }

      return size.Width;
    }

    if (angle < 0.0 && angle > -90.0)
    {
      if (uez.uli() != left)
      {
        return 0f;
      }

      if (uez.ulh())
      {
        return size.Width - GetCategoryStep() / 2f;
      }

      return size.Width;
    }

    if (uez.ulh())
    {
      return 0f;
    }

    return size.Width / 2f;
  }

  private SizeF MeasureEdgeLabel(bool first)
  {
    int index = first ? 0 : uez.uld().rei().Length - 1;
    AxisLabel label = uez.uld().rei()[index];
    // Moves inward past labels whose wez() is 0, so the edge measured is the outermost non-zero
    // one.
    if (first)
    {
      while (label.wez() == 0 && index < uez.uld().rei().Length)
      {
        label = uez.uld().rei()[index++];
      }
    }
    else
    {
      while (label.wez() == 0 && index >= 0)
      {
        label = uez.uld().rei()[index--];
      }
    }

    LabelItem item = label.wfb(ufn, uez.ulb(), uez.ukw(), ufc);
    return item.amvk().Size;
  }

  private SizeF MeasureLabels(AxisLabel[] labels, Axis axis)
  {
    float width = 0f;
    float height = 0f;
    for (int i = 0; i < labels.Length; i++)
    {
      // All labels share the same width limit, so the result is the largest wrapped width and the
      // largest height.
      LabelItem item = labels[i].wfb(GetLabelWidthLimit(), axis.ulb(), axis.ukw(), ufc);
      width = Math.Max(width, item.amvk().Width);
      height = Math.Max(height, item.amvk().Height);
    }

    return new SizeF(width, height);
  }

  public override DmlChartPlaneType __n0e17daca5f3e175f448bacac()
  {
    // Always reports a Cartesian plane.
    return DmlChartPlaneType.Cartesian;
  }

  private float GetLabelWidthLimit()
  {
    // Without ufe, the limit comes from agzs(); otherwise it is the page space outside ufd on the
    // side the value labels use.
    if (!ufe)
    {
      return ufc.agzs();
    }

    if (ufa.uli())
    {
      return ufd.Left + ufl();
    }

    return ufc.agzp().Width - ufd.Right;
  }

  private float GetValueUnitLength()
  {
    // Pixels per axis unit: the plot length divided by the axis span rek().
    return ufj() / ufa.uld().rek();
  }

  private float GetCategoryUnitLength()
  {
    return ufi() / uez.uld().rek();
  }

  private float GetValueCrossingOffset()
  {
    // The distance from rep() to the end the axis starts from, which is rel() when reversed and
    // rem() otherwise. The remainder methods below give the rest of the span.
    return Math.Abs(ufa.ull() ? (ufa.uld().rel() - ufa.uld().rep()) : (ufa.uld().rep() - ufa.uld().rem()));
  }

  private float GetValueCrossingRemainder()
  {
    return ufa.uld().rek() - GetValueCrossingOffset();
  }

  private float GetCategoryCrossingOffset()
  {
    return Math.Abs(uez.ull() ? (uez.uld().rel() - uez.uld().rep()) : (uez.uld().rep() - uez.uld().rem()));
  }

  private float GetCategoryCrossingRemainder()
  {
    return uez.uld().rek() - GetCategoryCrossingOffset();
  }

  private float GetValueLabelsWidth()
  {
    return GetValueLabelsSize().Width;
  }

  private float GetValueStep()
  {
    // The floor of 1 makes a single label use the full length instead of dividing by zero.
    return ufj() / Math.Max(ufa.uld().rei().Length - 1, 1);
  }

  private float GetValueMajorStep()
  {
    // Uses the reo() count rather than the label count, so label thinning follows the major unit
    // spacing.
    return ufj() / (ufa.uld().reo() - 1);
  }

  private int GetValueLabelInterval()
  {
    return ChartMath.aimh(GetValueMajorStep(), ufa.ulb(), ufc);
  }

  protected float GetCategoryStep()
  {
    return ufi() / Math.Max(uez.uld().rei().Length - 1, 1);
  }

  private float GetCategoryMajorStep()
  {
    return ufi() / (uez.uld().reo() - 1);
  }

  private int GetCategoryLabelInterval()
  {
    // A positive ula() is used as the interval directly; otherwise one is computed from the major
    // step.
    if (uez.ula() <= 0)
    {
      return ChartMath.aimh(GetCategoryMajorStep(), uez.ulb(), ufc);
    }

    return uez.ula();
  }

  private float GetCategoryOffset()
  {
    // With ulh() set, points shift by half a category step.
    if (uez.ulh())
    {
      return GetCategoryStep() / 2f;
    }

    return 0f;
  }

  private float GetValueOffset()
  {
    if (ufa.ulh())
    {
      return GetValueStep() / 2f;
    }

    return 0f;
  }

  private SizeF GetValueLabelsSize()
  {
    // SizeF.IsEmpty is true only for a zero size, so a zero measurement is repeated on each call.
    if (ufm.IsEmpty)
    {
      ufm = MeasureLabels(ufa.uld().rei(), ufa);
    }

    return ufm;
  }
}
