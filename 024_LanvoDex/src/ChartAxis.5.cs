/*
 * Lays out and draws a slanted axis on a Cartesian chart plane. A per-item step (vectorX, vectorY)
 * comes from the sweep and rotation angles and the available size; multiplied by TickCount it
 * gives the depth vector that projects front points to the back. OnInitialize and OnUpdate compute
 * the step and shift the origin and bounds fields to make room for it and for the widest label.
 * BuildSegments then adds back, side and floor quadrilaterals, while the draw overrides walk the
 * same step to place tick marks, labels and gridlines. The depth vector and the label width are
 * cached on first use.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal partial class ChartAxis : CartesianChartPlane
{
    internal ChartAxis(ChartContext chartContext, ChartData dmlPaper, AxisConfig paint, RectangleF bounds, bool isVert)
        : base(chartContext, dmlPaper, paint, bounds, isVert)
    {
        this.ChartOptionsSource().ᜂ();
        // Clamps the four layout fields up to their minimums before any layout runs. At this point
        // vectorX and vectorY still hold whatever the base left, so the minimums are based on
        // those values.
        EnsureMargins();
    }

    /// <summary>
    /// Each wall is a closed quadrilateral: two front corners plus their projections along the
    /// depth vector. The back wall uses projected points only, and the side wall joins the
    /// p1–inner1 edge to its projection. Each created shape is then passed a different value (100,
    /// 50 or 75) through sprᢶ.ᜀ.
    /// </summary>
    public override void BuildSegments()
    {
        PointF p1 = base.ᜀ(lxb.ᜬ().ᜋ(), lxc.ᜬ().ᜋ()),
            p2 = base.ᜀ(lxb.ᜬ().ᜈ(), lxc.ᜬ().ᜋ()),

            inner1 = base.ᜀ(lxb.ᜬ().ᜋ(), lxc.ᜬ().ᜈ()),
            inner2 = base.ᜀ(lxb.ᜬ().ᜈ(), lxc.ᜬ().ᜈ());

        PointF _p1 = this.DepthVector().ᜀ(p1),
            _p2 = this.DepthVector().ᜀ(p2),
            _inner1 = this.DepthVector().ᜀ(inner1),
            _inner2 = this.DepthVector().ᜀ(inner2);

        if (BackWallFormat() != null)
        {
            AxisShape backWall = CreateWall(_p1, _p2, _inner2, _inner1, BackWallFormat().ᜀ(), BackWallFormat().ᜂ(), true);
            backWall.ᜀ(sprᢶ.ᜀ(backWall.ᜈ(), 100f));
        }
        if (SideWallFormat() != null)
        {
            AxisShape sideWall = CreateWall(p1, inner1, _inner1, _p1, SideWallFormat().ᜀ(), SideWallFormat().ᜂ(), true);
            sideWall.ᜀ(sprᢶ.ᜀ(sideWall.ᜈ(), 50f));
        }

        // isInverted decides which pair of range ends fixes the floor edge, so the floor follows
        // whichever axis is inverted.
        PointF floorStart = isInverted
            ? base.ᜀ(lxb.ᜬ().ᜋ(), lxc.ᜬ().ᜄ())
            : base.ᜀ(lxb.ᜬ().ᜄ(), lxc.ᜬ().ᜋ());
        PointF floorEnd = isInverted
            ? base.ᜀ(lxb.ᜬ().ᜈ(), lxc.ᜬ().ᜄ())
            : base.ᜀ(lxb.ᜬ().ᜄ(), lxc.ᜬ().ᜈ());
        PointF _floorStart = this.DepthVector().ᜀ(floorStart),
            _floorEnd = this.DepthVector().ᜀ(floorEnd);

        if (FloorFormat() != null)
        {
            AxisShape floor = CreateWall(floorStart, floorEnd, _floorEnd, _floorStart, FloorFormat().ᜀ(), FloorFormat().ᜂ(), true);
            floor.ᜀ(sprᢶ.ᜀ(floor.ᜈ(), 75f));
        }
    }

    /// <summary>
    /// The box grows by the full depth offset in each direction that the step points. For example,
    /// vectorX -5 with 4 items gives left = originX - 20 and width = ᜯ() + 20; with a positive
    /// vectorX, left stays at originX.
    /// </summary>
    public override RectangleF GetBounds()
    {
        float left, top;
        if (vectorX < 0f)
        {
            left = originX + vectorX * TickCount();
        }
        else
        {
            left = originX;
        }
        if (vectorY > 0f)
        {
            top = boundsRight - vectorY * TickCount();
        }
        else
        {
            top = boundsRight;
        }

        float width = ᜯ() + Math.Abs(vectorX) * TickCount();
        float height = lxj() + Math.Abs(vectorY) * TickCount();

        return new RectangleF(left, top, width, height);
    }

    /// <summary>
    /// The y component is negated, so a positive vectorY moves the point up in screen coordinates.
    /// </summary>
    internal PointVector ComputeTickPoint(int index, int nLen)
    {
        // nLen / 100f keeps the fraction, so nLen 50 gives a divisor of 1.5, i.e. vectorX / 1.5 * 0.25
        // + vectorX * index.
        float xPos = vectorX / (1 + nLen / 100f) * (nLen / 200f) + vectorX * index,
            yPos = vectorY / (1 + nLen / 100f) * (nLen / 200f) + vectorY * index;
        PointVector returnedObj = new PointVector();
        returnedObj.ᜀ(xPos, -yPos);
        return returnedObj;
    }

    internal PointVector ComputeLabelPoint(int nLen)
    {
        // Same divisor as in ComputeTickPoint: nLen 100 gives 1 + 1 = 2, so the point is half of the
        // per-category vector.
        float xPos = vectorX / (1 + nLen / 100f),
            yPos = vectorY / (1 + nLen / 100f);
        PointVector returnedObj = new PointVector();
        returnedObj.ᜀ(xPos, -yPos);
        return returnedObj;
    }

    /// <summary>
    /// The offset is applied after UpdateScale because ApplyDepthOffset reads the new vectorX.
    /// </summary>
    protected override void OnInitialize()
    {
        base.OnInitialize();
        UpdateScale();
        ApplyDepthOffset();
    }

    /// <summary>
    /// RemoveDepthOffset must run before UpdateScale. It subtracts exactly what the last
    /// ApplyDepthOffset added, using the old vectorX, so the origin returns to its base before the
    /// new step is applied. In the other order, the origin would drift on each update.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        RemoveDepthOffset();
        UpdateScale();
        ApplyDepthOffset();
        ExpandBounds();
    }

    protected override AxisTitle CreateTopAxisTitle()
    {
        AxisTitle title = base.CreateTopAxisTitle();
        // With a negative rotation and the lxb axis at the bottom, the title gets ᜉ(). With the
        // lxb axis at the top, the title is given an offset equal to the full depth vector.
        if (RotationAngle() < 0 && lxb.ᜪ() == AxisPosition.Bottom)
        {
            title.ᜉ();
        }
        if (lxb.ᜪ() == AxisPosition.Top)
        {
            title.ᜀ(new PointVector());
            title.ᜀ().ᜁ(this.DepthVector());
        }
        return title;
    }

    protected override AxisTitle CreateRightAxisTitle()
    {
        AxisTitle title = base.CreateRightAxisTitle();
        // Which side counts as the far side flips at a sweep of 180. Below 180 a right-hand lxc
        // axis is shifted; from 180 upward a left-hand one is.
        bool shift = SweepAngle() < 180
            ? lxc.ᜪ() == AxisPosition.Right
            : lxc.ᜪ() == AxisPosition.Left;
        if (shift)
        {
            title.ᜀ(new PointVector());
            title.ᜀ().ᜁ(this.DepthVector());
        }
        return title;
    }

    /// <summary>
    /// Each element becomes a three-point polyline: the front point on the axis line, its
    /// projection, and the projected point on the opposite line. isOut selects both the element set
    /// and its line style. clockwise decides whether the element supplies the X (Y taken from
    /// pt1/pt2) or the Y.
    /// </summary>
    protected override void DrawAxisLine(AxisGroup axis, PointF pt1, PointF pt2, bool clockwise, bool isOut)
    {
        ChartElement[] ldr = isOut ? axis.ᜬ().ᜇ() : axis.ᜬ().ᜊ();
        ChartLineStyle ldq = isOut ? axis.man() : axis.ᜧ();

        for (int index = 0; index < ldr.Length; ++index)
        {
            ChartElement tick = ldr[index];

            PointF secondPt = base.ᜀ(tick.ᜀ(), tick.ᜀ());
            PointF currAxLeft = clockwise
                ? new PointF(secondPt.X, pt1.Y)
                : new PointF(pt1.X, secondPt.Y);
            PointF currAxRight = clockwise
                ? new PointF(secondPt.X, pt2.Y)
                : new PointF(pt2.X, secondPt.Y);
            PointF _currAxLeft = this.DepthVector().ᜀ(currAxLeft),
                _currAxRight = this.DepthVector().ᜀ(currAxRight);

            // At sweeps of 180 or more the tick path runs along the far edge, so the back segment is
            // drawn from the projected points instead of from the front corner.
            if (axis.ᜋ() && SweepAngle() >= 180)
            {
                ᜁ(new PointF[] { _currAxLeft, _currAxRight, currAxRight }, ldq, isOut);
            }
            else
            {
                ᜁ(new PointF[] { currAxLeft, _currAxLeft, _currAxRight }, ldq, isOut);
            }
        }
    }

    protected override void DrawTickMarks()
    {
        // Nothing is drawn for negative rotation, when no owner axis exists, or when the owner's
        // mal() flag is set.
        if (RotationAngle() < 0 || OwnerAxis() == null || OwnerAxis().mal())
        {
            return;
        }

        PointF secondPti = base.ᜀ(lxb.ᜬ().ᜋ(), lxc.ᜬ().ᜄ()),
            pt2Ti = base.ᜀ(lxb.ᜬ().ᜈ(), lxc.ᜬ().ᜄ());
        PointF leftPt = secondPti.X < pt2Ti.X ? secondPti : pt2Ti;
        PointF rightPt = secondPti.X > pt2Ti.X ? secondPti : pt2Ti;

        // Ticks start at the right corner when the sweep is under 180 and at the left one
        // otherwise. From there they step one per-item vector at a time, covering TickCount + 1
        // positions.
        PointF coord = IsSweepUnder180() ? rightPt : leftPt;
        PointVector trLine = new PointVector();
        trLine.ᜀ(vectorX, -vectorY);

        for (int index = 0; index <= TickCount(); index++)
        {
            if (OwnerAxis().mao() != TickMark.None)
            {
                float x1 = coord.X, x2 = coord.X;
                switch (OwnerAxis().mao())
                {
                    // Cross extends lxc.ᜑ() to both sides. Inside and Outside extend to one side
                    // only, and that side swaps at a sweep of 180.
                    case TickMark.Cross:
                        x1 += lxc.ᜑ();
                        x2 -= lxc.ᜑ();
                        break;
                    case TickMark.Inside:
                        x1 += IsSweepUnder180() ? -lxc.ᜑ() : lxc.ᜑ();
                        break;
                    case TickMark.Outside:
                        x1 += IsSweepUnder180() ? lxc.ᜑ() : -lxc.ᜑ();
                        break;
                }
                ᜀ(new PointF(x1, coord.Y), new PointF(x2, coord.Y), lxc.ᜅ());
            }

            PointF _coord = coord;
            // The label is placed between the previous position (_coord) and the new one, so it
            // sits within its item's slot.
            coord = trLine.ᜀ(coord);

            if (index % LabelInterval() != 0)
            {
                continue;
            }

            // For MaxMin the index is reversed, e.g. with 4 items index 0 maps to 3. The final
            // position (index 4) maps to -1, which DrawTickLabel rejects.
            int numIndex = OwnerAxis().ᜈ().ᜁ() == Orientation.MaxMin
                ? lxn.ᜏ().Count - (index + 1)
                : index;
            DrawTickLabel(numIndex, _coord, coord);
        }
    }

    protected override void DrawLabels()
    {
        if (OwnerAxis() == null || OwnerAxis().mal())
        {
            return;
        }

        // A NaN start defaults to 1 and a NaN end defaults to half the start. With both NaN this
        // gives 1 and 0.5, so the ᜧ lines are spaced twice as densely as the man lines.
        double startAngle, endAngle;
        if (Double.IsNaN(OwnerAxis().ᜊ()))
        {
            startAngle = 1d;
        }
        else
        {
            startAngle = OwnerAxis().ᜊ();
        }
        if (Double.IsNaN(OwnerAxis().ᜟ()))
        {
            endAngle = startAngle / 2d;
        }
        else
        {
            endAngle = OwnerAxis().ᜟ();
        }

        if (OwnerAxis().ᜧ() != null)
        {
            DrawGridlines(OwnerAxis().ᜧ(), endAngle, false);
        }
        if (OwnerAxis().man() != null)
        {
            DrawGridlines(OwnerAxis().man(), startAngle, true);
        }
        base.DrawLabels();
    }

    /// <summary>
    /// The four corner points are moved together by angle times the per-item step after each pair
    /// of lines is drawn. The pass count is (int)(TickCount / angle) + 1, e.g. 4 items at angle 0.5
    /// gives 9 pairs of lines.
    /// </summary>
    private void DrawGridlines(ChartLineStyle label, double angle, bool isMajor)
    {
        if (label == null)
        {
            return;
        }

        PointVector lineTransRot = new PointVector();
        lineTransRot.ᜀ(vectorX * (float)angle, -vectorY * (float)angle);
        PointF ptA = base.ᜀ(lxb.ᜬ().ᜋ(), lxc.ᜬ().ᜄ()),
            ptC = base.ᜀ(lxb.ᜬ().ᜈ(), lxc.ᜬ().ᜄ()),
            _ptC = base.ᜀ(lxb.ᜬ().ᜄ(), lxc.ᜬ().ᜋ()),
            ptB = base.ᜀ(lxb.ᜬ().ᜄ(), lxc.ᜬ().ᜈ());
        int xy = (int)(TickCount() / angle);
        for (int index = 0; index <= xy; ++index)
        {
            ᜀ(ptA, ptC, label, isMajor);
            ᜀ(_ptC, ptB, label, isMajor);
            ptA = lineTransRot.ᜀ(ptA);
            ptC = lineTransRot.ᜀ(ptC);
            _ptC = lineTransRot.ᜀ(_ptC);
            ptB = lineTransRot.ᜀ(ptB);
        }
    }

    protected virtual void UpdateScale()
    {
        // The available extent (ᜯ when inverted, lxj otherwise) is divided by lxn.hfb() to get a
        // per-unit size. AxisRenderUtil turns that into the step length.
        float size = isInverted ? ᜯ() : lxj();
        float unit = size / lxn.hfb();
        float length = AxisRenderUtil.ᜀ(lxn, unit, ChartOptionsSource().ᜃ());
        SetLength(length);
    }

    /// <summary>
    /// Both components share one length, scaled by the sine of MathUtil.ᜅ of the sweep and rotation
    /// angles. If |vectorY| exceeds MaxDepthLength, both are scaled by the same factor so their
    /// ratio and signs are kept. For example, max 10, vectorY 20 and vectorX 8 gives a scale of
    /// 0.5, so vectorY becomes 10 and vectorX becomes 4.
    /// </summary>
    protected void SetLength(float length)
    {
        vectorX = length * (float)Math.Sin(MathUtil.ᜅ(SweepAngle()));
        vectorY = length * (float)Math.Sin(MathUtil.ᜅ(RotationAngle()));
        if (Math.Abs(MaxDepthLength()) < Math.Abs(vectorY))
        {
            float scale = MaxDepthLength() / Math.Abs(vectorY);
            vectorY *= scale;
            vectorX *= scale;
        }
    }

    /// <summary>
    /// Label room goes to originY below a sweep of 180 and to originX otherwise. The depth offset
    /// is added to originY for a positive vectorX. For zero or negative vectorX, subtracting the
    /// negative product increases originX.
    /// </summary>
    private void ApplyDepthOffset()
    {
        float labelWidth = ShowsLabels() ? LabelWidth() : 0f;
        if (IsSweepUnder180())
        {
            originY += labelWidth;
        }
        else
        {
            originX += labelWidth;
        }
        if (vectorX > 0f)
        {
            originY += vectorX * TickCount();
        }
        else
        {
            originX -= vectorX * TickCount();
        }
    }

    private void RemoveDepthOffset()
    {
        float labelWidth = ShowsLabels() ? LabelWidth() : 0f;
        if (IsSweepUnder180())
        {
            originY -= labelWidth;
        }
        else
        {
            originX -= labelWidth;
        }
        if (vectorX > 0f)
        {
            originY -= vectorX * TickCount();
        }
        else
        {
            originX += vectorX * TickCount();
        }
    }

    /// <summary>
    /// A zero vectorY takes the boundsBottom branch but adds nothing.
    /// </summary>
    private void ExpandBounds()
    {
        if (vectorY > 0f)
        {
            boundsRight += vectorY * TickCount();
            return;
        }
        boundsBottom -= vectorY * TickCount();
    }

    private void EnsureMargins()
    {
        originX = Math.Max(originX, MinOriginX());
        originY = Math.Max(originY, MinOriginY());
        boundsRight = Math.Max(boundsRight, MinBoundsRight());
        boundsBottom = Math.Max(boundsBottom, MinBoundsBottom());
    }

    /// <summary>
    /// AxisShape.ᜀ is called with true to build a closed four-point shape. isFilled selects which
    /// lxe.ᜄ() member is cast to fo for rendering. The shape is appended to lxe.ᜅ() and also
    /// returned, so the caller can still adjust it.
    /// </summary>
    private AxisShape CreateWall(PointF pt1, PointF pt2, PointF pt3, PointF pt4, ChartLineStyle lineStyle, RenderSettings settings, bool isFilled)
    {
        AxisShape shape = AxisShape.ᜀ(new PointF[] { pt1, pt2, pt3, pt4 }, true);
        if (isFilled)
        {
            AxisRenderUtil.ᜀ(shape, lineStyle, settings, (fo)lxe.ᜄ().ᜎ(), 0);
        }
        else
        {
            AxisRenderUtil.ᜀ(shape, lineStyle, settings, (fo)lxe.ᜄ().jmz(), 0);
        }
        lxe.ᜅ().ᜁ((DrawingCommand)shape);
        return shape;
    }

    private void DrawTickLabel(int index, PointF origin, PointF end)
    {
        if (!ShowsLabels())
        {
            return;
        }
        // This range check also drops the -1 index produced by MaxMin reversal on the last tick
        // position.
        if (index < 0 || index >= lxn.ᜏ().Count)
        {
            return;
        }

        AxisLabelInfo labelInfo = CreateLabelInfo((LabelItem)lxn.ᜏ()[index]);
        // Below a sweep of 180 the label starts one gap to the right of its point. Otherwise it is
        // moved left by its own width plus the gap, so it ends at the point.
        float offset = IsSweepUnder180()
            ? OwnerAxis().ᜆ()
            : -(labelInfo.ᜂ().Width + OwnerAxis().ᜆ());

        PointF basePoint;
        if (IsReversed())
        {
            basePoint = new PointF(origin.X + offset, origin.Y);
        }
        else
        {
            basePoint = new PointF((origin.X + end.X) / 2f + offset, (origin.Y + end.Y) / 2f);
        }

        // Subtracting half the height centres the label vertically on the base point.
        labelInfo.ᜃ().ᜀ().ᜀ(basePoint.X, basePoint.Y - labelInfo.ᜂ().Height / 2f);

        lxe.ᜅ().ᜁ((DrawingCommand)labelInfo.ᜃ());
    }

    /// <summary>
    /// Builds a label info for every item just to measure it, and returns 0 when there are no
    /// items. LabelWidth caches the result.
    /// </summary>
    private float GetDoubleLabelsMaxWidth()
    {
        float maxWidth = 0;
        foreach (LabelItem ar in lxn.ᜏ())
        {
            AxisLabelInfo labelInfo = CreateLabelInfo(ar);
            maxWidth = Math.Max(maxWidth, labelInfo.ᜂ().Width);
        }
        return maxWidth;
    }

    private AxisLabelInfo CreateLabelInfo(LabelItem ar)
    {
        TextFormat textFormat = AxisRenderUtil.ᜃ(ar.ᜇ());
        return AxisLabelInfo.ᜀ(textFormat,
            OwnerAxis().mau(),
            OwnerAxis().ᜅ(),
            lxe.ᜄ().ᜑ().ᜁ(),
            lxe.ᜄ().ᜑ().ᜀ(),
            lxe.ᜈ(),
            lxe,
            (fo)lxe.ᜄ().ᜊ(),
            false);
    }

    internal float DirectionX()
    {
        return vectorX;
    }

    internal float DirectionY()
    {
        return vectorY;
    }

    internal AxisGroup OwnerAxis()
    {
        // The AxIdZ attribute of lxn is used as an index into lxo.ᜈ(). The result can be null,
        // which callers check.
        return lxo.ᜈ().ᜀ((int)lxn.ᜐ().ᜀ(DmlChartAttrs.AxIdZ));
    }

    /// <summary>
    /// Built once from the vectors at the first call; later calls return the same object.
    /// </summary>
    private PointVector DepthVector()
    {
        if (cachedVector == null)
        {
            cachedVector = new PointVector();
            cachedVector.ᜀ(vectorX * TickCount(), -vectorY * TickCount());
        }
        return cachedVector;
    }

    /// <summary>
    /// Returns the lxn item count when an owner axis exists, and 1 otherwise.
    /// </summary>
    protected virtual int TickCount()
    {
        if (OwnerAxis() != null)
        {
            return lxn.ᜏ().Count;
        }
        return 1;
    }

    protected virtual bool IsReversed()
    {
        return false;
    }

    protected virtual int RotationAngle()
    {
        return ChartOptionsSource().ᜄ();
    }

    protected virtual int SweepAngle()
    {
        return ChartOptionsSource().ᜁ();
    }

    protected ChartOptions ChartOptionsSource()
    {
        return lxo.ᜄ();
    }

    /// <summary>
    /// Caps the total vertical depth at three quarters of lxj(). For example, lxj 200 with 5 items
    /// allows 30 per item, 150 in total.
    /// </summary>
    private float MaxDepthLength()
    {
        return lxj() * 3f / 4f / TickCount();
    }

    /// <summary>
    /// When the step points left (vectorX ≤ 0), the origin must leave room for the whole depth
    /// offset. Otherwise ᜰ() is the minimum. MinOriginY, MinBoundsRight and MinBoundsBottom mirror
    /// this for the other signs.
    /// </summary>
    private float MinOriginX()
    {
        if (!(vectorX > 0f))
        {
            return Math.Abs(vectorX * TickCount());
        }
        return ᜰ();
    }

    private float MinOriginY()
    {
        if (!(vectorX < 0f))
        {
            return Math.Abs(vectorX * TickCount());
        }
        return ᜰ();
    }

    private float MinBoundsRight()
    {
        if (!(vectorY < 0f))
        {
            return Math.Abs(vectorY * TickCount());
        }
        return lxk();
    }

    private float MinBoundsBottom()
    {
        if (!(vectorY > 0f))
        {
            return Math.Abs(vectorY * TickCount());
        }
        return lxk();
    }

    private FormatSpec FloorFormat()
    {
        return lxo.ᜌ();
    }

    private FormatSpec BackWallFormat()
    {
        return lxo.ᜇ();
    }

    private FormatSpec SideWallFormat()
    {
        return lxo.ᜆ();
    }

    private bool IsSweepUnder180()
    {
        return SweepAngle() < 180;
    }

    private float LabelWidth()
    {
        if (!hasCachedLabelWidth)
        {
            cachedLabelWidth = GetDoubleLabelsMaxWidth();
            hasCachedLabelWidth = true;
        }
        return cachedLabelWidth;
    }

    /// <summary>
    /// Labels are hidden for negative rotation, with no owner axis, or when either the owner's ᜀ()
    /// or mal() flag is set.
    /// </summary>
    private bool ShowsLabels()
    {
        if (RotationAngle() < 0)
        {
            return false;
        }
        if (OwnerAxis() == null)
        {
            return false;
        }
        if (OwnerAxis().ᜀ())
        {
            return false;
        }
        return !OwnerAxis().mal();
    }

    private int LabelInterval()
    {
        // DrawTickMarks uses this as the modulus that picks which tick positions get labels.
        return AxisRenderUtil.ᜀ(vectorY, OwnerAxis().mau(), lxe);
    }
}
