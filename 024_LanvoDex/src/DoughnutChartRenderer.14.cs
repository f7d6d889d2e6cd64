/// <summary>
/// Draws a pie or doughnut chart from the host's first series only. Its values are scaled so their
/// total spans 360 degrees, and the slices are laid end to end from the host's angle minus 90. A
/// positive per-point explosion percentage pushes a slice out along its bisector, limited by half
/// the plot area. Each slice becomes a closed path: a ring segment when a hole exists, or an arc
/// closed by a polyline otherwise. It is then formatted, added to the context and registered as an
/// element. Labels are drawn afterwards, one per text, with the same per-index point layouts.
/// </summary>
internal class DoughnutChartRenderer : SeriesRendererBase {
    public DoughnutChartRenderer(ChartHost host) : base(host) { wcq = (ChartModel)host; }

    private ChartSeries Series {
        get {
            return (ChartSeries)wcq.icl()[0];
        }
    }

    private bool IsDoughnut {
        get {
            return wcq.__n5feceb66ffc86f38d952786c() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
        }
    }

    internal override void DrawSeries(PlotContext plot, RenderContext2 context) {
        ChartPoint point = (ChartPoint)plot;
        System.Drawing.PointF center = point.__n59e19706d51d39f66711c265();
        // The radius is shrunk first so that a positive series-level explosion still fits the
        // slices inside the plot point's radius.
        float radius = this.GetRadius(point);
        System.Drawing.RectangleF outerBounds = GetOuterBounds(center, radius);
        System.Drawing.RectangleF innerBounds = this.GetInnerBounds(center, radius);
        float[] values = GetValues(Series);
        float degreesPerUnit = GetDegreesPerUnit(values);
        // GetExplosionOffset adds these 90 degrees back before its sine and cosine, so both places
        // must change together.
        float startAngle = wcq.__n6b86b273ff34fce19d6b804e() - 90;

        for (int index = 0; index < values.Length; index++) {
            // With values 1 and 3 the scale is 90 degrees per unit, so the sweeps are 90 and 270
            // and the slices exactly close the circle.
            float sweepAngle = values[index] * degreesPerUnit;
            PointLayout layout = Series.alnr().ptm(index);
            // The offset is an identity matrix when the point's explosion is zero or negative. The
            // same offset moves both bounds, so the hole keeps its place within the slice.
            TransformMatrix offset = GetExplosionOffset(startAngle, sweepAngle, radius, layout.wdf(), point);
            System.Drawing.RectangleF sliceOuter = offset.ahbt(outerBounds);
            System.Drawing.RectangleF sliceInner = offset.ahbt(innerBounds);
            ActionInfo slice = CreateSlicePath(sliceOuter, sliceInner, startAngle, sweepAngle);
            ShapeFormatter.afck(slice, layout.wdk(), (FillStyle)context.adpd().nky(), index);
            context.adpc().hww((IContentElement)slice);
            SliceElement element = SliceElement.almh(index, Series, (ChartHost)wcq, context, sliceOuter, sliceInner, startAngle, sweepAngle);
            this.__n5feceb66ffc86f38d952786c(element);
            // The start advances only after the element has been created with this slice's angles,
            // so each slice begins where the previous one ended.
            startAngle += sweepAngle;
        }
    }

    protected override void DrawLabels(LabelContext labels, RenderContext2 context) {
        string[] texts = SeriesRendererBase.__n5feceb66ffc86f38d952786c((ChartHost)wcq, Series);

        for (int index = 0; index < texts.Length; index++) {
            // The label at each index uses that index's point layout, matching the layout used for
            // the slice drawn in DrawSeries.
            RenderContext3 label = DataLabelFactory.ucw(index, Series.alnr().ptm(index), labels.alli(), context);
            labels.allv((IContentElement)label, texts[index]);
        }
    }

    private System.Drawing.RectangleF GetOuterBounds(System.Drawing.PointF center, float radius) {
        return new System.Drawing.RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2);
    }

    private System.Drawing.RectangleF GetInnerBounds(System.Drawing.PointF center, float radius) {
        if (this.IsDoughnut) {
            DoughnutOptions options = (DoughnutOptions)wcq;
            // The hole size is a percentage of the slice radius. With radius 100 and 50 percent,
            // the hole radius is 50 and its bounds are 100 wide.
            float holeRadius = radius * options.abom() / 100;
            return new System.Drawing.RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2, holeRadius * 2);
        } else {
            // Empty bounds make CreateSlicePath skip the inner arc and close the outer arc as a
            // plain pie slice.
            return System.Drawing.RectangleF.Empty;
        }
    }

    private float GetRadius(ChartPoint point) {
        float radius = point.agxj();

        if (Series.alnq().wdf() > 0) {
            // With radius 100 and 25 percent, the radius becomes 80, so 80 plus 25 percent of 80
            // is 100 again.
            radius /= 1 + Series.alnq().wdf() / 100F;
        }

        return radius;
    }

    private static TransformMatrix GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion, ChartPoint point) {
        if (explosion > 0) {
            float angle = startAngle + 90;
            double midAngle = AngleUtil.afuh(angle + sweepAngle / 2);
            float distance = radius * (explosion / 100F);
            // X follows the sine and y the negated cosine of the bisector angle, the same axes
            // that GetSliceExtent measures.
            float offsetX = distance * (float)System.Math.Sin(midAngle);
            float offsetY = -distance * (float)System.Math.Cos(midAngle);
            System.Drawing.SizeF extent = GetSliceExtent(angle, sweepAngle, radius);
            System.Drawing.RectangleF plotArea = point.__n4fc82b26aecb47d2868c4efb();

            // If the slice's reach plus the shift passes half the plot width, the shift is cut
            // back so they sum to half the width, keeping its sign. For example, half width 100,
            // reach 80 and shift 30 give a shift of 20. Y is then recomputed from the tangent so
            // the move stays along the bisector.
            if (extent.Width + System.Math.Abs(offsetX) > plotArea.Width / 2) {
                offsetX = (plotArea.Width / 2 - extent.Width) * (offsetX < 0 ? -1 : 1);
                offsetY = -offsetX / (float)System.Math.Tan(midAngle);
            }

            if (extent.Height + System.Math.Abs(offsetY) > plotArea.Height / 2) {
                // This height check runs after the width check, so when both limits are hit the
                // height limit decides the final offset.
                offsetY = (plotArea.Height / 2 - extent.Height) * (offsetY < 0 ? -1 : 1);
                offsetX = -offsetY * (float)System.Math.Tan(midAngle);
            }

            TransformMatrix matrix = new TransformMatrix();
            matrix.ahbt(offsetX, offsetY);
            return matrix;
        } else {
            return new TransformMatrix();
        }
    }

    /// <summary>
    /// Clamp the slice to the quadrant that holds its bisector, and measure the farthest x and y
    /// reach of the slice edge from the centre on that quadrant. The angles are first shifted by
    /// whole turns so the bisector lies in 0 to 360.
    /// </summary>
    private static System.Drawing.SizeF GetSliceExtent(float startAngle, float sweepAngle, float radius) {
        float endAngle = startAngle + sweepAngle;
        float midAngle = startAngle + sweepAngle / 2;
        // The shift is a whole number of turns taken from the bisector. For example, start 350 and
        // sweep 40 give a bisector of 370 and a shift of 360, leaving start -10, end 30 and
        // bisector 10. The first branch then clamps the start to 0.
        float turns = (float)System.Math.Floor(midAngle / 360f) * 360f;
        startAngle -= turns;
        endAngle -= turns;
        midAngle -= turns;

        if (midAngle >= 0 && midAngle <= 90) {
            if (startAngle < 0) {
                startAngle = 0;
            }

            if (endAngle > 90) {
                endAngle = 90;
            }
        } else if (midAngle > 90 && midAngle <= 180) {
            if (startAngle < 90) {
                startAngle = 90;
            }

            if (endAngle > 180) {
                endAngle = 180;
            }
        } else if (midAngle > 180 && midAngle <= 270) {
            if (startAngle < 180) {
                startAngle = 180;
            }

            if (endAngle > 270) {
                endAngle = 270;
            }
        } else if (midAngle > 270 && midAngle <= 360) {
            if (startAngle < 270) {
                startAngle = 270;
            }

            if (endAngle > 360) {
                endAngle = 360;
            }
        }

        double startRadians = AngleUtil.afuh(startAngle);
        double endRadians = AngleUtil.afuh(endAngle);

        // Sines give the horizontal reach and cosines the vertical reach, matching how
        // GetExplosionOffset splits its shift.
        float width = MaxAbs(radius * (float)System.Math.Sin(startRadians), radius * (float)System.Math.Sin(endRadians));
        float height = MaxAbs(radius * (float)System.Math.Cos(startRadians), radius * (float)System.Math.Cos(endRadians));
        return new System.Drawing.SizeF(width, height);
    }

    private static float MaxAbs(float first, float second) {
        return System.Math.Max(System.Math.Abs(first), System.Math.Abs(second));
    }

    private static ActionInfo CreateSlicePath(System.Drawing.RectangleF outerBounds, System.Drawing.RectangleF innerBounds, float startAngle, float sweepAngle) {
        ActionInfo slice = new ActionInfo();
        AnnotationPath path = new AnnotationPath();
        ArcSegment2 outerArc = new ArcSegment2(outerBounds, (double)startAngle, (double)sweepAngle);
        path.naq(outerArc);

        if (!innerBounds.IsEmpty) {
            // The inner arc starts at the slice's end angle and sweeps backwards, so the outer
            // arc, a joining line, the inner arc and a second joining line trace the ring segment
            // in one direction.
            ArcSegment2 innerArc = new ArcSegment2(innerBounds, (double)(startAngle + sweepAngle), -(double)sweepAngle);
            path.nap(outerArc.aipw(), innerArc.aiqd());
            path.naq(innerArc);
            path.nap(innerArc.aipw(), outerArc.aiqd());
        } else {
            // Without a hole, the outer arc is followed by a three-point polyline built from the
            // outer arc's points.
            path.nas(new System.Drawing.PointF[] { outerArc.aipw(), outerArc.aiqc(), outerArc.aiqd() });
        }

        path.naq(true);
        slice.hww(path);
        return slice;
    }

    private static float[] GetValues(ChartSeries series) {
        // The array has one entry per count reported by the series, and each value is narrowed to
        // float.
        float[] values = new float[series.alnk()];

        for (int index = 0; index < values.Length; index++) {
            values[index] = (float)((ChartValue)series.alni().anzu(index)).afct();
        }

        return values;
    }

    private static float GetDegreesPerUnit(float[] values) {
        float total = 0F;

        for (int index = 0; index < values.Length; index++) {
            total += values[index];
        }

        // When every value is zero, the scale is zero and every sweep is empty.
        return (total == 0f) ? 0f : 360 / total;
    }
}
