/*
 * Lays out and draws the depth dimension of a 3D chart plane. Each item of ucf.ioc() gets one
 * depth step, a screen offset (udh, udi) sized from the bar width and the view angles. The layout
 * overrides compute that step and then widen the margins ubm, ubn, ubo and ubp so the plot plus
 * its whole depth fits, and GetBounds reports the widened rectangle. DepthTransform moves any
 * front-plane point back by the full depth, and the drawing code uses it for the wall and floor
 * quads, the front-to-back gridlines and the shifted tick marks. Depth ticks and labels are drawn
 * by walking the floor edge one step at a time.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using System.Drawing;
using LanvoDex.General.Paper.Drawing;
using System.Drawing.Drawing2D;
using System;
internal partial class ChartAxisRenderer : ChartPlaneRenderer
{
    internal ChartAxisRenderer(ChartHost2 host, AxisContext axisContext, RenderContext context, RectangleF bounds, bool flag) : base(host, axisContext, context, bounds, flag)
    {
        // EnsureMinimumMargins reads udh, udi and DepthCount as they stand when the object is
        // constructed.
        ChartState.aaff();
        EnsureMinimumMargins();
    }

    /// <summary>
    /// The four front corners come from the low and high ends (rbb, rba) of both axes, and
    /// DepthTransform gives each one a back copy. The back wall joins the back corners, and the
    /// side wall joins the left front edge to its back copy. The floor is a strip along one axis at
    /// that axis's rbe value. A null setting skips its plane.
    /// </summary>
    public override void LayoutLabels()
    {
        PointF bottomLeft = ToScreenPoint(ubq.ShapeProperties.rbb(), ubr.ShapeProperties.rbb());
        PointF bottomRight = ToScreenPoint(ubq.ShapeProperties.rba(), ubr.ShapeProperties.rbb());
        PointF topLeft = ToScreenPoint(ubq.ShapeProperties.rbb(), ubr.ShapeProperties.rba());
        PointF topRight = ToScreenPoint(ubq.ShapeProperties.rba(), ubr.ShapeProperties.rba());

        PointF backBottomLeft = DepthTransform.akpo(bottomLeft);
        PointF backBottomRight = DepthTransform.akpo(bottomRight);
        PointF backTopLeft = DepthTransform.akpo(topLeft);
        PointF backTopRight = DepthTransform.akpo(topRight);

        if (BackWall != null)
        {
            TextElement backWall = AddPlane(backBottomLeft, backBottomRight, backTopRight, backTopLeft, BackWall.aklq(), BackWall.aklp(), true);
            backWall.ihx(ShapeMath.aoep(backWall.ihy(), 100f));
        }
        if (SideWall != null)
        {
            TextElement sideWall = AddPlane(bottomLeft, topLeft, backTopLeft, backBottomLeft, SideWall.aklq(), SideWall.aklp(), true);
            sideWall.ihx(ShapeMath.aoep(sideWall.ihy(), 50f));
        }

        PointF floorStart;
        PointF floorEnd;
        // ubs picks the floor's axis, matching ComputeScale's choice between ubz() and uca(). When
        // true, the floor runs across ubq's range at ubr's rbe; otherwise it runs along ubr's
        // range at ubq's rbe.
        if (ubs)
        {
            floorStart = ToScreenPoint(ubq.ShapeProperties.rbb(), ubr.ShapeProperties.rbe());
            floorEnd = ToScreenPoint(ubq.ShapeProperties.rba(), ubr.ShapeProperties.rbe());
        }
        else
        {
            floorStart = ToScreenPoint(ubq.ShapeProperties.rbe(), ubr.ShapeProperties.rbb());
            floorEnd = ToScreenPoint(ubq.ShapeProperties.rbe(), ubr.ShapeProperties.rba());
        }
        PointF backFloorStart = DepthTransform.akpo(floorStart);
        PointF backFloorEnd = DepthTransform.akpo(floorEnd);

        if (Floor != null)
        {
            TextElement floor = AddPlane(floorStart, floorEnd, backFloorEnd, backFloorStart, Floor.aklq(), Floor.aklp(), true);
            floor.ihx(ShapeMath.aoep(floor.ihy(), 75f));
        }
    }

    /// <summary>
    /// Grows the plot by the total depth toward the side the depth leans to. For example, udi 5,
    /// udh -4 and DepthCount 3 give y = ubo - 15 and height = uca() + 15, x = ubm - 12 and width =
    /// ubz() + 12.
    /// </summary>
    public override RectangleF GetBounds()
    {
        float x;
        float y;
        float width;
        float height;

        if (udi > 0)
        {
            y = ubo - udi * DepthCount;
        }
        else
        {
            y = ubo;
        }
        if (udh < 0)
        {
            x = ubm + udh * DepthCount;
        }
        else
        {
            x = ubm;
        }
        width = ubz() + Math.Abs(udh) * DepthCount;
        height = uca() + Math.Abs(udi) * DepthCount;

        return new RectangleF(x, y, width, height);
    }

    internal TransformMatrix CreateOffsetMatrix(int index, int gapPercent)
    {
        // gapPercent / 100f keeps the fraction: 0 gives a divisor of 1, 150 gives 2.5. A gap of 150
        // with udh 10 gives 10 / 2.5 * 0.75 + 10 * index, so 3 + 10 * index.
        float offsetX = udh / (1 + gapPercent / 100f) * (gapPercent / 200f) + udh * index;
        float offsetY = udi / (1 + gapPercent / 100f) * (gapPercent / 200f) + udi * index;
        TransformMatrix matrix = new TransformMatrix();
        // Y is negated so that a positive udi moves up the screen, which is what GetBounds assumes
        // when it raises y for udi > 0.
        matrix.akpo(offsetX, -offsetY);
        return matrix;
    }

    internal TransformMatrix CreateScaleMatrix(int gapPercent)
    {
        // The divisor is the same as in CreateOffsetMatrix, so both matrices agree for a given
        // gapPercent.
        float offsetX = udh / (1 + gapPercent / 100f);
        float offsetY = udi / (1 + gapPercent / 100f);
        TransformMatrix matrix = new TransformMatrix();
        matrix.akpo(offsetX, -offsetY);
        return matrix;
    }

    protected override void LayoutPrimaryAxis()
    {
        // ApplyDepthMargins reads udh, so ComputeScale has to run first.
        base.LayoutPrimaryAxis();
        ComputeScale();
        ApplyDepthMargins();
    }

    protected override void LayoutSecondaryAxis()
    {
        base.LayoutSecondaryAxis();
        // This subtracts what ApplyDepthMargins added for the current udh, so it must come before
        // ComputeScale changes udh. Otherwise the wrong amount would be taken off.
        RemoveDepthMargins();
        ComputeScale();
        ApplyDepthMargins();
        ApplyVerticalDepthMargin();
    }

    protected override PageObject BuildPrimaryTickMarks()
    {
        PageObject tickMarks = base.BuildPrimaryTickMarks();
        // A negative start angle suppresses depth ticks and labels elsewhere too. Here it calls
        // ihp() on bottom-axis ticks, while top-axis ticks get a fresh target matrix that is
        // combined with DepthTransform.
        if (GetStartAngle < 0 && ubq.Position == AxisPosition.Bottom)
        {
            tickMarks.ihp();
        }
        if (ubq.Position == AxisPosition.Top)
        {
            tickMarks.SetTarget(new TransformMatrix());
            tickMarks.GetTarget().akpq(DepthTransform);
        }
        return tickMarks;
    }

    protected override PageObject BuildSecondaryTickMarks()
    {
        PageObject tickMarks = base.BuildSecondaryTickMarks();
        bool shift;
        // Ticks are shifted only when the axis sits on the side the depth leans toward: the right
        // side when facing right (end angle below 180), and the left side otherwise.
        if (GetEndAngle < 180)
        {
            shift = ubr.Position == AxisPosition.Right;
        }
        else
        {
            shift = ubr.Position == AxisPosition.Left;
        }
        if (shift)
        {
            tickMarks.SetTarget(new TransformMatrix());
            tickMarks.GetTarget().akpq(DepthTransform);
        }
        return tickMarks;
    }

    protected override void DrawAxisLine(ChartAxis2 axis, PointF start, PointF end, bool verticalLines, bool isMajor)
    {
        DataPoint[] points;
        if (isMajor)
        {
            points = axis.ShapeProperties.rax();
        }
        else
        {
            points = axis.ShapeProperties.ray();
        }
        AxisLine line;
        if (isMajor)
        {
            line = axis.MajorGridlines;
        }
        else
        {
            line = axis.MinorGridlines;
        }
        for (int index = 0; index < points.Length; index++)
        {
            DataPoint point = points[index];
            // The same wbs() value is given for both coordinates, and only the coordinate across
            // the gridline's direction is kept. The other coordinate comes from start and end.
            PointF position = ToScreenPoint(point.wbs(), point.wbs());
            PointF frontStart;
            PointF frontEnd;
            if (verticalLines)
            {
                frontStart = new PointF(position.X, start.Y);
                frontEnd = new PointF(position.X, end.Y);
            }
            else
            {
                frontStart = new PointF(start.X, position.Y);
                frontEnd = new PointF(end.X, position.Y);
            }
            PointF backStart = DepthTransform.akpo(frontStart);
            PointF backEnd = DepthTransform.akpo(frontEnd);
            // For a vertical axis seen from 180 degrees or more, the gridline runs along the back
            // plane and then to the front end. Otherwise it runs from the front start along the
            // back plane.
            if (axis.IsVertical && GetEndAngle >= 180)
            {
                __n4e07408562bedb8b60ce05c1(new PointF[] { backStart, backEnd, frontEnd }, line, isMajor);
            }
            else
            {
                __n4e07408562bedb8b60ce05c1(new PointF[] { frontStart, backStart, backEnd }, line, isMajor);
            }
        }
    }

    /// <summary>
    /// Draws one short horizontal tick per depth boundary, starting at the floor edge's right end
    /// when facing right and its left end otherwise. Each step moves by (udh, -udi), and the tick
    /// label is placed between the previous and the new position.
    /// </summary>
    protected override void DrawTickMarks()
    {
        if (GetStartAngle < 0)
        {
            return;
        }
        if (CurrentAxis == null || CurrentAxis.IsReversed)
        {
            return;
        }
        PointF first = ToScreenPoint(ubq.ShapeProperties.rbb(), ubr.ShapeProperties.rbe());
        PointF second = ToScreenPoint(ubq.ShapeProperties.rba(), ubr.ShapeProperties.rbe());
        PointF leftPoint;
        PointF rightPoint;
        if (first.X < second.X)
        {
            leftPoint = first;
        }
        else
        {
            leftPoint = second;
        }
        if (first.X > second.X)
        {
            rightPoint = first;
        }
        else
        {
            rightPoint = second;
        }
        PointF start;
        if (FacesRight)
        {
            start = rightPoint;
        }
        else
        {
            start = leftPoint;
        }
        TransformMatrix step = new TransformMatrix();
        step.akpo(udh, -udi);
        PointF current = start;
        // The loop runs DepthCount + 1 times to mark both ends. On the last pass the label index
        // equals Count, or -1 under MaxMin, so DrawTickLabel rejects it.
        for (int index = 0; index <= DepthCount; index++)
        {
            if (CurrentAxis.MajorTickMark != TickMark.None)
            {
                float outer = current.X;
                float inner = current.X;
                // Cross spans a quarter length each side. Inside points toward the plot, to the
                // left when facing right, and Outside points away. Any other value gives a
                // zero-length tick.
                switch (CurrentAxis.MajorTickMark)
                {
                    case TickMark.Cross:
                        outer += ubr.QuarterLength;
                        inner -= ubr.QuarterLength;
                        break;
                    case TickMark.Inside:
                        outer += FacesRight ? -ubr.QuarterLength : ubr.QuarterLength;
                        break;
                    case TickMark.Outside:
                        outer += FacesRight ? ubr.QuarterLength : -ubr.QuarterLength;
                        break;
                }
                __nd4735e3a265e16eee03f5971(new PointF(outer, current.Y), new PointF(inner, current.Y), ubr.AxisLine);
            }

            PointF previous = current;
            current = step.akpo(current);

            if (index % LabelStep == 0)
            {
                int labelIndex;
                // MaxMin numbers the labels from the far end. With Count 3, index 0 maps to label
                // 2 and index 2 maps to label 0.
                if (CurrentAxis.Scaling.agwi() == Orientation.MaxMin)
                {
                    labelIndex = ucf.ioc().Count - (index + 1);
                }
                else
                {
                    labelIndex = index;
                }
                DrawTickLabel(labelIndex, previous, current);
            }
        }
    }

    /// <summary>
    /// A NaN major unit defaults to 1, and a NaN minor unit defaults to half the major unit. Minor
    /// gridlines are drawn before major ones, so the major lines are drawn over them. The base
    /// drawing runs last.
    /// </summary>
    protected override void __nd59eced1ded07f84c145592f()
    {
        if (CurrentAxis == null || CurrentAxis.IsReversed)
        {
            return;
        }
        double majorUnit;
        if (double.IsNaN(CurrentAxis.MajorUnit))
        {
            majorUnit = 1;
        }
        else
        {
            majorUnit = CurrentAxis.MajorUnit;
        }
        double minorUnit;
        if (double.IsNaN(CurrentAxis.MinorUnit))
        {
            minorUnit = majorUnit / 2;
        }
        else
        {
            minorUnit = CurrentAxis.MinorUnit;
        }
        if (CurrentAxis.MinorGridlines != null)
        {
            DrawDepthGridlines(CurrentAxis.MinorGridlines, minorUnit, false);
        }
        if (CurrentAxis.MajorGridlines != null)
        {
            DrawDepthGridlines(CurrentAxis.MajorGridlines, majorUnit, true);
        }
        base.__nd59eced1ded07f84c145592f();
    }

    /// <summary>
    /// Draws pairs of lines, one across the floor and one up the wall, stepping back by unit depth
    /// steps each time.
    /// </summary>
    private void DrawDepthGridlines(AxisLine line, double unit, bool isMajor)
    {
        if (line != null)
        {
            TransformMatrix step = new TransformMatrix();
            step.akpo(udh * (float)unit, -udi * (float)unit);
            PointF horizontalStart = ToScreenPoint(ubq.ShapeProperties.rbb(), ubr.ShapeProperties.rbe());
            PointF horizontalEnd = ToScreenPoint(ubq.ShapeProperties.rba(), ubr.ShapeProperties.rbe());
            PointF verticalStart = ToScreenPoint(ubq.ShapeProperties.rbe(), ubr.ShapeProperties.rbb());
            PointF verticalEnd = ToScreenPoint(ubq.ShapeProperties.rbe(), ubr.ShapeProperties.rba());
            // For example, DepthCount 3 with unit 0.5 gives count 6, and the loop then draws 7
            // pairs at steps 0 through 6. That spans the front plane to the back plane.
            int count = (int)(DepthCount / unit);
            int index = 0;
            while (index <= count)
            {
                __nd4735e3a265e16eee03f5971(horizontalStart, horizontalEnd, line, isMajor);
                __nd4735e3a265e16eee03f5971(verticalStart, verticalEnd, line, isMajor);
                horizontalStart = step.akpo(horizontalStart);
                horizontalEnd = step.akpo(horizontalEnd);
                verticalStart = step.akpo(verticalStart);
                verticalEnd = step.akpo(verticalEnd);
                index += 1;
            }
        }
    }

    /// <summary>
    /// The length along the category axis, divided by ucf.ioi(), gives a slot size. FormatHelper
    /// turns that into a bar width, which becomes the length of one depth step.
    /// </summary>
    protected virtual void ComputeScale()
    {
        float length;
        if (ubs)
        {
            length = ubz();
        }
        else
        {
            length = uca();
        }
        float size = length / ucf.ioi();
        float width = FormatHelper.ComputeBarWidth(ucf, size, ChartState.aafb());
        SetDirection(width);
    }

    protected void SetDirection(float length)
    {
        // udh follows the end angle and udi the start angle, each scaled by the same length.
        udh = length * (float)Math.Sin(MathHelper2.aizb(GetEndAngle));
        udi = length * (float)Math.Sin(MathHelper2.aizb(GetStartAngle));

        // The rule is |udi| <= MaxDepthStep, and both parts are scaled by the same factor so the
        // direction is kept. For example, MaxDepthStep 50 with udi 80 and udh 40 gives a factor of
        // 0.625, so udi becomes 50 and udh becomes 25.
        if (Math.Abs(MaxDepthStep) < Math.Abs(udi))
        {
            float factor = MaxDepthStep / Math.Abs(udi);
            udi *= factor;
            udh *= factor;
        }
    }

    /// <summary>
    /// The label width goes on the side the labels face. The total depth goes on the side udh
    /// points to: with udh -4 and DepthCount 3, ubm grows by 12.
    /// </summary>
    private void ApplyDepthMargins()
    {
        float labelWidth;
        if (HasDepthLabels)
        {
            labelWidth = LabelWidth;
        }
        else
        {
            labelWidth = 0f;
        }
        if (FacesRight)
        {
            ubn += labelWidth;
        }
        else
        {
            ubm += labelWidth;
        }
        if (udh > 0)
        {
            ubn += udh * DepthCount;
        }
        else
        {
            ubm -= udh * DepthCount;
        }
    }

    /// <summary>
    /// This is the exact inverse of ApplyDepthMargins for the same udh. LabelWidth is cached, so
    /// the same width is removed.
    /// </summary>
    private void RemoveDepthMargins()
    {
        float labelWidth;
        if (HasDepthLabels)
        {
            labelWidth = LabelWidth;
        }
        else
        {
            labelWidth = 0f;
        }
        if (FacesRight)
        {
            ubn -= labelWidth;
        }
        else
        {
            ubm -= labelWidth;
        }
        if (udh > 0)
        {
            ubn -= udh * DepthCount;
        }
        else
        {
            ubm += udh * DepthCount;
        }
    }

    /// <summary>
    /// Adds the vertical depth to the top when udi is positive, since the depth then rises, and to
    /// the bottom otherwise.
    /// </summary>
    private void ApplyVerticalDepthMargin()
    {
        if (udi > 0)
        {
            ubo += udi * DepthCount;
        }
        else
        {
            ubp -= udi * DepthCount;
        }
    }

    /// <summary>
    /// Each margin is raised to at least the depth it must hold, or to ucc() or ucb() on the side
    /// the depth does not lean toward. A margin is never lowered.
    /// </summary>
    private void EnsureMinimumMargins()
    {
        ubm = Math.Max(ubm, MinLeftMargin);
        ubn = Math.Max(ubn, MinRightMargin);
        ubo = Math.Max(ubo, MinTopMargin);
        ubp = Math.Max(ubp, MinBottomMargin);
    }

    /// <summary>
    /// Builds a closed quad in the order the corners are given, formats it with the line and pen
    /// settings, and adds it to ubt.agtv(). useFill picks the series object passed to the
    /// formatter, and every caller here passes true.
    /// </summary>
    private TextElement AddPlane(PointF first, PointF second, PointF third, PointF fourth, AxisLine line, PenStyle pen, bool useFill)
    {
        TextElement plane = TextElement.ihx(new PointF[4] { first, second, third, fourth }, true);
        if (useFill)
        {
            FormatHelper.UpdateSeriesValues(plane, line, pen, (SeriesBase)ubt.agtw().oga(), 0);
        }
        else
        {
            FormatHelper.UpdateSeriesValues(plane, line, pen, (SeriesBase)ubt.agtw().ogl(), 0);
        }
        ubt.agtv().iho(plane);
        return plane;
    }

    /// <summary>
    /// Indices outside the label list are ignored, which covers the extra pass of the tick loop.
    /// </summary>
    private void DrawTickLabel(int index, PointF start, PointF end)
    {
        if (!HasDepthLabels)
        {
            return;
        }
        if (index < 0 || index >= ucf.ioc().Count)
        {
            return;
        }
        RenderResult label = CreateLabel((ActionBuilder)ucf.ioc()[index]);
        // Facing right, the label starts OffsetLength to the right of the tick. Otherwise it is
        // moved left by its own width plus OffsetLength, so its right edge sits OffsetLength from
        // the tick.
        float offset;
        if (FacesRight)
        {
            offset = CurrentAxis.OffsetLength;
        }
        else
        {
            RectangleF bounds = label.Bounds;
            offset = -(bounds.Width + CurrentAxis.OffsetLength);
        }
        PointF position;
        // This is this class's virtual IsReversed, not CurrentAxis.IsReversed, and here it is
        // always false. When it is true, the label sits at the step's start rather than at its
        // midpoint.
        if (IsReversed)
        {
            position = new PointF(start.X + offset, start.Y);
        }
        else
        {
            position = new PointF((start.X + end.X) / 2f + offset, (start.Y + end.Y) / 2f);
        }
        TransformMatrix target = label.Layer.GetTarget();
        float x = position.X;
        float y = position.Y;
        RectangleF labelBounds = label.Bounds;
        // Subtracting half the height centers the label vertically on the point.
        target.akpo(x, y - labelBounds.Height / 2f);
        ubt.agtv().iho(label.Layer);
    }

    /// <summary>
    /// Returns the widest label, or 0 when there are no labels. Every label is built in full just
    /// to measure it.
    /// </summary>
    private float MeasureMaxLabelWidth()
    {
        float width = 0;
        foreach (ActionBuilder builder in ucf.ioc())
        {
            RenderResult label = CreateLabel(builder);
            RectangleF bounds = label.Bounds;
            width = Math.Max(width, bounds.Width);
        }
        return width;
    }

    /// <summary>
    /// A new RenderResult is built on each call, so measuring and drawing each create their own
    /// label.
    /// </summary>
    private RenderResult CreateLabel(ActionBuilder builder)
    {
        ChartContext2 text = FormatHelper.BuildFromString(builder.apvc());
        return RenderResult.Create(text, CurrentAxis.Measure, CurrentAxis.AxisLine, ubt.agtw().ofq().oem(), ubt.agtw().ofq().oep(), ubt.aguc(), ubt, (SeriesBase)ubt.agtw().ofu(), false);
    }

    internal float DeltaX
    {
        get { return udh; }
    }

    internal float DeltaY
    {
        get { return udi; }
    }

    internal ChartAxis2 CurrentAxis
    {
        // Looks up the axis whose id is the AxIdZ attribute. This is done again on every access.
        get { return ucg.agvb().apvl((int)ucf.iog().amqi(DmlChartAttrs.AxIdZ)); }
    }

    private TransformMatrix DepthTransform
    {
        // Built lazily on first use as one translation by the full depth. It is then reused, so it
        // keeps the udh and udi that held when it was first read.
        get
        {
            if (TransformMatrix.akpq(udg, null))
            {
                udg = new TransformMatrix();
                udg.akpo(udh * DepthCount, -udi * DepthCount);
            }
            return udg;
        }
    }

    protected virtual int DepthCount
    {
        // Gives one depth step per item in ucf.ioc() when an axis is found, and 1 otherwise.
        get
        {
            if (CurrentAxis != null)
            {
                return ucf.ioc().Count;
            }
            return 1;
        }
    }

    protected virtual bool IsReversed
    {
        get { return false; }
    }

    protected virtual int GetStartAngle
    {
        get { return ChartState.aafd(); }
    }

    protected virtual int GetEndAngle
    {
        get { return ChartState.aafg(); }
    }

    protected ChartConfig ChartState
    {
        get { return ucg.agvc(); }
    }

    private float MaxDepthStep
    {
        // This keeps the total vertical depth within three quarters of uca(). For example, uca()
        // 200 and DepthCount 3 allow 50 per step.
        get { return uca() * 3f / 4f / DepthCount; }
    }

    private float MinLeftMargin
    {
        // When udh <= 0, the depth leans left, so the left margin must hold |udh| * DepthCount.
        // When udh is 0, both side minimums are 0.
        get
        {
            if (udh <= 0)
            {
                return Math.Abs(udh * DepthCount);
            }
            return ucc();
        }
    }

    private float MinRightMargin
    {
        get
        {
            if (udh >= 0)
            {
                return Math.Abs(udh * DepthCount);
            }
            return ucc();
        }
    }

    private float MinTopMargin
    {
        // When udi >= 0, the depth rises, so the top margin must hold it. This matches
        // ApplyVerticalDepthMargin.
        get
        {
            if (udi >= 0)
            {
                return Math.Abs(udi * DepthCount);
            }
            return ucb();
        }
    }

    private float MinBottomMargin
    {
        get
        {
            if (udi <= 0)
            {
                return Math.Abs(udi * DepthCount);
            }
            return ucb();
        }
    }

    private LabelSettings Floor
    {
        get { return ucg.aguy(); }
    }

    private LabelSettings BackWall
    {
        get { return ucg.agux(); }
    }

    private LabelSettings SideWall
    {
        get { return ucg.aguz(); }
    }

    private bool FacesRight
    {
        // Decides which side depth labels, margins and the tick start go on.
        get { return GetEndAngle < 180; }
    }

    private float LabelWidth
    {
        // udk marks udj as measured, so the widest label is measured only once.
        get
        {
            if (!udk)
            {
                udj = MeasureMaxLabelWidth();
                udk = true;
            }
            return udj;
        }
    }

    private bool HasDepthLabels
    {
        // Depth labels are shown only when the start angle is non-negative, an axis exists, it has
        // tick labels, and it is not reversed.
        get
        {
            if (GetStartAngle < 0)
            {
                return false;
            }
            if (CurrentAxis == null || CurrentAxis.HasNoTickLabels)
            {
                return false;
            }
            return !CurrentAxis.IsReversed;
        }
    }

    private int LabelStep
    {
        // Only every LabelStep-th depth step gets a label in DrawTickMarks.
        get { return FormatHelper.CountSteps(udi, CurrentAxis.Measure, ubt); }
    }
}
