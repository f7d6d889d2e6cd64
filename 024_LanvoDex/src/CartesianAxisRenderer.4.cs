using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Cartesian plane renderer.
/// </summary>
internal class CartesianAxisRenderer : ChartElementRenderer
{
    /// <summary>
    /// Calculates the point where the axes cross.
    /// </summary>
    public override System.Drawing.PointF OriginPoint()
    {
        // The crossing uses the ᜄ() value of each axis model.
        return this.ScaleToPoint(lah.ᜬ().ᜄ(), lai.ᜬ().ᜄ());
    }

    /// <summary>
    /// Calculates a point on the plane for the given data coordinates, taking the
    /// plane direction and the offset between ticks into account.
    /// </summary>
    /// <param name="value"><para>value-axis coordinate of the point.</para></param>
    /// <param name="category"><para>category-axis coordinate of the point.</para></param>
    public override System.Drawing.PointF OffsetPoint(
            float value, float category)
    {
        float categoryCoordinate;
        float first, second;
        // When laj is set the plane is turned, so value and category swap the screen axes they map
        // to.
        if (!laj)
        {
            first = category;
        }
        else
        {
            first = value;
        }

        categoryCoordinate = first;
        if (!laj)
        {
            second = value;
        }
        else
        {
            second = category;
        }

        float valueCoordinate = second;
        var point = this.ScaleToPoint(categoryCoordinate, valueCoordinate);
        // Y is subtracted because screen Y grows downward.
        return new System.Drawing.PointF(point.X + CategoryOffset(), point.Y - ValueOffset());
    }

    /// <summary>
    /// Calculates a point in the window based on provided "world" coordinates.
    /// </summary>
    /// <param name="categoryCoordinate"><para>category-axis coordinate.</para></param>
    /// <param name="valueCoordinate"><para>value-axis coordinate.</para></param>
    protected System.Drawing.PointF ScaleToPoint(float categoryCoordinate, float valueCoordinate)
    {
        float x;
        float y;
        float valueOffset, categoryOffset;
        // Coordinates are made relative to ᜋ() so that it maps to the plane edge before scaling.
        categoryCoordinate -= lah.ᜬ().ᜋ();
        valueCoordinate -= lai.ᜬ().ᜋ();
        if (!lai.ᜣ())
        {
            // Screen Y grows downward, so a value axis that is not reversed (ᜣ() false) is
            // measured up from the bottom of the lap() pixel span.
            valueOffset = lap() - valueCoordinate * ValuePixelsPerUnit();
        }
        else
        {
            valueOffset = valueCoordinate * ValuePixelsPerUnit();
        }

        if (!lah.ᜣ())
        {
            categoryOffset = categoryCoordinate * CategoryPixelsPerUnit();
        }
        else
        {
            // A reversed category axis runs from the right end of the ᜯ() pixel span.
            categoryOffset = ᜯ() - categoryCoordinate * CategoryPixelsPerUnit();
        }

        x = categoryOffset;
        // The margins lad and laf move the point from plane space into window space.
        x += lad;
        y = valueOffset;
        y += laf;
        return new System.Drawing.PointF(x, y);
    }

    /// <summary>
    /// Draws category axis grid lines.
    /// </summary>
    protected override void DrawHorizontalAxis()
    {
        var start = this.ScaleToPoint(lah.ᜬ().ᜄ(), lai.ᜬ().ᜋ());
        var end = this.ScaleToPoint(lah.ᜬ().ᜄ(), lai.ᜬ().ᜈ());
        if (lah.ᜧ() != null)
        {
            this.DrawAxis(lah, start, end, true, false);
        }

        if (lah.ldx() != null)
        {
            this.DrawAxis(lah, start, end, true, true);
        }
    }

    /// <summary>
    /// Draws value axis grid lines.
    /// </summary>
    protected override void DrawVerticalAxis()
    {
        var start = this.ScaleToPoint(lah.ᜬ().ᜋ(), lai.ᜬ().ᜄ());
        var end = this.ScaleToPoint(lah.ᜬ().ᜈ(), lai.ᜬ().ᜄ());
        if (lai.ᜧ() != null)
        {
            this.DrawAxis(lai, start, end, false, false);
        }

        if (lai.ldx() != null)
        {
            this.DrawAxis(lai, start, end, false, true);
        }
    }

    /// <summary>
    /// Draws grid lines of the given axis.
    /// </summary>
    /// <param name="axis"><para>Instance of the axis.</para></param>
    /// <param name="start"><para>The initial point of the axis line.</para></param>
    /// <param name="end"><para>The final point of the axis line.</para></param>
    /// <param name="isHorizontal"><para>Flag indicating whether the grid lines belong to
    /// the category axis (<see langword="true"/>) or to the value axis (<see langword="false"/>).</para></param>
    /// <param name="isMajor"><para>Flag indicating whether to draw major grid lines 
    /// (<see langword="true"/>) or minor ones (<see langword="false"/>).</para></param>
    protected virtual void DrawAxis(
            AxisData axis, 
            System.Drawing.PointF start, System.Drawing.PointF end,
            bool isHorizontal, bool isMajor)
    {
        ChartItem[] items;
        LabelBlock style;
        if (isMajor)
        {
            items = axis.ᜬ().ᜇ();
        }
        else
        {
            items = axis.ᜬ().ᜊ();
        }

        if (isMajor)
        {
            style = axis.ldx();
        }
        else
        {
            style = axis.ᜧ();
        }

        for (int index = 0; index < items.Length; index++)
        {
            var item = items[index];
            System.Drawing.PointF lineStart, lineEnd;
            // The same item coordinate is passed for both axes; only the component that belongs to
            // the drawn axis is used.
            var point = this.ScaleToPoint(item.ᜀ(), item.ᜀ());
            if (isHorizontal)
            {
                lineStart = new System.Drawing.PointF(point.X, start.Y);
            }
            else
            {
                lineStart = new System.Drawing.PointF(start.X, point.Y);
            }

            if (isHorizontal)
            {
                lineEnd = new System.Drawing.PointF(point.X, end.Y);
            }
            else
            {
                lineEnd = new System.Drawing.PointF(end.X, point.Y);
            }

            this.ᜀ(lineStart, lineEnd, style, isMajor);
        }
    }

    /// <summary>
    /// Draws the category axis line, its tick marks and tick labels.
    /// </summary>
    protected override AxisLine BuildHorizontalTicks()
    {
        var start = this.ScaleToPoint(lah.ᜬ().ᜋ(), lai.ᜬ().ᜄ());
        var end = this.ScaleToPoint(lah.ᜬ().ᜈ(), lai.ᜬ().ᜄ());
        var line = new AxisLine();
        lak.ᜀ(line);
        this.ᜀ(start, end, lah.ᜅ());
        for (int index = 0; index < lah.ᜬ().ᜇ().Length; index++)
        {
            var item = lah.ᜬ().ᜇ()[index];
            // Items with ᜃ() false get neither a tick nor a label, but they still count in the
            // index that drives the thinning steps.
            if (!item.ᜃ())
            {
                continue;
            }

            var point = this.ScaleToPoint(item.ᜀ(), lai.ᜬ().ᜄ());
            float tickStart, tickEnd;
            if (lah.ldy() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.None)
            {
                tickStart = point.Y;
                tickEnd = point.Y;
                switch (lah.ldy())
                {
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross:
                        tickStart += lah.ᜑ();
                        tickEnd -= lah.ᜑ();
                        break;
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Inside:
                        // Inside ticks point into the plane, so their direction depends on which
                        // side of the plane the axis sits.
                        tickStart += lah.ᜍ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top ? lah.ᜑ() : -lah.ᜑ();
                        break;
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside:
                        tickStart += lah.ᜍ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom ? lah.ᜑ() : -lah.ᜑ();
                        break;
                }

                // A ᜁ() of zero means every tick is drawn; the first tick is always drawn.
                if (index == 0 ||
                        lah.ᜁ() == 0 ||
                        index % lah.ᜁ() == 0)
                {
                    this.ᜀ(new System.Drawing.PointF(point.X, tickStart),
                            new System.Drawing.PointF(point.X, tickEnd),
                            lah.ᜅ());
                }
            }

            // When a label layout block exists and laj is set, the block draws these labels
            // instead of the loop.
            if ((lav == null || !laj) &&
                    index % CategoryLabelStep() == 0)
            {
                ᜁ(item, false);
            }
        }

        lak.ᜂ();
        return line;
    }

    /// <summary>
    /// Draws the value axis line, its tick marks and tick labels.
    /// </summary>
    protected override AxisLine BuildVerticalTicks()
    {
        var start = this.ScaleToPoint(lah.ᜬ().ᜄ(), lai.ᜬ().ᜋ());
        var end = this.ScaleToPoint(lah.ᜬ().ᜄ(), lai.ᜬ().ᜈ());
        var line = new AxisLine();
        lak.ᜀ(line);
        this.ᜀ(start, end, lai.ᜅ());
        for (int index = 0; index < lai.ᜬ().ᜇ().Length; index++)
        {
            var item = lai.ᜬ().ᜇ()[index];
            if (!item.ᜃ())
            {
                continue;
            }

            var point = this.ScaleToPoint(lah.ᜬ().ᜄ(), item.ᜀ());
            float tickStart, tickEnd;
            if (lai.ldy() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.None)
            {
                tickStart = point.X;
                tickEnd = point.X;
                switch (lai.ldy())
                {
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross:
                        tickStart += lai.ᜑ();
                        tickEnd -= lai.ᜑ();
                        break;
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Inside:
                        tickStart += lai.ᜍ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left ? lai.ᜑ() : -lai.ᜑ();
                        break;
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside:
                        tickStart += lai.ᜍ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right ? lai.ᜑ() : -lai.ᜑ();
                        break;
                }

                this.ᜀ(new System.Drawing.PointF(tickStart, point.Y),
                        new System.Drawing.PointF(tickEnd, point.Y),
                        lai.ᜅ());
            }

            // Value labels are thinned by a step chosen so that they fit ValueLabelSpacing().
            if (index % ValueLabelStep() == 0)
            {
                ᜁ(item, true);
            }
        }

        lak.ᜂ();
        return line;
    }

    /// <summary><para>
    /// Renders the tick label of the given item.</para></summary>
    /// <param name="item"><para>Tick item to be labelled.</para></param>
    /// <param name="isValueAxis"><para>Flag indicating whether the item belongs to the value axis.</para></param>
    protected override void DrawElement(ChartItem item, bool isValueAxis)
    {
        float x, y, width;
        AxisData axis;
        if (!isValueAxis)
        {
            x = item.ᜀ();
        }
        else
        {
            x = lah.ᜬ().ᜆ();
        }

        if (!isValueAxis)
        {
            y = lai.ᜬ().ᜆ();
        }
        else
        {
            y = item.ᜀ();
        }

        if (!isValueAxis)
        {
            axis = lah;
        }
        else
        {
            axis = lai;
        }

        var anchor = this.ScaleToPoint(x, y);
        if (!isValueAxis)
        {
            width = las;
        }
        else
        {
            width = LabelWrapWidth();
        }

        var label = item.ᜀ(width, axis.led(), axis.ᜅ(), lak);
        System.Drawing.PointF position;
        if (!isValueAxis)
        {
            position = this.CategoryLabelPosition(axis, label, anchor);
        }
        else
        {
            position = ValueLabelPosition(axis, label, anchor);
        }

        label.ᜃ().ᜀ().ᜀ(position.X, position.Y);
        lak.ᜅ().ᜁ((Drawable)label.ᜃ());
    }

    /// <summary>
    /// Positions and draws the label layout block.
    /// </summary>
    protected override void ArrangeLabels()
    {
        float left, right, x, top;
        if (lav == null)
        {
            return;
        }

        if (laj)
        {
            left = lad;
        }
        else
        {
            left = 0f;
        }

        if (laj)
        {
            right = lae;
        }
        else
        {
            right = 0f;
        }

        var block = lav.ᜁ(left, right);
        if (lam)
        {
            // With lam set, the block sits in the bottom margin; otherwise it is placed by its own
            // height.
            top = lal.Height - lag;
        }
        else
        {
            top = lal.Height - lav.ᜅ();
        }

        // The block is placed so that its own offset ᜆ() lines up with the left margin, or at zero
        // when neither lam nor laj is set.
        x = lad - lav.ᜆ();
        if (!lam && !laj)
        {
            x = 0f;
        }

        block.ᜀ(new LineStyle());
        block.ᜀ().ᜀ(x, top);
        lak.ᜅ().ᜁ((Drawable)block);
    }

    /// <summary><para>
    /// A helper method which calculates tick label position for the value axis.
    /// </para></summary>
    /// <param name="axis"><para>Axis model instance.</para></param>
    /// <param name="label"><para>Instance of a tick label text to be drawn.</para></param>
    /// <param name="anchor"><para>An anchor point of the tick label to be calculated 
    /// based on its size and position.</para></param>
    private System.Drawing.PointF ValueLabelPosition(AxisData axis, sprỜ label, System.Drawing.PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;
        // Centres the label vertically on its tick, minus the half-tick offset used when values
        // sit between ticks.
        y += -ValueOffset() - label.ᜂ().Height / 2f;
        float baseX = x;
        float shift;
        if (!axis.ᜮ())
        {
            shift = lai.ᜆ();
        }
        else
        {
            // When ᜮ() is set the label ends ᜆ() to the left of the anchor; otherwise it starts
            // ᜆ() to its right.
            shift = -(label.ᜂ().Width + lai.ᜆ());
        }

        x = baseX + shift;
        return new System.Drawing.PointF(x, y);
    }

    /// <summary><para>
    /// A helper method which calculates tick label position for the category axis,
    /// taking the label rotation into account.
    /// </para></summary>
    /// <param name="axis"><para>Axis model instance.</para></param>
    /// <param name="label"><para>Instance of a tick label text to be drawn.</para></param>
    /// <param name="anchor"><para>An anchor point of the tick label to be calculated 
    /// based on its size and position.</para></param>
    private System.Drawing.PointF CategoryLabelPosition(AxisData axis, sprỜ label, System.Drawing.PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;
        // Labels go below the anchor, or above it when ᜮ() is set, with a gap of ᜆ().
        if (!axis.ᜮ())
        {
            y += -(label.ᜂ().Height + lah.ᜆ());
        }
        else
        {
            y += lah.ᜆ();
        }

        double angle = lah.led().ᜁ().ᜃ().ᜂ();
        double radians = lah.led().ᜁ().ᜃ().ᜃ();
        float lineHeight = AxisMath.ᜀ(lah.led(), lak, false);
        // Half a text line projected by the sine of the angle keeps the line centre, not its
        // corner, on the tick.
        float rotationShift = (float)(lineHeight / 2f * System.Math.Sin(radians));
        // Positive angles hang the label to one side of the tick and negative angles to the other;
        // any other angle, including 0 and ±90, centres the label on the tick.
        if (angle > 0d && angle < 90d)
        {
            if (!axis.ᜮ())
            {
                x += CategoryOffset() - label.ᜂ().Width + rotationShift;
            }
            else
            {
                x += CategoryOffset() + rotationShift;
            }
        }
        else if (angle < 0d && angle > -90d)
        {
            if (!axis.ᜮ())
            {
                x += CategoryOffset() + rotationShift;
            }
            else
            {
                x += CategoryOffset() - label.ᜂ().Width + rotationShift;
            }
        }
        else
        {
            x += CategoryOffset() - label.ᜂ().Width / 2f;
        }

        return new System.Drawing.PointF(x, y);
    }

    /// <summary>
    /// Calculates the space to the next tick mark or bar depending on 
    /// the plane direction and the total amount.
    /// </summary>
    /// <param name="count"><para>Amount of ticks/bars.</para></param>
    /// <param name="gap"><para>Gap between groups, in percent.</para></param>
    /// <param name="overlap"><para>Overlap of neighbouring items, in percent.</para></param>
    internal float CalculateTickSpacing(int count, int gap, int overlap)
    {
        float spacing;
        // The spacing comes from the value axis unless laj is set, which makes the category width
        // the base.
        if (!laj)
        {
            spacing = ValueTickSpacing();
        }
        else
        {
            spacing = CategoryWidth();
        }

        // Divides the span among count items plus one gap, less the overlaps between neighbours.
        // For example, a span of 90 with count 3, gap 150 and overlap 50 gives 90 / (3 + 1.5 - 0.5
        // * 2) = 90 / 3.5, about 25.7 per item.
        return spacing / (count + gap / 100f - overlap / 100f * (count - 1));
    }

    /// <summary>
    /// Calculates the plane margins taking into account the tick labels
    /// and current window/box boundaries.
    /// </summary>
    protected override void UpdateLayout()
    {
        // The order matters: labels are measured first, the label layout then reserves its space
        // from those margins, the crossing fit shrinks them, and the minimums are applied last.
        MeasureHorizontalLabels();
        MeasureVerticalLabels();
        CreateLabelLayout();
        FitMarginsToCrossing();
        ApplyMinimumMargins();
    }

    /// <summary>
    /// Adjusts the margins on the side where the axes cross.
    /// </summary>
    private void FitMarginsToCrossing()
    {
        if (lah.ᜏ())
        {
            if (lah.ᜮ())
            {
                // When the category axis crosses inside the plane, the margin on its label side
                // shrinks by the share of the value range lying beyond the crossing.
                lag = FitMargin(lag, lal.Height, ValueRangeBeforeCrossing(),
                        lai.ᜬ().ᜅ(), laq());
            }
            else
            {
                laf = FitMargin(laf, lal.Height, ValueRangeAfterCrossing(),
                        lai.ᜬ().ᜅ(), laq());
            }
        }

        if (lai.ᜏ())
        {
            if (lai.ᜮ())
            {
                lad = FitMargin(lad, lal.Width, CategoryRangeBeforeCrossing(),
                        lah.ᜬ().ᜅ(), EdgeLabelOverhang(true));
            }
            else
            {
                lae = FitMargin(lae, lal.Width, CategoryRangeAfterCrossing(),
                        lah.ᜬ().ᜅ(), EdgeLabelOverhang(false));
            }
        }
    }

    /// <summary>
    /// Makes sure that none of the margins is below its minimum.
    /// </summary>
    private void ApplyMinimumMargins()
    {
        ApplyMinimumHorizontalMargins();
        ApplyMinimumVerticalMargins();
    }

    /// <summary>
    /// Makes sure that the left and right margins are not below their minimum.
    /// </summary>
    private void ApplyMinimumHorizontalMargins()
    {
        lad = System.Math.Max(lad, ᜰ());
        lae = System.Math.Max(lae, ᜰ());
    }

    /// <summary>
    /// Makes sure that the top and bottom margins are not below their minimum.
    /// </summary>
    private void ApplyMinimumVerticalMargins()
    {
        laf = System.Math.Max(laf, laq());
        lag = System.Math.Max(lag, laq());
    }

    private static float FitMargin(
            float margin, 
            float total, 
            float part, 
            float range, 
            float minimum)
    {
        // A zero total or range gives infinite or NaN ratios, so the callers rely on a non-empty
        // plane and a non-zero axis range.
        float marginRatio = margin / total;
        float partRatio = part / range;
        if (marginRatio <= partRatio)
        {
            return minimum;
        }

        // Ratios are compared so that margins in pixels and ranges in axis units can be weighed
        // against each other. For example, margin 40, total 400, part 0.5 and range 10 give 0.1 >
        // 0.05, so the margin becomes 0.95 * 40 = 38; with part 2 it becomes the minimum.
        return (1f - partRatio) * margin;
    }

    /// <summary>
    /// Calculates the left and right margins required by the value axis
    /// tick labels.
    /// </summary>
    protected virtual void MeasureHorizontalLabels()
    {
        float width;
        if (!lai.ldv() &&
                !lai.ᜀ())
        {
            // The value label band is its widest label plus the gap ᜆ(), placed on the left when
            // ᜮ() is set and on the right otherwise.
            width = ValueLabelWidth() + lai.ᜆ();
            lad = lai.ᜮ() ? width : ᜰ();
            lae = lai.ᜮ() ? ᜰ() : width;
        }

        // Applied even when no labels are measured, so the minimum margin ᜰ() always holds.
        ApplyMinimumHorizontalMargins();
    }

    /// <summary>
    /// Calculates the top and bottom margins required by the category axis
    /// tick labels.
    /// </summary>
    protected virtual void MeasureVerticalLabels()
    {
        if (!lah.ldv() &&
                !lah.ᜀ())
        {
            System.Drawing.SizeF size;
            float height;
            FitCategoryLabels();
            size = this.MeasureCategoryLabels(las);
            height = size.Height + lah.ᜆ();
            laf = lah.ᜮ() ? laq() : height;
            lag = lah.ᜮ() ? height : laq();
        }
    }

    /// <summary>
    /// Creates the label layout block and reserves space for it.
    /// </summary>
    private void CreateLabelLayout()
    {
        if (lau.ᜈ().ᜂ() == null)
        {
            return;
        }

        AxisData axis;
        float left, right;
        if (laj)
        {
            axis = lah;
        }
        else
        {
            axis = lai;
        }

        lav = new AxisLabelLayout(lau.ᜈ(),
                axis,
                lak,
                lal,
                lam);
        if (laj)
        {
            // The left margin is grown to the block's own offset before the block is laid out
            // against it.
            lad = System.Math.Max(lad, lav.ᜆ());
        }

        if (laj)
        {
            left = lad;
        }
        else
        {
            left = 0f;
        }

        if (laj)
        {
            right = lae;
        }
        else
        {
            right = 0f;
        }

        lav.ᜂ(left, right);
        // Below the plane the block is added to the bottom margin; when laj is set it takes the
        // whole bottom margin and the top margin falls back to laq().
        if (!laj)
        {
            lag += lav.ᜅ() + lah.ᜆ();
        }
        else
        {
            laf = laq();
            lag = lav.ᜅ();
        }
    }

    /// <summary>
    /// Chooses the span and the rotation of the category axis tick labels
    /// so that they do not overlap.
    /// </summary>
    private void FitCategoryLabels()
    {
        System.Drawing.SizeF size, narrowSize;
        float span, room, needed, left, right, lineHeight;
        las = ᜯ();
        // When this check on the current rotation angle fails, the labels keep their rotation and
        // may use the smaller of ᜯ() and lap() as their width, with no further fitting.
        if (!AngleMath.ᜀ(
                    lah.led().ᜁ().ᜃ().ᜂ()))
        {
            las = System.Math.Min(ᜯ(), lap());
            return;
        }

        span = CategoryLabelSpan();
        size = this.MeasureCategoryLabels(las);
        if (size.Width <= span)
        {
            FitEdgeLabelMargins();
            return;
        }

        // A second try lets the labels wrap within the span before rotation is considered.
        las = span;
        narrowSize = this.MeasureCategoryLabels(las);
        if (narrowSize.Width <= span)
        {
            FitEdgeLabelMargins();
            return;
        }

        las = ᜯ();
        // Only when lam is set is the room outside the plane checked before rotating; otherwise
        // rotation is always tried.
        if (lam)
        {
            if (lah.ᜮ())
            {
                var canvas = lak.ᜃ();
                room = canvas.Height - lal.Bottom;
            }
            else
            {
                room = lal.Top;
            }

            // The width of a label turned by 45 degrees, w * sin 45. For example, w = 100 needs
            // about 70.7 pixels; if there is less room the labels stay unrotated.
            needed = (float)System.Math.Sqrt((double)(size.Width * size.Width / 2f));
            if (room < needed)
            {
                return;
            }
        }

        // Rotating to -45 degrees changes the overhang of the edge labels, so the margins are
        // fitted again afterwards.
        if (size.Width >= span)
        {
            lah.led().ᜁ().ᜀ(new RotationTransform(sprὃ.ᜁ(-45d)));
        }

        left = lad;
        right = lae;
        FitEdgeLabelMargins();
        span = CategoryLabelSpan();
        lineHeight = AxisMath.ᜀ(lah.led(), lak, false);
        // When even one text line is taller than the span per label, the labels are turned
        // upright. The saved margins are restored because the fitting above assumed the -45 degree
        // overhang.
        if (lineHeight >= span)
        {
            lah.led().ᜁ().ᜀ(new RotationTransform(sprὃ.ᜁ(-90d)));
            lad = left;
            lae = right;
        }
    }

    /// <summary>
    /// Re-calculates the left and right margins depending on the sizes of the
    /// first and last category axis tick labels.
    /// </summary>
    private void FitEdgeLabelMargins()
    {
        float first, last;
        first = EdgeLabelOverhang(true);
        last = EdgeLabelOverhang(false);
        // The overhang depends on the plane width, which shrinks as the margins grow, so the check
        // repeats until both margins cover their labels. The margins only ever grow here.
        while (lad < first ||
                lae < last)
        {
            lad = System.Math.Max(lad, first);
            lae = System.Math.Max(lae, last);
            first = EdgeLabelOverhang(true);
            last = EdgeLabelOverhang(false);
        }
    }

    /// <summary>
    /// Calculates available span for the tick labels.
    /// </summary>
    private float CategoryLabelSpan()
    {
        int count;
        if (CategoryLabelStep() <= 1)
        {
            // Every label is shown, so the span is measured between neighbouring labels.
            count = lah.ᜬ().ᜌ() - 1;
        }
        else
        {
            // With a step above one, the span is shared by the labels that are drawn. For example,
            // 10 labels with step 3 give Round(3.33) = 3.
            count = (int)System.Math.Round((double)lah.ᜬ().ᜌ() / (double)CategoryLabelStep());
        }

        if (!lam)
        {
            return ᜯ() / count;
        }

        var bounds = lal;
        return bounds.Width / count;
    }

    /// <summary>
    /// Calculates size for all tick labels in the given category axis.
    /// </summary>
    /// <param name="span"><para>Span available for each tick label.</para></param>
    private System.Drawing.SizeF MeasureCategoryLabels(float span)
    {
        float width = 0f, height = 0f;
        for (int index = 0; index < lah.ᜬ().ᜇ().Length; index++)
        {
            var item = lah.ᜬ().ᜇ()[index];
            var label = item.ᜀ(span,
                    lah.led(),
                    lah.ᜅ(),
                    lak);
            var widthBounds = label.ᜂ();
            // Only the largest width and height are kept, so the result may mix the dimensions of
            // two different labels.
            width = System.Math.Max(widthBounds.Width, width);
            var heightBounds = label.ᜂ();
            height = System.Math.Max(heightBounds.Height, height);
        }

        return new System.Drawing.SizeF(width, height);
    }

    /// <summary>
    /// Calculates how far the first/last category axis tick label reaches
    /// beyond the plane.
    /// </summary>
    /// <param name="isFirst"><para>Flag, indicating whether it's the first (<see langword="true"/>)
    /// tick label to be calculated or the last one (<see langword="false"/>).</para></param>
    private float EdgeLabelOverhang(bool isFirst)
    {
        if (lah.ldv() ||
                lah.ᜀ())
        {
            return 0f;
        }

        // On a reversed axis the first label on screen is the last item.
        var fromStart = isFirst ? !lah.ᜣ() : lah.ᜣ();
        var size = this.EdgeLabelSize(fromStart);
        double angle = lah.led().ᜁ().ᜃ().ᜂ();
        if (angle > 0d &&
                angle < 90d)
        {
            // A label rotated one way only hangs past one end of the plane; which end depends on
            // ᜮ().
            if (isFirst == lah.ᜮ())
            {
                return 0f;
            }

            // When ᜨ() places labels between ticks, half a category already lies inside the plane.
            return lah.ᜨ() ? size.Width - CategoryWidth() / 2f : size.Width;
        }

        if (angle < 0d &&
                angle > -90d)
        {
            if (isFirst != lah.ᜮ())
            {
                return 0f;
            }

            return lah.ᜨ() ? size.Width - CategoryWidth() / 2f : size.Width;
        }

        // An unrotated label hangs out by half its width, or not at all when it sits between
        // ticks.
        if (lah.ᜨ())
        {
            return 0f;
        }

        return size.Width / 2f;
    }

    /// <summary>
    /// Calculates the size of the first or last category axis tick label.
    /// </summary>
    /// <param name="fromStart"><para>Flag, indicating whether the label is searched
    /// from the start of the axis or from its end.</para></param>
    private System.Drawing.SizeF EdgeLabelSize(bool fromStart)
    {
        int index;
        ChartItem item;
        sprỜ label;
        System.Drawing.RectangleF bounds;
        var items = lah.ᜬ().ᜇ();
        if (fromStart)
        {
            index = 0;
        }
        else
        {
            index = items.Length - 1;
        }

        item = items[index];
        if (fromStart)
        {
            while (item.ᜉ() == 0 &&
                    index < items.Length)
            {
                item = items[index++];
            }
        }
        else
        {
            while (item.ᜉ() == 0 &&
                    index >= 0)
            {
                item = items[index--];
            }
        }

        label = item.ᜀ(las, lah.led(), lah.ᜅ(), lak);
        bounds = label.ᜂ();
        return bounds.Size;
    }

    /// <summary>
    /// Calculates the maximum size of the tick labels of the given items.
    /// </summary>
    /// <remarks>Renders all labels to compare their sizes.</remarks>
    private System.Drawing.SizeF MeasureLabels(ChartItem[] items, AxisData axis)
    {
        float width = 0f, height = 0f;
        for (int index = 0; index < items.Length; index++)
        {
            var item = items[index];
            var label = item.ᜀ(LabelWrapWidth(),
                    axis.led(),
                    axis.ᜅ(),
                    lak);
            var currentWidth = width;
            var widthBounds = label.ᜂ();
            width = System.Math.Max(currentWidth, widthBounds.Width);
            var currentHeight = height;
            var heightBounds = label.ᜂ();
            height = System.Math.Max(currentHeight, heightBounds.Height);
        }

        return new System.Drawing.SizeF(width, height);
    }

    /// <summary>
    /// Gets the type of the plane.
    /// </summary>
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Gets the width available for a value axis tick label.
    /// </summary>
    private float LabelWrapWidth()
    {
        if (!lam)
        {
            // Without lam the width comes from lak.ᜈ(); with lam it is the room between the plane
            // and the edge of the canvas on the label side.
            return lak.ᜈ();
        }

        if (lai.ᜮ())
        {
            return lal.Left + ᜰ();
        }

        var canvas = lak.ᜃ();
        var bounds = lal;
        return canvas.Width - bounds.Right;
    }

    /// <summary>
    /// Gets the number of pixels per unit of the value axis.
    /// </summary>
    private float ValuePixelsPerUnit()
    {
        return lap() / lai.ᜬ().ᜅ();
    }

    /// <summary>
    /// Gets the number of pixels per unit of the category axis.
    /// </summary>
    private float CategoryPixelsPerUnit()
    {
        return ᜯ() / lah.ᜬ().ᜅ();
    }

    /// <summary>
    /// Gets the value axis range on the near side of the crossing point.
    /// </summary>
    private float ValueRangeBeforeCrossing()
    {
        if (!lai.ᜣ())
        {
            return System.Math.Abs(
                    lai.ᜬ().ᜄ() - lai.ᜬ().ᜋ());
        }

        return System.Math.Abs(
                lai.ᜬ().ᜈ() - lai.ᜬ().ᜄ());
    }

    /// <summary>
    /// Gets the value axis range on the far side of the crossing point.
    /// </summary>
    private float ValueRangeAfterCrossing()
    {
        return lai.ᜬ().ᜅ() - ValueRangeBeforeCrossing();
    }

    /// <summary>
    /// Gets the category axis range on the near side of the crossing point.
    /// </summary>
    private float CategoryRangeBeforeCrossing()
    {
        if (!lah.ᜣ())
        {
            return System.Math.Abs(
                    lah.ᜬ().ᜄ() - lah.ᜬ().ᜋ());
        }

        return System.Math.Abs(
                lah.ᜬ().ᜈ() - lah.ᜬ().ᜄ());
    }

    /// <summary>
    /// Gets the category axis range on the far side of the crossing point.
    /// </summary>
    private float CategoryRangeAfterCrossing()
    {
        return lah.ᜬ().ᜅ() - CategoryRangeBeforeCrossing();
    }

    /// <summary>
    /// Gets the width of a labels band.
    /// </summary>
    private float ValueLabelWidth()
    {
        return this.MaxValueLabelSize().Width;
    }

    /// <summary>
    /// Gets the number of pixels per tick of the value axis.
    /// </summary>
    private float ValueTickSpacing()
    {
        // There are Length - 1 intervals between the ticks; a single tick keeps the divisor at one.
        return lap() / Math.Max(lai.ᜬ().ᜇ().Length - 1, 1);
    }

    /// <summary>
    /// Gets the number of pixels per tick of the value axis labels.
    /// </summary>
    private float ValueLabelSpacing()
    {
        return lap() / (lai.ᜬ().ᜌ() - 1);
    }

    /// <summary>
    /// Gets the number of value axis ticks per tick label.
    /// </summary>
    private int ValueLabelStep()
    {
        return AxisMath.ᜀ(ValueLabelSpacing(), lai.led(), lak);
    }

    /// <summary>
    /// Gets the number of pixels per tick of the category axis.
    /// </summary>
    protected float CategoryWidth()
    {
        // There are Length - 1 intervals between the ticks; a single tick keeps the divisor at one.
        return ᜯ() / Math.Max(lah.ᜬ().ᜇ().Length - 1, 1);
    }

    /// <summary>
    /// Gets the number of pixels per tick of the category axis labels.
    /// </summary>
    private float CategoryLabelSpacing()
    {
        return ᜯ() / (lah.ᜬ().ᜌ() - 1);
    }

    /// <summary>
    /// Gets the number of ticks per tick label.
    /// </summary>
    private int CategoryLabelStep()
    {
        // An explicit step ᜯ() above zero overrides the step computed from the label size.
        if (lah.ᜯ() > 0)
            return lah.ᜯ();

        return AxisMath.ᜀ(CategoryLabelSpacing(), lah.led(), lak);
    }

    /// <summary>
    /// Gets the offset of the first category axis tick in pixels.
    /// </summary>
    private float CategoryOffset()
    {
        if (!lah.ᜨ())
        {
            return 0f;
        }

        // Half a category width moves points to the middle between ticks.
        return CategoryWidth() / 2f;
    }

    /// <summary>
    /// Gets the offset of the first value axis tick in pixels.
    /// </summary>
    private float ValueOffset()
    {
        if (!lai.ᜨ())
            return 0f;

        return ValueTickSpacing() / 2f;
    }

    /// <summary>
    /// Gets maximum dimensions of the value axis tick label.
    /// </summary>
    private System.Drawing.SizeF MaxValueLabelSize()
    {
        // The measured size is cached in lar; an empty result is measured again on the next call.
        if (lar.IsEmpty)
        {
            lar = this.MeasureLabels(
                    lai.ᜬ().ᜇ(), 
                    lai);
        }

        return lar;
    }
}
