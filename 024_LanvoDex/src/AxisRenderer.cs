/*
 * Renders a chart axis that runs into depth, where each tick step moves points by a fixed screen
 * offset (offsetX, offsetY). ApplyTransform turns a depth and the two option angles into those
 * offsets. The margin helpers then widen kwy, kwz, kxa and kxb by the offset times TickCount.
 * BuildLabels draws the back wall, the side wall and the floor by shifting front corners through
 * DepthTransform. The tick, label and grid methods walk from the front floor line in offset-sized
 * steps. DepthTransform and LabelWidth are cached on first use, so the offsets must be final
 * before either is read.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class AxisRenderer : CartesianPlaneRenderer
{
    /// <summary>
    /// Cached translation by the full depth (offset times TickCount). It is built lazily from the
    /// offsets current at first access.
    /// </summary>
    private TransformMatrix depthTransform;
    /// <summary>
    /// Screen displacement for one tick of depth. It is set by SetOffsets and is zero until then.
    /// </summary>
    private float offsetX;
    private float offsetY;
    private float labelWidth;
    /// <summary>
    /// Marks labelWidth as computed, so MeasureMaxLabelWidth runs at most once.
    /// </summary>
    private bool labelWidthMeasured;

    /// <summary>
    /// Calls Options.ᜂ() and then raises the four margins to their depth-dependent minimums. The
    /// minimums read the offsets, which are still zero unless something has already set them.
    /// </summary>
    internal AxisRenderer(ChartContext context, ChartLayout layout, ChartAxisOptions axisOptions, System.Drawing.RectangleF rect, bool isChild) : base(context, layout, axisOptions, rect, isChild)
    {
        Options.ᜂ();
        EnsureMinimumMargins();
    }

    /// <summary>
    /// Builds the three wall quads from the axis extents. Front points come from ScalePoint, and
    /// their back copies come from DepthTransform.
    /// </summary>
    public override void BuildLabels()
    {
        // The four front corners, from combining the ᜋ and ᜈ ends of kxc and kxd.
        System.Drawing.PointF minMin = ScalePoint(kxc.ᜬ().ᜋ(), kxd.ᜬ().ᜋ());
        System.Drawing.PointF maxMin = ScalePoint(kxc.ᜬ().ᜈ(), kxd.ᜬ().ᜋ());
        System.Drawing.PointF minMax = ScalePoint(kxc.ᜬ().ᜋ(), kxd.ᜬ().ᜈ());
        System.Drawing.PointF maxMax = ScalePoint(kxc.ᜬ().ᜈ(), kxd.ᜬ().ᜈ());
        System.Drawing.PointF backMinMin = DepthTransform.ᜀ(minMin);
        System.Drawing.PointF backMaxMin = DepthTransform.ᜀ(maxMin);
        System.Drawing.PointF backMinMax = DepthTransform.ᜀ(minMax);
        System.Drawing.PointF backMaxMax = DepthTransform.ᜀ(maxMax);

        if (BackWallStyle != null)
        {
            // Back wall: the four corners after the depth shift. After it is built, its ᜈ() value
            // is passed with 100 through sprṶ.ᜀ; the floor uses 75 and the side wall uses 50.
            Brush backWall = CreateWall(backMinMin, backMaxMin, backMaxMax, backMinMax, BackWallStyle.ᜀ(), BackWallStyle.ᜂ(), true);
            backWall.ᜀ(sprṶ.ᜀ(backWall.ᜈ(), 100f));
        }

        if (SideWallStyle != null)
        {
            // Side wall: joins the front edge at the kxc ᜋ end to its back copy.
            Brush sideWall = CreateWall(minMin, minMax, backMinMax, backMinMin, SideWallStyle.ᜀ(), SideWallStyle.ᜂ(), true);
            sideWall.ᜀ(sprṶ.ᜀ(sideWall.ᜈ(), 50f));
        }

        // When kxe is true, the floor edge spans kxc at the kxd ᜄ value. Otherwise it spans kxd at
        // the kxc ᜄ value.
        System.Drawing.PointF floorStart = kxe
            ? ScalePoint(kxc.ᜬ().ᜋ(), kxd.ᜬ().ᜄ())
            : ScalePoint(kxc.ᜬ().ᜄ(), kxd.ᜬ().ᜋ());
        System.Drawing.PointF floorEnd = kxe
            ? ScalePoint(kxc.ᜬ().ᜈ(), kxd.ᜬ().ᜄ())
            : ScalePoint(kxc.ᜬ().ᜄ(), kxd.ᜬ().ᜈ());
        System.Drawing.PointF backFloorStart = DepthTransform.ᜀ(floorStart);
        System.Drawing.PointF backFloorEnd = DepthTransform.ᜀ(floorEnd);

        if (FloorStyle != null)
        {
            Brush floor = CreateWall(floorStart, floorEnd, backFloorEnd, backFloorStart, FloorStyle.ᜀ(), FloorStyle.ᜂ(), true);
            floor.ᜀ(sprṶ.ᜀ(floor.ᜈ(), 75f));
        }
    }

    /// <summary>
    /// Extends the plot rectangle toward wherever the depth reaches. For example, offsetX = -4 with
    /// TickCount 5 moves x left by 20 and adds 20 to the width. A positive offsetY moves y up by
    /// offsetY times TickCount.
    /// </summary>
    public override System.Drawing.RectangleF GetBounds()
    {
        float x = offsetX < 0f ? kwy + offsetX * TickCount : kwy;
        float y = offsetY > 0f ? kxa - offsetY * TickCount : kxa;
        float width = ᜯ() + Math.Abs(offsetX) * TickCount;
        float height = kxk() + Math.Abs(offsetY) * TickCount;
        return new System.Drawing.RectangleF(x, y, width, height);
    }

    internal TransformMatrix CreateTickOffset(int index, int gapPercent)
    {
        // gapPercent / 100f keeps the fraction. With offsetX = 10 and gapPercent = 150, this gives
        // 10 / 2.5 * 0.75 + 10 * index = 3 + 10 * index.
        float x = offsetX / (1 + gapPercent / 100f) * (gapPercent / 200f) + offsetX * index;
        float y = offsetY / (1 + gapPercent / 100f) * (gapPercent / 200f) + offsetY * index;
        TransformMatrix transform = new TransformMatrix();
        transform.ᜀ(x, -y);
        return transform;
    }

    internal TransformMatrix CreateOffset(int gapPercent)
    {
        // The divisor is the same as above, so gapPercent 100 halves the offset and 150 divides it by
        // 2.5.
        float x = offsetX / (1 + gapPercent / 100f);
        float y = offsetY / (1 + gapPercent / 100f);
        TransformMatrix transform = new TransformMatrix();
        transform.ᜀ(x, -y);
        return transform;
    }

    protected override void MeasureAxisLabels()
    {
        base.MeasureAxisLabels();
        ApplyTransform();
        AddLabelMargins();
    }

    protected override void MeasurePlotMargins()
    {
        base.MeasurePlotMargins();
        RemoveLabelMargins();
        ApplyTransform();
        AddLabelMargins();
        AddDepthToVerticalMargins();
    }

    /// <summary>
    /// When RotationAngle is negative and kxc is at Bottom, the label gets ᜉ(). When kxc is at Top,
    /// it gets a fresh matrix that is passed DepthTransform through ᜁ.
    /// </summary>
    protected override AxisLabel BuildAxisTickMarks()
    {
        AxisLabel label = base.BuildAxisTickMarks();
        if (RotationAngle < 0 && kxc.ᜪ() == AxisPosition.Bottom)
        {
            label.ᜉ();
        }
        if (kxc.ᜪ() == AxisPosition.Top)
        {
            label.ᜀ(new TransformMatrix());
            label.ᜀ().ᜁ(DepthTransform);
        }
        return label;
    }

    /// <summary>
    /// The value labels get a DepthTransform-based matrix only on one side: Left when EndAngle is
    /// 180 or more, Right when it is below 180.
    /// </summary>
    protected override AxisLabel BuildValueTickMarks()
    {
        AxisLabel label = base.BuildValueTickMarks();
        if ((EndAngle >= 180 && kxd.ᜪ() == AxisPosition.Left) ||
            (EndAngle < 180 && kxd.ᜪ() == AxisPosition.Right))
        {
            label.ᜀ(new TransformMatrix());
            label.ᜀ().ᜁ(DepthTransform);
        }
        return label;
    }

    /// <summary>
    /// For each major or minor point, draws a three-point path from the front line through its back
    /// copy.
    /// </summary>
    protected override void DrawAxisLine(AxisModel axis, System.Drawing.PointF start, System.Drawing.PointF end, bool alongCategory, bool isMajor)
    {
        ChartPoint[] points = isMajor ? axis.ᜬ().ᜇ() : axis.ᜬ().ᜊ();
        PlotSegment lineStyle = isMajor ? axis.laq() : axis.ᜧ();
        for (int index = 0; index < points.Length; index++)
        {
            ChartPoint point = points[index];
            // The same point value is passed for both coordinates. Only X is used when
            // alongCategory is true, and only Y when it is false.
            System.Drawing.PointF scaled = ScalePoint(point.ᜀ(), point.ᜀ());
            System.Drawing.PointF lineStart = alongCategory
                ? new System.Drawing.PointF(scaled.X, start.Y)
                : new System.Drawing.PointF(start.X, scaled.Y);
            System.Drawing.PointF lineEnd = alongCategory
                ? new System.Drawing.PointF(scaled.X, end.Y)
                : new System.Drawing.PointF(end.X, scaled.Y);
            System.Drawing.PointF backStart = DepthTransform.ᜀ(lineStart);
            System.Drawing.PointF backEnd = DepthTransform.ᜀ(lineEnd);
            // The point order picks which side the L-shaped path takes. When EndAngle is 180 or more
            // it runs along the back plane and then comes forward to the front end. Otherwise it
            // leaves the front start and runs along the back.
            if (axis.ᜋ() && EndAngle >= 180)
            {
                ᜁ(new System.Drawing.PointF[] { backStart, backEnd, lineEnd }, lineStyle, isMajor);
            }
            else
            {
                ᜁ(new System.Drawing.PointF[] { lineStart, backStart, backEnd }, lineStyle, isMajor);
            }
        }
    }

    /// <summary>
    /// Draws the depth ticks and labels along the floor edge, stepping one offset per tick. It does
    /// nothing when RotationAngle is negative, when there is no owner axis, or when OwnerAxis.lao()
    /// is true.
    /// </summary>
    protected override void DrawTickMarks()
    {
        if (RotationAngle < 0)
        {
            return;
        }
        if (OwnerAxis == null || OwnerAxis.lao())
        {
            return;
        }

        System.Drawing.PointF first = ScalePoint(kxc.ᜬ().ᜋ(), kxd.ᜬ().ᜄ());
        System.Drawing.PointF second = ScalePoint(kxc.ᜬ().ᜈ(), kxd.ᜬ().ᜄ());
        System.Drawing.PointF left = first.X < second.X ? first : second;
        System.Drawing.PointF right = first.X > second.X ? first : second;
        // Starts at whichever end of the front floor line faces the label side: the right end when
        // EndAngle is below 180.
        System.Drawing.PointF origin = LabelsOnRight ? right : left;

        TransformMatrix step = new TransformMatrix();
        step.ᜀ(offsetX, -offsetY);
        System.Drawing.PointF point = origin;

        // The loop visits TickCount + 1 positions, so both depth ends get a tick mark.
        for (int index = 0; index <= TickCount; index++)
        {
            if (OwnerAxis.lar() != TickMark.None)
            {
                float tickStart = point.X;
                float tickEnd = point.X;
                // Cross spans kxd.ᜑ() on both sides of the point. Inside points away from the
                // label side and Outside points toward it, so the sign flips with LabelsOnRight.
                switch (OwnerAxis.lar())
                {
                    case TickMark.Cross:
                        tickStart += kxd.ᜑ();
                        tickEnd -= kxd.ᜑ();
                        break;
                    case TickMark.Inside:
                        tickStart += LabelsOnRight ? -kxd.ᜑ() : kxd.ᜑ();
                        break;
                    case TickMark.Outside:
                        tickStart += LabelsOnRight ? kxd.ᜑ() : -kxd.ᜑ();
                        break;
                }
                ᜀ(new System.Drawing.PointF(tickStart, point.Y), new System.Drawing.PointF(tickEnd, point.Y), kxd.ᜅ());
            }

            System.Drawing.PointF previous = point;
            point = step.ᜀ(point);
            if (index % LabelInterval == 0)
            {
                // With ᜁ() == 0 the label order is reversed. With 4 items, tick 0 takes label 3.
                // The final pass gives -1, or 4 when not reversed, and DrawTickLabel rejects both,
                // so the closing tick has no label.
                int labelIndex = OwnerAxis.ᜈ().ᜁ() == 0 ? kxo.ᜏ().Count - (index + 1) : index;
                DrawTickLabel(labelIndex, previous, point);
            }
        }
    }

    protected override void DrawGridLines()
    {
        if (OwnerAxis == null || OwnerAxis.lao())
        {
            return;
        }

        // A NaN major unit becomes 1, and a NaN minor unit becomes half of the major unit. Minor
        // depth lines are drawn before major ones, then the base grid.
        double majorUnit = double.IsNaN(OwnerAxis.ᜊ()) ? 1d : OwnerAxis.ᜊ();
        double minorUnit = double.IsNaN(OwnerAxis.ᜟ()) ? majorUnit / 2d : OwnerAxis.ᜟ();

        if (OwnerAxis.ᜧ() != null)
        {
            DrawDepthGridLines(OwnerAxis.ᜧ(), minorUnit, false);
        }
        if (OwnerAxis.laq() != null)
        {
            DrawDepthGridLines(OwnerAxis.laq(), majorUnit, true);
        }
        base.DrawGridLines();
    }

    /// <summary>
    /// Repeats the front floor edge and the front vertical edge, moving both by offset times unit
    /// on each pass.
    /// </summary>
    private void DrawDepthGridLines(PlotSegment lineStyle, double unit, bool isMajor)
    {
        if (lineStyle == null)
        {
            return;
        }

        TransformMatrix step = new TransformMatrix();
        step.ᜀ(offsetX * (float)unit, -offsetY * (float)unit);
        System.Drawing.PointF horizontalStart = ScalePoint(kxc.ᜬ().ᜋ(), kxd.ᜬ().ᜄ());
        System.Drawing.PointF horizontalEnd = ScalePoint(kxc.ᜬ().ᜈ(), kxd.ᜬ().ᜄ());
        System.Drawing.PointF verticalStart = ScalePoint(kxc.ᜬ().ᜄ(), kxd.ᜬ().ᜋ());
        System.Drawing.PointF verticalEnd = ScalePoint(kxc.ᜬ().ᜄ(), kxd.ᜬ().ᜈ());
        // The count is truncated. With TickCount 5 and unit 2 this gives 2, so lines are drawn at
        // depth 0, 2 and 4. With unit 0.5 it gives 10, which is 11 positions.
        int count = (int)(TickCount / unit);

        for (int index = 0; index <= count; index++)
        {
            ᜀ(horizontalStart, horizontalEnd, lineStyle, isMajor);
            ᜀ(verticalStart, verticalEnd, lineStyle, isMajor);
            horizontalStart = step.ᜀ(horizontalStart);
            horizontalEnd = step.ᜀ(horizontalEnd);
            verticalStart = step.ᜀ(verticalStart);
            verticalEnd = step.ᜀ(verticalEnd);
        }
    }

    /// <summary>
    /// Uses ᜯ() when kxe is true and kxk() otherwise, divides it by kxo.gfd(), and passes the
    /// result to ChartMath.ᜀ to get the depth for SetOffsets.
    /// </summary>
    protected virtual void ApplyTransform()
    {
        float length = kxe ? ᜯ() : kxk();
        float unitLength = length / kxo.gfd();
        float depth = ChartMath.ᜀ(kxo, unitLength, Options.ᜃ());
        SetOffsets(depth);
    }

    /// <summary>
    /// Splits the depth by the sine of each angle: EndAngle gives X and RotationAngle gives Y.
    /// </summary>
    protected void SetOffsets(float depth)
    {
        offsetX = depth * (float)Math.Sin(AngleConverter.ᜅ(EndAngle));
        offsetY = depth * (float)Math.Sin(AngleConverter.ᜅ(RotationAngle));
        // Scales both offsets by one ratio, so the direction is kept. With MaxDepthOffset 30 and
        // offsetY -60, the ratio is 0.5, giving offsetY -30 and half of offsetX.
        if (Math.Abs(MaxDepthOffset) < Math.Abs(offsetY))
        {
            float ratio = MaxDepthOffset / Math.Abs(offsetY);
            offsetY *= ratio;
            offsetX *= ratio;
        }
    }

    /// <summary>
    /// Adds the label width on the label side. It also adds offset times TickCount on the side the
    /// depth points to, so a negative offsetX of -4 with 5 ticks adds 20 to kwy.
    /// </summary>
    private void AddLabelMargins()
    {
        float width = ShowsDepthLabels ? LabelWidth : 0f;
        if (LabelsOnRight)
        {
            kwz += width;
        }
        else
        {
            kwy += width;
        }

        if (offsetX > 0f)
        {
            // The exact mirror of AddLabelMargins. MeasurePlotMargins calls it before
            // ApplyTransform, so it subtracts what the old offsets added and the margins are not
            // counted twice.
            kwz += offsetX * TickCount;
        }
        else
        {
            kwy -= offsetX * TickCount;
        }
    }

    private void RemoveLabelMargins()
    {
        float width = ShowsDepthLabels ? LabelWidth : 0f;
        if (LabelsOnRight)
        {
            kwz -= width;
        }
        else
        {
            kwy -= width;
        }

        if (offsetX > 0f)
        {
            kwz -= offsetX * TickCount;
        }
        else
        {
            kwy += offsetX * TickCount;
        }
    }

    /// <summary>
    /// A positive offsetY moves the depth upward, so it grows kxa. Otherwise the negative value is
    /// subtracted, which grows kxb.
    /// </summary>
    private void AddDepthToVerticalMargins()
    {
        if (offsetY > 0f)
        {
            kxa += offsetY * TickCount;
            return;
        }
        kxb -= offsetY * TickCount;
    }

    private void EnsureMinimumMargins()
    {
        kwy = Math.Max(kwy, MinLeftMargin);
        kwz = Math.Max(kwz, MinRightMargin);
        kxa = Math.Max(kxa, MinTopMargin);
        kxb = Math.Max(kxb, MinBottomMargin);
    }

    /// <summary>
    /// All three callers pass true for useWallFill. The quad is closed, filled from fill and style,
    /// and added to kxf.ᜅ().
    /// </summary>
    private Brush CreateWall(System.Drawing.PointF first, System.Drawing.PointF second, System.Drawing.PointF third, System.Drawing.PointF fourth, PlotSegment fill, ChartStyle style, bool useWallFill)
    {
        Brush wall = Brush.ᜀ(new System.Drawing.PointF[] { first, second, third, fourth }, true);
        if (useWallFill)
        {
            ChartMath.ᜀ(wall, fill, style, (sprὯ)kxf.ᜄ().ᜎ(), 0);
        }
        else
        {
            ChartMath.ᜀ(wall, fill, style, (sprὯ)kxf.ᜄ().inj(), 0);
        }
        kxf.ᜅ().ᜁ((IElement)wall);
        return wall;
    }

    /// <summary>
    /// Skips the label when depth labels are hidden or the index is outside the item list.
    /// </summary>
    private void DrawTickLabel(int index, System.Drawing.PointF start, System.Drawing.PointF end)
    {
        if (!ShowsDepthLabels)
        {
            return;
        }
        if (index < 0 || index >= kxo.ᜏ().Count)
        {
            return;
        }

        sprỚ label = CreateLabel((TickItem)kxo.ᜏ()[index]);
        float shift;
        // On the right, the label starts OwnerAxis.ᜆ() past the point. On the left, it is shifted
        // back by its own width plus that gap, so its right edge ends the same distance away.
        if (LabelsOnRight)
        {
            shift = OwnerAxis.ᜆ();
        }
        else
        {
            System.Drawing.RectangleF labelBounds = label.ᜂ();
            shift = -(labelBounds.Width + OwnerAxis.ᜆ());
        }

        // For example, start (100,50), end (110,40) and shift 6 give the midpoint (105,45) and x
        // 111. The label is then raised by half its height, so it is centred on y 45.
        System.Drawing.PointF position = IsStaggered
            ? new System.Drawing.PointF(start.X + shift, start.Y)
            : new System.Drawing.PointF((start.X + end.X) / 2f + shift, (start.Y + end.Y) / 2f);

        TransformMatrix transform = label.ᜃ().ᜀ();
        System.Drawing.RectangleF size = label.ᜂ();
        transform.ᜀ(position.X, position.Y - size.Height / 2f);
        kxf.ᜅ().ᜁ((IElement)label.ᜃ());
    }

    /// <summary>
    /// Builds every tick label only to read its width. With no items it returns 0.
    /// </summary>
    private float MeasureMaxLabelWidth()
    {
        float maxWidth = 0f;
        foreach (TickItem item in kxo.ᜏ())
        {
            sprỚ label = CreateLabel(item);
            System.Drawing.RectangleF labelBounds = label.ᜂ();
            maxWidth = Math.Max(maxWidth, labelBounds.Width);
        }
        return maxWidth;
    }

    private sprỚ CreateLabel(TickItem item)
    {
        FormatSpec format = ChartMath.ᜃ(item.ᜇ());
        return sprỚ.ᜀ(format, OwnerAxis.law(), OwnerAxis.ᜅ(), kxf.ᜄ().ᜑ().ᜁ(), kxf.ᜄ().ᜑ().ᜀ(), kxf.ᜈ(), kxf, (sprὯ)kxf.ᜄ().ᜊ(), false);
    }

    internal float OffsetX
    {
        get { return offsetX; }
    }

    internal float OffsetY
    {
        get { return offsetY; }
    }

    /// <summary>
    /// The owner axis is looked up by the integer AxIdZ attribute of kxo.
    /// </summary>
    internal AxisModel OwnerAxis
    {
        get { return kxp.ᜈ().ᜀ((int)kxo.ᜐ().ᜀ(DmlChartAttrs.AxIdZ)); }
    }

    /// <summary>
    /// Negates Y so that a positive offsetY moves points up in the y-down coordinates that
    /// GetBounds also assumes.
    /// </summary>
    private TransformMatrix DepthTransform
    {
        get
        {
            if (TransformMatrix.ᜁ(depthTransform, (TransformMatrix)null))
            {
                depthTransform = new TransformMatrix();
                depthTransform.ᜀ(offsetX * TickCount, -offsetY * TickCount);
            }
            return depthTransform;
        }
    }

    /// <summary>
    /// Falls back to 1 when there is no owner axis; otherwise it is the item count of kxo.ᜏ().
    /// </summary>
    protected virtual int TickCount
    {
        get
        {
            if (OwnerAxis == null)
            {
                return 1;
            }
            return kxo.ᜏ().Count;
        }
    }

    protected virtual bool IsStaggered
    {
        get { return false; }
    }

    protected virtual int RotationAngle
    {
        get { return Options.ᜄ(); }
    }

    protected virtual int EndAngle
    {
        get { return Options.ᜁ(); }
    }

    protected ChartOptions Options
    {
        get { return kxp.ᜄ(); }
    }

    /// <summary>
    /// Caps the total vertical depth at three quarters of kxk(). With kxk() = 200 and 5 ticks, each
    /// step is limited to 30 and the total to 150.
    /// </summary>
    private float MaxDepthOffset
    {
        get { return kxk() * 3f / 4f / TickCount; }
    }

    /// <summary>
    /// The side the depth points toward needs the absolute offset times TickCount; the other side
    /// falls back to ᜰ(). For vertical margins, a positive offsetY points up and kxl() is the
    /// fallback.
    /// </summary>
    private float MinLeftMargin
    {
        get
        {
            if (!(offsetX > 0f))
            {
                return Math.Abs(offsetX * TickCount);
            }
            return ᜰ();
        }
    }

    private float MinRightMargin
    {
        get
        {
            if (!(offsetX < 0f))
            {
                return Math.Abs(offsetX * TickCount);
            }
            return ᜰ();
        }
    }

    private float MinTopMargin
    {
        get
        {
            if (!(offsetY < 0f))
            {
                return Math.Abs(offsetY * TickCount);
            }
            return kxl();
        }
    }

    private float MinBottomMargin
    {
        get
        {
            if (!(offsetY > 0f))
            {
                return Math.Abs(offsetY * TickCount);
            }
            return kxl();
        }
    }

    private sprᨗ FloorStyle
    {
        get { return kxp.ᜌ(); }
    }

    private sprᨗ BackWallStyle
    {
        get { return kxp.ᜇ(); }
    }

    private sprᨗ SideWallStyle
    {
        get { return kxp.ᜆ(); }
    }

    /// <summary>
    /// Depth labels go on the right when EndAngle is below 180, which also picks the tick direction
    /// and the margin sides.
    /// </summary>
    private bool LabelsOnRight
    {
        get { return EndAngle < 180; }
    }

    private float LabelWidth
    {
        get
        {
            if (!labelWidthMeasured)
            {
                labelWidth = MeasureMaxLabelWidth();
                labelWidthMeasured = true;
            }
            return labelWidth;
        }
    }

    /// <summary>
    /// Depth labels are hidden when RotationAngle is negative, when there is no owner axis, or when
    /// either ᜀ() or lao() on that axis is true.
    /// </summary>
    private bool ShowsDepthLabels
    {
        get
        {
            if (RotationAngle < 0)
            {
                return false;
            }
            if (OwnerAxis == null)
            {
                return false;
            }
            if (OwnerAxis.ᜀ())
            {
                return false;
            }
            return !OwnerAxis.lao();
        }
    }

    private int LabelInterval
    {
        get { return ChartMath.ᜀ(offsetY, OwnerAxis.law(), kxf); }
    }
}
