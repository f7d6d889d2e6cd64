/// <summary>
/// Lays out and draws a two-axis chart plane. It sizes the margins around the plot area, maps data
/// values to drawing coordinates, and emits the axis lines, tick marks, gridlines, axis labels and
/// axis title. LayoutPlane fills the margin fields in a fixed order, and the positions of lines,
/// ticks and labels then come from ToPlanePoint, which reads those margins and the axis scales.
/// Each axis line and its ticks are drawn while an EffectTarget is pushed on the ChartContext, and
/// that target is returned to the caller. LabelSpacing, AxisLayout and CachedSize are filled during
/// layout and read again while drawing.
/// </summary>
internal class CartesianChartPlane : ChartPlaneBase
{
    public override System.Drawing.PointF GetOriginPoint()
    {
        // The origin is where the two axes cross, so each axis supplies its own CrossesAt value as
        // the coordinate along that axis.
        return this.ToPlanePoint(this.HorizontalAxis.Scale().CrossesAt(), this.VerticalAxis.Scale().CrossesAt());
    }
    /// <summary>
    /// When IsReversed is false, first is the vertical value and second the horizontal one;
    /// IsReversed swaps them. The half steps move a point to the centre of its category slot, and
    /// they are zero unless the matching axis has IsBetweenCategories set.
    /// </summary>
    public override System.Drawing.PointF TransformPoint(float first, float second)
    {
        float x = this.IsReversed ? first : second;
        float y = this.IsReversed ? second : first;
        System.Drawing.PointF point = this.ToPlanePoint(x, y);
        // Y is reduced because drawing y grows downward, so subtracting the vertical half step
        // moves the point up by half a slot.
        return new System.Drawing.PointF(point.X + this.HorizontalHalfStep(), point.Y - this.VerticalHalfStep());
    }
    /// <summary>
    /// Maps data values to drawing coordinates. Each value is shifted by its axis minimum and
    /// multiplied by plane size over scale span. For example, with minimum 0, Span 100, PlaneWidth
    /// 400 and PlaneLeft 50, an x value of 25 becomes 25 * 4 + 50 = 150, or 400 - 100 + 50 = 350 on
    /// a reversed axis.
    /// </summary>
    protected System.Drawing.PointF ToPlanePoint(float xValue, float yValue)
    {
        xValue -= this.HorizontalAxis.Scale().Minimum();
        yValue -= this.VerticalAxis.Scale().Minimum();
        float x = this.HorizontalAxis.IsReverseOrder() ? this.PlaneWidth() - xValue * this.HorizontalScale() : xValue * this.HorizontalScale();
        x += this.PlaneLeft;
        // On a normal vertical axis larger values must sit higher, so the scaled value is taken
        // from PlaneHeight; on a reversed axis it is measured from the top. The result is offset
        // by PlaneRight, the margin that ApplyTopMargin and LayoutAxisTitle set opposite
        // PlaneBottom.
        float y = (!this.VerticalAxis.IsReverseOrder() ? this.PlaneHeight() - yValue * this.VerticalScale() : yValue * this.VerticalScale()) + this.PlaneRight;
        return new System.Drawing.PointF(x, y);
    }
    /// <summary>
    /// Draws the lines that stand at the horizontal axis values, each running the full height of
    /// the vertical scale. Minor lines are drawn first so that the major lines are painted after
    /// them.
    /// </summary>
    protected override void DrawGridLines()
    {
        System.Drawing.PointF start = this.ToPlanePoint(this.HorizontalAxis.Scale().CrossesAt(), this.VerticalAxis.Scale().Minimum());
        System.Drawing.PointF end = this.ToPlanePoint(this.HorizontalAxis.Scale().CrossesAt(), this.VerticalAxis.Scale().Maximum());
        if (this.HorizontalAxis.MinorGridlines() != null)
        {
            this.DrawAxisGridLine(this.HorizontalAxis, start, end, true, false);
        }
        if (this.HorizontalAxis.MajorGridlines() != null)
        {
            this.DrawAxisGridLine(this.HorizontalAxis, start, end, true, true);
        }
    }
    /// <summary>
    /// Mirror of DrawGridLines for the vertical axis: lines run across the whole horizontal scale
    /// at each vertical value.
    /// </summary>
    protected override void DrawSecondaryGridLines()
    {
        System.Drawing.PointF start = this.ToPlanePoint(this.HorizontalAxis.Scale().Minimum(), this.VerticalAxis.Scale().CrossesAt());
        System.Drawing.PointF end = this.ToPlanePoint(this.HorizontalAxis.Scale().Maximum(), this.VerticalAxis.Scale().CrossesAt());
        if (this.VerticalAxis.MinorGridlines() != null)
        {
            this.DrawAxisGridLine(this.VerticalAxis, start, end, false, false);
        }
        if (this.VerticalAxis.MajorGridlines() != null)
        {
            this.DrawAxisGridLine(this.VerticalAxis, start, end, false, true);
        }
    }
    /// <summary>
    /// When vertical is true, each line keeps the value's X and takes its Y ends from start and
    /// end; otherwise it keeps the value's Y and takes its X ends. The major flag chooses both the
    /// value list and the gridline format.
    /// </summary>
    protected virtual void DrawAxisGridLine(AxisBase axis, System.Drawing.PointF start, System.Drawing.PointF end, bool vertical, bool major)
    {
        DataPoint[] values = axis.Scale().MinorValues();
        if (major)
        {
            values = axis.Scale().MajorValues();
        }
        ChartDataLabel gridlines;
        if (major)
        {
            gridlines = axis.MajorGridlines();
        }
        else
        {
            gridlines = axis.MinorGridlines();
        }
        for (int i = 0; i < values.Length; i++)
        {
            DataPoint point = values[i];
            // The same value is passed for both coordinates because only the component along this
            // axis is used below; the other comes from start and end.
            System.Drawing.PointF position = this.ToPlanePoint(point.Value(), point.Value());
            System.Drawing.PointF lineStart;
            if (vertical)
            {
                lineStart = new System.Drawing.PointF(position.X, start.Y);
            }
            else
            {
                lineStart = new System.Drawing.PointF(start.X, position.Y);
            }
            this.DrawGridLine(lineStart, vertical ? new System.Drawing.PointF(position.X, end.Y) : new System.Drawing.PointF(end.X, position.Y), gridlines, major);
        }
    }
    /// <summary>
    /// Despite its name, this builds the horizontal axis: its line, its major tick marks and its
    /// labels. It pushes a fresh EffectTarget, so these drawings collect in that target until
    /// PopTarget.
    /// </summary>
    protected override EffectTarget CreateMajorTickMarks()
    {
        System.Drawing.PointF start = this.ToPlanePoint(this.HorizontalAxis.Scale().Minimum(), this.VerticalAxis.Scale().CrossesAt());
        System.Drawing.PointF end = this.ToPlanePoint(this.HorizontalAxis.Scale().Maximum(), this.VerticalAxis.Scale().CrossesAt());
        EffectTarget target = new EffectTarget();
        this.ChartContext.PushTarget(target);
        this.DrawLine(start, end, this.HorizontalAxis.LineFormat());
        for (int i = 0; i < this.HorizontalAxis.Scale().MajorValues().Length; i++)
        {
            DataPoint point = this.HorizontalAxis.Scale().MajorValues()[i];
            // Hidden points are skipped, but the index i still counts them, so the TickSkip and
            // label-step tests below run on positions in the full list.
            if (!point.IsVisible())
            {
                continue;
            }
            System.Drawing.PointF position = this.ToPlanePoint(point.Value(), this.VerticalAxis.Scale().CrossesAt());
            if (this.HorizontalAxis.MajorTickMark() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.None)
            {
                // Drawing y grows downward, so adding the tick length points the tick down and
                // subtracting points it up. Cross extends both ways. Inside points down only for
                // an axis at the Top, and Outside points down only for one at the Bottom.
                float from = position.Y;
                float to = position.Y;
                switch (this.HorizontalAxis.MajorTickMark())
                {
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross:
                        {
                            from += this.HorizontalAxis.TickLength();
                            to -= this.HorizontalAxis.TickLength();
                            break;
                        }
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Inside:
                        {
                            from += ((this.HorizontalAxis.Position() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top) ? this.HorizontalAxis.TickLength() : -this.HorizontalAxis.TickLength());
                            break;
                        }
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside:
                        {
                            from += ((this.HorizontalAxis.Position() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom) ? this.HorizontalAxis.TickLength() : -this.HorizontalAxis.TickLength());
                            break;
                        }
                }
                // Only every TickSkip-th value gets a tick, counted from index 0; a TickSkip of 0
                // draws them all. With TickSkip 3, ticks fall at indices 0, 3, 6 and so on.
                if (i == 0 || this.HorizontalAxis.TickSkip() == 0 || i % this.HorizontalAxis.TickSkip() == 0)
                {
                    this.DrawLine(new System.Drawing.PointF(position.X, from), new System.Drawing.PointF(position.X, to), this.HorizontalAxis.LineFormat());
                }
            }
            // Horizontal labels are added every HorizontalLabelStep values, and none are added
            // when an axis title layout exists on a reversed plane.
            if ((this.AxisLayout == null || !this.IsReversed) && i % this.HorizontalLabelStep() == 0)
            {
                this.AddAxisLabel(point, false);
            }
        }
        this.ChartContext.PopTarget();
        return target;
    }
    /// <summary>
    /// Despite its name, this builds the vertical axis: its line at the horizontal crossing, its
    /// major ticks and its labels, collected in a pushed EffectTarget. Unlike the horizontal axis,
    /// every visible value gets a tick, because TickSkip is not checked.
    /// </summary>
    protected override EffectTarget CreateMinorTickMarks()
    {
        System.Drawing.PointF start = this.ToPlanePoint(this.HorizontalAxis.Scale().CrossesAt(), this.VerticalAxis.Scale().Minimum());
        System.Drawing.PointF end = this.ToPlanePoint(this.HorizontalAxis.Scale().CrossesAt(), this.VerticalAxis.Scale().Maximum());
        EffectTarget target = new EffectTarget();
        this.ChartContext.PushTarget(target);
        this.DrawLine(start, end, this.VerticalAxis.LineFormat());
        for (int i = 0; i < this.VerticalAxis.Scale().MajorValues().Length; i++)
        {
            DataPoint point = this.VerticalAxis.Scale().MajorValues()[i];
            if (!point.IsVisible())
            {
                continue;
            }
            System.Drawing.PointF position = this.ToPlanePoint(this.HorizontalAxis.Scale().CrossesAt(), point.Value());
            if (this.VerticalAxis.MajorTickMark() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.None)
            {
                // Here the tick runs along x. Inside extends to the right for an axis at the Left,
                // and Outside extends to the right for an axis at the Right; Cross extends both
                // ways.
                float from = position.X;
                float to = position.X;
                switch (this.VerticalAxis.MajorTickMark())
                {
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross:
                        {
                            from += this.VerticalAxis.TickLength();
                            to -= this.VerticalAxis.TickLength();
                            break;
                        }
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Inside:
                        {
                            from += ((this.VerticalAxis.Position() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left) ? this.VerticalAxis.TickLength() : -this.VerticalAxis.TickLength());
                            break;
                        }
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside:
                        {
                            from += ((this.VerticalAxis.Position() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right) ? this.VerticalAxis.TickLength() : -this.VerticalAxis.TickLength());
                            break;
                        }
                }
                this.DrawLine(new System.Drawing.PointF(from, position.Y), new System.Drawing.PointF(to, position.Y), this.VerticalAxis.LineFormat());
            }
            // Labels are thinned by VerticalLabelStep, which comes from the category spacing and
            // the axis text properties.
            if (i % this.VerticalLabelStep() == 0)
            {
                this.AddAxisLabel(point, true);
            }
        }
        this.ChartContext.PopTarget();
        return target;
    }
    /// <summary>
    /// Places one axis label. A vertical-axis label is anchored at the horizontal LabelCrossesAt
    /// and wraps at LabelWrapWidth. A horizontal-axis label is anchored at the vertical
    /// LabelCrossesAt and wraps at LabelSpacing, which was chosen during layout.
    /// </summary>
    protected override void LayoutSeriesLabel(DataPoint point, bool vertical)
    {
        float x = vertical ? this.HorizontalAxis.Scale().LabelCrossesAt() : point.Value();
        float y = vertical ? point.Value() : this.VerticalAxis.Scale().LabelCrossesAt();
        AxisBase axis = vertical ? this.VerticalAxis : this.HorizontalAxis;
        System.Drawing.PointF anchor = this.ToPlanePoint(x, y);
        float width = vertical ? this.LabelWrapWidth() : this.LabelSpacing;
        LabelBox label = point.CreateLabel(width, axis.TextProperties(), axis.LineFormat(), this.ChartContext);
        System.Drawing.PointF position = vertical ? this.PlaceVerticalLabel(axis, label, anchor) : this.PlaceHorizontalLabel(axis, label, anchor);
        // The label shape is moved to its final top-left position before it is added to the
        // canvas.
        label.Shape().Transform().Translate(position.X, position.Y);
        this.ChartContext.Canvas().Add(label.Shape());
    }
    /// <summary>
    /// Draws the axis title built by LayoutAxisTitle, if there is one. On a reversed plane the
    /// title is rendered from the plane's left and top margins; otherwise it is rendered from (0,
    /// 0).
    /// </summary>
    protected override void CreateAxisTitle()
    {
        if (this.AxisLayout != null)
        {
            float x = this.IsReversed ? this.PlaneLeft : 0f;
            float y = this.IsReversed ? this.PlaneTop : 0f;
            EffectTarget target = this.AxisLayout.Render(x, y);
            System.Drawing.RectangleF bounds = this.PlaneBounds;
            // The title's top edge sits PlaneBottom above the bottom of the bounds when labels are
            // present; otherwise the title is bottom-aligned by its own height.
            float top = this.HasLabels ? bounds.Height - this.PlaneBottom : bounds.Height - this.AxisLayout.Height();
            float left = this.PlaneLeft - this.AxisLayout.Width();
            // With no labels on a plane that is not reversed, the title starts at the left edge
            // instead of just left of the plot area.
            if (!this.HasLabels && !this.IsReversed)
            {
                left = 0f;
            }
            target.SetFill(new Fill());
            target.Transform().Translate(left, top);
            this.ChartContext.Canvas().Add(target);
        }
    }
    /// <summary>
    /// Vertically centres the label on its value, moving it up by half a slot when the axis is
    /// between categories. Horizontally it goes left of the anchor by its width plus the offset on
    /// the near side, or right by the offset on the far side.
    /// </summary>
    private System.Drawing.PointF PlaceVerticalLabel(AxisBase axis, LabelBox label, System.Drawing.PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;
        y += -this.VerticalHalfStep() - label.Bounds().Height / 2f;
        x += (axis.IsNearSide() ? (-(label.Bounds().Width + this.VerticalAxis.LabelOffset())) : this.VerticalAxis.LabelOffset());
        return new System.Drawing.PointF(x, y);
    }
    /// <summary>
    /// Near-side labels go below the anchor by LabelOffset, and far-side labels go above it by
    /// their own height plus the offset. Rotated labels are then aligned by one edge and nudged by
    /// half a line height times sin(angle), so the rotated text line starts at the tick.
    /// </summary>
    private System.Drawing.PointF PlaceHorizontalLabel(AxisBase axis, LabelBox label, System.Drawing.PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;
        y += (!axis.IsNearSide() ? (-(label.Bounds().Height + this.HorizontalAxis.LabelOffset())) : this.HorizontalAxis.LabelOffset());
        double degrees = this.HorizontalAxis.TextProperties().BodyProperties().Rotation().Degrees();
        double radians = this.HorizontalAxis.TextProperties().BodyProperties().Rotation().Radians();
        float lineHeight = AxisMath.LineHeight(this.HorizontalAxis.TextProperties(), this.ChartContext, false);
        float shift = (float)((double)lineHeight / 2.0 * System.Math.Sin(radians));
        if (degrees > 0.0 && degrees < 90.0)
        {
            x += (!axis.IsNearSide() ? (this.HorizontalHalfStep() - label.Bounds().Width + shift) : (this.HorizontalHalfStep() + shift));
        }
        else if (degrees < 0.0 && degrees > -90.0)
        {
            x += (!axis.IsNearSide() ? (this.HorizontalHalfStep() + shift) : (this.HorizontalHalfStep() - label.Bounds().Width + shift));
        }
        else
        {
            // Unrotated labels, and labels at 90 degrees or more either way, are centred: a label
            // 40 wide at anchor x 100 with no half step starts at x 80.
            x += (this.HorizontalHalfStep() - label.Bounds().Width / 2f);
        }
        return new System.Drawing.PointF(x, y);
    }
    /// <summary>
    /// Splits one category slot among the series. The divisor is seriesCount + gap/100 -
    /// overlap/100 * (seriesCount - 1). With a step of 90, 3 series, gap 150 and overlap 0, the
    /// width is 90 / 4.5 = 20; with overlap 100 it is 90 / 2.5 = 36.
    /// </summary>
    internal float GetBarWidth(int seriesCount, int gapWidth, int overlap)
    {
        // On a reversed plane the categories run along the horizontal axis, so the slot is the
        // horizontal major step.
        float step = this.IsReversed ? this.MajorStep() : this.VerticalStep();
        return step / (seriesCount + gapWidth / 100f - overlap / 100f * (seriesCount - 1));
    }
    /// <summary>
    /// The order matters. The label margins are set first. Then the title adds to PlaneBottom and
    /// may widen PlaneLeft, the crossing adjustment scales the margins down, and the minimums are
    /// applied last so no margin ends up below its floor.
    /// </summary>
    protected override void LayoutPlane()
    {
        this.ApplyLeftMargin();
        this.ApplyTopMargin();
        this.LayoutAxisTitle();
        this.AdjustMarginsToCrossing();
        this.ApplyMinimumMargins();
    }
    /// <summary>
    /// Fits the margin on the side where each auto-fitting axis draws its labels. A horizontal axis
    /// adjusts PlaneBottom on the near side or PlaneRight on the far side. A vertical axis adjusts
    /// PlaneLeft or PlaneTop, using the offset of the crossing point from the matching end of the
    /// other axis's scale.
    /// </summary>
    private void AdjustMarginsToCrossing()
    {
        if (this.HorizontalAxis.AutoFitsMargins())
        {
            if (this.HorizontalAxis.IsNearSide())
            {
                this.PlaneBottom = CartesianChartPlane.FitMargin(this.PlaneBottom, this.PlaneBounds.Height, this.VerticalOriginOffset(), this.VerticalAxis.Scale().Span(), this.MinimumVerticalMargin());
            }
            else
            {
                this.PlaneRight = CartesianChartPlane.FitMargin(this.PlaneRight, this.PlaneBounds.Height, this.VerticalRemainder(), this.VerticalAxis.Scale().Span(), this.MinimumVerticalMargin());
            }
        }
        if (this.VerticalAxis.AutoFitsMargins())
        {
            if (this.VerticalAxis.IsNearSide())
            {
                this.PlaneLeft = CartesianChartPlane.FitMargin(this.PlaneLeft, this.PlaneBounds.Width, this.HorizontalOriginOffset(), this.HorizontalAxis.Scale().Span(), this.HorizontalLabelOverhang(true));
            }
            else
            {
                this.PlaneTop = CartesianChartPlane.FitMargin(this.PlaneTop, this.PlaneBounds.Width, this.HorizontalRemainder(), this.HorizontalAxis.Scale().Span(), this.HorizontalLabelOverhang(false));
            }
        }
    }
    private void ApplyMinimumMargins()
    {
        this.EnsureLeftTopMargins();
        this.EnsureRightBottomMargins();
    }
    private void EnsureLeftTopMargins()
    {
        this.PlaneLeft = System.Math.Max(this.PlaneLeft, this.MinimumHorizontalMargin());
        this.PlaneTop = System.Math.Max(this.PlaneTop, this.MinimumHorizontalMargin());
    }
    private void EnsureRightBottomMargins()
    {
        this.PlaneRight = System.Math.Max(this.PlaneRight, this.MinimumVerticalMargin());
        this.PlaneBottom = System.Math.Max(this.PlaneBottom, this.MinimumVerticalMargin());
    }
    /// <summary>
    /// Compares the margin's share of the extent with the crossing's share of the range. If the
    /// margin's share is no larger, the fallback is returned; otherwise the margin is scaled by (1
    /// - partRatio). For example, margin 40 of 400 (0.1) with part 20 of 100 (0.2) gives the
    /// fallback, while part 5 of 100 gives 0.95 * 40 = 38.
    /// </summary>
    private static float FitMargin(float margin, float extent, float part, float range, float fallback)
    {
        float marginRatio = margin / extent;
        float partRatio = part / range;
        if (marginRatio <= partRatio)
        {
            return fallback;
        }
        return (1f - partRatio) * margin;
    }
    /// <summary>
    /// Sizes the margin for the vertical axis labels: their widest measured width plus LabelOffset,
    /// set on PlaneLeft for a near-side axis and on PlaneTop otherwise. When the axis is deleted or
    /// its labels are hidden, the existing margins are kept, but they are still raised to the
    /// minimum.
    /// </summary>
    protected virtual void ApplyLeftMargin()
    {
        if (!this.VerticalAxis.IsDeleted() && !this.VerticalAxis.LabelsHidden())
        {
            float width = this.VerticalLabelsWidth() + this.VerticalAxis.LabelOffset();
            this.PlaneLeft = (this.VerticalAxis.IsNearSide() ? width : this.MinimumHorizontalMargin());
            this.PlaneTop = (this.VerticalAxis.IsNearSide() ? this.MinimumHorizontalMargin() : width);
        }
        this.EnsureLeftTopMargins();
    }
    /// <summary>
    /// Sizes the margins for the horizontal axis labels, after FitHorizontalLabels has chosen the
    /// wrap width and possibly a rotation. The tallest label plus LabelOffset goes to PlaneBottom
    /// for a near-side axis or PlaneRight otherwise, and the opposite margin is reset to the
    /// minimum.
    /// </summary>
    protected virtual void ApplyTopMargin()
    {
        if (this.HorizontalAxis.IsDeleted() || this.HorizontalAxis.LabelsHidden())
        {
            return;
        }
        this.FitHorizontalLabels();
        float height = this.MeasureHorizontalLabels(this.LabelSpacing).Height + this.HorizontalAxis.LabelOffset();
        this.PlaneRight = (this.HorizontalAxis.IsNearSide() ? this.MinimumVerticalMargin() : height);
        this.PlaneBottom = (this.HorizontalAxis.IsNearSide() ? height : this.MinimumVerticalMargin());
    }
    /// <summary>
    /// Builds the axis title layout when the title has text. The title belongs to the horizontal
    /// axis on a reversed plane and to the vertical axis otherwise. A reversed plane sets its right
    /// and bottom margins directly and returns; otherwise the title height and label offset are
    /// added to the existing PlaneBottom.
    /// </summary>
    private void LayoutAxisTitle()
    {
        if (this.LayoutSource.AxisTitle().Text() == null)
        {
            return;
        }
        AxisBase axis = this.HorizontalAxis;
        if (!this.IsReversed)
        {
            axis = this.VerticalAxis;
        }
        this.AxisLayout = new AxisLabelLayout(this.LayoutSource.AxisTitle(), axis, this.ChartContext, this.PlaneBounds, this.HasLabels);
        if (this.IsReversed)
        {
            this.PlaneLeft = System.Math.Max(this.PlaneLeft, this.AxisLayout.Width());
        }
        float x = this.IsReversed ? this.PlaneLeft : 0f;
        float y = this.IsReversed ? this.PlaneTop : 0f;
        this.AxisLayout.SetOrigin(x, y);
        if (this.IsReversed)
        {
            this.PlaneRight = this.MinimumVerticalMargin();
            this.PlaneBottom = this.AxisLayout.Height();
            return;
        }
        this.PlaneBottom += this.AxisLayout.Height() + this.HorizontalAxis.LabelOffset();
    }
    /// <summary>
    /// Chooses LabelSpacing, the width at which horizontal labels wrap, and may rotate them. With a
    /// fixed rotation, the spacing is the smaller plane side. Otherwise it tries the full plane
    /// width, then the per-label slot width; if neither fits, it rotates the labels by -45 degrees
    /// and, when even a line height fills the slot, by -90 degrees.
    /// </summary>
    private void FitHorizontalLabels()
    {
        this.LabelSpacing = this.PlaneWidth();
        if (!ColorMath.IsAutoRotation(this.HorizontalAxis.TextProperties().BodyProperties().Rotation().Degrees()))
        {
            this.LabelSpacing = System.Math.Min(this.PlaneWidth(), this.PlaneHeight());
            return;
        }
        float maxWidth = this.MaxLabelWidth();
        System.Drawing.SizeF size = this.MeasureHorizontalLabels(this.LabelSpacing);
        if (size.Width <= maxWidth)
        {
            this.ExpandMarginsForLabels();
            return;
        }
        this.LabelSpacing = maxWidth;
        System.Drawing.SizeF wrappedSize = this.MeasureHorizontalLabels(this.LabelSpacing);
        if (wrappedSize.Width <= maxWidth)
        {
            this.ExpandMarginsForLabels();
            return;
        }
        this.LabelSpacing = this.PlaneWidth();
        if (this.HasLabels)
        {
            float room = this.HorizontalAxis.IsNearSide() ? this.ChartContext.PageSize().Height - this.PlaneBounds.Bottom : this.PlaneBounds.Top;
            // sqrt(w * w / 2) is the height of a label of width w turned by 45 degrees: a width of
            // 60 gives about 42.4. If there is less room than that beside the plane bounds, the
            // labels are left unrotated.
            float diagonal = (float)System.Math.Sqrt((double)(size.Width * size.Width / 2f));
            if (room < diagonal)
            {
                return;
            }
        }
        if (size.Width >= maxWidth)
        {
            this.HorizontalAxis.TextProperties().BodyProperties().SetRotation(new ShadowColor(AngleConverter.FromDegrees(-45.0)));
        }
        // The margins are saved before widening them for the -45 degree labels, so they can be
        // restored if the labels are turned to -90 degrees, which removes the sideways overhang.
        float left = this.PlaneLeft;
        float top = this.PlaneTop;
        this.ExpandMarginsForLabels();
        maxWidth = this.MaxLabelWidth();
        float lineHeight = AxisMath.LineHeight(this.HorizontalAxis.TextProperties(), this.ChartContext, false);
        if (lineHeight >= maxWidth)
        {
            this.HorizontalAxis.TextProperties().BodyProperties().SetRotation(new ShadowColor(AngleConverter.FromDegrees(-90.0)));
            this.PlaneLeft = left;
            this.PlaneTop = top;
        }
    }
    /// <summary>
    /// Grows PlaneLeft and PlaneTop until they cover the overhang of the first and last horizontal
    /// labels. The overhang is measured again after each pass because it uses MajorStep, which
    /// reads PlaneWidth, so the loop ends only when both margins cover a fresh measurement.
    /// </summary>
    private void ExpandMarginsForLabels()
    {
        float left = this.HorizontalLabelOverhang(true);
        float right = this.HorizontalLabelOverhang(false);
        while (this.PlaneLeft < left || this.PlaneTop < right)
        {
            this.PlaneLeft = System.Math.Max(this.PlaneLeft, left);
            this.PlaneTop = System.Math.Max(this.PlaneTop, right);
            left = this.HorizontalLabelOverhang(true);
            right = this.HorizontalLabelOverhang(false);
        }
    }
    /// <summary>
    /// Width available to one horizontal label. With a label step above 1, the count is the
    /// category count divided by the step and rounded, so 10 categories with step 3 give 3.
    /// Otherwise it is the number of gaps, so 10 categories give 9.
    /// </summary>
    private float MaxLabelWidth()
    {
        int count;
        if (this.HorizontalLabelStep() > 1)
        {
            count = (int)System.Math.Round((double)this.HorizontalAxis.Scale().CategoryCount() / (double)this.HorizontalLabelStep());
        }
        else
        {
            count = this.HorizontalAxis.Scale().CategoryCount() - 1;
        }
        if (this.HasLabels)
        {
            return this.PlaneBounds.Width / count;
        }
        return this.PlaneWidth() / count;
    }
    /// <summary>
    /// Returns the largest width and the largest height over all major labels wrapped at wrapWidth;
    /// the two maxima may come from different labels. An empty value list gives (0, 0).
    /// </summary>
    private System.Drawing.SizeF MeasureHorizontalLabels(float wrapWidth)
    {
        float width = 0f;
        float height = 0f;
        DataPoint[] values = this.HorizontalAxis.Scale().MajorValues();
        for (int i = 0; i < values.Length; i++)
        {
            DataPoint point = values[i];
            LabelBox label = point.CreateLabel(wrapWidth, this.HorizontalAxis.TextProperties(), this.HorizontalAxis.LineFormat(), this.ChartContext);
            width = System.Math.Max(label.Bounds().Width, width);
            height = System.Math.Max(label.Bounds().Height, height);
        }
        return new System.Drawing.SizeF(width, height);
    }
    /// <summary>
    /// How far the horizontal label at one end of the axis reaches past the plot area. The label at
    /// the start of the scale is checked for the left side unless the axis is reversed. Rotated
    /// labels hang out only on the side their rotation leans to. Unrotated labels hang out by half
    /// their width, or not at all when they sit between categories.
    /// </summary>
    private float HorizontalLabelOverhang(bool leftSide)
    {
        if (this.HorizontalAxis.IsDeleted() || this.HorizontalAxis.LabelsHidden())
        {
            return 0f;
        }
        bool fromStart = leftSide ? !this.HorizontalAxis.IsReverseOrder() : this.HorizontalAxis.IsReverseOrder();
        System.Drawing.SizeF size = this.EdgeLabelSize(fromStart);
        double degrees = this.HorizontalAxis.TextProperties().BodyProperties().Rotation().Degrees();
        bool overhangs;
        if (degrees > 0.0 && degrees < 90.0)
        {
            overhangs = this.HorizontalAxis.IsNearSide() != leftSide;
        }
        else if (degrees < 0.0 && degrees > -90.0)
        {
            overhangs = this.HorizontalAxis.IsNearSide() == leftSide;
        }
        else
        {
            return this.HorizontalAxis.IsBetweenCategories() ? 0f : size.Width / 2f;
        }
        if (!overhangs)
        {
            return 0f;
        }
        // Labels between categories already have half a step of room, so a label 60 wide with
        // MajorStep 40 overhangs by 40.
        return this.HorizontalAxis.IsBetweenCategories() ? (size.Width - this.MajorStep() / 2f) : size.Width;
    }
    /// <summary>
    /// Measures the label at one end of the horizontal axis, wrapped at LabelSpacing. Points whose
    /// Level is 0 are skipped by walking inward. The first pass re-reads the starting entry, and if
    /// every point has Level 0 the walk stops at the far end.
    /// </summary>
    private System.Drawing.SizeF EdgeLabelSize(bool fromStart)
    {
        DataPoint[] values = this.HorizontalAxis.Scale().MajorValues();
        int index = fromStart ? 0 : (values.Length - 1);
        DataPoint point = values[index];
        if (fromStart)
        {
            while (point.Level() == 0 && index < values.Length)
            {
                point = values[index++];
            }
        }
        else
        {
            while (point.Level() == 0 && index >= 0)
            {
                point = values[index--];
            }
        }
        LabelBox label = point.CreateLabel(this.LabelSpacing, this.HorizontalAxis.TextProperties(), this.HorizontalAxis.LineFormat(), this.ChartContext);
        return label.Bounds().Size;
    }
    /// <summary>
    /// Same max-width and max-height measurement as MeasureHorizontalLabels, but for any axis,
    /// wrapping at LabelWrapWidth.
    /// </summary>
    private System.Drawing.SizeF MeasureLabels(DataPoint[] values, AxisBase axis)
    {
        float width = 0f;
        float height = 0f;
        for (int i = 0; i < values.Length; i++)
        {
            LabelBox label = values[i].CreateLabel(this.LabelWrapWidth(), axis.TextProperties(), axis.LineFormat(), this.ChartContext);
            width = System.Math.Max(width, label.Bounds().Width);
            height = System.Math.Max(height, label.Bounds().Height);
        }
        return new System.Drawing.SizeF(width, height);
    }
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Wrap width for vertical labels. With labels present it is the room beside the plane bounds:
    /// the left offset plus the minimum margin for a near-side axis, or the distance from the
    /// bounds' right edge to the page edge otherwise.
    /// </summary>
    private float LabelWrapWidth()
    {
        if (!this.HasLabels)
        {
            return this.ChartContext.DefaultLabelWidth();
        }
        if (this.VerticalAxis.IsNearSide())
        {
            return this.PlaneBounds.Left + this.MinimumHorizontalMargin();
        }
        return this.ChartContext.PageSize().Width - this.PlaneBounds.Right;
    }
    /// <summary>
    /// Drawing units per data unit: a PlaneHeight of 300 over a Span of 60 gives 5.
    /// </summary>
    private float VerticalScale()
    {
        return this.PlaneHeight() / this.VerticalAxis.Scale().Span();
    }
    private float HorizontalScale()
    {
        return this.PlaneWidth() / this.HorizontalAxis.Scale().Span();
    }
    /// <summary>
    /// Distance along the scale from the end where the axis starts to the crossing point. With
    /// minimum 0, maximum 100 and a crossing at 30, this is 30, or 70 when the axis is reversed.
    /// </summary>
    private float VerticalOriginOffset()
    {
        float offset;
        if (this.VerticalAxis.IsReverseOrder())
        {
            offset = this.VerticalAxis.Scale().Maximum() - this.VerticalAxis.Scale().CrossesAt();
        }
        else
        {
            offset = this.VerticalAxis.Scale().CrossesAt() - this.VerticalAxis.Scale().Minimum();
        }
        return System.Math.Abs(offset);
    }
    /// <summary>
    /// The rest of the span after the origin offset, used for the far-side margin.
    /// </summary>
    private float VerticalRemainder()
    {
        return this.VerticalAxis.Scale().Span() - this.VerticalOriginOffset();
    }
    private float HorizontalOriginOffset()
    {
        float offset;
        if (this.HorizontalAxis.IsReverseOrder())
        {
            offset = this.HorizontalAxis.Scale().Maximum() - this.HorizontalAxis.Scale().CrossesAt();
        }
        else
        {
            offset = this.HorizontalAxis.Scale().CrossesAt() - this.HorizontalAxis.Scale().Minimum();
        }
        return System.Math.Abs(offset);
    }
    private float HorizontalRemainder()
    {
        return this.HorizontalAxis.Scale().Span() - this.HorizontalOriginOffset();
    }
    private float VerticalLabelsWidth()
    {
        return this.VerticalLabelsSize().Width;
    }
    /// <summary>
    /// Plane height divided by the number of gaps between major values: 6 values over a height of
    /// 250 give 50. A single value takes the whole height.
    /// </summary>
    private float VerticalStep()
    {
        return this.PlaneHeight() / System.Math.Max(this.VerticalAxis.Scale().MajorValues().Length - 1, 1);
    }
    /// <summary>
    /// Unlike VerticalStep, this divides by category count minus 1 with no lower bound.
    /// </summary>
    private float VerticalCategoryStep()
    {
        return this.PlaneHeight() / (this.VerticalAxis.Scale().CategoryCount() - 1);
    }
    private int VerticalLabelStep()
    {
        return AxisMath.LabelInterval(this.VerticalCategoryStep(), this.VerticalAxis.TextProperties(), this.ChartContext);
    }
    protected float MajorStep()
    {
        return this.PlaneWidth() / System.Math.Max(this.HorizontalAxis.Scale().MajorValues().Length - 1, 1);
    }
    private float HorizontalCategoryStep()
    {
        return this.PlaneWidth() / (this.HorizontalAxis.Scale().CategoryCount() - 1);
    }
    /// <summary>
    /// An explicit LabelSkip above 0 takes precedence; otherwise the interval is computed from the
    /// category spacing and the text properties.
    /// </summary>
    private int HorizontalLabelStep()
    {
        if (this.HorizontalAxis.LabelSkip() > 0)
        {
            return this.HorizontalAxis.LabelSkip();
        }
        return AxisMath.LabelInterval(this.HorizontalCategoryStep(), this.HorizontalAxis.TextProperties(), this.ChartContext);
    }
    /// <summary>
    /// Half a major step when labels sit between categories, so points and labels are centred in
    /// their slot; 0 when they sit on the tick marks.
    /// </summary>
    private float HorizontalHalfStep()
    {
        if (!this.HorizontalAxis.IsBetweenCategories())
        {
            return 0f;
        }
        return this.MajorStep() / 2f;
    }
    private float VerticalHalfStep()
    {
        if (!this.VerticalAxis.IsBetweenCategories())
        {
            return 0f;
        }
        return this.VerticalStep() / 2f;
    }
    /// <summary>
    /// The vertical label size is measured once and kept in CachedSize. A measurement of (0, 0)
    /// counts as empty, so in that case it is measured again on every call.
    /// </summary>
    private System.Drawing.SizeF VerticalLabelsSize()
    {
        if (this.CachedSize.IsEmpty)
        {
            this.CachedSize = this.MeasureLabels(this.VerticalAxis.Scale().MajorValues(), this.VerticalAxis);
        }
        return this.CachedSize;
    }
}
