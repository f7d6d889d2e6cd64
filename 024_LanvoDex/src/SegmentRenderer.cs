/// <summary>
/// Turns one chart-series segment into drawing actions added to the context, either as a flat wedge
/// or as a sector with depth. DrawSectors cuts the span at every 90-degree boundary and draws two
/// side faces for each part. It then gathers parts starting in [0,180) into at most two rim runs
/// and finally outlines all top arcs. Face positions come from counters kept across calls on the
/// same instance, so earlier calls shape later positions. Static helpers sample triangle areas
/// along an arc to find the angle that halves its area.
/// </summary>
internal class SegmentRenderer
{
    private readonly ChartSeries series;
    private readonly RenderContext2 context;
    /// <summary>
    /// Running totals for NextFaceIndex: faceCount grows by two per part given faces, and
    /// rightFaceCount or leftFaceCount grows by two per part starting in [-90,90) or [90,270).
    /// </summary>
    private int rightFaceCount;
    private int leftFaceCount;
    private int faceCount;

    internal SegmentRenderer(ChartSeries series, RenderContext2 context)
    {
        this.series = series;
        this.context = context;
    }

    /// <summary>
    /// Builds one closed path. With a non-empty bottom it joins the top arc to a reversed bottom
    /// arc and back; otherwise it finishes through the top segment's amid, amij and amik points.
    /// The path is styled with FaceStyle.
    /// </summary>
    internal void DrawWedge(double startAngle, double sweepAngle, System.Drawing.RectangleF top, System.Drawing.RectangleF bottom, int index)
    {
        ActionSource action = new ActionSource();
        PathBuilder path = new PathBuilder();
        AngularSegment upper = new AngularSegment(top, startAngle, sweepAngle);
        path.ntl(upper);
        if (!bottom.IsEmpty)
        {
            // Built from the end angle with a negated sweep, so it is traversed opposite to the
            // top arc.
            AngularSegment lower = new AngularSegment(bottom, startAngle + sweepAngle, -sweepAngle);
            path.ntk(upper.amid(), lower.amik());
            path.ntl(lower);
            path.ntk(lower.amid(), upper.amik());
        }
        else
        {
            path.ntn(new System.Drawing.PointF[] { upper.amid(), upper.amij(), upper.amik() });
        }
        path.ntl(true);
        action.ihh(path);
        ChartHelper.aigb(action, series.apuh().rbd(index), FaceStyle, index);
        context.agti().ihh(action);
    }

    internal void DrawSectors(float depth, double startAngle, double sweepAngle, System.Drawing.RectangleF bounds, int index)
    {
        AngularSpan span = new AngularSpan(startAngle, sweepAngle);
        // No part is wider than one quadrant; for start 90 and sweep 300 the parts are (90,90),
        // (180,90), (270,90) and (0,30).
        AngularSpan[] spans = SplitByQuadrant(span);
        TransformMatrix offset = new TransformMatrix();
        offset.akov(0f, depth);
        AngularSegment[] segments = new AngularSegment[spans.Length];
        // NaN marks a run not yet started; DrawFrontRim draws nothing for a NaN start.
        double frontStart = double.NaN;
        double frontSweep = 0.0;
        // A front part that follows a back part, after the first front run, starts a second rim.
        double wrapStart = double.NaN;
        double wrapSweep = 0.0;
        bool previousFront = false;
        for (int i = 0; i < spans.Length; i++)
        {
            AngularSpan part = spans[i];
            // Back parts get a vertically shrunk rectangle and front parts the full bounds; bottom
            // is that rectangle passed through offset, which was set up with (0, depth).
            System.Drawing.RectangleF top = InsetByAngle(bounds, part.StartAngle);
            System.Drawing.RectangleF bottom = offset.akov(top);
            AngularSegment upper = new AngularSegment(top, part.StartAngle, part.SweepAngle);
            AngularSegment lower = new AngularSegment(bottom, part.StartAngle + part.SweepAngle, -part.SweepAngle);
            DrawSideFaces(part, upper, lower, index);
            if (part.StartAngle >= 0.0 && part.StartAngle < 180.0)
            {
                // In the 90/300 example, (90,90) opens the front run and (180,90) and (270,90) are
                // back parts. So (0,30) follows a back part and, unless aiyl accepts 30, opens the
                // wrap run at 0 with sweep 30; later front parts join it.
                if (!double.IsNaN(wrapStart) || (!double.IsNaN(frontStart) && !previousFront && !MathHelper.aiyl(part.SweepAngle)))
                {
                    wrapSweep += part.SweepAngle;
                    if (double.IsNaN(wrapStart))
                    {
                        wrapStart = part.StartAngle;
                    }
                }
                else
                {
                    frontSweep += part.SweepAngle;
                    if (double.IsNaN(frontStart))
                    {
                        frontStart = part.StartAngle;
                    }
                }
            }
            previousFront = part.StartAngle >= 0.0 && part.StartAngle < 180.0;
            segments[i] = upper;
        }
        DrawFrontRim(bounds, offset, index, frontStart, frontSweep);
        DrawFrontRim(bounds, offset, index, wrapStart, wrapSweep);
        DrawOutline(segments, index);
    }

    private void DrawSideFaces(AngularSpan span, AngularSegment upper, AngularSegment lower, int index)
    {
        ActionSource[] faces = new ActionSource[2];
        System.Drawing.PointF[] startPoints = new System.Drawing.PointF[]
        {
            upper.amik(),
            upper.amij(),
            lower.amij(),
            lower.amid()
        };
        ActionSource startFace = CreateSideFace(startPoints, index, 50f);
        System.Drawing.PointF[] endPoints = new System.Drawing.PointF[]
        {
            upper.amid(),
            upper.amij(),
            lower.amij(),
            lower.amik()
        };
        ActionSource endFace = CreateSideFace(endPoints, index, 75f);
        // Parts starting in [90,270) list the 75-shaded face first, other parts the 50-shaded one;
        // this order is what goes to ahyq.
        if (span.StartAngle >= 90.0 && span.StartAngle < 270.0)
        {
            faces[0] = endFace;
            faces[1] = startFace;
        }
        else
        {
            faces[0] = startFace;
            faces[1] = endFace;
        }
        // Both faces are already built here, but this return leaves every counter untouched.
        // Zero-sweep parts do occur: SplitByQuadrant turns start 0, sweep 90 into (0,90) and
        // (90,0).
        if (MathHelper.aiyl(span.SweepAngle))
        {
            return;
        }
        int position = NextFaceIndex(span);
        context.agti().ahyq(position, faces);
    }

    /// <summary>
    /// The result depends on earlier parts. Starting from zero counters, a part at 0 gets 0 (right
    /// 2, total 2). A part at 100 then gets 2-(2+0)=0 (left 2, total 4), and a part at 280 gets
    /// 4-2=2 (total 6).
    /// </summary>
    private int NextFaceIndex(AngularSpan span)
    {
        int position = 0;
        if (span.StartAngle >= -90.0 && span.StartAngle < 90.0)
        {
            position = faceCount;
            rightFaceCount += 2;
        }
        else if (span.StartAngle >= 90.0 && span.StartAngle < 270.0)
        {
            position = faceCount - (rightFaceCount + leftFaceCount);
            leftFaceCount += 2;
        }
        else if (span.StartAngle >= 270.0)
        {
            position = faceCount - rightFaceCount;
        }
        faceCount += 2;
        return position;
    }

    private ActionSource CreateSideFace(System.Drawing.PointF[] points, int index, float shade)
    {
        ActionSource face = ActionSource.ihq(points, true);
        ChartHelper.aigb(face, series.apuh().rbd(index), SideStyle, index);
        face.ihq(AngleHelper.aodv(face.ihr(), shade));
        ChartHelper.aiga(face);
        return face;
    }

    private void DrawFrontRim(System.Drawing.RectangleF bounds, TransformMatrix offset, int index, double startAngle, double sweepAngle)
    {
        if (double.IsNaN(startAngle))
        {
            return;
        }
        // Full bounds match the top rectangles of the front parts, since InsetByAngle returns
        // bounds unchanged for starts in [0,180).
        System.Drawing.RectangleF top = bounds;
        System.Drawing.RectangleF bottom = offset.akov(top);
        ActionSource rim = BuildRim(top, bottom, startAngle, sweepAngle);
        ChartHelper.aigb(rim, series.apuh().rbd(index), SideStyle, index);
        rim.ihq(AngleHelper.aodv(rim.ihr(), true, System.Drawing.RectangleF.Union(top, bottom)));
        context.agti().ihh(rim);
    }

    private static ActionSource BuildRim(System.Drawing.RectangleF top, System.Drawing.RectangleF bottom, double startAngle, double sweepAngle)
    {
        AngularSegment upper = new AngularSegment(top, startAngle, sweepAngle);
        AngularSegment lower = new AngularSegment(bottom, startAngle + sweepAngle, -sweepAngle);
        ActionSource rim = new ActionSource();
        PathBuilder path = new PathBuilder();
        path.ntl(upper);
        path.ntk(upper.amid(), lower.amik());
        path.ntl(lower);
        path.ntk(lower.amid(), upper.amik());
        path.ntl(true);
        rim.ihh(path);
        return rim;
    }

    private void DrawOutline(AngularSegment[] segments, int index)
    {
        ActionSource outline = new ActionSource();
        PathBuilder path = new PathBuilder();
        path.ntl(true);
        outline.ihh(path);
        for (int i = 0; i < segments.Length; i++)
        {
            path.ntl(segments[i]);
        }
        // The closing points take the last segment's amid point and the first segment's amij and
        // amik points, tying the two ends of the whole span together.
        path.ntn(new System.Drawing.PointF[] { segments[segments.Length - 1].amid(), segments[0].amij(), segments[0].amik() });
        ChartHelper.aigb(outline, series.apuh().rbd(index), SideStyle, index);
        ChartHelper.aiga(outline);
        outline.ihq().ygu(System.Drawing.Drawing2D.LineJoin.Bevel);
        context.agti().ihh(outline);
    }

    /// <summary>
    /// Cuts a span at multiples of 90 degrees. For start 80 and sweep 120, end is 200 and the
    /// quadrants run 0 to 2, giving parts (80,10), (90,90) and (180,20). A span inside one quadrant
    /// comes back as a single part.
    /// </summary>
    private static AngularSpan[] SplitByQuadrant(AngularSpan span)
    {
        double start = span.StartAngle % 360.0;
        double end = start + span.SweepAngle;
        int firstQuadrant = (int)System.Math.Floor(start / 90.0);
        int lastQuadrant = (int)System.Math.Floor(end / 90.0);
        if (firstQuadrant == lastQuadrant)
        {
            return new AngularSpan[] { new AngularSpan(start, span.SweepAngle) };
        }
        AngularSpan[] parts = new AngularSpan[lastQuadrant - firstQuadrant + 1];
        double partStart = start;
        for (int quadrant = firstQuadrant; quadrant <= lastQuadrant; quadrant++)
        {
            double boundary = (quadrant + 1) * 90;
            if (boundary > end)
            {
                boundary = end;
            }
            parts[quadrant - firstQuadrant] = new AngularSpan(partStart, (boundary - partStart) % 360.0);
            // Wrapping keeps later starts below 360: start 300, sweep 120 gives end 420 and part
            // (300,60), then partStart 0 and part (0, (420-0)%360 = 60).
            partStart = boundary % 360.0;
        }
        return parts;
    }

    internal static System.Drawing.RectangleF InsetByAngle(System.Drawing.RectangleF bounds, double angle)
    {
        if (angle >= 0.0 && angle < 180.0)
        {
            return bounds;
        }
        // Width 200 and height 100 give inset (1-0.5)*100/6 ≈ 8.33, so Y grows by 8.33 and height
        // drops to 83.33. A square gives inset 0, and a height above the width gives a negative
        // inset.
        float inset = (1f - bounds.Height / bounds.Width) * bounds.Height / 6f;
        return new System.Drawing.RectangleF(bounds.X, bounds.Y + inset, bounds.Width, bounds.Height - inset * 2f);
    }

    /// <summary>
    /// Samples 360 one-degree segments from startAngle and stores each one's triangle area by
    /// Heron's formula, using the three point-to-point distances.
    /// </summary>
    internal static double[] ComputeTriangleAreas(double startAngle, System.Drawing.RectangleF bounds)
    {
        double[] areas = new double[360];
        double angle = startAngle;
        for (int i = 0; i < 360; i++)
        {
            AngularSegment segment = new AngularSegment(bounds, angle, 1.0);
            System.Drawing.PointF first = segment.amik();
            System.Drawing.PointF second = segment.amid();
            System.Drawing.PointF third = segment.amij();
            double sideA = System.Math.Sqrt(System.Math.Pow(second.X - first.X, 2.0) + System.Math.Pow(second.Y - first.Y, 2.0));
            double sideB = System.Math.Sqrt(System.Math.Pow(second.X - third.X, 2.0) + System.Math.Pow(second.Y - third.Y, 2.0));
            double sideC = System.Math.Sqrt(System.Math.Pow(third.X - first.X, 2.0) + System.Math.Pow(third.Y - first.Y, 2.0));
            double halfPerimeter = (sideA + sideB + sideC) / 2.0;
            areas[i] = System.Math.Sqrt(halfPerimeter * (halfPerimeter - sideA) * (halfPerimeter - sideB) * (halfPerimeter - sideC));
            angle++;
        }
        return areas;
    }

    internal static double[] ComputeSliceAreas(double startAngle, double sweepAngle, System.Drawing.RectangleF bounds)
    {
        if (MathHelper.aiyl(sweepAngle))
        {
            return new double[1];
        }
        double step;
        int count;
        // Sweeps of 10 or more use 1-degree steps, so 25.5 gives 26 steps, the last ending 0.5
        // past the sweep. Smaller sweeps use ten equal steps, so 4 gives ten 0.4-degree steps.
        if (sweepAngle >= 10.0)
        {
            step = 1.0;
            count = (int)System.Math.Ceiling(sweepAngle);
        }
        else
        {
            step = sweepAngle / 10.0;
            count = 10;
        }
        double[] areas = new double[count];
        double angle = startAngle;
        for (int i = 0; i < count; i++)
        {
            AngularSegment segment = new AngularSegment(bounds, angle, step);
            System.Drawing.PointF first = segment.amik();
            System.Drawing.PointF second = segment.amid();
            System.Drawing.PointF third = segment.amij();
            double sideA = System.Math.Sqrt(System.Math.Pow(second.X - first.X, 2.0) + System.Math.Pow(second.Y - first.Y, 2.0));
            double sideB = System.Math.Sqrt(System.Math.Pow(second.X - third.X, 2.0) + System.Math.Pow(second.Y - third.Y, 2.0));
            double sideC = System.Math.Sqrt(System.Math.Pow(third.X - first.X, 2.0) + System.Math.Pow(third.Y - first.Y, 2.0));
            double halfPerimeter = (sideA + sideB + sideC) / 2.0;
            areas[i] = System.Math.Sqrt(halfPerimeter * (halfPerimeter - sideA) * (halfPerimeter - sideB) * (halfPerimeter - sideC));
            angle += step;
        }
        return areas;
    }

    /// <summary>
    /// Finds the angle where the summed sample areas first reach half the total and passes it
    /// through MathHelper.aiyo. When aiyl accepts width, height and 1.0, it uses the plain middle
    /// start+sweep/2 instead.
    /// </summary>
    internal static double ComputeAngleAt(double startAngle, double sweepAngle, System.Drawing.RectangleF bounds)
    {
        if (MathHelper.aiyl(bounds.Width, bounds.Height, 1.0))
        {
            return MathHelper.aiyo(startAngle + sweepAngle / 2.0);
        }
        double[] areas = ComputeSliceAreas(startAngle, sweepAngle, bounds);
        double total = 0.0;
        for (int i = 0; i < areas.Length; i++)
        {
            total += areas[i];
        }
        double half = total / 2.0;
        double accumulated = 0.0;
        int slice = 0;
        while (slice < areas.Length)
        {
            accumulated += areas[slice];
            if (accumulated >= half)
            {
                break;
            }
            slice++;
        }
        // Offset is the end of the slice that crossed half: four equal areas over sweep 40 give
        // half 2, reached at slice 1, so offset = 2*(40/4) = 20. All-zero areas stop at slice 0
        // and give one step.
        double offset = (slice + 1) * (sweepAngle / areas.Length);
        return MathHelper.aiyo(startAngle + offset);
    }

    private FontStyle2 SideStyle
    {
        get { return context.agtj().ofj(); }
    }

    private FontStyle2 FaceStyle
    {
        get { return context.agtj().ofi(); }
    }
}
