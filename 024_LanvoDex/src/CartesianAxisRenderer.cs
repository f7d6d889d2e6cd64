/*
 * Maps pairs of axis coordinates onto a flat rectangular plane and draws axis lines, gridlines,
 * tick marks, tick labels and the axis title there. ScaleToPlane is the one conversion every
 * drawing and placement step goes through: it takes lsh for the first coordinate and lsi for the
 * second, subtracts each one's ᜬ().ᜋ() start, scales, optionally mirrors, and adds the lsd and lsf
 * margins. LayoutAxis sets the margins lsd, lse, lsf and lsg and the label width lst, and the
 * drawing and measuring methods read those fields. lsj decides whether category or value lands on
 * the horizontal coordinate.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianAxisRenderer : ChartRendererBase
{
  public override PointF GetOrigin()
  {
    // The origin is where both axes sit at their ᜬ().ᜄ() positions.
    return ScaleToPlane(lsh.ᜬ().ᜄ(), lsi.ᜬ().ᜄ());
  }

  public override PointF ToAxisPoint(float category, float value)
  {
    // When lsj is false the two inputs swap, so category feeds the second coordinate and value the
    // first.
    float x = lsj ? category : value;
    float y = lsj ? value : category;
    PointF point = ScaleToPlane(x, y);
    // Category positions shift right and value positions shift up by half a tick spacing, but only
    // when the matching ᜨ() flag is set. Otherwise both offsets are zero.
    return new PointF(point.X + CategoryCellOffset(), point.Y - ValueCellOffset());
  }

  /// <summary>
  /// Example: with ᜯ() = 300 and lsh.ᜬ().ᜅ() = 10 the horizontal scale is 30. A category of 4 with
  /// a start of 0 gives x = 120 + lsd, or 300 − 120 + lsd = 180 + lsd when lsh.ᜣ() mirrors it.
  /// </summary>
  protected PointF ScaleToPlane(float category, float value)
  {
    category -= lsh.ᜬ().ᜋ();
    value -= lsi.ᜬ().ᜋ();
    float x = lsh.ᜣ() ? ᜯ() - category * HorizontalScale() : category * HorizontalScale();
    x += lsd;
    // By default y is measured down from lsp(), so larger values end up higher on the plane. When
    // lsi.ᜣ() is set, y grows downward from the top.
    float y = lsi.ᜣ() ? value * VerticalScale() : lsp() - value * VerticalScale();
    y += lsf;
    return new PointF(x, y);
  }

  protected override void DrawPrimaryAxis()
  {
    // Start and end hold lsh fixed at its ᜄ() position and run lsi from ᜋ() to ᜈ(). Each line
    // drawn below spans that whole value range at one tick position.
    PointF start = ScaleToPlane(lsh.ᜬ().ᜄ(), lsi.ᜬ().ᜋ());
    PointF end = ScaleToPlane(lsh.ᜬ().ᜄ(), lsi.ᜬ().ᜈ());
    if (lsh.ᜧ() != null)
      DrawLineSegments(lsh, start, end, true, false);
    if (lsh.lvt() != null)
      DrawLineSegments(lsh, start, end, true, true);
  }

  protected override void DrawSecondaryAxis()
  {
    // This mirrors DrawPrimaryAxis with the roles swapped: lsi is held at ᜄ(), lines span the lsh
    // range, and isHorizontal is false.
    PointF start = ScaleToPlane(lsh.ᜬ().ᜋ(), lsi.ᜬ().ᜄ());
    PointF end = ScaleToPlane(lsh.ᜬ().ᜈ(), lsi.ᜬ().ᜄ());
    if (lsi.ᜧ() != null)
      DrawLineSegments(lsi, start, end, false, false);
    if (lsi.lvt() != null)
      DrawLineSegments(lsi, start, end, false, true);
  }

  protected virtual void DrawLineSegments(AxisData axis, PointF axisStart, PointF axisEnd, bool isHorizontal, bool isMajor)
  {
    ChartSeries[] ticks = isMajor ? axis.ᜬ().ᜇ() : axis.ᜬ().ᜊ();
    ChartDataSet lineFormat = isMajor ? axis.lvt() : axis.ᜧ();
    for (int index = 0; index < ticks.Length; index++)
    {
      ChartSeries tick = ticks[index];
      PointF location = ScaleToPlane(tick.ᜀ(), tick.ᜀ());
      // For horizontal use, each segment keeps the tick's X and takes its Y extent from the axis
      // endpoints. Otherwise it keeps the tick's Y and takes its X extent.
      PointF start = isHorizontal ? new PointF(location.X, axisStart.Y) : new PointF(axisStart.X, location.Y);
      PointF end = isHorizontal ? new PointF(location.X, axisEnd.Y) : new PointF(axisEnd.X, location.Y);
      ᜀ(start, end, lineFormat, isMajor);
    }
  }

  protected override GraphicsState BuildPrimaryTickMarks()
  {
    PointF start = ScaleToPlane(lsh.ᜬ().ᜋ(), lsi.ᜬ().ᜄ());
    PointF end = ScaleToPlane(lsh.ᜬ().ᜈ(), lsi.ᜬ().ᜄ());
    GraphicsState state = new GraphicsState();
    // The axis line, ticks and labels are drawn between lsk.ᜀ(state) and lsk.ᜂ(), so those two
    // calls must stay paired around the loop.
    lsk.ᜀ(state);
    ᜀ(start, end, lsh.ᜅ());
    for (int index = 0; index < lsh.ᜬ().ᜇ().Length; index++)
    {
      ChartSeries tick = lsh.ᜬ().ᜇ()[index];
      // Ticks whose ᜃ() is false get neither a mark nor a label.
      if (!tick.ᜃ())
        continue;
      PointF location = ScaleToPlane(tick.ᜀ(), lsi.ᜬ().ᜄ());
      if (lsh.lvu() != TickMark.None)
      {
        float y1 = location.Y;
        float y2 = location.Y;
        switch (lsh.lvu())
        {
          case TickMark.Cross:
            y1 += lsh.ᜑ();
            y2 -= lsh.ᜑ();
            break;
          case TickMark.Inside:
            y1 += lsh.ᜍ() == AxisPosition.Top ? lsh.ᜑ() : -lsh.ᜑ();
            break;
          case TickMark.Outside:
            y1 += lsh.ᜍ() == AxisPosition.Bottom ? lsh.ᜑ() : -lsh.ᜑ();
            break;
        }
        // A mark is drawn at index 0, at every index when ᜁ() is 0, and otherwise every ᜁ()-th
        // tick. Example: with ᜁ() = 3, ticks 0, 3, 6 and so on get marks.
        if (index == 0 || lsh.ᜁ() == 0 || index % lsh.ᜁ() == 0)
          ᜀ(new PointF(location.X, y1), new PointF(location.X, y2), lsh.ᜅ());
      }
      // When a title layout exists and lsj is set, these ticks keep their marks but get no labels.
      if (lsw != null && lsj)
        continue;
      // Labels use their own interval, separate from the mark interval above.
      if (index % CategoryLabelInterval() == 0)
        ᜁ(tick, false);
    }
    lsk.ᜂ();
    return state;
  }

  protected override GraphicsState BuildSecondaryTickMarks()
  {
    PointF start = ScaleToPlane(lsh.ᜬ().ᜄ(), lsi.ᜬ().ᜋ());
    PointF end = ScaleToPlane(lsh.ᜬ().ᜄ(), lsi.ᜬ().ᜈ());
    GraphicsState state = new GraphicsState();
    lsk.ᜀ(state);
    ᜀ(start, end, lsi.ᜅ());
    for (int index = 0; index < lsi.ᜬ().ᜇ().Length; index++)
    {
      ChartSeries tick = lsi.ᜬ().ᜇ()[index];
      if (!tick.ᜃ())
        continue;
      PointF location = ScaleToPlane(lsh.ᜬ().ᜄ(), tick.ᜀ());
      if (lsi.lvu() != TickMark.None)
      {
        float x1 = location.X;
        float x2 = location.X;
        switch (lsi.lvu())
        {
          case TickMark.Cross:
            x1 += lsi.ᜑ();
            x2 -= lsi.ᜑ();
            break;
          case TickMark.Inside:
            x1 += lsi.ᜍ() == AxisPosition.Left ? lsi.ᜑ() : -lsi.ᜑ();
            break;
          case TickMark.Outside:
            x1 += lsi.ᜍ() == AxisPosition.Right ? lsi.ᜑ() : -lsi.ᜑ();
            break;
        }
        ᜀ(new PointF(x1, location.Y), new PointF(x2, location.Y), lsi.ᜅ());
      }
      if (index % ValueLabelInterval() == 0)
        ᜁ(tick, true);
    }
    lsk.ᜂ();
    return state;
  }

  protected override void DrawDataLabel(ChartSeries tick, bool isValueAxis)
  {
    // A value label is anchored at lsh.ᜬ().ᜆ() across from its tick. A category label is anchored
    // at lsi.ᜬ().ᜆ().
    float x = isValueAxis ? lsh.ᜬ().ᜆ() : tick.ᜀ();
    float y = isValueAxis ? tick.ᜀ() : lsi.ᜬ().ᜆ();
    AxisData axis = isValueAxis ? lsi : lsh;
    PointF anchor = ScaleToPlane(x, y);
    // Value labels are wrapped to AvailableLabelWidth(). Category labels use lst, the width
    // FitCategoryLabels chose.
    float maxWidth = isValueAxis ? AvailableLabelWidth() : lst;
    LabelLayout label = tick.ᜀ(maxWidth, axis.lvz(), axis.ᜅ(), lsk);
    PointF location = isValueAxis ? PlaceValueLabel(axis, label, anchor) : PlaceCategoryLabel(axis, label, anchor);
    label.ᜃ().ᜀ().ᜀ(location.X, location.Y);
    lsk.ᜅ().ᜁ((sprᮡ) label.ᜃ());
  }

  protected override void DrawAxisTitle()
  {
    if (lsw == null)
      return;
    // The title gets the left and right margins only when lsj is set. Otherwise it is laid out
    // with zero bounds.
    float left = lsj ? lsd : 0f;
    float right = lsj ? lse : 0f;
    GraphicsState title = lsw.ᜁ(left, right);
    // With lsm set, the title sits lsg above the bottom of lsl. Otherwise it sits its own ᜅ()
    // height above the bottom.
    float y = lsm ? lsl.Height - lsg : lsl.Height - lsw.ᜅ();
    float x = lsd - lsw.ᜆ();
    if (!lsm && !lsj)
      x = 0f;
    title.ᜀ(new AxisTransform());
    title.ᜀ().ᜀ(x, y);
    lsk.ᜅ().ᜁ((sprᮡ) title);
  }

  private PointF PlaceValueLabel(AxisData axis, LabelLayout label, PointF anchor)
  {
    float x = anchor.X;
    float y = anchor.Y;
    // The label is centred vertically on the tick by subtracting half its height, then raised by
    // the value cell offset.
    y += -ValueCellOffset() - label.ᜂ().Height / 2f;
    // When axis.ᜮ() is set, the label sits left of the anchor by its width plus the lsi.ᜆ() gap.
    // Otherwise it sits right of the anchor by the gap.
    x += axis.ᜮ() ? -(label.ᜂ().Width + lsi.ᜆ()) : lsi.ᜆ();
    return new PointF(x, y);
  }

  private PointF PlaceCategoryLabel(AxisData axis, LabelLayout label, PointF anchor)
  {
    float x = anchor.X;
    float y = anchor.Y;
    y += axis.ᜮ() ? lsh.ᜆ() : -(label.ᜂ().Height + lsh.ᜆ());
    double rotation = lsh.lvz().ᜁ().ᜃ().ᜂ();
    double radians = lsh.lvz().ᜁ().ᜃ().ᜃ();
    float lineHeight = AxisUtilities.ᜀ(lsh.lvz(), lsk, false);
    // The shift is half a line height times the sine of the rotation. Example: a line height of 12
    // at −45° gives about −4.24.
    float shift = (float) (lineHeight / 2f * Math.Sin(radians));
    // These branches follow LabelOverhang. Tilted labels hang wholly to one side of the tick, and
    // unrotated or vertical labels are centred on it.
    if (rotation > 0d && rotation < 90d)
      x += axis.ᜮ() ? CategoryCellOffset() + shift : CategoryCellOffset() - label.ᜂ().Width + shift;
    else if (rotation < 0d && rotation > -90d)
      x += axis.ᜮ() ? CategoryCellOffset() - label.ᜂ().Width + shift : CategoryCellOffset() + shift;
    else
      x += CategoryCellOffset() - label.ᜂ().Width / 2f;
    return new PointF(x, y);
  }

  internal float ComputeSpacingFactor(int count, int gapWidth, int overlap)
  {
    float spacing = lsj ? PrimaryTickSpacing() : ValueTickSpacing();
    // Example: 3 items with gapWidth 150 and overlap 0 give a divisor of 3 + 1.5 = 4.5. With
    // overlap 100 it becomes 3 + 1.5 − 2 = 2.5, so each item gets a wider share of the spacing.
    return spacing / (count + gapWidth / 100f - overlap / 100f * (count - 1));
  }

  /// <summary>
  /// The order matters because each step reads margins set by the ones before it. CreateTitleLayout
  /// adds to lsg, or overwrites lsf and lsg, after ApplyPrimaryBounds. FitPlotArea then reshapes
  /// one margin per axis. EnsureMinimumMargins raises anything left below the floors ᜰ() and lsq().
  /// </summary>
  protected override void LayoutAxis()
  {
    ApplyLabelInsets();
    ApplyPrimaryBounds();
    CreateTitleLayout();
    FitPlotArea();
    EnsureMinimumMargins();
  }

  private void FitPlotArea()
  {
    // Only the margin on the side the ᜮ() flag selects is refitted, using the span of the other
    // axis on that side of the crossing.
    if (lsh.ᜏ())
    {
      if (lsh.ᜮ())
        lsg = FitMargin(lsg, lsl.Height, ValueSpanBeforeCross(), lsi.ᜬ().ᜅ(), lsq());
      else
        lsf = FitMargin(lsf, lsl.Height, ValueSpanAfterCross(), lsi.ᜬ().ᜅ(), lsq());
    }
    if (!lsi.ᜏ())
      return;
    if (lsi.ᜮ())
      lsd = FitMargin(lsd, lsl.Width, CategorySpanBeforeCross(), lsh.ᜬ().ᜅ(), LabelOverhang(true));
    else
      lse = FitMargin(lse, lsl.Width, CategorySpanAfterCross(), lsh.ᜬ().ᜅ(), LabelOverhang(false));
  }

  private void EnsureMinimumMargins()
  {
    ClampHorizontalMargins();
    ClampVerticalMargins();
  }

  private void ClampHorizontalMargins()
  {
    lsd = Math.Max(lsd, ᜰ());
    lse = Math.Max(lse, ᜰ());
  }

  private void ClampVerticalMargins()
  {
    lsf = Math.Max(lsf, lsq());
    lsg = Math.Max(lsg, lsq());
  }

  /// <summary>
  /// Example: a margin of 40 in an extent of 400 is a ratio of 0.1. A span of 30 out of 100 is 0.3,
  /// and 0.1 ≤ 0.3 returns the fallback. A margin of 200 (ratio 0.5) instead returns 0.7 × 200 =
  /// 140.
  /// </summary>
  private static float FitMargin(float margin, float extent, float span, float total, float fallback)
  {
    float marginRatio = margin / extent;
    float spanRatio = span / total;
    if (marginRatio <= spanRatio)
      return fallback;
    return (1f - spanRatio) * margin;
  }

  protected virtual void ApplyLabelInsets()
  {
    // Label width is reserved only when neither lsi.lvr() nor lsi.ᜀ() is set. The width plus the
    // ᜆ() gap goes to the side ᜮ() picks, and ᜰ() goes to the other.
    if (!lsi.lvr() && !lsi.ᜀ())
    {
      float inset = ValueLabelWidth() + lsi.ᜆ();
      lsd = lsi.ᜮ() ? inset : ᜰ();
      lse = lsi.ᜮ() ? ᜰ() : inset;
    }
    // The clamp runs even when no inset was applied.
    ClampHorizontalMargins();
  }

  protected virtual void ApplyPrimaryBounds()
  {
    if (lsh.lvr() || lsh.ᜀ())
      return;
    // FitCategoryLabels sets lst and may rotate the labels, so the height measured next reflects
    // the final wrapping and angle.
    FitCategoryLabels();
    SizeF size = MeasureCategoryLabels(lst);
    float height = size.Height + lsh.ᜆ();
    lsf = lsh.ᜮ() ? lsq() : height;
    lsg = lsh.ᜮ() ? height : lsq();
  }

  private void CreateTitleLayout()
  {
    if (lsv.ᜈ().ᜂ() == null)
      return;
    AxisData titleAxis = lsj ? lsh : lsi;
    lsw = new TextBlockLayout(lsv.ᜈ(), titleAxis, lsk, lsl, lsm);
    // With lsj set, the left margin is widened to fit the title, and lsf and lsg are reset below.
    // Otherwise the title height plus the lsh gap is added to lsg.
    if (lsj)
      lsd = Math.Max(lsd, lsw.ᜆ());
    float left = lsj ? lsd : 0f;
    float right = lsj ? lse : 0f;
    lsw.ᜂ(left, right);
    if (!lsj)
    {
      lsg += lsw.ᜅ() + lsh.ᜆ();
    }
    else
    {
      lsf = lsq();
      lsg = lsw.ᜅ();
    }
  }

  private void FitCategoryLabels()
  {
    // The labels are tried in stages, returning at the first one that fits: unwrapped, then
    // wrapped to one slot's width, then rotated −45°, then −90°.
    lst = ᜯ();
    // When AngleHelper.ᜀ rejects the current angle, no fitting is done and lst is just capped at
    // min(ᜯ(), lsp()).
    if (!AngleHelper.ᜀ(lsh.lvz().ᜁ().ᜃ().ᜂ()))
    {
      lst = Math.Min(ᜯ(), lsp());
      return;
    }
    float available = CategoryLabelSpace();
    SizeF size = MeasureCategoryLabels(lst);
    if (size.Width <= available)
    {
      ExpandMarginsForLabels();
      return;
    }
    lst = available;
    SizeF wrappedSize = MeasureCategoryLabels(lst);
    if (wrappedSize.Width <= available)
    {
      ExpandMarginsForLabels();
      return;
    }
    lst = ᜯ();
    if (lsm)
    {
      float room = lsh.ᜮ() ? lsk.ᜃ().Height - lsl.Bottom : lsl.Top;
      // The diagonal equals width / √2, so a label 100 wide needs about 70.7 of room. With too
      // little room the labels are left unrotated.
      float diagonal = (float) Math.Sqrt((double) (size.Width * size.Width / 2f));
      if (room < diagonal)
        return;
    }
    if (size.Width >= available)
      lsh.lvz().ᜁ().ᜀ(new ActionChain(AngleConversion.ᜁ(-45d)));
    // The margins are saved so that the −90° fallback can undo the widening done for the −45°
    // layout.
    float left = lsd;
    float right = lse;
    ExpandMarginsForLabels();
    available = CategoryLabelSpace();
    float lineHeight = AxisUtilities.ᜀ(lsh.lvz(), lsk, false);
    if (lineHeight >= available)
    {
      lsh.lvz().ᜁ().ᜀ(new ActionChain(AngleConversion.ᜁ(-90d)));
      lsd = left;
      lse = right;
    }
  }

  private void ExpandMarginsForLabels()
  {
    float leftOverhang = LabelOverhang(true);
    float rightOverhang = LabelOverhang(false);
    // Overhangs are re-read after each widening. Each pass only raises lsd and lse, and the loop
    // ends once both margins cover both overhangs.
    while (lsd < leftOverhang || lse < rightOverhang)
    {
      lsd = Math.Max(lsd, leftOverhang);
      lse = Math.Max(lse, rightOverhang);
      leftOverhang = LabelOverhang(true);
      rightOverhang = LabelOverhang(false);
    }
  }

  private float CategoryLabelSpace()
  {
    // Example: 12 grid entries with interval 3 give round(12 / 3) = 4 slots. With interval 1 they
    // give 11 slots, one per gap between entries.
    int slots = CategoryLabelInterval() > 1
      ? (int) Math.Round((double) lsh.ᜬ().ᜌ() / (double) CategoryLabelInterval())
      : lsh.ᜬ().ᜌ() - 1;
    if (lsm)
      return lsl.Width / slots;
    return ᜯ() / slots;
  }

  private SizeF MeasureCategoryLabels(float maxWidth)
  {
    float width = 0f;
    float height = 0f;
    ChartSeries[] ticks = lsh.ᜬ().ᜇ();
    for (int index = 0; index < ticks.Length; index++)
    {
      LabelLayout label = ticks[index].ᜀ(maxWidth, lsh.lvz(), lsh.ᜅ(), lsk);
      width = Math.Max(label.ᜂ().Width, width);
      height = Math.Max(label.ᜂ().Height, height);
    }
    return new SizeF(width, height);
  }

  private float LabelOverhang(bool leftSide)
  {
    if (lsh.lvr() || lsh.ᜀ())
      return 0f;
    // Which end's label overhangs the left side depends on whether lsh.ᜣ() mirrors the axis.
    bool fromStart = leftSide ? !lsh.ᜣ() : lsh.ᜣ();
    SizeF size = EdgeLabelSize(fromStart);
    double rotation = lsh.lvz().ᜁ().ᜃ().ᜂ();
    if (rotation > 0d && rotation < 90d)
    {
      if (leftSide == lsh.ᜮ())
        return 0f;
    }
    else if (rotation < 0d && rotation > -90d)
    {
      if (leftSide != lsh.ᜮ())
        return 0f;
    }
    else
    {
      // Unrotated and ±90° labels are centred, so half the width hangs over. Nothing hangs over
      // when ᜨ() shifts labels half a cell inward.
      return lsh.ᜨ() ? 0f : size.Width / 2f;
    }
    // A tilted label hangs its full width over the one open side. When ᜨ() is set, half a tick
    // spacing of that is absorbed. Example: width 80 and spacing 40 give 60.
    return lsh.ᜨ() ? size.Width - PrimaryTickSpacing() / 2f : size.Width;
  }

  private SizeF EdgeLabelSize(bool fromStart)
  {
    ChartSeries[] ticks = lsh.ᜬ().ᜇ();
    // The scan starts from the chosen end and skips ticks whose ᜉ() is zero, so the size comes
    // from the outermost tick where ᜉ() is non-zero.
    int index = fromStart ? 0 : ticks.Length - 1;
    ChartSeries tick = ticks[index];
    if (fromStart)
    {
      while ((int) tick.ᜉ() == 0 && index < ticks.Length)
        tick = ticks[index++];
    }
    else
    {
      while ((int) tick.ᜉ() == 0 && index >= 0)
        tick = ticks[index--];
    }
    LabelLayout label = tick.ᜀ(lst, lsh.lvz(), lsh.ᜅ(), lsk);
    return label.ᜂ().Size;
  }

  private SizeF MeasureLabels(ChartSeries[] ticks, AxisData axis)
  {
    float width = 0f;
    float height = 0f;
    for (int index = 0; index < ticks.Length; index++)
    {
      LabelLayout label = ticks[index].ᜀ(AvailableLabelWidth(), axis.lvz(), axis.ᜅ(), lsk);
      width = Math.Max(width, label.ᜂ().Width);
      height = Math.Max(height, label.ᜂ().Height);
    }
    return new SizeF(width, height);
  }

  public override DmlChartPlaneType PlaneType()
  {
    return DmlChartPlaneType.Cartesian;
  }

  private float AvailableLabelWidth()
  {
    // Without lsm, the width comes from lsk.ᜈ(). With lsm, it is the room between lsl and the edge
    // on the side ᜮ() selects.
    if (!lsm)
      return lsk.ᜈ();
    if (lsi.ᜮ())
      return lsl.Left + ᜰ();
    return lsk.ᜃ().Width - lsl.Right;
  }

  private float VerticalScale()
  {
    return lsp() / lsi.ᜬ().ᜅ();
  }

  private float HorizontalScale()
  {
    return ᜯ() / lsh.ᜬ().ᜅ();
  }

  private float ValueSpanBeforeCross()
  {
    float span = lsi.ᜣ() ? lsi.ᜬ().ᜈ() - lsi.ᜬ().ᜄ() : lsi.ᜬ().ᜄ() - lsi.ᜬ().ᜋ();
    return Math.Abs(span);
  }

  private float ValueSpanAfterCross()
  {
    return lsi.ᜬ().ᜅ() - ValueSpanBeforeCross();
  }

  private float CategorySpanBeforeCross()
  {
    float span = lsh.ᜣ() ? lsh.ᜬ().ᜈ() - lsh.ᜬ().ᜄ() : lsh.ᜬ().ᜄ() - lsh.ᜬ().ᜋ();
    return Math.Abs(span);
  }

  private float CategorySpanAfterCross()
  {
    return lsh.ᜬ().ᜅ() - CategorySpanBeforeCross();
  }

  private float ValueLabelWidth()
  {
    return ValueLabelSize().Width;
  }

  private float ValueTickSpacing()
  {
    // With one tick the divisor is kept at one.
    return lsp() / Math.Max(lsi.ᜬ().ᜇ().Length - 1, 1);
  }

  private float ValueGridSpacing()
  {
    return lsp() / (lsi.ᜬ().ᜌ() - 1);
  }

  private int ValueLabelInterval()
  {
    return AxisUtilities.ᜀ(ValueGridSpacing(), lsi.lvz(), lsk);
  }

  protected float PrimaryTickSpacing()
  {
    // Example: 5 ticks across ᜯ() = 400 are spaced 100 apart. A single tick or no ticks keeps the
    // divisor at one.
    return ᜯ() / Math.Max(lsh.ᜬ().ᜇ().Length - 1, 1);
  }

  private float CategoryGridSpacing()
  {
    return ᜯ() / (lsh.ᜬ().ᜌ() - 1);
  }

  private int CategoryLabelInterval()
  {
    // A positive lsh.ᜯ() is used as a fixed interval. Zero or less lets AxisUtilities derive one
    // from the grid spacing.
    if (lsh.ᜯ() <= 0)
      return AxisUtilities.ᜀ(CategoryGridSpacing(), lsh.lvz(), lsk);
    return lsh.ᜯ();
  }

  private float CategoryCellOffset()
  {
    if (!lsh.ᜨ())
      return 0f;
    return PrimaryTickSpacing() / 2f;
  }

  private float ValueCellOffset()
  {
    if (!lsi.ᜨ())
      return 0f;
    return ValueTickSpacing() / 2f;
  }

  private SizeF ValueLabelSize()
  {
    // The size is measured on the first call and then reused while lss is non-empty. A measurement
    // of zero by zero is repeated on every call.
    if (lss.IsEmpty)
      lss = MeasureLabels(lsi.ᜬ().ᜇ(), lsi);
    return lss;
  }
}
