/*
 * Maps pairs of axis values to points inside the margins left, top, right and bottom, and uses
 * that mapping to draw gridlines, the two axis lines with tick marks, and the axis labels.
 * ToPlotPoint is the shared conversion, and each drawing method builds its endpoints through it,
 * so drawing relies on the margins OnResetLayout has already settled. OnResetLayout sets those
 * margins in a fixed order, and later steps read margins written by earlier ones. isPrimaryFirst
 * swaps which axis supplies x and which supplies y in several places. Label sizes come from
 * segment.wtl measurements, with the secondary label size cached in utz.
 */
using System.Drawing;

internal class CartesianAxisRenderer : ChartPlaneBase {
    /// <summary>
    /// The origin is the point where the uzo().rta() value of the primary axis meets the
    /// uzo().rta() value of the secondary axis.
    /// </summary>
    public override PointF GetOrigin() {
        return ToPlotPoint(primaryAxis.uzo().rta(), secondaryAxis.uzo().rta());
    }

    /// <summary>
    /// When isPrimaryFirst is false, the incoming x and y swap roles. The result is then shifted by
    /// half a category step on each axis whose uzs() is true. For example, with InnerWidth 400 and
    /// 5 entries in rst(), GetCategoryStep is 100, so X gains 50.
    /// </summary>
    public override PointF ToChartPoint(float x, float y) {
        float secondary = isPrimaryFirst ? y : x;
        float primary = isPrimaryFirst ? x : y;

        PointF point = ToPlotPoint(primary, secondary);

        return new PointF(point.X + PrimaryHalfStepOffset(), point.Y - SecondaryHalfStepOffset());
    }

    /// <summary>
    /// Linear mapping from axis values to plot coordinates. Example: with rsx() 0, rsv() 10,
    /// InnerWidth 200, left 30 and a value of 4, x is 4 * 20 + 30 = 110. When uzx() is true, x is
    /// 200 - 80 + 30 = 150 instead. Y works the other way round because screen Y grows downward:
    /// with uzx() false on the secondary axis, larger values get smaller y.
    /// </summary>
    protected PointF ToPlotPoint(float primaryValue, float secondaryValue) {
        // Subtracting rsx() makes a value equal to rsx() map to the plot's starting edge.
        primaryValue -= primaryAxis.uzo().rsx();
        secondaryValue -= secondaryAxis.uzo().rsx();

        float x;

        if (primaryAxis.uzx()) {
            x = InnerWidth - primaryValue * PrimaryUnitLength();
        } else {
            x = primaryValue * PrimaryUnitLength();
        }

        x += left;

        float y;

        if (secondaryAxis.uzx()) {
            y = secondaryValue * SecondaryUnitLength();
        } else {
            y = InnerHeight - secondaryValue * SecondaryUnitLength();
        }

        y += top;

        return new PointF(x, y);
    }

    /// <summary>
    /// Draws vertical lines at each primary segment, spanning the secondary range from rsx() to
    /// rsw(). The uym() style set goes first, then the uza() style set, and each set is drawn only
    /// when its style is non-null.
    /// </summary>
    protected override void OnBeforeLayout() {
        PointF start = ToPlotPoint(primaryAxis.uzo().rta(), secondaryAxis.uzo().rsx());
        PointF end = ToPlotPoint(primaryAxis.uzo().rta(), secondaryAxis.uzo().rsw());

        if (primaryAxis.uym() != null) {
            DrawAxisLine(primaryAxis, start, end, true, false);
        }

        if (primaryAxis.uza() != null) {
            DrawAxisLine(primaryAxis, start, end, true, true);
        }
    }

    /// <summary>
    /// Mirror of OnBeforeLayout: draws horizontal lines at each secondary segment, spanning the
    /// primary range from rsx() to rsw().
    /// </summary>
    protected override void OnAfterLayout() {
        PointF start = ToPlotPoint(primaryAxis.uzo().rsx(), secondaryAxis.uzo().rta());
        PointF end = ToPlotPoint(primaryAxis.uzo().rsw(), secondaryAxis.uzo().rta());

        if (secondaryAxis.uym() != null) {
            DrawAxisLine(secondaryAxis, start, end, false, false);
        }

        if (secondaryAxis.uza() != null) {
            DrawAxisLine(secondaryAxis, start, end, false, true);
        }
    }

    /// <summary>
    /// The major flag selects both the segment list (rst() or rsu()) and the line style (uza() or
    /// uym()), so the two always match. Each segment's value is passed as both coordinates, but
    /// only the coordinate belonging to the drawn axis is kept: X when isPrimary, Y otherwise. The
    /// other coordinate comes from start and end.
    /// </summary>
    protected virtual void DrawAxisLine(ChartAxis axis, PointF start, PointF end, bool isPrimary, bool major) {
        AxisSegment[] segments = major ? axis.uzo().rst() : axis.uzo().rsu();
        LineStyle style = major ? axis.uza() : axis.uym();

        foreach (AxisSegment segment in segments) {
            PointF point = ToPlotPoint(segment.__n6b86b273ff34fce19d6b804e(), segment.__n6b86b273ff34fce19d6b804e());

            PointF from, to;

            if (isPrimary) {
                from = new PointF(point.X, start.Y);
                to = new PointF(point.X, end.Y);
            } else {
                from = new PointF(start.X, point.Y);
                to = new PointF(end.X, point.Y);
            }

            __nd4735e3a265e16eee03f5971(from, to, style, major);
        }
    }

    /// <summary>
    /// Drawing is bracketed by PushState and PopState on the returned node, so the two calls must
    /// stay balanced.
    /// </summary>
    protected override LayoutNode BuildTickMarks() {
        LayoutNode node = new LayoutNode();

        plane.PushState(node);

        PointF start, end;

        // The axis line runs across the whole primary range at the secondary axis's rta() value.
        start = ToPlotPoint(primaryAxis.uzo().rsx(), secondaryAxis.uzo().rta());
        end = ToPlotPoint(primaryAxis.uzo().rsw(), secondaryAxis.uzo().rta());

        __nd4735e3a265e16eee03f5971(start, end, primaryAxis.uzk());

        for (int index = 0; index < primaryAxis.uzo().rst().Length; index++) {
            AxisSegment segment = primaryAxis.uzo().rst()[index];

            // Segments for which __nef2d127de37b942baad06145() is false get neither a tick nor a
            // label.
            if (!segment.__nef2d127de37b942baad06145()) {
                continue;
            }

            PointF point = ToPlotPoint(segment.__n6b86b273ff34fce19d6b804e(), secondaryAxis.uzo().rta());

            // from and to both start on the axis line. Cross extends vac() both ways, while Inside
            // and Outside extend one way only, with the sign chosen by uzv(). Example: with vac()
            // 5 and an axis at Y 300, Cross gives 305 to 295.
            if (primaryAxis.uzc() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.None) {
                float from = point.Y;
                float to = point.Y;

                switch (primaryAxis.uzc()) {
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross: {
                        from += primaryAxis.vac();
                        to -= primaryAxis.vac();

                        break;
                    }
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Inside: {
                        from += primaryAxis.uzv() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top ? primaryAxis.vac() : -primaryAxis.vac();

                        break;
                    }
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside: {
                        from += primaryAxis.uzv() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom ? primaryAxis.vac() : -primaryAxis.vac();

                        break;
                    }
                    default: {
                        break;
                    }
                }

                // A tick is drawn at index 0 and at every uzl()-th index after it. When uzl() is
                // 0, every tick is drawn, and the check short-circuits before the modulo.
                if (index == 0 || primaryAxis.uzl() == 0 || (index % primaryAxis.uzl()) == 0) {
                    __nd4735e3a265e16eee03f5971(new PointF(point.X, from), new PointF(point.X, to), primaryAxis.uzk());
                }
            }

            // Labels appear at every PrimaryLabelInterval()-th index, and are suppressed when a
            // series layout exists and isPrimaryFirst is true.
            if ((uud == null || !isPrimaryFirst) && (index % PrimaryLabelInterval()) == 0) {
                __n4e07408562bedb8b60ce05c1(segment, false);
            }
        }

        plane.PopState();

        return node;
    }

    /// <summary>
    /// Mirror of BuildTickMarks for the secondary axis. The tick offsets are horizontal, each
    /// visible segment gets a tick with no uzl() filter, and labels pass isSecondary true.
    /// </summary>
    protected override LayoutNode BuildSecondaryTickMarks() {
        LayoutNode node = new LayoutNode();

        plane.PushState(node);

        PointF start, end;

        start = ToPlotPoint(primaryAxis.uzo().rta(), secondaryAxis.uzo().rsx());
        end = ToPlotPoint(primaryAxis.uzo().rta(), secondaryAxis.uzo().rsw());

        __nd4735e3a265e16eee03f5971(start, end, secondaryAxis.uzk());

        for (int index = 0; index < secondaryAxis.uzo().rst().Length; index++) {
            AxisSegment segment = secondaryAxis.uzo().rst()[index];

            if (!segment.__nef2d127de37b942baad06145()) {
                continue;
            }

            PointF point = ToPlotPoint(primaryAxis.uzo().rta(), segment.__n6b86b273ff34fce19d6b804e());

            if (secondaryAxis.uzc() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.None) {
                float from = point.X;
                float to = point.X;

                switch (secondaryAxis.uzc()) {
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross: {
                        from += secondaryAxis.vac();
                        to -= secondaryAxis.vac();

                        break;
                    }
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Inside: {
                        from += secondaryAxis.uzv() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left ? secondaryAxis.vac() : -secondaryAxis.vac();

                        break;
                    }
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside: {
                        from += secondaryAxis.uzv() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right ? secondaryAxis.vac() : -secondaryAxis.vac();

                        break;
                    }
                    default: {
                        break;
                    }
                }

                __nd4735e3a265e16eee03f5971(new PointF(from, point.Y), new PointF(to, point.Y), secondaryAxis.uzk());
            }

            if ((index % SecondaryLabelInterval()) == 0) {
                __n4e07408562bedb8b60ce05c1(segment, true);
            }
        }

        plane.PopState();

        return node;
    }

    /// <summary>
    /// The label anchor combines the segment value with the other axis's rtb() value. The wrapping
    /// width is SecondaryLabelSpace() for secondary labels, or uua, which FitCategoryLabels sets,
    /// for primary labels.
    /// </summary>
    protected override void DrawDataLabel(AxisSegment segment, bool isSecondary) {
        float x = isSecondary ? primaryAxis.uzo().rtb() : segment.__n6b86b273ff34fce19d6b804e();
        float y = isSecondary ? segment.__n6b86b273ff34fce19d6b804e() : secondaryAxis.uzo().rtb();

        ChartAxis axis;
        PointF anchor;

        if (!isSecondary) {
            axis = primaryAxis;
        } else {
            axis = secondaryAxis;
        }

        anchor = ToPlotPoint(x, y);

        float width = isSecondary ? SecondaryLabelSpace() : uua;

        DataLabelLayout label = segment.wtl(width, axis.uzm(), axis.uzk(), plane);

        PointF position;

        if (!isSecondary) {
            position = PlacePrimaryLabel(axis, label, anchor);
        } else {
            position = PlaceSecondaryLabel(axis, label, anchor);
        }

        // The placed shape is moved to the computed position and then added to
        // plane.CurrentState().
        label.Shape().Primary().alhv(position.X, position.Y);
        plane.CurrentState().__n454f63ac30c8322997ef025e((ChartElement) label.Shape());
    }

    /// <summary>
    /// Runs only when CreateSeriesLayout has built uud. The group is created from left and right
    /// when isPrimaryFirst is true, and from zeros otherwise.
    /// </summary>
    protected override void OnLoaded() {
        if (uud == null) {
            return;
        }

        float x = isPrimaryFirst ? left : 0f;
        float y = isPrimaryFirst ? right : 0f;

        LayoutNode group = uud.CreateGroup(x, y);

        float offsetY;

        // With a legend, the group's top sits where the bottom margin begins. Without one, it sits
        // uud.TotalHeight() above the bottom of bounds.
        if (hasLegend) {
            RectangleF area = bounds;

            offsetY = area.Height - bottom;
        } else {
            RectangleF area = bounds;

            offsetY = area.Height - uud.TotalHeight();
        }

        float offsetX = left - uud.MaxWidth();

        // offsetX is left minus the widest series cell, reset to 0 when there is neither a legend
        // nor isPrimaryFirst.
        if (!hasLegend && !isPrimaryFirst) {
            offsetX = 0f;
        }

        group.Marker(new TransformMatrix());
        group.Primary().alhv(offsetX, offsetY);
        plane.CurrentState().__n454f63ac30c8322997ef025e((ChartElement) group);
    }

    /// <summary>
    /// Centres the label vertically on the anchor, less the half-step offset. When uzu() is true,
    /// the label sits left of the anchor with a vad() gap. Example: width 40, vad() 6 and anchor X
    /// 100 give x = 54. Otherwise the label starts vad() to the right.
    /// </summary>
    private PointF PlaceSecondaryLabel(ChartAxis axis, DataLabelLayout label, PointF anchor) {
        float x = anchor.X;
        float y = anchor.Y;

        y += -SecondaryHalfStepOffset() - label.Bounds().Height / 2f;

        if (axis.uzu()) {
            x += -(label.Bounds().Width + secondaryAxis.vad());
        } else {
            x += secondaryAxis.vad();
        }

        return new PointF(x, y);
    }

    /// <summary>
    /// Puts the label above the anchor by its height plus vad() when uzu() is false, and below by
    /// vad() otherwise. It then chooses horizontal alignment from the rotation angle aovz().
    /// </summary>
    private PointF PlacePrimaryLabel(ChartAxis axis, DataLabelLayout label, PointF anchor) {
        float x = anchor.X;
        float y = anchor.Y;

        if (!axis.uzu()) {
            y += -(label.Bounds().Height + primaryAxis.vad());
        } else {
            y += primaryAxis.vad();
        }

        double angle = primaryAxis.uzm().aqof().adpc().aovz();
        double radians = primaryAxis.uzm().aqof().adpc().aovy();
        float extent = NumberFormatter.ResolvePositionExtent(primaryAxis.uzm(), plane, false);
        // shift is half the resolved extent times the sine of aovy(). For example, an extent of 20
        // and aovy() of π/6 give a shift of 5.
        float shift = (float)(extent / 2f * System.Math.Sin(radians));

        // Angles strictly between 0 and 90 put the label's right edge at the anchor when uzu() is
        // false, and its left edge there otherwise. The negative range mirrors this, and any other
        // angle, including 0 and ±90, centres the label.
        if (angle > 0d && angle < 90d) {
            if (!axis.uzu()) {
                x += PrimaryHalfStepOffset() - label.Bounds().Width + shift;
            } else {
                x += PrimaryHalfStepOffset() + shift;
            }
        } else if (angle < 0d && angle > -90d) {
            if (!axis.uzu()) {
                x += PrimaryHalfStepOffset() + shift;
            } else {
                x += PrimaryHalfStepOffset() - label.Bounds().Width + shift;
            }
        } else {
            x += PrimaryHalfStepOffset() - label.Bounds().Width / 2f;
        }

        return new PointF(x, y);
    }

    /// <summary>
    /// Divides the category step among count items plus a gap, with overlap taken out between
    /// neighbours. Example: step 120, count 3, gapWidth 150 and overlap 0 give 120 / 4.5 ≈ 26.67.
    /// Count 3, gap 0 and overlap 100 give 120 / 1 = 120.
    /// </summary>
    internal float ComputeSpacing(int count, int gapWidth, int overlap) {
        float step = isPrimaryFirst ? GetCategoryStep() : SecondaryCategoryStep();

        return step / (count + gapWidth / 100f - overlap / 100f * (count - 1));
    }

    /// <summary>
    /// Order matters. Each later step reads margins written by the earlier ones, and
    /// EnsureMinimumMargins runs last so that nothing drops below the half-width floors.
    /// </summary>
    protected override void OnResetLayout() {
        ApplyCategoryOffsets();
        ApplyValueOffsets();
        CreateSeriesLayout();
        AdjustCrossingMargins();
        EnsureMinimumMargins();
    }

    /// <summary>
    /// For each axis where uzw() is true, one margin is recomputed on the side chosen by uzu(). The
    /// share passed in is the part of the axis range between the rta() crossing and that side,
    /// divided by rsv().
    /// </summary>
    private void AdjustCrossingMargins() {
        if (primaryAxis.uzw()) {
            if (primaryAxis.uzu()) {
                bottom = ComputeCrossingMargin(bottom, bounds.Height, SecondaryOriginDistance(), secondaryAxis.uzo().rsv(), HalfPrimaryWidth);
            } else {
                top = ComputeCrossingMargin(top, bounds.Height, SecondaryRemainder(), secondaryAxis.uzo().rsv(), HalfPrimaryWidth);
            }
        }

        if (secondaryAxis.uzw()) {
            if (secondaryAxis.uzu()) {
                left = ComputeCrossingMargin(left, bounds.Width, PrimaryOriginDistance(), primaryAxis.uzo().rsv(), GetLabelOverhang(true));
            } else {
                right = ComputeCrossingMargin(right, bounds.Width, PrimaryRemainder(), primaryAxis.uzo().rsv(), GetLabelOverhang(false));
            }
        }
    }

    private void EnsureMinimumMargins() {
        EnsureHorizontalMargins();
        EnsureVerticalMargins();
    }

    /// <summary>
    /// Floors left and right at HalfSecondaryWidth. The next method applies the same floor to top
    /// and bottom with HalfPrimaryWidth.
    /// </summary>
    private void EnsureHorizontalMargins() {
        left = System.Math.Max(left, HalfSecondaryWidth);
        right = System.Math.Max(right, HalfSecondaryWidth);
    }

    private void EnsureVerticalMargins() {
        top = System.Math.Max(top, HalfPrimaryWidth);
        bottom = System.Math.Max(bottom, HalfPrimaryWidth);
    }

    /// <summary>
    /// If the margin's fraction of the length exceeds distance / range, the margin is scaled by 1 -
    /// share. Otherwise fallback is returned. Example: margin 60 and length 300 give a ratio of
    /// 0.2, and distance 1 over range 10 gives a share of 0.1, so the result is 54. A NaN ratio,
    /// from a length of 0, also takes the scaling branch because the comparison is negated.
    /// </summary>
    private static float ComputeCrossingMargin(float margin, float length, float distance, float range, float fallback) {
        float ratio = margin / length;
        float share = distance / range;

        if (!(ratio <= share)) {
            return (1f - share) * margin;
        }

        return fallback;
    }

    /// <summary>
    /// Unless uyv() or uzt() is true on the secondary axis, the secondary label width plus vad()
    /// goes on the side given by uzu(), and the other side gets HalfSecondaryWidth. The floor is
    /// applied in either case.
    /// </summary>
    protected virtual void ApplyCategoryOffsets() {
        if (!secondaryAxis.uyv() && !secondaryAxis.uzt()) {
            float width = SecondaryLabelWidth() + secondaryAxis.vad();

            left = secondaryAxis.uzu() ? width : HalfSecondaryWidth;
            right = secondaryAxis.uzu() ? HalfSecondaryWidth : width;
        }

        EnsureHorizontalMargins();
    }

    /// <summary>
    /// When uyv() or uzt() is true, top and bottom are left as they were. Otherwise labels are
    /// fitted first, because their measured height depends on the width and angle chosen there.
    /// </summary>
    protected virtual void ApplyValueOffsets() {
        if (primaryAxis.uyv()) {
            return;
        }

        if (primaryAxis.uzt()) {
            return;
        }

        FitCategoryLabels();

        SizeF size = MeasureCategoryLabels(uua);

        float height = size.Height + primaryAxis.vad();

        // The side chosen by uzu() gets the label height plus vad(), and the other side gets
        // HalfPrimaryWidth.
        top = primaryAxis.uzu() ? HalfPrimaryWidth : height;
        bottom = primaryAxis.uzu() ? height : HalfPrimaryWidth;
    }

    /// <summary>
    /// Does nothing when uuc.ahnj().aqnx() is null, so uud stays as it was.
    /// </summary>
    private void CreateSeriesLayout() {
        if (uuc.ahnj().aqnx() == null) {
            return;
        }

        ChartAxis axis = isPrimaryFirst ? primaryAxis : secondaryAxis;

        uud = new SeriesLayout(uuc.ahnj(), axis, plane, bounds, hasLegend);

        if (isPrimaryFirst) {
            left = System.Math.Max(left, uud.MaxWidth());
        }

        float x = isPrimaryFirst ? left : 0f;
        float y = isPrimaryFirst ? right : 0f;

        uud.ArrangeCells(x, y);

        // With isPrimaryFirst, top and bottom are replaced outright. Otherwise the table height
        // and vad() are added to the bottom margin.
        if (isPrimaryFirst) {
            top = HalfPrimaryWidth;
            bottom = uud.TotalHeight();
        } else {
            bottom += uud.TotalHeight() + primaryAxis.vad();
        }
    }

    /// <summary>
    /// Tries progressively stronger fits. First it tries the unwrapped width, then wrapping at the
    /// slot width. If neither fits, it rotates to -45 degrees, then to -90 degrees. If
    /// AngleMath.ajrg is false for the current angle, only the wrap width changes.
    /// </summary>
    private void FitCategoryLabels() {
        uua = InnerWidth;

        if (!AngleMath.ajrg(primaryAxis.uzm().aqof().adpc().aovz())) {
            uua = System.Math.Min(InnerWidth, InnerHeight);

            return;
        }

        float slot = LabelSlotWidth();
        SizeF size = MeasureCategoryLabels(uua);

        // The widest label fits its slot unwrapped, so only the margins need to grow for the edge
        // labels.
        if (size.Width <= slot) {
            ExpandMarginsForLabels();

            return;
        }

        uua = slot;

        SizeF fitted = MeasureCategoryLabels(uua);

        if (fitted.Width <= slot) {
            ExpandMarginsForLabels();

            return;
        }

        // Wrapping did not help, so the full width is restored before the rotation attempts.
        uua = InnerWidth;

        if (hasLegend) {
            float space;

            if (primaryAxis.uzu()) {
                SizeF pageSize = plane.PlotSize();

                space = pageSize.Height - bounds.Bottom;
            } else {
                RectangleF area = bounds;

                space = area.Top;
            }

            // w / √2 computed as sqrt(w² / 2). For example, a width of 100 gives about 70.7. With
            // a legend, too little space on the label side leaves the labels unrotated.
            float diagonal = (float)System.Math.Sqrt((double)(size.Width * size.Width / 2f));

            if (space < diagonal) {
                return;
            }
        }

        if (size.Width >= slot) {
            primaryAxis.uzm().aqof().ados(new RotationAngle(UnitConverter.alxi(-45d)));
        }

        // The margins are saved because a -90 degree rotation discards the widening done for -45.
        float savedLeft = left;
        float savedRight = right;

        ExpandMarginsForLabels();

        slot = LabelSlotWidth();

        float extent = NumberFormatter.ResolvePositionExtent(primaryAxis.uzm(), plane, false);

        if (extent >= slot) {
            primaryAxis.uzm().aqof().ados(new RotationAngle(UnitConverter.alxi(-90d)));

            left = savedLeft;
            right = savedRight;
        }
    }

    /// <summary>
    /// Overhangs are recomputed after each widening, and the loop ends only once left and right are
    /// each at least their current overhang.
    /// </summary>
    private void ExpandMarginsForLabels() {
        float leftOverhang = GetLabelOverhang(true);
        float rightOverhang = GetLabelOverhang(false);

        while (left < leftOverhang || right < rightOverhang) {
            left = System.Math.Max(left, leftOverhang);
            right = System.Math.Max(right, rightOverhang);

            leftOverhang = GetLabelOverhang(true);
            rightOverhang = GetLabelOverhang(false);
        }
    }

    /// <summary>
    /// The label count is rsz() / interval rounded when the interval exceeds 1, otherwise rsz() -
    /// 1. Example: rsz() 11 and interval 2 give round(5.5) = 6, and 600 / 6 = 100. The width
    /// divided is bounds.Width with a legend and InnerWidth without.
    /// </summary>
    private float LabelSlotWidth() {
        int count;

        if (PrimaryLabelInterval() > 1) {
            count = (int)System.Math.Round((double)primaryAxis.uzo().rsz() / (double)PrimaryLabelInterval());
        } else {
            count = primaryAxis.uzo().rsz() - 1;
        }

        if (!hasLegend) {
            return InnerWidth / count;
        } else {
            RectangleF area = bounds;

            return area.Width / count;
        }
    }

    /// <summary>
    /// Largest width and largest height over all primary labels wrapped at width. The two maxima
    /// may come from different labels, and an empty list gives 0×0.
    /// </summary>
    private SizeF MeasureCategoryLabels(float width) {
        float maxWidth = 0f, maxHeight = 0f;

        AxisSegment[] segments = primaryAxis.uzo().rst();
        for (int index = 0; index < segments.Length; index++) {
            AxisSegment segment = segments[index];

            DataLabelLayout label;

            label = segment.wtl(width, primaryAxis.uzm(), primaryAxis.uzk(), plane);

            RectangleF first = label.Bounds();
            maxWidth = System.Math.Max(first.Width, maxWidth);

            RectangleF second = label.Bounds();
            maxHeight = System.Math.Max(second.Height, maxHeight);
        }

        return new SizeF(maxWidth, maxHeight);
    }

    /// <summary>
    /// Measures how far the edge label sticks out past the plot on one side. The left side uses the
    /// first label unless uzx() reverses the axis.
    /// </summary>
    private float GetLabelOverhang(bool isLeft) {
        if (primaryAxis.uyv()) {
            return 0f;
        }

        if (primaryAxis.uzt()) {
            return 0f;
        }

        bool fromStart;

        if (isLeft) {
            fromStart = !primaryAxis.uzx();
        } else {
            fromStart = primaryAxis.uzx();
        }

        SizeF size = MeasureEdgeLabel(fromStart);

        double angle = primaryAxis.uzm().aqof().adpc().aovz();

        // A positive angle makes the label overhang only when isLeft differs from uzu(). When
        // uzs() is true, half a category step is subtracted because labels already sit that far
        // inside.
        if (angle > 0d && angle < 90d) {
            if (isLeft == primaryAxis.uzu()) {
                return 0f;
            }

            if (primaryAxis.uzs()) {
                return size.Width - GetCategoryStep() / 2f;
            }

            return size.Width;
        }

        if (angle < 0d && angle > -90d) {
            if (isLeft != primaryAxis.uzu()) {
                return 0f;
            }

            if (primaryAxis.uzs()) {
                return size.Width - GetCategoryStep() / 2f;
            }

            return size.Width;
        }

        // Unrotated labels are centred, so they overhang by half their width, or by nothing when
        // uzs() already insets them half a step.
        if (primaryAxis.uzs()) {
            return 0f;
        }

        return size.Width / 2f;
    }

    /// <summary>
    /// Walks inward from the first or last segment past entries whose wtj() is 0, then measures the
    /// one reached, using uua as the wrap width.
    /// </summary>
    private SizeF MeasureEdgeLabel(bool fromStart) {
        AxisSegment[] segments = primaryAxis.uzo().rst();

        int index = fromStart ? 0 : segments.Length - 1;
        AxisSegment segment = segments[index];

        if (fromStart) {
            while (segment.wtj() == 0 && index < segments.Length) {
                segment = segments[index++];
            }
        } else {
            while (segment.wtj() == 0 && index >= 0) {
                segment = segments[index--];
            }
        }

        DataLabelLayout label;

        label = segment.wtl(uua, primaryAxis.uzm(), primaryAxis.uzk(), plane);

        RectangleF area = label.Bounds();
        return area.Size;
    }

    /// <summary>
    /// Same maxima as MeasureCategoryLabels, but labels are wrapped at SecondaryLabelSpace() with
    /// the given axis's styles.
    /// </summary>
    private SizeF MeasureLabels(AxisSegment[] segments, ChartAxis axis) {
        float maxWidth = 0f, maxHeight = 0f;

        foreach (AxisSegment segment in segments) {
            DataLabelLayout label;

            label = segment.wtl(SecondaryLabelSpace(), axis.uzm(), axis.uzk(), plane);

            RectangleF first = label.Bounds();
            maxWidth = System.Math.Max(maxWidth, first.Width);

            RectangleF second = label.Bounds();
            maxHeight = System.Math.Max(maxHeight, second.Height);
        }

        return new SizeF(maxWidth, maxHeight);
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType GetPlaneType() {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Without a legend this is plane.GapWidth(). With one, it is the room beside bounds on the
    /// side given by uzu(): bounds.Left plus HalfSecondaryWidth on the left, or the plot width
    /// minus bounds.Right on the right.
    /// </summary>
    private float SecondaryLabelSpace() {
        if (!hasLegend) {
            return plane.GapWidth();
        }

        if (secondaryAxis.uzu()) {
            RectangleF area = bounds;

            return area.Left + HalfSecondaryWidth;
        }

        SizeF pageSize = plane.PlotSize();
        RectangleF plotArea = bounds;

        return pageSize.Width - plotArea.Right;
    }

    /// <summary>
    /// Pixels per value unit. For example, InnerHeight 300 and rsv() 6 give 50.
    /// </summary>
    private float SecondaryUnitLength() {
        return InnerHeight / secondaryAxis.uzo().rsv();
    }

    private float PrimaryUnitLength() {
        return InnerWidth / primaryAxis.uzo().rsv();
    }

    /// <summary>
    /// Absolute distance from the rta() crossing to the range end that maps to the near edge: rsx()
    /// normally, rsw() when uzx() reverses the axis.
    /// </summary>
    private float SecondaryOriginDistance() {
        float distance;

        if (!secondaryAxis.uzx()) {
            distance = secondaryAxis.uzo().rta() - secondaryAxis.uzo().rsx();
        } else {
            distance = secondaryAxis.uzo().rsw() - secondaryAxis.uzo().rta();
        }

        return System.Math.Abs(distance);
    }

    private float SecondaryRemainder() {
        return secondaryAxis.uzo().rsv() - SecondaryOriginDistance();
    }

    private float PrimaryOriginDistance() {
        float distance;

        if (!primaryAxis.uzx()) {
            distance = primaryAxis.uzo().rta() - primaryAxis.uzo().rsx();
        } else {
            distance = primaryAxis.uzo().rsw() - primaryAxis.uzo().rta();
        }

        return System.Math.Abs(distance);
    }

    private float PrimaryRemainder() {
        return primaryAxis.uzo().rsv() - PrimaryOriginDistance();
    }

    private float SecondaryLabelWidth() {
        return SecondaryLabelSize().Width;
    }

    /// <summary>
    /// Spacing between consecutive rst() entries. The divisor is at least 1, so 0 or 1 entries give
    /// the full height. For example, InnerHeight 300 with 4 entries gives 100.
    /// </summary>
    private float SecondaryCategoryStep() {
        return InnerHeight / System.Math.Max(secondaryAxis.uzo().rst().Length - 1, 1);
    }

    private float SecondaryMajorStep() {
        return InnerHeight / (secondaryAxis.uzo().rsz() - 1);
    }

    private int SecondaryLabelInterval() {
        return NumberFormatter.CalculateStepCount(SecondaryMajorStep(), secondaryAxis.uzm(), plane);
    }

    protected float GetCategoryStep() {
        return InnerWidth / System.Math.Max(primaryAxis.uzo().rst().Length - 1, 1);
    }

    private float PrimaryMajorStep() {
        return InnerWidth / (primaryAxis.uzo().rsz() - 1);
    }

    /// <summary>
    /// A positive uyp() overrides the interval computed from the major step.
    /// </summary>
    private int PrimaryLabelInterval() {
        if (primaryAxis.uyp() > 0) {
            return primaryAxis.uyp();
        }

        return NumberFormatter.CalculateStepCount(PrimaryMajorStep(), primaryAxis.uzm(), plane);
    }

    private float PrimaryHalfStepOffset() {
        if (primaryAxis.uzs()) {
            return GetCategoryStep() / 2f;
        }

        return 0f;
    }

    private float SecondaryHalfStepOffset() {
        if (!secondaryAxis.uzs()) {
            return 0f;
        }

        return SecondaryCategoryStep() / 2f;
    }

    /// <summary>
    /// Measured lazily and cached in utz. Because SizeF.IsEmpty is true for a 0×0 size, an empty
    /// measurement is taken again on each call.
    /// </summary>
    private SizeF SecondaryLabelSize() {
        if (utz.IsEmpty) {
            utz = MeasureLabels(secondaryAxis.uzo().rst(), secondaryAxis);
        }

        return utz;
    }
}
