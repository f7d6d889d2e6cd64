/*
 * Lays out and draws the depth dimension of a cartesian chart on top of CartesianAxisRenderer.
 * ComputeScale and SetDirection turn the rotation and ContentHeight angles into a per-slot offset,
 * depthDeltaX and depthDeltaY. The margin helpers, DepthTransform, walls, gridlines, ticks and
 * depth labels all reuse that offset. The margins must be adjusted in order: RemoveDepthMargins
 * has to undo exactly what AddDepthMargins added with the old deltas before the scale is
 * recomputed. The widest depth label is measured once and cached for every margin pass.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class AxisRenderer : CartesianAxisRenderer
{
    // Fields
    private Matrix2 depthTransform;
    /// <summary>
    /// Offset of one depth slot; the full depth extent is this value times DepthCount. Every step
    /// matrix built in this class negates the Y part.
    /// </summary>
    private float depthDeltaX;
    private float depthDeltaY;
    /// <summary>
    /// Set once by LabelWidth and never reset, so every margin pass adds and removes the same label
    /// width.
    /// </summary>
    private float cachedLabelWidth;
    private bool labelWidthComputed;

    // Methods
    internal AxisRenderer(
        ChartContext context,
        DataSeries series,
        ChartElement element,
        RectangleF bounds,
        bool flipped
        )
        : base(context, series, element, bounds, flipped)
    {
        // Margins are raised to their depth-based minimums as soon as the base constructor has
        // run.
        LayoutSettings().aadt();
        ApplyMinimumMargins();
    }

    public override void BuildWallShapes()
    {
        PointF pointA;
        PointF pointB;
        PointF pointC;
        PointF pointD;
        PointF pointE;
        PointF pointF;
        PointF pointG;
        PointF pointH;
        PointF floorStart;
        PointF floorEnd;
        PointF floorStartT;
        PointF floorEndT;

        // The four combinations of qzp and qzo on both axes give the front corners A to D, and E
        // to H are the same corners moved by the full depth offset.
        pointA = ValueToPoint(uaf.ugk().qzp(), uag.ugk().qzp());
        pointB = ValueToPoint(uaf.ugk().qzo(), uag.ugk().qzp());
        pointC = ValueToPoint(uaf.ugk().qzp(), uag.ugk().qzo());
        pointD = ValueToPoint(uaf.ugk().qzo(), uag.ugk().qzo());
        pointE = DepthTransform().aknx(pointA);
        pointF = DepthTransform().aknx(pointB);
        pointG = DepthTransform().aknx(pointC);
        pointH = DepthTransform().aknx(pointD);

        // CreateWall adds each shape as it builds it, so the back wall, side wall and floor are
        // added in that order. The corner order E, F, H, G walks around the quad instead of
        // crossing it.
        if (BackWallStyle() != null)
        {
            Annotation backWall = CreateWall(
                pointE,
                pointF,
                pointH,
                pointG,
                BackWallStyle().akjz(),
                BackWallStyle().akjy(),
                true);
            backWall.igr(ShapeZalnenor.aodf(backWall.igs(), 100f));
        }
        if (SideWallStyle() != null)
        {
            // A and C share uaf's qzp value, so this face joins that edge on the front plane to
            // its shifted copy.
            Annotation sideWall = CreateWall(
                pointA,
                pointC,
                pointG,
                pointE,
                SideWallStyle().akjz(),
                SideWallStyle().akjy(),
                true);
            sideWall.igr(ShapeZalnenor.aodf(sideWall.igs(), 50f));
        }

        // uah decides which axis the floor lies on: qzs is taken on uag when uah is set and on uaf
        // otherwise, and the other axis spans qzp to qzo.
        floorStart = uah
            ? ValueToPoint(uaf.ugk().qzp(), uag.ugk().qzs())
            : ValueToPoint(uaf.ugk().qzs(), uag.ugk().qzp());
        floorEnd = uah
            ? ValueToPoint(uaf.ugk().qzo(), uag.ugk().qzs())
            : ValueToPoint(uaf.ugk().qzs(), uag.ugk().qzo());
        floorStartT = DepthTransform().aknx(floorStart);
        floorEndT = DepthTransform().aknx(floorEnd);

        if (FloorStyle() != null)
        {
            Annotation floor = CreateWall(
                floorStart,
                floorEnd,
                floorEndT,
                floorStartT,
                FloorStyle().akjz(),
                FloorStyle().akjy(),
                true);
            floor.igr(ShapeZalnenor.aodf(floor.igs(), 75f));
        }
    }

    /// <summary>
    /// Grows the base rectangle toward the side the depth runs to. For example, depthDeltaX -5 with
    /// DepthCount 3 moves x left by 15 and adds 15 to the width.
    /// </summary>
    public override RectangleF GetBounds()
    {
        float x = depthDeltaX < 0f
            ? uab + depthDeltaX * DepthCount()
            : uab;
        float y = depthDeltaY > 0f
            ? uad - depthDeltaY * DepthCount()
            : uad;
        float width = uao() + Math.Abs(depthDeltaX) * DepthCount();
        float height = uap() + Math.Abs(depthDeltaY) * DepthCount();
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Returns a translation to the series at index within its depth slot. With depthDeltaX 10,
    /// gapDepth 50 and index 2, X is 10 / 1.5 * 0.25 + 20, about 21.67.
    /// </summary>
    internal Matrix2 GetOffsetVector(int index, int gapDepth)
    {
        // The gap term places the series inside its depth slot and index adds whole slots.
        // gapDepth / 100f keeps the fraction, so gapDepth 50 gives a divisor of 1.5.
        float offsetX = depthDeltaX / (1 + gapDepth / 100f) * (gapDepth / 200f) + depthDeltaX * index;
        float offsetY = depthDeltaY / (1 + gapDepth / 100f) * (gapDepth / 200f) + depthDeltaY * index;
        Matrix2 result = new Matrix2();
        result.aknx(offsetX, -offsetY);
        return result;
    }

    /// <summary>
    /// Without an index this returns the slot width minus the gap share: depthDeltaX 12 with
    /// gapDepth 50 gives 8.
    /// </summary>
    internal Matrix2 GetOffsetVector(int gapDepth)
    {
        float offsetX = depthDeltaX / (1 + gapDepth / 100f);
        float offsetY = depthDeltaY / (1 + gapDepth / 100f);
        Matrix2 result = new Matrix2();
        result.aknx(offsetX, -offsetY);
        return result;
    }

    protected override void ComputeAxisBounds()
    {
        // The scale is computed from the bounds the base sets here, and the depth margins are then
        // added with the new deltas.
        base.ComputeAxisBounds();
        ComputeScale();
        AddDepthMargins();
    }

    protected override void ComputeTitleBounds()
    {
        base.ComputeTitleBounds();
        // Removal runs before ComputeScale because it must subtract the amounts added with the old
        // deltas. Reversing the two calls would leave stale margins behind.
        RemoveDepthMargins();
        ComputeScale();
        AddDepthMargins();
        AddVerticalDepthMargin();
    }

    protected override TreeNode BuildPrimaryAxisShapes()
    {
        TreeNode shapes = base.BuildPrimaryAxisShapes();
        // When ContentHeight is negative, a bottom axis gets igj applied to its shapes.
        if (ContentHeight() < 0 && uaf.ufj() == AxisPosition.Bottom)
        {
            shapes.igj();
        }
        // A top axis gets a new parent matrix combined with DepthTransform, so its shapes follow
        // the full depth shift.
        if (uaf.ufj() == AxisPosition.Top)
        {
            shapes.Parent(new Matrix2());
            shapes.Parent().aknz(DepthTransform());
        }
        return shapes;
    }

    protected override TreeNode BuildSecondaryAxisShapes()
    {
        TreeNode shapes = base.BuildSecondaryAxisShapes();
        // The secondary axis is moved with the depth on the side that faces away: a left axis at a
        // half turn or more, or a right axis below it.
        if ((RotationAngle() >= 180 && uag.ufj() == AxisPosition.Left)
            || (RotationAngle() < 180 && uag.ufj() == AxisPosition.Right))
        {
            shapes.Parent(new Matrix2());
            shapes.Parent().aknz(DepthTransform());
        }
        return shapes;
    }

    protected override void DrawConnector(
        AxisLine axis,
        PointF from,
        PointF to,
        bool vertical,
        bool major
        )
    {
        AxisLabel[] labels = major ? axis.ugk().qzl() : axis.ugk().qzm();
        DataValue lineStyle = major ? axis.ufu() : axis.ufx();

        for (int index = 0; index < labels.Length; index++)
        {
            AxisLabel label = labels[index];
            // wai is passed for both coordinates because only one of them is kept: X for vertical
            // lines and Y otherwise.
            PointF point = ValueToPoint(label.wai(), label.wai());
            PointF start = vertical
                ? new PointF(point.X, from.Y)
                : new PointF(from.X, point.Y);
            PointF end = vertical
                ? new PointF(point.X, to.Y)
                : new PointF(to.X, point.Y);
            PointF startT = DepthTransform().aknx(start);
            PointF endT = DepthTransform().aknx(end);

            // The point order decides which two faces the gridline runs along: the floor and back
            // plane, or the front and back plane. Which one applies depends on the axis and on the
            // rotation being at or past a half turn.
            if (axis.ugm() && RotationAngle() >= 180)
            {
                __n4e07408562bedb8b60ce05c1(new PointF[] { startT, endT, end }, lineStyle, major);
            }
            else
            {
                __n4e07408562bedb8b60ce05c1(new PointF[] { start, startT, endT }, lineStyle, major);
            }
        }
    }

    protected override void DrawTickMarks()
    {
        // A negative ContentHeight, a missing depth axis or a set ufq on it leaves no depth ticks
        // to draw.
        if (ContentHeight() < 0)
        {
            return;
        }
        if (CurrentAxis() == null || CurrentAxis().ufq())
        {
            return;
        }

        PointF pointA = ValueToPoint(uaf.ugk().qzp(), uag.ugk().qzs());
        PointF pointB = ValueToPoint(uaf.ugk().qzo(), uag.ugk().qzs());
        PointF leftPoint = pointA.X < pointB.X ? pointA : pointB;
        PointF rightPoint = pointA.X > pointB.X ? pointA : pointB;
        // Ticks start at the right end of the floor edge below a half turn and at the left end
        // otherwise, the side where AddDepthMargins reserved label room.
        PointF point = IsRotationBelowHalfTurn() ? rightPoint : leftPoint;

        Matrix2 step = new Matrix2();
        step.aknx(depthDeltaX, -depthDeltaY);

        // The loop runs DepthCount + 1 times because ticks mark slot boundaries: 3 series give 4
        // ticks.
        for (int index = 0; index <= DepthCount(); index++)
        {
            TickMark tickMark = CurrentAxis().ufw();
            if (tickMark != TickMark.None)
            {
                float startX = point.X;
                float endX = point.X;
                switch (tickMark)
                {
                    case TickMark.Cross:
                        startX += uag.ugx();
                        endX -= uag.ugx();
                        break;
                    case TickMark.Inside:
                        // Inside and Outside swap direction with the rotation so that they keep
                        // pointing toward or away from the chart on either side.
                        startX += IsRotationBelowHalfTurn() ? -uag.ugx() : uag.ugx();
                        break;
                    case TickMark.Outside:
                        startX += IsRotationBelowHalfTurn() ? uag.ugx() : -uag.ugx();
                        break;
                }
                __nd4735e3a265e16eee03f5971(
                    new PointF(startX, point.Y),
                    new PointF(endX, point.Y),
                    uag.ugd());
            }

            PointF previous = point;
            // The label for a slot is placed between the tick just drawn and the next one.
            point = step.aknx(point);

            if (index % LabelInterval() == 0)
            {
                // When agvc is 0, labels are taken in reverse order. With 3 items, index 0 maps to
                // 2 and index 3 maps to -1, which DrawDepthLabel skips.
                int labelIndex = CurrentAxis().ugf().agvc() == 0
                    ? uau.imq().Count - (index + 1)
                    : index;
                DrawDepthLabel(labelIndex, previous, point);
            }
        }
    }

    protected override void __nd59eced1ded07f84c145592f()
    {
        if (CurrentAxis() == null || CurrentAxis().ufq())
        {
            return;
        }

        // A NaN major interval falls back to one slot, and a NaN minor interval falls back to half
        // the major one.
        double majorInterval = double.IsNaN(CurrentAxis().uga())
            ? 1d
            : CurrentAxis().uga();
        double minorInterval = double.IsNaN(CurrentAxis().ugb())
            ? majorInterval / 2d
            : CurrentAxis().ugb();

        // Minor lines are drawn before major ones, so major lines are added after them, and the
        // base gridlines follow both.
        if (CurrentAxis().ufx() != null)
        {
            DrawDepthGridlines(CurrentAxis().ufx(), minorInterval, false);
        }
        if (CurrentAxis().ufu() != null)
        {
            DrawDepthGridlines(CurrentAxis().ufu(), majorInterval, true);
        }
        base.__nd59eced1ded07f84c145592f();
    }

    private void DrawDepthGridlines(DataValue lineStyle, double interval, bool major)
    {
        if (lineStyle == null)
        {
            return;
        }

        Matrix2 step = new Matrix2();
        step.aknx(depthDeltaX * (float)interval, -depthDeltaY * (float)interval);
        PointF horizontalStart = ValueToPoint(uaf.ugk().qzp(), uag.ugk().qzs());
        PointF horizontalEnd = ValueToPoint(uaf.ugk().qzo(), uag.ugk().qzs());
        PointF verticalStart = ValueToPoint(uaf.ugk().qzs(), uag.ugk().qzp());
        PointF verticalEnd = ValueToPoint(uaf.ugk().qzs(), uag.ugk().qzo());
        // The count is truncated and the loop includes it. DepthCount 3 with interval 0.5 gives 6,
        // so 7 positions half a slot apart.
        int lineCount = (int)(DepthCount() / interval);

        for (int index = 0; index <= lineCount; index++)
        {
            // Each position draws one line along uaf and one along uag, each at the other axis's
            // qzs value.
            __nd4735e3a265e16eee03f5971(horizontalStart, horizontalEnd, lineStyle, major);
            __nd4735e3a265e16eee03f5971(verticalStart, verticalEnd, lineStyle, major);
            horizontalStart = step.aknx(horizontalStart);
            horizontalEnd = step.aknx(horizontalEnd);
            verticalStart = step.aknx(verticalStart);
            verticalEnd = step.aknx(verticalEnd);
        }
    }

    protected virtual void ComputeScale()
    {
        // The slot unit is the axis length, uao when uah is set and uap otherwise, split into
        // uau.imw() parts. ChartMath.aifh derives the depth from it.
        float length = uah ? uao() : uap();
        float unit = length / uau.imw();
        float depth = ChartMath.aifh(uau, unit, LayoutSettings().aadp());
        SetDirection(depth);
    }

    protected void SetDirection(float depth)
    {
        depthDeltaX = depth * (float)Math.Sin(AngleMath.aixs(RotationAngle()));
        depthDeltaY = depth * (float)Math.Sin(AngleMath.aixs(ContentHeight()));
        // If the vertical offset exceeds MaxDepthOffset, both parts are scaled by the same factor
        // so that the direction is kept. For example, a limit of 100 with depthDeltaY 150 gives a
        // factor of 2/3.
        if (Math.Abs(MaxDepthOffset()) < Math.Abs(depthDeltaY))
        {
            float factor = MaxDepthOffset() / Math.Abs(depthDeltaY);
            depthDeltaY *= factor;
            depthDeltaX *= factor;
        }
    }

    private void AddDepthMargins()
    {
        float labelWidth = ShowsDepthLabels() ? LabelWidth() : 0f;
        // Label room goes on the right below a half turn and on the left otherwise, matching where
        // DrawTickMarks starts.
        if (IsRotationBelowHalfTurn())
        {
            uac += labelWidth;
        }
        else
        {
            uab += labelWidth;
        }

        // The full depth extent is added on the side it points to. A negative depthDeltaX makes
        // the subtraction below a positive addition to uab.
        if (depthDeltaX > 0f)
        {
            uac += depthDeltaX * DepthCount();
            return;
        }
        uab -= depthDeltaX * DepthCount();
    }

    /// <summary>
    /// Mirrors AddDepthMargins step for step, so it only cancels it correctly while the deltas and
    /// DepthCount are unchanged.
    /// </summary>
    private void RemoveDepthMargins()
    {
        float labelWidth = ShowsDepthLabels() ? LabelWidth() : 0f;
        if (IsRotationBelowHalfTurn())
        {
            uac -= labelWidth;
        }
        else
        {
            uab -= labelWidth;
        }

        if (depthDeltaX > 0f)
        {
            uac -= depthDeltaX * DepthCount();
            return;
        }
        uab += depthDeltaX * DepthCount();
    }

    /// <summary>
    /// Applied only during the title pass, and never removed there.
    /// </summary>
    private void AddVerticalDepthMargin()
    {
        if (depthDeltaY > 0f)
        {
            uad += depthDeltaY * DepthCount();
            return;
        }
        uae -= depthDeltaY * DepthCount();
    }

    private void ApplyMinimumMargins()
    {
        // Each margin is raised, never lowered, to at least the space the depth needs on that
        // side.
        uab = Math.Max(uab, MinLeftMargin());
        uac = Math.Max(uac, MinRightMargin());
        uad = Math.Max(uad, MinTopMargin());
        uae = Math.Max(uae, MinBottomMargin());
    }

    private Annotation CreateWall(
        PointF pointA,
        PointF pointB,
        PointF pointC,
        PointF pointD,
        DataValue fill,
        Brush2 line,
        bool isWall
        )
    {
        Annotation wall = Annotation.igr(new PointF[] { pointA, pointB, pointC, pointD }, true);
        // Selects between two style factories, oer for walls and ofc otherwise, then adds the
        // shape before returning it.
        if (isWall)
        {
            ChartMath.aifh(wall, fill, line, (ChartStyleFactory)uai.agsq().oer(), 0);
        }
        else
        {
            ChartMath.aifh(wall, fill, line, (ChartStyleFactory)uai.agsq().ofc(), 0);
        }
        uai.agsp().igi((ChartComponent)wall);
        return wall;
    }

    private void DrawDepthLabel(int index, PointF from, PointF to)
    {
        if (!ShowsDepthLabels())
        {
            return;
        }
        // Guards the reversed index and the extra boundary tick, either of which can fall outside
        // the item list.
        if (index < 0 || index >= uau.imq().Count)
        {
            return;
        }

        LabelBox label = CreateDepthLabel((ChartData)uau.imq()[index]);
        // Below a half turn, the label sits ugy to the right of the tick. Otherwise its right edge
        // ends ugy to the left of it.
        float offset = IsRotationBelowHalfTurn()
            ? CurrentAxis().ugy()
            : -(label.amob().Width + CurrentAxis().ugy());
        // The label goes at the slot midpoint unless IsReversed returns true, in which case it
        // goes at the starting tick. The Y translation then centres it vertically.
        PointF position = IsReversed()
            ? new PointF(from.X + offset, from.Y)
            : new PointF((from.X + to.X) / 2f + offset, (from.Y + to.Y) / 2f);

        Matrix2 transform = label.amoa().Parent();
        transform.aknx(position.X, position.Y - label.amob().Height / 2f);
        uai.agsp().igi((ChartComponent)label.amoa());
    }

    /// <summary>
    /// Builds every depth label only to measure it, and returns 0 when there are no items.
    /// </summary>
    private float MeasureMaxLabelWidth()
    {
        float result = 0f;
        foreach (ChartData data in uau.imq())
        {
            LabelBox label = CreateDepthLabel(data);
            result = Math.Max(result, label.amob().Width);
        }
        return result;
    }

    private LabelBox CreateDepthLabel(ChartData data)
    {
        TextBody text = ChartMath.aifn(data.apts());
        return LabelBox.amny(
            text,
            CurrentAxis().ugi(),
            CurrentAxis().ugd(),
            uai.agsq().oeh().ode(),
            uai.agsq().oeh().odh(),
            uai.agsw(),
            uai,
            (ChartStyleFactory)uai.agsq().oel(),
            false);
    }

    internal float DeltaX()
    {
        return depthDeltaX;
    }

    internal float DeltaY()
    {
        return depthDeltaY;
    }

    /// <summary>
    /// Looks the depth axis up by the AxIdZ attribute. It can be null, so callers check for that
    /// first.
    /// </summary>
    internal AxisLine CurrentAxis()
    {
        return uav.agtv().apub((int)uau.imu().amor(DmlChartAttrs.AxIdZ));
    }

    private Matrix2 DepthTransform()
    {
        // The matrix is built from the current deltas and DepthCount only when the aknz check
        // against null passes, and is then reused.
        if (Matrix2.aknz(depthTransform, null))
        {
            depthTransform = new Matrix2();
            depthTransform.aknx(depthDeltaX * DepthCount(), -depthDeltaY * DepthCount());
        }
        return depthTransform;
    }

    /// <summary>
    /// Gives 1 when there is no depth axis, so the margin and bound formulas still see one slot.
    /// </summary>
    protected virtual int DepthCount()
    {
        if (CurrentAxis() != null)
        {
            return uau.imq().Count;
        }
        return 1;
    }

    protected virtual bool IsReversed()
    {
        return false;
    }

    protected virtual int ContentHeight()
    {
        return LayoutSettings().aadr();
    }

    protected virtual int RotationAngle()
    {
        return LayoutSettings().aadu();
    }

    protected ChartSettings LayoutSettings()
    {
        return uav.agtw();
    }

    private float MaxDepthOffset()
    {
        // Limits the per-slot vertical offset so that all slots together span at most three
        // quarters of uap. For example, uap 400 with 3 slots gives 100.
        return uap() * 3f / 4f / DepthCount();
    }

    private float MinLeftMargin()
    {
        // When depthDeltaX is not positive, the depth extends to the left, so the left side needs
        // the full extent. Otherwise uar is the minimum.
        if (!(depthDeltaX > 0f))
        {
            return Math.Abs(depthDeltaX * DepthCount());
        }
        return uar();
    }

    private float MinRightMargin()
    {
        if (!(depthDeltaX < 0f))
        {
            return Math.Abs(depthDeltaX * DepthCount());
        }
        return uar();
    }

    private float MinTopMargin()
    {
        // When depthDeltaY is not negative, the top must hold the full vertical extent. Otherwise
        // uaq is the minimum.
        if (!(depthDeltaY < 0f))
        {
            return Math.Abs(depthDeltaY * DepthCount());
        }
        return uaq();
    }

    private float MinBottomMargin()
    {
        if (!(depthDeltaY > 0f))
        {
            return Math.Abs(depthDeltaY * DepthCount());
        }
        return uaq();
    }

    private ShapeStyle FloorStyle()
    {
        return uav.agts();
    }

    private ShapeStyle BackWallStyle()
    {
        return uav.agtr();
    }

    private ShapeStyle SideWallStyle()
    {
        return uav.agtt();
    }

    private bool IsRotationBelowHalfTurn()
    {
        return RotationAngle() < 180;
    }

    private float LabelWidth()
    {
        if (!labelWidthComputed)
        {
            cachedLabelWidth = MeasureMaxLabelWidth();
            labelWidthComputed = true;
        }
        return cachedLabelWidth;
    }

    private bool ShowsDepthLabels()
    {
        // Labels are hidden for a negative ContentHeight, a missing depth axis, or when ufg or ufq
        // is set on it.
        if (ContentHeight() < 0)
        {
            return false;
        }
        if (CurrentAxis() == null)
        {
            return false;
        }
        if (CurrentAxis().ufg())
        {
            return false;
        }
        return !CurrentAxis().ufq();
    }

    private int LabelInterval()
    {
        // Gives the tick stride between labelled slots. DrawTickMarks labels every slot whose
        // index is a multiple of this value.
        return ChartMath.aifh(depthDeltaY, CurrentAxis().ugi(), uai);
    }
}
