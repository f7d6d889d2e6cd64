using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using sysdrg = System.Drawing;

/// <summary>
/// Represents the common implementation of the cartesian chart plane.
/// </summary>
internal class CartesianChartPlane : ChartPlaneBase
{
    /// <summary>
    /// Gets the screen location of the point where the axes cross.
    /// </summary>
    public override sysdrg.PointF GetOrigin()
    {
        return TransformToScreen(lay.ᜬ().ᜄ(), laz.ᜬ().ᜄ());
    }

    /// <summary>
    /// Converts the specified values to a screen point shifted by the point offsets.
    /// </summary>
    public override sysdrg.PointF ToChartPoint(float x, float y)
    {
        // With lba set the first argument is the category and the second is the value; otherwise
        // they are swapped.
        float categoryValue = lba ? x : y;
        float valueValue = lba ? y : x;

        sysdrg.PointF location = TransformToScreen(categoryValue, valueValue);

        // Positive value offsets move points up, so the offset is subtracted from Y.
        return new sysdrg.PointF(location.X + GetCategoryOffset(), location.Y - GetValueOffset());
    }

    /// <summary>
    /// Converts the specified category and value to a screen point.
    /// </summary>
    protected sysdrg.PointF TransformToScreen(float x, float y)
    {
        // Values are made relative to the axis minimum before scaling to units.
        x -= lay.ᜬ().ᜋ();
        y -= laz.ᜬ().ᜋ();

        // A reversed axis runs from the right end of the plot width back towards the left.
        float screenX = lay.ᜣ()
            ? ᜯ() - x * GetCategoryUnitLength()
            : x * GetCategoryUnitLength();
        screenX += lau;

        // Screen Y grows downward, so values are measured up from the plot height unless the axis
        // is reversed.
        float screenY = laz.ᜣ()
            ? y * GetValueUnitLength()
            : lbg() - y * GetValueUnitLength();
        screenY += law;

        return new sysdrg.PointF(screenX, screenY);
    }

    /// <summary>
    /// Renders the gridlines of the category axis.
    /// </summary>
    protected override void DrawAxisGridLines()
    {
        sysdrg.PointF start = TransformToScreen(lay.ᜬ().ᜄ(), laz.ᜬ().ᜋ());
        sysdrg.PointF end = TransformToScreen(lay.ᜬ().ᜄ(), laz.ᜬ().ᜈ());

        if (lay.ᜧ() != null)
            DrawGridLine(lay, start, end, true, false);

        if (lay.lep() != null)
            DrawGridLine(lay, start, end, true, true);
    }

    /// <summary>
    /// Renders the gridlines of the value axis.
    /// </summary>
    protected override void DrawOrthogonalGridLines()
    {
        sysdrg.PointF start = TransformToScreen(lay.ᜬ().ᜋ(), laz.ᜬ().ᜄ());
        sysdrg.PointF end = TransformToScreen(lay.ᜬ().ᜈ(), laz.ᜬ().ᜄ());

        if (laz.ᜧ() != null)
            DrawGridLine(laz, start, end, false, false);

        if (laz.lep() != null)
            DrawGridLine(laz, start, end, false, true);
    }

    /// <summary>
    /// Renders the major or minor gridlines of the axis.
    /// </summary>
    protected virtual void DrawGridLine(AxisData axis, sysdrg.PointF start, sysdrg.PointF end,
        bool vertical, bool major)
    {
        DataPoint[] points = major
            ? axis.ᜬ().ᜇ()
            : axis.ᜬ().ᜊ();

        SeriesData lineFormat = major
            ? axis.lep()
            : axis.ᜧ();

        foreach (DataPoint point in points)
        {
            // One coordinate is passed for both axes; only the X or only the Y is used below,
            // depending on the orientation.
            sysdrg.PointF location = TransformToScreen(point.ᜀ(), point.ᜀ());

            sysdrg.PointF lineStart = vertical
                ? new sysdrg.PointF(location.X, start.Y)
                : new sysdrg.PointF(start.X, location.Y);

            sysdrg.PointF lineEnd = vertical
                ? new sysdrg.PointF(location.X, end.Y)
                : new sysdrg.PointF(end.X, location.Y);

            ᜀ(lineStart, lineEnd, lineFormat, major);
        }
    }

    /// <summary>
    /// Renders the line, the tick marks and the tick labels of the category axis.
    /// </summary>
    protected override AxisPart BuildAxisTickMarks()
    {
        sysdrg.PointF start = TransformToScreen(lay.ᜬ().ᜋ(), laz.ᜬ().ᜄ());
        sysdrg.PointF end = TransformToScreen(lay.ᜬ().ᜈ(), laz.ᜬ().ᜄ());

        AxisPart part = new AxisPart();
        lbb.ᜀ(part);
        ᜀ(start, end, lay.ᜅ());

        for (int index = 0; index < lay.ᜬ().ᜇ().Length; index++)
        {
            DataPoint point = lay.ᜬ().ᜇ()[index];

            if (!point.ᜃ())
                continue;

            sysdrg.PointF location = TransformToScreen(point.ᜀ(), laz.ᜬ().ᜄ());

            if (lay.leq() != TickMark.None)
            {
                float tickStart = location.Y;
                float tickEnd = location.Y;

                TickMark tickMark = lay.leq();
                switch (tickMark)
                {
                    case TickMark.Cross:
                        tickStart += lay.ᜑ();
                        tickEnd -= lay.ᜑ();
                        break;
                    case TickMark.Inside:
                        // Inside tick marks point into the plot, which is downward when the axis
                        // sits at the top.
                        tickStart += (lay.ᜍ() == AxisPosition.Top)
                            ? lay.ᜑ() : -lay.ᜑ();
                        break;
                    case TickMark.None:
                        break;
                    case TickMark.Outside:
                        // Outside tick marks point away from the plot, which is downward when the
                        // axis sits at the bottom.
                        tickStart += (lay.ᜍ() == AxisPosition.Bottom)
                            ? lay.ᜑ() : -lay.ᜑ();
                        break;
                }

                // With a period of zero every tick mark is drawn; otherwise only every period-th
                // index gets one.
                if (lay.ᜁ() == 0 || index % lay.ᜁ() == 0)
                    ᜀ(new sysdrg.PointF(location.X, tickStart), new sysdrg.PointF(location.X, tickEnd),
                        lay.ᜅ());
            }

            // When the tick label table is shown for this axis, the table takes the place of the
            // labels.
            if (lbm != null && lba)
                continue;

            if (index % GetCategoryLabelInterval() == 0)
                ᜁ(point, false);
        }

        lbb.ᜂ();

        return part;
    }

    /// <summary>
    /// Renders the line, the tick marks and the tick labels of the value axis.
    /// </summary>
    protected override AxisPart BuildSecondaryTickMarks()
    {
        sysdrg.PointF start = TransformToScreen(lay.ᜬ().ᜄ(), laz.ᜬ().ᜋ());
        sysdrg.PointF end = TransformToScreen(lay.ᜬ().ᜄ(), laz.ᜬ().ᜈ());

        AxisPart part = new AxisPart();
        lbb.ᜀ(part);
        ᜀ(start, end, laz.ᜅ());

        for (int index = 0; index < laz.ᜬ().ᜇ().Length; index++)
        {
            DataPoint point = laz.ᜬ().ᜇ()[index];

            if (!point.ᜃ())
                continue;

            sysdrg.PointF location = TransformToScreen(lay.ᜬ().ᜄ(), point.ᜀ());

            if (laz.leq() != TickMark.None)
            {
                float tickStart = location.X;
                float tickEnd = location.X;

                TickMark tickMark = laz.leq();
                switch (tickMark)
                {
                    case TickMark.Cross:
                        tickStart += laz.ᜑ();
                        tickEnd -= laz.ᜑ();
                        break;
                    case TickMark.Inside:
                        tickStart += (laz.ᜍ() == AxisPosition.Left)
                            ? laz.ᜑ() : -laz.ᜑ();
                        break;
                    case TickMark.None:
                        break;
                    case TickMark.Outside:
                        tickStart += (laz.ᜍ() == AxisPosition.Right)
                            ? laz.ᜑ() : -laz.ᜑ();
                        break;
                }

                ᜀ(new sysdrg.PointF(tickStart, location.Y), new sysdrg.PointF(tickEnd, location.Y),
                    laz.ᜅ());
            }

            if (index % GetValueLabelInterval() == 0)
                ᜁ(point, true);
        }

        lbb.ᜂ();

        return part;
    }

    /// <summary>
    /// Renders the tick label of the specified point.
    /// </summary>
    protected override void RenderDataLabel(DataPoint point, bool isValueAxis)
    {
        float x = isValueAxis ? lay.ᜬ().ᜆ() : point.ᜀ();
        float y = isValueAxis ? point.ᜀ() : laz.ᜬ().ᜆ();

        AxisData axis = isValueAxis ? laz : lay;
        sysdrg.PointF location = TransformToScreen(x, y);

        float width = isValueAxis ? GetValueLabelWidth() : lbj;
        sprộ label = point.ᜀ(width, axis.lex(), axis.ᜅ(), lbb);

        sysdrg.PointF position = isValueAxis
            ? GetValueLabelLocation(axis, label, location)
            : GetCategoryLabelLocation(axis, label, location);

        label.ᜃ().ᜀ().ᜀ(position.X, position.Y);
        lbb.ᜅ().ᜁ((ChartGraphics)label.ᜃ());
    }

    /// <summary>
    /// Places the tick label table below the plot area.
    /// </summary>
    protected override void LayoutPlotArea()
    {
        if (lbm == null)
            return;

        float left = lba ? lau : 0f;
        float right = lba ? lav : 0f;

        AxisPart labels = lbm.ᜁ(left, right);

        // The table is anchored to the bottom of the area, using either the bottom margin or the
        // table's own height.
        float offsetY = lbd
            ? lbc.Height - lax
            : lbc.Height - lbm.ᜅ();

        float offsetX = (lbd || lba) ? lau - lbm.ᜆ() : 0f;

        labels.ᜀ(new ShapeTransform());
        labels.ᜀ().ᜀ(offsetX, offsetY);
        lbb.ᜅ().ᜁ((ChartGraphics)labels);
    }

    /// <summary>
    /// Gets the location of a value axis tick label.
    /// </summary>
    private sysdrg.PointF GetValueLabelLocation(AxisData axis, sprộ label, sysdrg.PointF location)
    {
        float x = location.X;
        float y = location.Y;

        y += -GetValueOffset() - label.ᜂ().Height / 2f;
        x += axis.ᜮ()
            ? -(label.ᜂ().Width + laz.ᜆ())
            : laz.ᜆ();

        return new sysdrg.PointF(x, y);
    }

    /// <summary>
    /// Gets the location of a category axis tick label, considering its rotation.
    /// </summary>
    private sysdrg.PointF GetCategoryLabelLocation(AxisData axis, sprộ label, sysdrg.PointF location)
    {
        float x = location.X;
        float y = location.Y;

        y += !axis.ᜮ()
            ? -(label.ᜂ().Height + lay.ᜆ())
            : lay.ᜆ();

        double angle = lay.lex().ᜁ().ᜃ().ᜂ();
        double radians = lay.lex().ᜁ().ᜃ().ᜃ();
        float lineHeight = AxisMath.ᜀ(lay.lex(), lbb, false);
        // For rotated text the anchor sits mid-line. This shifts it by half the line height
        // projected onto the horizontal.
        float shift = (float)(lineHeight / 2f * Math.Sin(radians));

        // Labels rotated between 0 and 90 degrees are anchored at the right edge of the text, so
        // the width is subtracted; negative angles are anchored at the left. The side flips with
        // the label position.
        if (angle > 0d && angle < 90d)
        {
            x += !axis.ᜮ()
                ? GetCategoryOffset() - label.ᜂ().Width + shift
                : GetCategoryOffset() + shift;
        }
        else if (angle < 0d && angle > -90d)
        {
            x += !axis.ᜮ()
                ? GetCategoryOffset() + shift
                : GetCategoryOffset() - label.ᜂ().Width + shift;
        }
        else
        {
            // Unrotated and vertical labels are centred on the tick.
            x += GetCategoryOffset() - label.ᜂ().Width / 2f;
        }

        return new sysdrg.PointF(x, y);
    }

    /// <summary>
    /// Gets the ratio between the point spacing and the space taken by the given count of
    /// items with the given gap width and overlap percentages.
    /// </summary>
    internal float ComputeSpacingRatio(int count, int gapWidth, int overlap)
    {
        float spacing = lba ? GetPrimaryPointSpacing() : GetValuePointSpacing();

        // Gap width and overlap are percentages of one item's width. For example, count 3, gap 150
        // and overlap 50 give 3 + 1.5 - 0.5 * 2 = 3.5 items per spacing.
        return spacing / (count + gapWidth / 100f - overlap / 100f * (count - 1));
    }

    /// <summary>
    /// Recalculates the margins of the plot area.
    /// </summary>
    protected override void UpdateLayout()
    {
        // The order matters. The value label widths fix the left and right margins that the
        // category label slots depend on, the table adds to the bottom margin, the crossing
        // adjustment rescales the margins, and the minimums are applied last.
        ResolveAxisSpan();
        MeasureAxisLabels();
        CreateTickLabels();
        ApplyAxisCrossingMargins();
        ApplyMinimumMargins();
    }

    /// <summary>
    /// Adjusts the margins where the axes cross inside the plot area.
    /// </summary>
    private void ApplyAxisCrossingMargins()
    {
        if (lay.ᜏ())
        {
            if (lay.ᜮ())
                lax = AdjustMargin(lax, lbc.Height, GetValueSpanToCrossing(), laz.ᜬ().ᜅ(), lbh());
            else
                law = AdjustMargin(law, lbc.Height, GetValueSpanBeyondCrossing(), laz.ᜬ().ᜅ(), lbh());
        }

        if (laz.ᜏ())
        {
            if (laz.ᜮ())
                lau = AdjustMargin(lau, lbc.Width, GetCategorySpanToCrossing(), lay.ᜬ().ᜅ(), GetLabelOverhang(true));
            else
                lav = AdjustMargin(lav, lbc.Width, GetCategorySpanBeyondCrossing(), lay.ᜬ().ᜅ(), GetLabelOverhang(false));
        }
    }

    /// <summary>
    /// Applies the minimum margins on all sides.
    /// </summary>
    private void ApplyMinimumMargins()
    {
        ApplyMinimumHorizontalMargins();
        ApplyMinimumVerticalMargins();
    }

    /// <summary>
    /// Applies the minimum left and right margins.
    /// </summary>
    private void ApplyMinimumHorizontalMargins()
    {
        lau = Math.Max(lau, ᜰ());
        lav = Math.Max(lav, ᜰ());
    }

    /// <summary>
    /// Applies the minimum top and bottom margins.
    /// </summary>
    private void ApplyMinimumVerticalMargins()
    {
        law = Math.Max(law, lbh());
        lax = Math.Max(lax, lbh());
    }

    /// <summary>
    /// Gets the margin to use when the axes cross at the given position.
    /// </summary>
    private static float AdjustMargin(float margin, float length, float span, float range, float minimum)
    {
        // A crossing sitting at a given fraction of the range takes that fraction of the margin's
        // space inside the plot. If the margin fraction doesn't exceed the span fraction, the
        // labels fit inside the plot and only the minimum margin is kept. For example, margin 40
        // of length 200 is 0.2; a span of 5 over a range of 10 is 0.5, so the minimum is returned.
        float marginRatio = margin / length;
        float spanRatio = span / range;

        if (marginRatio <= spanRatio)
            return minimum;

        // Otherwise the labels still overhang, and the margin shrinks by the share covered inside
        // the plot. For example, span ratio 0.25 and margin 40 give 30.
        return (1f - spanRatio) * margin;
    }

    /// <summary>
    /// Reserves the horizontal space for the value axis tick labels.
    /// </summary>
    protected virtual void ResolveAxisSpan()
    {
        if (!laz.lem() && !laz.ᜀ())
        {
            float width = GetValueLabelsWidth() + laz.ᜆ();

            // The label width goes on the side where the value axis labels sit; the other side
            // gets the minimum.
            lau = laz.ᜮ() ? width : ᜰ();
            lav = laz.ᜮ() ? ᜰ() : width;
        }

        ApplyMinimumHorizontalMargins();
    }

    /// <summary>
    /// Reserves the vertical space for the category axis tick labels.
    /// </summary>
    protected virtual void MeasureAxisLabels()
    {
        if (lay.lem() || lay.ᜀ())
            return;

        FitCategoryLabels();

        sysdrg.SizeF size = MeasureCategoryLabels(lbj);
        float height = size.Height + lay.ᜆ();

        // The category label height goes above or below the plot, according to the label side.
        law = lay.ᜮ() ? lbh() : height;
        lax = lay.ᜮ() ? height : lbh();
    }

    /// <summary>
    /// Creates the tick label table and reserves the space for it.
    /// </summary>
    private void CreateTickLabels()
    {
        if (lbl.ᜈ().ᜂ() == null)
            return;

        AxisData axis = lba ? lay : laz;
        lbm = new AxisTickLabels(lbl.ᜈ(), axis, lbb, lbc, lbd);

        if (lba)
            lau = Math.Max(lau, lbm.ᜆ());

        float left = lba ? lau : 0f;
        float right = lba ? lav : 0f;
        lbm.ᜂ(left, right);

        if (!lba)
        {
            // The table is stacked under the category labels. When lba is set, it replaces the
            // vertical margins.
            lax += lbm.ᜅ() + lay.ᜆ();
        }
        else
        {
            law = lbh();
            lax = lbm.ᜅ();
        }
    }

    /// <summary>
    /// Chooses the width and the rotation of the category axis tick labels.
    /// </summary>
    private void FitCategoryLabels()
    {
        lbj = ᜯ();

        // A label rotation is already set. The width is capped by the plot height, since rotated
        // text may run along the vertical.
        if (!MathHelper.ᜀ(lay.lex().ᜁ().ᜃ().ᜂ()))
        {
            lbj = Math.Min(ᜯ(), lbg());
            return;
        }

        float slotWidth = GetCategoryLabelSlotWidth();
        sysdrg.SizeF labelSize = MeasureCategoryLabels(lbj);

        if (labelSize.Width <= slotWidth)
        {
            EnsureLabelOverhang();
            return;
        }

        lbj = slotWidth;
        sysdrg.SizeF wrappedSize = MeasureCategoryLabels(lbj);

        if (wrappedSize.Width <= slotWidth)
        {
            EnsureLabelOverhang();
            return;
        }

        lbj = ᜯ();

        if (lbd)
        {
            float space = lay.ᜮ()
                ? lbb.ᜃ().Height - lbc.Bottom
                : lbc.Top;
            // This is the width of the widest label's side rotated by 45 degrees. If the space
            // outside the plot can't hold it, the labels are left unrotated at full width.
            float diagonal = (float)Math.Sqrt(labelSize.Width * labelSize.Width / 2f);

            if (space < diagonal)
                return;
        }

        // This always holds here, because both unrotated measurements exceeded the slot width.
        if (labelSize.Width >= slotWidth)
            lay.lex().ᜁ().ᜀ(new RotationTransform(sprὀ.ᜁ(-45d)));

        // The margins from before the 45-degree overhang adjustment are kept so that they can be
        // restored if the labels end up vertical.
        float left = lau;
        float right = lav;

        EnsureLabelOverhang();

        slotWidth = GetCategoryLabelSlotWidth();
        float lineHeight = AxisMath.ᜀ(lay.lex(), lbb, false);

        // Even at 45 degrees a line of text is taller than one slot, so the labels go vertical.
        // Vertical labels need no sideways overhang, so the earlier margins are restored.
        if (lineHeight >= slotWidth)
        {
            lay.lex().ᜁ().ᜀ(new RotationTransform(sprὀ.ᜁ(-90d)));
            lau = left;
            lav = right;
        }
    }

    /// <summary>
    /// Widens the left and right margins until the outermost tick labels fit.
    /// </summary>
    private void EnsureLabelOverhang()
    {
        float left = GetLabelOverhang(true);
        float right = GetLabelOverhang(false);

        // Widening a margin narrows the plot, which changes the point spacing and so the overhang.
        // The loop repeats until both margins are at least the current overhang; the margins never
        // shrink.
        while (lau < left || lav < right)
        {
            lau = Math.Max(lau, left);
            lav = Math.Max(lav, right);

            left = GetLabelOverhang(true);
            right = GetLabelOverhang(false);
        }
    }

    /// <summary>
    /// Gets the width available to one category axis tick label.
    /// </summary>
    private float GetCategoryLabelSlotWidth()
    {
        int count;

        // With every tick labelled, the divisor is the count minus one. Otherwise it is the count
        // divided by the interval, rounded. A result of zero makes the division below yield
        // infinity.
        if (GetCategoryLabelInterval() <= 1)
            count = lay.ᜬ().ᜌ() - 1;
        else
            count = (int)Math.Round((double)lay.ᜬ().ᜌ() / GetCategoryLabelInterval());

        if (lbd)
            return lbc.Width / count;

        return ᜯ() / count;
    }

    /// <summary>
    /// Gets the maximum width and height of the category axis tick labels.
    /// </summary>
    private sysdrg.SizeF MeasureCategoryLabels(float width)
    {
        float maxWidth = 0f, maxHeight = 0f;

        foreach (DataPoint point in lay.ᜬ().ᜇ())
        {
            sprộ label = point.ᜀ(width, lay.lex(), lay.ᜅ(), lbb);

            maxWidth = Math.Max(label.ᜂ().Width, maxWidth);
            maxHeight = Math.Max(label.ᜂ().Height, maxHeight);
        }

        return new sysdrg.SizeF(maxWidth, maxHeight);
    }

    /// <summary>
    /// Gets the space the outermost category axis tick label needs beyond the plot area.
    /// </summary>
    /// <param name="rightSide">
    /// Indicates whether to get the space on the right-hand side.
    /// </param>
    private float GetLabelOverhang(bool rightSide)
    {
        if (lay.lem() || lay.ᜀ())
            return 0f;

        bool fromStart = rightSide
            ? !lay.ᜣ()
            : lay.ᜣ();

        sysdrg.SizeF size = MeasureEdgeLabel(fromStart);

        double angle = lay.lex().ᜁ().ᜃ().ᜂ();

        if (angle > 0d && angle < 90d)
        {
            // With a positive rotation the text extends to one side only, so the opposite side
            // needs no margin.
            if (rightSide == lay.ᜮ())
                return 0f;

            // Between tick marks, half a point spacing of the label already lies inside the plot.
            return lay.ᜨ() ? size.Width - GetPrimaryPointSpacing() / 2f : size.Width;
        }

        if (angle < 0d && angle > -90d)
        {
            if (rightSide != lay.ᜮ())
                return 0f;

            return lay.ᜨ() ? size.Width - GetPrimaryPointSpacing() / 2f : size.Width;
        }

        // Centred labels between tick marks stay within the plot.
        if (lay.ᜨ())
            return 0f;

        return size.Width / 2f;
    }

    /// <summary>
    /// Gets the size of the first or the last category axis tick label.
    /// </summary>
    /// <param name="fromStart">
    /// Indicates whether to search from the first tick label.
    /// </param>
    private sysdrg.SizeF MeasureEdgeLabel(bool fromStart)
    {
        DataPoint[] points = lay.ᜬ().ᜇ();

        int index = fromStart ? 0 : points.Length - 1;
        DataPoint point = points[index];

        if (fromStart)
        {
            // The index is advanced after the read, so the first element is read twice. The loop
            // stops once index reaches Length, which keeps the read in range.
            while ((int)point.ᜉ() == 0 && index < points.Length)
                point = points[index++];
        }
        else
        {
            // The index is decremented after the read, so the last element is read twice. The loop
            // ends once index drops below zero.
            while ((int)point.ᜉ() == 0 && index >= 0)
                point = points[index--];
        }

        sprộ label = point.ᜀ(lbj, lay.lex(), lay.ᜅ(), lbb);

        return label.ᜂ().Size;
    }

    /// <summary>
    /// Gets the maximum width and height of the tick labels of the specified points.
    /// </summary>
    private sysdrg.SizeF MeasureLabels(DataPoint[] points, AxisData axis)
    {
        float maxWidth = 0F;
        float maxHeight = 0F;

        for (int index = 0; index < points.Length; index++)
        {
            sprộ label = points[index].ᜀ(GetValueLabelWidth(), axis.lex(), axis.ᜅ(), lbb);

            maxWidth = Math.Max(maxWidth, label.ᜂ().Width);
            maxHeight = Math.Max(maxHeight, label.ᜂ().Height);
        }

        return new sysdrg.SizeF(maxWidth, maxHeight);
    }

    /// <summary>
    /// Gets the type of the chart plane.
    /// </summary>
    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Gets the width available to the value axis tick labels.
    /// </summary>
    private float GetValueLabelWidth()
    {
        // The width is limited by the room outside the plot on the side where the labels sit.
        if (lbd)
        {
            if (laz.ᜮ())
                return lbc.Left + ᜰ();

            return lbb.ᜃ().Width - lbc.Right;
        }

        return lbb.ᜈ();
    }

    /// <summary>
    /// Gets the vertical length of one value unit.
    /// </summary>
    private float GetValueUnitLength()
    {
        return lbg() / laz.ᜬ().ᜅ();
    }

    /// <summary>
    /// Gets the horizontal length of one category unit.
    /// </summary>
    private float GetCategoryUnitLength()
    {
        return ᜯ() / lay.ᜬ().ᜅ();
    }

    /// <summary>
    /// Gets the value range between the crossing point and the near end of the value axis.
    /// </summary>
    private float GetValueSpanToCrossing()
    {
        if (laz.ᜣ())
            return Math.Abs(laz.ᜬ().ᜈ() - laz.ᜬ().ᜄ());

        return Math.Abs(laz.ᜬ().ᜄ() - laz.ᜬ().ᜋ());
    }

    /// <summary>
    /// Gets the value range beyond the crossing point.
    /// </summary>
    private float GetValueSpanBeyondCrossing()
    {
        return laz.ᜬ().ᜅ() - GetValueSpanToCrossing();
    }

    /// <summary>
    /// Gets the category range between the crossing point and the near end of the category axis.
    /// </summary>
    private float GetCategorySpanToCrossing()
    {
        if (lay.ᜣ())
            return Math.Abs(lay.ᜬ().ᜈ() - lay.ᜬ().ᜄ());

        return Math.Abs(lay.ᜬ().ᜄ() - lay.ᜬ().ᜋ());
    }

    /// <summary>
    /// Gets the category range beyond the crossing point.
    /// </summary>
    private float GetCategorySpanBeyondCrossing()
    {
        return lay.ᜬ().ᜅ() - GetCategorySpanToCrossing();
    }

    /// <summary>
    /// Gets the maximum width of the value axis tick labels.
    /// </summary>
    private float GetValueLabelsWidth()
    {
        return GetValueLabelsSize().Width;
    }

    /// <summary>
    /// Gets the distance between two consecutive points of the value axis.
    /// </summary>
    private float GetValuePointSpacing()
    {
        // Fewer than two value points makes the divisor zero or negative.
        return lbg() / (laz.ᜬ().ᜇ().Length - 1);
    }

    /// <summary>
    /// Gets the distance between two consecutive tick marks of the value axis.
    /// </summary>
    private float GetValueTickSpacing()
    {
        return lbg() / (laz.ᜬ().ᜌ() - 1);
    }

    /// <summary>
    /// Gets the number of periods between two consecutive value axis tick labels.
    /// </summary>
    private int GetValueLabelInterval()
    {
        return AxisMath.ᜀ(GetValueTickSpacing(), laz.lex(), lbb);
    }

    /// <summary>
    /// Gets the horizontal distance between two consecutive points of the category axis.
    /// </summary>
    protected float GetPrimaryPointSpacing()
    {
        // Fewer than two category points makes the divisor zero or negative.
        return ᜯ() / (lay.ᜬ().ᜇ().Length - 1);
    }

    /// <summary>
    /// Gets the distance between two consecutive tick marks of the category axis.
    /// </summary>
    private float GetCategoryTickSpacing()
    {
        return ᜯ() / (lay.ᜬ().ᜌ() - 1);
    }

    /// <summary>
    /// Gets the number of periods between two consecutive category axis tick labels.
    /// </summary>
    private int GetCategoryLabelInterval()
    {
        // A non-positive setting means the interval is derived from the tick spacing and the label
        // size.
        if (lay.ᜯ() <= 0)
            return AxisMath.ᜀ(GetCategoryTickSpacing(), lay.lex(), lbb);

        return lay.ᜯ();
    }

    /// <summary>
    /// Gets the horizontal offset of the points from the category tick marks.
    /// </summary>
    private float GetCategoryOffset()
    {
        if (!lay.ᜨ())
            return 0f;

        return GetPrimaryPointSpacing() / 2f;
    }

    /// <summary>
    /// Gets the vertical offset of the points from the value tick marks.
    /// </summary>
    private float GetValueOffset()
    {
        if (!laz.ᜨ())
            return 0f;

        return GetValuePointSpacing() / 2f;
    }

    /// <summary>
    /// Gets the maximum size of the value axis tick labels, measured once.
    /// </summary>
    private sysdrg.SizeF GetValueLabelsSize()
    {
        // An empty size marks a result not yet measured. Labels that all measure zero are measured
        // again on each call.
        if (lbi.IsEmpty)
            lbi = MeasureLabels(laz.ᜬ().ᜇ(), laz);

        return lbi;
    }
}
