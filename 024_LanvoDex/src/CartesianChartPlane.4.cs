/*
 * Maps chart values onto a rectangular plot area and lays out that area's axis lines, tick marks,
 * gridlines, labels and title. Arrange sizes the four plot margins in a fixed sequence: Y label
 * width sets left and right, X label fitting (which may rotate labels to -45 or -90 degrees) sets
 * top and bottom, the title adds room, crossing axes can shrink margins, and minimum margins are
 * enforced last. ToPlanePoint is the one value-to-pixel mapping used by Convert, gridlines, axis
 * drawing and label anchoring, so margins must be settled before any drawing. Labels are measured
 * by building a label for each tick, and the Y label size is cached once it is non-empty.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianChartPlane : ChartPlaneBase
{
    /// <summary>
    /// Returns the pixel where both axes cross; unlike Convert, no half-tick between offset is
    /// added.
    /// </summary>
    public override PointF GetOrigin()
    {
        return this.ToPlanePoint(this.XAxis.Scale.CrossesAt, this.YAxis.Scale.CrossesAt);
    }

    /// <summary>
    /// When IsVerticalLayout is false the two inputs are swapped before mapping, so Convert(2, 5)
    /// maps as ToPlanePoint(5, 2); in a vertical layout they pass through unchanged.
    /// </summary>
    public override PointF Convert(float x, float y)
    {
        float categoryValue = this.IsVerticalLayout ? x : y;
        float value = this.IsVerticalLayout ? y : x;

        PointF point = this.ToPlanePoint(categoryValue, value);

        // When an axis crosses between categories, points move half a tick spacing right along X
        // and up along Y (screen Y grows downward, hence the minus).
        return new PointF(point.X + this.XBetweenOffset, point.Y - this.YBetweenOffset);
    }

    /// <summary>
    /// Values are shifted to start at the axis minimum and then scaled to pixels. Example: X
    /// minimum 0, range 10, PlotWidth 200 gives factor 20, so x = 3 becomes 60, or 140 when
    /// reversed, plus LeftOffset. Y minimum 0, range 50, PlotHeight 100 gives factor 2, so y = 10
    /// becomes 100 - 20 = 80 (the top of the plot is the Y maximum), or 20 when reversed, plus
    /// TopOffset.
    /// </summary>
    protected PointF ToPlanePoint(float x, float y)
    {
        x -= this.XAxis.Scale.Minimum;
        y -= this.YAxis.Scale.Minimum;

        float resultX = this.XAxis.IsReversed
            ? this.PlotWidth - x * this.XScaleFactor
            : x * this.XScaleFactor;
        resultX += this.LeftOffset;

        float resultY = this.YAxis.IsReversed
            ? y * this.YScaleFactor
            : this.PlotHeight - y * this.YScaleFactor;
        resultY += this.TopOffset;

        return new PointF(resultX, resultY);
    }

    protected override void DrawXGridlines()
    {
        // These endpoints span the full Y range; DrawAxisLine keeps only their Y and replaces X
        // with each tick's position.
        PointF start = this.ToPlanePoint(this.XAxis.Scale.CrossesAt, this.YAxis.Scale.Minimum);
        PointF end = this.ToPlanePoint(this.XAxis.Scale.CrossesAt, this.YAxis.Scale.Maximum);

        // Minor lines are drawn first so major lines land on top of them.
        if (this.XAxis.MinorGridlines != null)
        {
            this.DrawAxisLine(this.XAxis, start, end, true, false);
        }

        if (this.XAxis.MajorGridlines != null)
        {
            this.DrawAxisLine(this.XAxis, start, end, true, true);
        }
    }

    protected override void DrawYGridlines()
    {
        PointF start = this.ToPlanePoint(this.XAxis.Scale.Minimum, this.YAxis.Scale.CrossesAt);
        PointF end = this.ToPlanePoint(this.XAxis.Scale.Maximum, this.YAxis.Scale.CrossesAt);

        if (this.YAxis.MinorGridlines != null)
        {
            this.DrawAxisLine(this.YAxis, start, end, false, false);
        }

        if (this.YAxis.MajorGridlines != null)
        {
            this.DrawAxisLine(this.YAxis, start, end, false, true);
        }
    }

    /// <summary>
    /// With isVertical the line runs vertically at each tick's X between start.Y and end.Y, and
    /// otherwise horizontally at each tick's Y. Every tick in the array is drawn, including ones
    /// marked invisible, and no between offset is applied.
    /// </summary>
    protected virtual void DrawAxisLine(AxisGroup axis, PointF start, PointF end, bool isVertical, bool isMajor)
    {
        ChartElement[] ticks = isMajor ? axis.Scale.MajorTicks : axis.Scale.MinorTicks;
        ChartLineStyle lineStyle = isMajor ? axis.MajorGridlines : axis.MinorGridlines;

        foreach (ChartElement tick in ticks)
        {
            // The tick value is passed for both coordinates because only the coordinate of the
            // axis being drawn is kept.
            PointF point = this.ToPlanePoint(tick.Value, tick.Value);

            PointF from = isVertical ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
            PointF to = isVertical ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);

            this.DrawGridline(from, to, lineStyle, isMajor);
        }
    }

    /// <summary>
    /// Draws the X axis line at the Y crossing value, then a major tick mark and a label for each
    /// visible X tick, all inside one group that is returned. BeginGroup and EndGroup must stay
    /// paired, because DrawLabel adds to Context.CurrentGroup.
    /// </summary>
    protected override AxisTitle CreateTopAxisTitle()
    {
        PointF start = this.ToPlanePoint(this.XAxis.Scale.Minimum, this.YAxis.Scale.CrossesAt);
        PointF end = this.ToPlanePoint(this.XAxis.Scale.Maximum, this.YAxis.Scale.CrossesAt);

        AxisTitle group = new AxisTitle();
        this.Context.BeginGroup(group);

        this.DrawLine(start, end, this.XAxis.AxisLine);

        for (int index = 0; index < this.XAxis.Scale.MajorTicks.Length; index++)
        {
            ChartElement tick = this.XAxis.Scale.MajorTicks[index];
            // Invisible ticks get neither a mark nor a label, but they still count toward the
            // index used for skipping.
            if (!tick.IsVisible)
            {
                continue;
            }

            PointF point = this.ToPlanePoint(tick.Value, this.YAxis.Scale.CrossesAt);

            if (this.XAxis.MajorTickMark != TickMark.None)
            {
                // The mark is a vertical segment from 'from' to 'to' around the axis Y. Example: Y
                // 300 and length 5 give Cross 305 to 295, Inside on a Top axis 305 to 300
                // (downward into the plot), and Outside on a Bottom axis 305 to 300.
                float from = point.Y;
                float to = point.Y;

                switch (this.XAxis.MajorTickMark)
                {
                    case TickMark.Cross:
                        from += this.XAxis.TickMarkLength;
                        to -= this.XAxis.TickMarkLength;
                        break;
                    case TickMark.Inside:
                        from += this.XAxis.Position == AxisPosition.Top
                            ? this.XAxis.TickMarkLength
                            : -this.XAxis.TickMarkLength;
                        break;
                    case TickMark.Outside:
                        from += this.XAxis.Position == AxisPosition.Bottom
                            ? this.XAxis.TickMarkLength
                            : -this.XAxis.TickMarkLength;
                        break;
                }

                // Index 0 always gets a mark; a skip of 0 marks every tick, and a skip of 3 marks
                // indices 0, 3, 6 and so on.
                int skip = this.XAxis.TickMarkSkip;
                if (index == 0 || skip == 0 || index % skip == 0)
                {
                    this.DrawLine(new PointF(point.X, from), new PointF(point.X, to), this.XAxis.AxisLine);
                }
            }

            // Labels are not drawn here when a title layout exists in a vertical layout; tick
            // marks still are.
            if (this.TitleLayout != null && this.IsVerticalLayout)
            {
                continue;
            }

            // Labels go on every XLabelInterval-th index, so an interval of 2 labels indices 0, 2,
            // 4 and so on.
            if (index % this.XLabelInterval == 0)
            {
                this.DrawLabel(tick, false);
            }
        }

        this.Context.EndGroup();
        return group;
    }

    /// <summary>
    /// Mirrors the X axis drawing for the Y axis: a vertical axis line at the X crossing value and
    /// horizontal tick marks. Inside marks extend right on a Left axis, and Outside marks extend
    /// right on a Right axis. There is no TickMarkSkip check here, so every visible tick gets a
    /// mark, and the labels are never suppressed by the title layout.
    /// </summary>
    protected override AxisTitle CreateRightAxisTitle()
    {
        PointF start = this.ToPlanePoint(this.XAxis.Scale.CrossesAt, this.YAxis.Scale.Minimum);
        PointF end = this.ToPlanePoint(this.XAxis.Scale.CrossesAt, this.YAxis.Scale.Maximum);

        AxisTitle group = new AxisTitle();
        this.Context.BeginGroup(group);

        this.DrawLine(start, end, this.YAxis.AxisLine);

        for (int index = 0; index < this.YAxis.Scale.MajorTicks.Length; index++)
        {
            ChartElement tick = this.YAxis.Scale.MajorTicks[index];
            if (!tick.IsVisible)
            {
                continue;
            }

            PointF point = this.ToPlanePoint(this.XAxis.Scale.CrossesAt, tick.Value);

            if (this.YAxis.MajorTickMark != TickMark.None)
            {
                float from = point.X;
                float to = point.X;

                switch (this.YAxis.MajorTickMark)
                {
                    case TickMark.Cross:
                        from += this.YAxis.TickMarkLength;
                        to -= this.YAxis.TickMarkLength;
                        break;
                    case TickMark.Inside:
                        from += this.YAxis.Position == AxisPosition.Left
                            ? this.YAxis.TickMarkLength
                            : -this.YAxis.TickMarkLength;
                        break;
                    case TickMark.Outside:
                        from += this.YAxis.Position == AxisPosition.Right
                            ? this.YAxis.TickMarkLength
                            : -this.YAxis.TickMarkLength;
                        break;
                }

                this.DrawLine(new PointF(from, point.Y), new PointF(to, point.Y), this.YAxis.AxisLine);
            }

            if (index % this.YLabelInterval == 0)
            {
                this.DrawLabel(tick, true);
            }
        }

        this.Context.EndGroup();
        return group;
    }

    /// <summary>
    /// A value-axis label is anchored at the X axis LabelPosition and the tick's Y; a category
    /// label at the tick's X and the Y axis LabelPosition. The label is added to
    /// Context.CurrentGroup, so this must run between BeginGroup and EndGroup.
    /// </summary>
    protected override void DrawLabel(ChartElement tick, bool isValueAxis)
    {
        float x = isValueAxis ? this.XAxis.Scale.LabelPosition : tick.Value;
        float y = isValueAxis ? tick.Value : this.YAxis.Scale.LabelPosition;
        AxisGroup axis = isValueAxis ? this.YAxis : this.XAxis;

        PointF anchor = this.ToPlanePoint(x, y);

        float maxWidth = isValueAxis ? this.LabelMaxWidth : this.XLabelMaxWidth;
        AxisLabelInfo label = tick.CreateLabel(maxWidth, axis.TextProperties, axis.AxisLine, this.Context);

        PointF location = isValueAxis
            ? this.GetYLabelLocation(axis, label, anchor)
            : this.GetXLabelLocation(axis, label, anchor);

        label.Command.Position.SetLocation(location.X, location.Y);
        this.Context.CurrentGroup.Add(label.Command);
    }

    /// <summary>
    /// Nothing is drawn without a title layout. The title top sits above the bottom margin for
    /// fixed bounds, or title-height above the bottom otherwise. Example: LeftOffset 60 and title
    /// width 40 give x = 20, but x becomes 0 when the bounds are not fixed and the layout is not
    /// vertical.
    /// </summary>
    protected override void DrawTitle()
    {
        if (this.TitleLayout == null)
        {
            return;
        }

        float left = this.IsVerticalLayout ? this.LeftOffset : 0f;
        float right = this.IsVerticalLayout ? this.RightOffset : 0f;

        AxisTitle title = this.TitleLayout.CreateTitle(left, right);

        float top = this.HasFixedBounds
            ? this.Bounds.Height - this.BottomOffset
            : this.Bounds.Height - this.TitleLayout.Height;
        float x = this.LeftOffset - this.TitleLayout.Width;

        if (!this.HasFixedBounds && !this.IsVerticalLayout)
        {
            x = 0f;
        }

        title.Position = new PointVector();
        title.Position.SetLocation(x, top);
        this.Context.CurrentGroup.Add(title);
    }

    /// <summary>
    /// Centres the label vertically on the tick, then lifts it by the between offset. On the near
    /// side it ends LabelOffset left of the anchor; otherwise it starts LabelOffset to the right.
    /// </summary>
    private PointF GetYLabelLocation(AxisGroup axis, AxisLabelInfo label, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;

        y += -this.YBetweenOffset - label.Bounds.Height / 2f;
        x += axis.IsNearSide
            ? -(label.Bounds.Width + this.YAxis.LabelOffset)
            : this.YAxis.LabelOffset;

        return new PointF(x, y);
    }

    /// <summary>
    /// Near-side labels start LabelOffset below the anchor, and far-side labels end LabelOffset
    /// above it. Horizontally, rotations strictly between 0 and 90 or between 0 and -90 align one
    /// label edge to the anchor and add shift, which is half a line height times the sine of the
    /// angle. Example: -45 degrees and line height 12 give a shift of about -4.24. Any other angle,
    /// including 0 and ±90, centres the label.
    /// </summary>
    private PointF GetXLabelLocation(AxisGroup axis, AxisLabelInfo label, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;

        y += axis.IsNearSide
            ? this.XAxis.LabelOffset
            : -(label.Bounds.Height + this.XAxis.LabelOffset);

        double degrees = this.XAxis.TextProperties.BodyProperties.Rotation.Degrees;
        double radians = this.XAxis.TextProperties.BodyProperties.Rotation.Radians;
        float lineHeight = AxisRenderUtil.MeasureLineHeight(this.XAxis.TextProperties, this.Context, false);
        float shift = (float)(lineHeight / 2f * Math.Sin(radians));

        if (degrees > 0d && degrees < 90d)
        {
            x += axis.IsNearSide
                ? this.XBetweenOffset + shift
                : this.XBetweenOffset - label.Bounds.Width + shift;
        }
        else if (degrees < 0d && degrees > -90d)
        {
            x += axis.IsNearSide
                ? this.XBetweenOffset - label.Bounds.Width + shift
                : this.XBetweenOffset + shift;
        }
        else
        {
            x += this.XBetweenOffset - label.Bounds.Width / 2f;
        }

        return new PointF(x, y);
    }

    /// <summary>
    /// Divides one tick spacing among the series plus a gap. Example: spacing 60, 3 series, gap
    /// 150, overlap 0 give 60 / 4.5, about 13.33; overlap 100 gives 60 / 2.5 = 24.
    /// </summary>
    internal float GetBarWidth(int seriesCount, int gapWidth, int overlap)
    {
        float spacing = this.IsVerticalLayout ? this.XTickSpacing : this.YTickSpacing;

        return spacing / (seriesCount + gapWidth / 100f - overlap / 100f * (seriesCount - 1));
    }

    /// <summary>
    /// The order matters: OnUpdate sets BottomOffset before ApplyTitleLayout adds title space to
    /// it, crossing adjustments may lower margins, and the minimum floors are applied last so no
    /// margin ends up below them.
    /// </summary>
    protected override void Arrange()
    {
        this.OnInitialize();
        this.OnUpdate();
        this.ApplyTitleLayout();
        this.AdjustCrossingOffsets();
        this.ApplyMinimumOffsets();
    }

    /// <summary>
    /// Only an axis flagged IsCrossing can change a margin, and only the margin on its label side.
    /// The offset is tested against how far the crossing point lies from that side's edge of the
    /// other axis.
    /// </summary>
    private void AdjustCrossingOffsets()
    {
        if (this.XAxis.IsCrossing)
        {
            if (this.XAxis.IsNearSide)
            {
                this.BottomOffset = FitOffset(this.BottomOffset, this.Bounds.Height, this.YCrossDistance,
                    this.YAxis.Scale.Range, this.MinVerticalOffset);
            }
            else
            {
                this.TopOffset = FitOffset(this.TopOffset, this.Bounds.Height, this.YRemainingDistance,
                    this.YAxis.Scale.Range, this.MinVerticalOffset);
            }
        }

        if (this.YAxis.IsCrossing)
        {
            if (this.YAxis.IsNearSide)
            {
                this.LeftOffset = FitOffset(this.LeftOffset, this.Bounds.Width, this.XCrossDistance,
                    this.XAxis.Scale.Range, this.GetXLabelOverhang(true));
            }
            else
            {
                this.RightOffset = FitOffset(this.RightOffset, this.Bounds.Width, this.XRemainingDistance,
                    this.XAxis.Scale.Range, this.GetXLabelOverhang(false));
            }
        }
    }

    private void ApplyMinimumOffsets()
    {
        this.ApplyMinimumHorizontalOffsets();
        this.ApplyMinimumVerticalOffsets();
    }

    private void ApplyMinimumHorizontalOffsets()
    {
        this.LeftOffset = Math.Max(this.LeftOffset, this.MinHorizontalOffset);
        this.RightOffset = Math.Max(this.RightOffset, this.MinHorizontalOffset);
    }

    private void ApplyMinimumVerticalOffsets()
    {
        this.TopOffset = Math.Max(this.TopOffset, this.MinVerticalOffset);
        this.BottomOffset = Math.Max(this.BottomOffset, this.MinVerticalOffset);
    }

    /// <summary>
    /// Compares the margin's share of the total size with the crossing distance's share of the axis
    /// range. Example: offset 40 of 400 (0.1) against distance 20 of 100 (0.2) returns minimum;
    /// with distance 5 (0.05) the result is 0.95 × 40 = 38.
    /// </summary>
    private static float FitOffset(float offset, float total, float distance, float range, float minimum)
    {
        float offsetRatio = offset / total;
        float distanceRatio = distance / range;

        if (offsetRatio <= distanceRatio)
        {
            return minimum;
        }

        return (1f - distanceRatio) * offset;
    }

    /// <summary>
    /// When Y labels show, the side they sit on gets label width plus LabelOffset and the other
    /// side gets the minimum; when they are deleted or hidden, the existing offsets are only
    /// floored.
    /// </summary>
    protected virtual void OnInitialize()
    {
        if (!this.YAxis.IsDeleted && !this.YAxis.IsLabelHidden)
        {
            float width = this.YLabelWidth + this.YAxis.LabelOffset;

            this.LeftOffset = this.YAxis.IsNearSide ? width : this.MinHorizontalOffset;
            this.RightOffset = this.YAxis.IsNearSide ? this.MinHorizontalOffset : width;
        }

        this.ApplyMinimumHorizontalOffsets();
    }

    /// <summary>
    /// Labels are fitted first, because fitting may rotate them or narrow XLabelMaxWidth, and the
    /// measured height must reflect that. The label side then gets height plus LabelOffset and the
    /// opposite side gets the minimum.
    /// </summary>
    protected virtual void OnUpdate()
    {
        if (this.XAxis.IsDeleted || this.XAxis.IsLabelHidden)
        {
            return;
        }

        this.FitXLabels();

        SizeF size = this.GetXLabelSize(this.XLabelMaxWidth);
        float height = size.Height + this.XAxis.LabelOffset;

        this.TopOffset = this.XAxis.IsNearSide ? this.MinVerticalOffset : height;
        this.BottomOffset = this.XAxis.IsNearSide ? height : this.MinVerticalOffset;
    }

    /// <summary>
    /// A null title text leaves the margins unchanged. In a vertical layout the left margin widens
    /// to the title width, the title is measured across the left and right margins, and the bottom
    /// margin is replaced by the title height. Otherwise the title is measured full width and the
    /// bottom margin grows by its height plus the X LabelOffset.
    /// </summary>
    private void ApplyTitleLayout()
    {
        if (this.Chart.Title.Text == null)
        {
            return;
        }

        AxisGroup axis = this.IsVerticalLayout ? this.XAxis : this.YAxis;
        this.TitleLayout = new ChartLayout(this.Chart.Title, axis, this.Context, this.Bounds, this.HasFixedBounds);

        if (this.IsVerticalLayout)
        {
            this.LeftOffset = Math.Max(this.LeftOffset, this.TitleLayout.Width);
        }

        float left = this.IsVerticalLayout ? this.LeftOffset : 0f;
        float right = this.IsVerticalLayout ? this.RightOffset : 0f;
        this.TitleLayout.Measure(left, right);

        if (!this.IsVerticalLayout)
        {
            this.BottomOffset += this.TitleLayout.Height + this.XAxis.LabelOffset;
            return;
        }

        this.TopOffset = this.MinVerticalOffset;
        this.BottomOffset = this.TitleLayout.Height;
    }

    /// <summary>
    /// Tries each option in turn: labels that are already rotated are capped at the smaller plot
    /// side; unwrapped labels that fit a slot stay; labels wrapped to slot width that fit stay;
    /// otherwise they are rotated -45 degrees and, if a line is still at least as tall as a slot,
    /// -90 degrees.
    /// </summary>
    private void FitXLabels()
    {
        this.XLabelMaxWidth = this.PlotWidth;

        if (!MathUtil.IsZero(this.XAxis.TextProperties.BodyProperties.Rotation.Degrees))
        {
            this.XLabelMaxWidth = Math.Min(this.PlotWidth, this.PlotHeight);
            return;
        }

        float slotWidth = this.GetXLabelSlotWidth();
        SizeF fullSize = this.GetXLabelSize(this.XLabelMaxWidth);
        if (fullSize.Width <= slotWidth)
        {
            this.FitHorizontalOffsets();
            return;
        }

        this.XLabelMaxWidth = slotWidth;
        SizeF wrappedSize = this.GetXLabelSize(this.XLabelMaxWidth);
        if (wrappedSize.Width <= slotWidth)
        {
            this.FitHorizontalOffsets();
            return;
        }

        this.XLabelMaxWidth = this.PlotWidth;

        if (this.HasFixedBounds)
        {
            float space = this.XAxis.IsNearSide
                ? this.Context.PageSize.Height - this.Bounds.Bottom
                : this.Bounds.Top;
            // This is the width divided by √2, the vertical extent of a label rotated 45 degrees;
            // a width of 100 needs about 70.7. With less room outside the fixed bounds, the labels
            // stay unrotated at full width.
            float diagonal = (float)Math.Sqrt(fullSize.Width * fullSize.Width / 2f);

            if (space < diagonal)
            {
                return;
            }
        }

        if (fullSize.Width >= slotWidth)
        {
            this.XAxis.TextProperties.BodyProperties.Rotation = new RotationTransform(AngleConverter.FromDegrees(-45d));
        }

        // The margins are saved so that the -90 degree case can restore them after the -45 degree
        // fitting has widened them.
        float left = this.LeftOffset;
        float right = this.RightOffset;

        this.FitHorizontalOffsets();

        slotWidth = this.GetXLabelSlotWidth();
        float lineHeight = AxisRenderUtil.MeasureLineHeight(this.XAxis.TextProperties, this.Context, false);

        if (lineHeight >= slotWidth)
        {
            this.XAxis.TextProperties.BodyProperties.Rotation = new RotationTransform(AngleConverter.FromDegrees(-90d));
            this.LeftOffset = left;
            this.RightOffset = right;
        }
    }

    /// <summary>
    /// Overhangs are recomputed after each widening, and margins only grow, so the loop ends once
    /// both margins cover the latest overhang values.
    /// </summary>
    private void FitHorizontalOffsets()
    {
        float left = this.GetXLabelOverhang(true);
        float right = this.GetXLabelOverhang(false);

        while (this.LeftOffset < left || this.RightOffset < right)
        {
            this.LeftOffset = Math.Max(this.LeftOffset, left);
            this.RightOffset = Math.Max(this.RightOffset, right);

            left = this.GetXLabelOverhang(true);
            right = this.GetXLabelOverhang(false);
        }
    }

    /// <summary>
    /// Example: 12 points with interval 3 give round(4) = 4 slots, so a width of 400 gives 100;
    /// with interval 1 there are 11 slots, about 36.4 each. A zero slot count makes the float
    /// division infinite, so every label then fits.
    /// </summary>
    private float GetXLabelSlotWidth()
    {
        int slots = this.XLabelInterval > 1
            ? (int)Math.Round((double)this.XAxis.Scale.PointCount / (double)this.XLabelInterval)
            : this.XAxis.Scale.PointCount - 1;

        if (this.HasFixedBounds)
        {
            return this.Bounds.Width / slots;
        }

        return this.PlotWidth / slots;
    }

    /// <summary>
    /// Width and height are maxima taken independently over all major ticks, invisible ones
    /// included; no ticks gives (0, 0).
    /// </summary>
    private SizeF GetXLabelSize(float maxWidth)
    {
        float width = 0f;
        float height = 0f;

        foreach (ChartElement tick in this.XAxis.Scale.MajorTicks)
        {
            AxisLabelInfo label = tick.CreateLabel(maxWidth, this.XAxis.TextProperties, this.XAxis.AxisLine, this.Context);

            width = Math.Max(label.Bounds.Width, width);
            height = Math.Max(label.Bounds.Height, height);
        }

        return new SizeF(width, height);
    }

    /// <summary>
    /// Measures how far the edge label sticks out past the plot on one side. The first tick sits on
    /// the left unless the axis is reversed. Centred labels overhang by half their width, or by
    /// nothing when crossing between. Rotated labels overhang only on one side, by their full width
    /// less half a tick spacing when crossing between. Example: width 80 and spacing 50 give 55.
    /// </summary>
    private float GetXLabelOverhang(bool isLeft)
    {
        if (this.XAxis.IsDeleted || this.XAxis.IsLabelHidden)
        {
            return 0f;
        }

        bool first = isLeft ? !this.XAxis.IsReversed : this.XAxis.IsReversed;
        SizeF size = this.GetEdgeLabelSize(first);
        double degrees = this.XAxis.TextProperties.BodyProperties.Rotation.Degrees;

        if (degrees > 0d && degrees < 90d)
        {
            if (this.XAxis.IsNearSide == isLeft)
            {
                return 0f;
            }
        }
        else if (degrees < 0d && degrees > -90d)
        {
            if (this.XAxis.IsNearSide != isLeft)
            {
                return 0f;
            }
        }
        else
        {
            return this.XAxis.CrossesBetween ? 0f : size.Width / 2f;
        }

        return this.XAxis.CrossesBetween ? size.Width - this.XTickSpacing / 2f : size.Width;
    }

    /// <summary>
    /// Steps inward from the chosen end past ticks whose Kind is None, then measures that tick at
    /// the current XLabelMaxWidth.
    /// </summary>
    private SizeF GetEdgeLabelSize(bool first)
    {
        ChartElement[] ticks = this.XAxis.Scale.MajorTicks;
        int index = first ? 0 : ticks.Length - 1;
        ChartElement tick = ticks[index];

        if (first)
        {
            while (tick.Kind == ChartElementKind.None && index < ticks.Length)
            {
                tick = ticks[index++];
            }
        }
        else
        {
            while (tick.Kind == ChartElementKind.None && index >= 0)
            {
                tick = ticks[index--];
            }
        }

        AxisLabelInfo label = tick.CreateLabel(this.XLabelMaxWidth, this.XAxis.TextProperties, this.XAxis.AxisLine, this.Context);
        return label.Bounds.Size;
    }

    /// <summary>
    /// Like GetXLabelSize but for any axis, capped at LabelMaxWidth; it supplies the cached Y label
    /// size.
    /// </summary>
    private SizeF MeasureLabels(ChartElement[] ticks, AxisGroup axis)
    {
        float width = 0f;
        float height = 0f;

        for (int index = 0; index < ticks.Length; index++)
        {
            AxisLabelInfo label = ticks[index].CreateLabel(this.LabelMaxWidth, axis.TextProperties, axis.AxisLine, this.Context);

            width = Math.Max(width, label.Bounds.Width);
            height = Math.Max(height, label.Bounds.Height);
        }

        return new SizeF(width, height);
    }

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Cartesian; }
    }

    /// <summary>
    /// Without fixed bounds the context default is used; with them, the space beside the bounds on
    /// the Y label side: Bounds.Left plus the minimum margin on the near side, or the gap from
    /// Bounds.Right to the page's right edge otherwise.
    /// </summary>
    private float LabelMaxWidth
    {
        get
        {
            if (!this.HasFixedBounds)
            {
                return this.Context.DefaultLabelWidth;
            }

            if (this.YAxis.IsNearSide)
            {
                return this.Bounds.Left + this.MinHorizontalOffset;
            }

            return this.Context.PageSize.Width - this.Bounds.Right;
        }
    }

    /// <summary>
    /// Pixels per axis unit; a range of 0 makes it infinite.
    /// </summary>
    private float YScaleFactor
    {
        get { return this.PlotHeight / this.YAxis.Scale.Range; }
    }

    private float XScaleFactor
    {
        get { return this.PlotWidth / this.XAxis.Scale.Range; }
    }

    /// <summary>
    /// Distance in axis units from the start of the axis to the crossing value. Example: minimum 0,
    /// maximum 100, crossing at 30 gives 30, or 70 when reversed; the remaining distance is then 70
    /// or 30.
    /// </summary>
    private float YCrossDistance
    {
        get
        {
            float distance = this.YAxis.IsReversed
                ? this.YAxis.Scale.Maximum - this.YAxis.Scale.CrossesAt
                : this.YAxis.Scale.CrossesAt - this.YAxis.Scale.Minimum;

            return Math.Abs(distance);
        }
    }

    private float YRemainingDistance
    {
        get { return this.YAxis.Scale.Range - this.YCrossDistance; }
    }

    private float XCrossDistance
    {
        get
        {
            float distance = this.XAxis.IsReversed
                ? this.XAxis.Scale.Maximum - this.XAxis.Scale.CrossesAt
                : this.XAxis.Scale.CrossesAt - this.XAxis.Scale.Minimum;

            return Math.Abs(distance);
        }
    }

    private float XRemainingDistance
    {
        get { return this.XAxis.Scale.Range - this.XCrossDistance; }
    }

    private float YLabelWidth
    {
        get { return this.YLabelSize.Width; }
    }

    /// <summary>
    /// Ticks are divided into gaps, with at least one gap, so a single tick yields the full height.
    /// </summary>
    private float YTickSpacing
    {
        get { return this.PlotHeight / Math.Max(this.YAxis.Scale.MajorTicks.Length - 1, 1); }
    }

    /// <summary>
    /// Unlike YTickSpacing there is no guard, so a PointCount of 1 divides by zero and gives an
    /// infinite spacing.
    /// </summary>
    private float YPointSpacing
    {
        get { return this.PlotHeight / (this.YAxis.Scale.PointCount - 1); }
    }

    private int YLabelInterval
    {
        get { return AxisRenderUtil.CalculateLabelInterval(this.YPointSpacing, this.YAxis.TextProperties, this.Context); }
    }

    protected float XTickSpacing
    {
        get { return this.PlotWidth / Math.Max(this.XAxis.Scale.MajorTicks.Length - 1, 1); }
    }

    private float XPointSpacing
    {
        get { return this.PlotWidth / (this.XAxis.Scale.PointCount - 1); }
    }

    /// <summary>
    /// A positive TickLabelSkip overrides the interval computed from point spacing and text size.
    /// </summary>
    private int XLabelInterval
    {
        get
        {
            if (this.XAxis.TickLabelSkip <= 0)
            {
                return AxisRenderUtil.CalculateLabelInterval(this.XPointSpacing, this.XAxis.TextProperties, this.Context);
            }

            return this.XAxis.TickLabelSkip;
        }
    }

    /// <summary>
    /// Half a major tick spacing when crossing between: 400 pixels and 5 ticks give a spacing of
    /// 100 and an offset of 50.
    /// </summary>
    private float XBetweenOffset
    {
        get
        {
            if (!this.XAxis.CrossesBetween)
            {
                return 0f;
            }

            return this.XTickSpacing / 2f;
        }
    }

    private float YBetweenOffset
    {
        get
        {
            if (!this.YAxis.CrossesBetween)
            {
                return 0f;
            }

            return this.YTickSpacing / 2f;
        }
    }

    /// <summary>
    /// The cache is filled on first use; a measured size of zero width and height leaves it empty,
    /// so it is remeasured on every call.
    /// </summary>
    private SizeF YLabelSize
    {
        get
        {
            if (this.YLabelSizeCache.IsEmpty)
            {
                this.YLabelSizeCache = this.MeasureLabels(this.YAxis.Scale.MajorTicks, this.YAxis);
            }

            return this.YLabelSizeCache;
        }
    }
}
