/*
 * Renders a cartesian chart with depth, where each series takes one slice along a third axis that
 * is drawn as a fixed per-item screen offset (lvw across, lvx up). Layout shrinks the margins,
 * recomputes that offset from the angle and rotation options, and grows the margins again by the
 * full depth span and the widest series label. Arrange builds the back wall, side wall and floor
 * from the plot corners and their depth-shifted copies. The tick, gridline and title overrides
 * walk a point along the offset once per item. The full-depth translation is cached in lvv on
 * first use and reused afterwards.
 */
using System;
using System.Linq;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper;

internal class ChartAxisRenderer : CartesianChartRenderer
{
    internal ChartAxisRenderer(ChartContext format, ChartFormat plot, ChartContext3 nativGraphicsContainer, RectangleF plotRect, bool isMultiChart)
        : base(format, plot, nativGraphicsContainer, plotRect, isMultiChart)
    {
        GetOptions().ᜂ();
        // Raises each margin to at least the depth span on its side. This runs after
        // GetOptions().ᜂ() has been called on the options.
        EnsureDepthMargins();
    }

    public override void Arrange()
    {
        // These are the four plot corners in the front plane. The depth transform below copies
        // each one to the back plane, full depth away.
        PointF bottomLeft = base.ScalePoint(luv.ᜬ().ᜋ(), luw.ᜬ().ᜋ());
        PointF bottomRight = base.ScalePoint(luv.ᜬ().ᜈ(), luw.ᜬ().ᜋ());
        PointF topLeft = base.ScalePoint(luv.ᜬ().ᜋ(), luw.ᜬ().ᜈ());
        PointF topRight = base.ScalePoint(luv.ᜬ().ᜈ(), luw.ᜬ().ᜈ());
        PointF backBottomLeft = GetDepthTransform().ᜀ(bottomLeft);
        PointF backBottomRight = GetDepthTransform().ᜀ(bottomRight);
        PointF backTopLeft = GetDepthTransform().ᜀ(topLeft);
        PointF backTopRight = GetDepthTransform().ᜀ(topRight);

        if (GetBackWallOptions() != null)
        {
            // The back wall uses only back-plane corners. The side wall joins the left front edge
            // to the left back edge.
            TextElement backWall = CreateFace(backBottomLeft, backBottomRight, backTopRight, backTopLeft, GetBackWallOptions().ᜀ(), GetBackWallOptions().ᜂ(), true);
            backWall.ᜀ(ChartScaling.ᜀ(backWall.ᜈ(), 100f));
        }

        if (GetSideWallOptions() != null)
        {
            TextElement sideWall = CreateFace(bottomLeft, topLeft, backTopLeft, backBottomLeft, GetSideWallOptions().ᜀ(), GetSideWallOptions().ᜂ(), true);
            sideWall.ᜀ(ChartScaling.ᜀ(sideWall.ᜈ(), 50f));
        }

        PointF floorStart;
        // When lux is set the floor runs along the x range at the y value ᜄ. Otherwise it runs
        // along the y range at the x value ᜄ.
        if (lux)
        {
            floorStart = base.ScalePoint(luv.ᜬ().ᜋ(), luw.ᜬ().ᜄ());
        }
        else
        {
            floorStart = base.ScalePoint(luv.ᜬ().ᜄ(), luw.ᜬ().ᜋ());
        }

        PointF floorEnd;
        if (lux)
        {
            floorEnd = base.ScalePoint(luv.ᜬ().ᜈ(), luw.ᜬ().ᜄ());
        }
        else
        {
            floorEnd = base.ScalePoint(luv.ᜬ().ᜄ(), luw.ᜬ().ᜈ());
        }

        PointF backFloorStart = GetDepthTransform().ᜀ(floorStart);
        PointF backFloorEnd = GetDepthTransform().ᜀ(floorEnd);
        if (GetFloorOptions() != null)
        {
            TextElement floor = CreateFace(floorStart, floorEnd, backFloorEnd, backFloorStart, GetFloorOptions().ᜀ(), GetFloorOptions().ᜂ(), true);
            floor.ᜀ(ChartScaling.ᜀ(floor.ᜈ(), 75f));
        }
    }

    /// <summary>
    /// Grows the plot rectangle by the depth span. For example, luq=50, lvw=-4 and 5 items give
    /// left=30 and 20 extra width. lus=40, lvx=3 and 5 items give top=25 and 15 extra height.
    /// </summary>
    public override RectangleF GetBounds()
    {
        float left = luq;
        if (lvw < 0f)
        {
            left = luq + lvw * GetItemCount();
        }

        float top = lus;
        if (lvx > 0f)
        {
            top = lus - lvx * GetItemCount();
        }

        float width = ᜯ() + Math.Abs(lvw) * GetItemCount();
        float height = lvd() + Math.Abs(lvx) * GetItemCount();
        return new RectangleF(left, top, width, height);
    }

    /// <summary>
    /// The slice width is lvw/(1+gap/100), and this offset adds a lead-in of gap/200 of that.
    /// Lead-in, slice and trailing gap then fill exactly one item step. With lvw=10 and gap=50, the
    /// slice is 6.67, the lead-in is 1.67 and index 2 gives 21.67. The y part is negated so a
    /// positive lvx moves up the screen, as in GetBounds.
    /// </summary>
    internal Matrix2 ComputeOffset(int index, int gap)
    {
        float num = lvw / (1f + (float)gap / 100f) * ((float)gap / 200f) + lvw * (float)index;
        float x = lvx / (1f + (float)gap / 100f) * ((float)gap / 200f) + lvx * (float)index;
        Matrix2 matrix = new Matrix2();
        matrix.ᜀ(num, 0f - x);
        return matrix;
    }

    internal Matrix2 ComputeOffset(int gap)
    {
        // This is the per-item offset shrunk by the gap. For example, gap=50 gives lvw/1.5.
        float x = lvw / (1f + (float)gap / 100f);
        float x2 = lvx / (1f + (float)gap / 100f);
        Matrix2 matrix = new Matrix2();
        matrix.ᜀ(x, 0f - x2);
        return matrix;
    }

    protected override void MeasureAxisLabelMargins()
    {
        base.MeasureAxisLabelMargins();
        // The offset must be recomputed after the base measurement, because ExpandMargins adds
        // space from the new lvw.
        UpdateScale();
        ExpandMargins();
    }

    protected override void ApplyTitleLayout()
    {
        base.ApplyTitleLayout();
        // Undoes the earlier expansion using the same lvw before UpdateScale changes it. Without
        // this, the margins would grow twice.
        ShrinkMargins();
        UpdateScale();
        ExpandMargins();
        ExpandVerticalMargins();
    }

    protected override ShapeGroup BuildXAxisTickMarks()
    {
        ShapeGroup shapeGroup = base.BuildXAxisTickMarks();
        // A negative rotation also disables series labels and the series tick marks elsewhere in
        // this class.
        if (GetRotation() < 0 && luv.ᜪ() == AxisPosition.Bottom)
        {
            shapeGroup.ᜉ();
        }

        // An x axis at the top belongs to the back plane, so its marks are moved by the full
        // depth.
        if (luv.ᜪ() == AxisPosition.Top)
        {
            shapeGroup.ᜀ(new Matrix2());
            shapeGroup.ᜀ().ᜁ(GetDepthTransform());
        }

        return shapeGroup;
    }

    protected override ShapeGroup BuildYAxisTickMarks()
    {
        ShapeGroup shapeGroup = base.BuildYAxisTickMarks();
        bool moveToBack;
        // The far-side y axis is drawn on the back plane: the right axis when the angle is under
        // 180, the left one otherwise.
        if (GetAngle() < 180)
        {
            moveToBack = luw.ᜪ() == AxisPosition.Right;
        }
        else
        {
            moveToBack = luw.ᜪ() == AxisPosition.Left;
        }

        if (moveToBack)
        {
            shapeGroup.ᜀ(new Matrix2());
            shapeGroup.ᜀ().ᜁ(GetDepthTransform());
        }

        return shapeGroup;
    }

    protected override void DrawGridLineSet(Axis axis, PointF begin, PointF end, bool drawLabel, bool doLimit)
    {
        AxisLabel[] gridlines;
        // doLimit selects both the label set and the line format, ᜇ with lyg or ᜊ with ᜧ.
        if (doLimit)
        {
            gridlines = axis.ᜬ().ᜇ();
        }
        else
        {
            gridlines = axis.ᜬ().ᜊ();
        }

        AxisLine lnFormatGridLines;
        if (doLimit)
        {
            lnFormatGridLines = axis.lyg();
        }
        else
        {
            lnFormatGridLines = axis.ᜧ();
        }

        // Each label gives a vertical line at its x when drawLabel is set, or a horizontal line at
        // its y otherwise. The line is then carried to the back plane as a three-point polyline.
        for (int i = 0; i < gridlines.Length; i++)
        {
            AxisLabel label = gridlines[i];
            PointF point = base.ScalePoint(label.ᜀ(), label.ᜀ());
            PointF from;
            if (drawLabel)
            {
                from = new PointF(point.X, begin.Y);
            }
            else
            {
                from = new PointF(begin.X, point.Y);
            }

            PointF to;
            if (drawLabel)
            {
                to = new PointF(point.X, end.Y);
            }
            else
            {
                to = new PointF(end.X, point.Y);
            }

            PointF backFrom = GetDepthTransform().ᜀ(from);
            PointF backTo = GetDepthTransform().ᜀ(to);
            // When the angle is 180 or more the polyline runs back edge first and ends at the front.
            // Otherwise it goes front, then back, then along the back edge.
            if (axis.ᜋ() && GetAngle() >= 180)
            {
                ᜁ(new PointF[3]
                {
                    backFrom,
                    backTo,
                    to
                }, lnFormatGridLines, doLimit);
            }
            else
            {
                ᜁ(new PointF[3]
                {
                    from,
                    backFrom,
                    backTo
                }, lnFormatGridLines, doLimit);
            }
        }
    }

    protected override void DrawTickMarks()
    {
        // No series tick marks or series labels are drawn for negative rotation or for a missing
        // or lyd axis.
        if (GetRotation() < 0)
        {
            return;
        }

        if (GetAxis() == null || GetAxis().lyd())
        {
            return;
        }

        PointF pointF = base.ScalePoint(luv.ᜬ().ᜋ(), luw.ᜬ().ᜄ());
        PointF pointF2 = base.ScalePoint(luv.ᜬ().ᜈ(), luw.ᜬ().ᜄ());
        PointF leftPoint;
        if (pointF.X < pointF2.X)
        {
            leftPoint = pointF;
        }
        else
        {
            leftPoint = pointF2;
        }

        PointF rightPoint;
        if (pointF.X > pointF2.X)
        {
            rightPoint = pointF;
        }
        else
        {
            rightPoint = pointF2;
        }

        PointF begin;
        // Ticks start on the right when the angle is under 180, which is the same side where
        // ExpandMargins reserved label space.
        if (IsAngleUnder180())
        {
            begin = rightPoint;
        }
        else
        {
            begin = leftPoint;
        }

        Matrix2 step = new Matrix2();
        step.ᜀ(lvw, 0f - lvx);
        PointF point = begin;
        // The loop runs item count + 1 times, one tick per slice boundary including both ends. For
        // example, 3 items give 4 ticks.
        for (int num = 0; num <= GetItemCount(); num++)
        {
            if (GetAxis().lyh() != TickMark.None)
            {
                float x = point.X;
                float num2 = point.X;
                switch (GetAxis().lyh())
                {
                    // Cross extends luw.ᜑ() both ways. Inside and Outside extend one way, and the
                    // direction flips at an angle of 180.
                    case TickMark.Cross:
                        x += luw.ᜑ();
                        num2 -= luw.ᜑ();
                        break;
                    case TickMark.Inside:
                        x += (IsAngleUnder180() ? (0f - luw.ᜑ()) : luw.ᜑ());
                        break;
                    case TickMark.Outside:
                        x += (IsAngleUnder180() ? luw.ᜑ() : (0f - luw.ᜑ()));
                        break;
                    case TickMark.None:
                        break;
                }

                ᜀ(new PointF(x, point.Y), new PointF(num2, point.Y), luw.ᜅ());
            }

            PointF previous = point;
            point = step.ᜀ(point);
            // A label goes between the previous and the next boundary. On the last pass the index
            // can fall outside the items, and DrawSeriesLabel then skips it.
            if (num % GetLabelInterval() == 0)
            {
                int index;
                if (GetAxis().ᜈ().ᜁ() == 0)
                {
                    // Reverses the order. For example, with 4 items, num 0 maps to index 3.
                    index = lvh.ᜏ().Count - (num + 1);
                }
                else
                {
                    index = num;
                }

                DrawSeriesLabel(index, previous, point);
            }
        }
    }

    protected override void DrawTitles()
    {
        if (GetAxis() == null)
        {
            return;
        }

        if (GetAxis().lyd())
        {
            return;
        }

        // A NaN major unit defaults to 1 item, and a NaN minor unit defaults to half the major
        // unit. With both unset, the values are 1 and 0.5.
        double num = double.IsNaN(GetAxis().ᜊ()) ? 1.0 : GetAxis().ᜊ();
        double num2 = double.IsNaN(GetAxis().ᜟ()) ? (num / 2.0) : GetAxis().ᜟ();
        if (GetAxis().ᜧ() != null)
        {
            DrawSeriesGridLines(GetAxis().ᜧ(), num2, false);
        }

        if (GetAxis().lyg() != null)
        {
            DrawSeriesGridLines(GetAxis().lyg(), num, true);
        }

        base.DrawTitles();
    }

    private void DrawSeriesGridLines(AxisLine gridLines, double unit, bool isMajor)
    {
        if (gridLines == null)
        {
            return;
        }

        // Each step moves both lines unit items deeper.
        Matrix2 step = new Matrix2();
        step.ᜀ(lvw * (float)unit, 0f - lvx * (float)unit);
        PointF floorFrom = base.ScalePoint(luv.ᜬ().ᜋ(), luw.ᜬ().ᜄ());
        PointF floorTo = base.ScalePoint(luv.ᜬ().ᜈ(), luw.ᜬ().ᜄ());
        PointF wallFrom = base.ScalePoint(luv.ᜬ().ᜄ(), luw.ᜬ().ᜋ());
        PointF wallTo = base.ScalePoint(luv.ᜬ().ᜄ(), luw.ᜬ().ᜈ());
        // For example, 5 items with unit 0.5 give count 10, so 11 positions are drawn from the
        // front to full depth.
        int count = (int)(GetItemCount() / unit);
        for (int i = 0; i <= count; i++)
        {
            // One line crosses the floor and one runs up the wall.
            ᜀ(floorFrom, floorTo, gridLines, isMajor);
            ᜀ(wallFrom, wallTo, gridLines, isMajor);
            floorFrom = step.ᜀ(floorFrom);
            floorTo = step.ᜀ(floorTo);
            wallFrom = step.ᜀ(wallFrom);
            wallTo = step.ᜀ(wallTo);
        }
    }

    protected virtual void UpdateScale()
    {
        float num2;
        if (!lux)
        {
            num2 = lvd();
        }
        else
        {
            num2 = ᜯ();
        }

        // The axis extent (height unless lux, width when lux) is divided by lvh.hcl().
        // ChartGeometry.ᜀ then turns that result, with option ᜃ, into the depth length.
        float num = num2 / (float)lvh.hcl();
        float length = ChartGeometry.ᜀ(lvh, num, GetOptions().ᜃ());
        SetLength(length);
    }

    protected void SetLength(float length)
    {
        // The length is projected through the sine of the values ColorMath.ᜅ returns for the angle
        // and the rotation.
        lvw = length * (float)Math.Sin(ColorMath.ᜅ(GetAngle()));
        lvx = length * (float)Math.Sin(ColorMath.ᜅ(GetRotation()));
        // Clamps the vertical depth to three quarters of lvd(), scaling both parts by one ratio so
        // the direction is kept. For example, lvd()=200 and 5 items give a limit of 30. With
        // lvx=40 and lvw=20 the ratio is 0.75, so lvx becomes 30 and lvw becomes 15.
        if (Math.Abs(GetMaxDepth()) < Math.Abs(lvx))
        {
            float num = GetMaxDepth() / Math.Abs(lvx);
            lvx *= num;
            lvw *= num;
        }
    }

    private void ExpandMargins()
    {
        float num;
        if (HasSeriesLabels())
        {
            num = GetMaxLabelWidth();
        }
        else
        {
            num = 0f;
        }

        // Label space goes on the side where DrawTickMarks starts.
        if (IsAngleUnder180())
        {
            lur += num;
        }
        else
        {
            luq += num;
        }

        // The depth span goes right for a positive lvw and left otherwise. For example, lvw=-4
        // with 5 items adds 20 to luq.
        if (!(lvw > 0f))
        {
            luq -= lvw * GetItemCount();
            return;
        }
        lur += lvw * GetItemCount();
    }

    /// <summary>
    /// This is the exact inverse of ExpandMargins for the same lvw and label width.
    /// </summary>
    private void ShrinkMargins()
    {
        float num;
        if (HasSeriesLabels())
        {
            num = GetMaxLabelWidth();
        }
        else
        {
            num = 0f;
        }

        if (IsAngleUnder180())
        {
            lur -= num;
        }
        else
        {
            luq -= num;
        }

        if (!(lvw > 0f))
        {
            luq += lvw * GetItemCount();
            return;
        }
        lur -= lvw * GetItemCount();
    }

    private void ExpandVerticalMargins()
    {
        // A positive lvx draws depth upward and reserves top margin. Otherwise the margin goes at
        // the bottom.
        if (lvx > 0f)
        {
            lus += lvx * GetItemCount();
        }
        else
        {
            luu -= lvx * GetItemCount();
        }
    }

    private void EnsureDepthMargins()
    {
        // Each side gets the depth span where depth is drawn toward it, or otherwise the value of
        // ᜰ() or lve().
        luq = Math.Max(luq, GetLeftDepthMargin());
        lur = Math.Max(lur, GetRightDepthMargin());
        lus = Math.Max(lus, GetTopDepthMargin());
        luu = Math.Max(luu, GetBottomDepthMargin());
    }

    private TextElement CreateFace(PointF p1, PointF p2, PointF p3, PointF p4, AxisLine line, ChartPaint paint, bool useWallFill)
    {
        // Builds a four-corner polygon in the order given. useWallFill picks which fill style from
        // luy.ᜄ() is applied.
        TextElement face = TextElement.ᜀ(new PointF[4]
        {
            p1,
            p2,
            p3,
            p4
        }, true);
        if (useWallFill)
        {
            ChartGeometry.ᜀ(face, line, paint, (FillStyle)luy.ᜄ().ᜎ(), 0);
        }
        else
        {
            ChartGeometry.ᜀ(face, line, paint, (FillStyle)luy.ᜄ().jkr(), 0);
        }

        // The face is added to luy.ᜅ() as it is created, so later faces are added after earlier
        // ones.
        luy.ᜅ().ᜁ((Brush)face);
        return face;
    }

    private void DrawSeriesLabel(int index, PointF from, PointF to)
    {
        if (!HasSeriesLabels())
        {
            return;
        }

        // Guards the out-of-range index from the last tick pass and from the reversed ordering.
        if (index < 0 || index >= lvh.ᜏ().Count)
        {
            return;
        }

        TextLabel label = CreateLabel((ChartItem)lvh.ᜏ()[index]);
        float num;
        // The label starts ᜆ() to the right when the angle is under 180. Otherwise it ends ᜆ() to
        // the left.
        if (IsAngleUnder180())
        {
            num = GetAxis().ᜆ();
        }
        else
        {
            RectangleF bounds = label.ᜂ();
            num = 0f - (bounds.Width + GetAxis().ᜆ());
        }

        PointF point;
        // A reversed layout anchors the label at the slice start instead of its midpoint. The
        // label is then centred vertically by subtracting half its height.
        if (IsReversed())
        {
            point = new PointF(from.X + num, from.Y);
        }
        else
        {
            point = new PointF(((from.X + to.X) / 2f) + num, (from.Y + to.Y) / 2f);
        }

        Matrix2 transform = label.ᜃ().ᜀ();
        RectangleF rectangleF = label.ᜂ();
        transform.ᜀ(point.X, point.Y - rectangleF.Height / 2f);
        luy.ᜅ().ᜁ((Brush)label.ᜃ());
    }

    private float MeasureMaxLabelWidth()
    {
        // Gives 0 when there are no items.
        float maxWidth = 0f;
        foreach (ChartItem current in lvh.ᜏ())
        {
            maxWidth = Math.Max(maxWidth, CreateLabel(current).ᜂ().Width);
        }

        return maxWidth;
    }

    private TextLabel CreateLabel(ChartItem item)
    {
        FontInfo font = ChartGeometry.ᜃ(item.ᜇ());

        return TextLabel.ᜀ(font, GetAxis().lym(), GetAxis().ᜅ(), luy.ᜄ().ᜑ().ᜁ(), luy.ᜄ().ᜑ().ᜀ(), luy
                   .ᜈ(), luy, (FillStyle)luy.ᜄ().ᜊ(), false);
    }

    internal float OffsetX()
    {
        return lvw;
    }

    internal float OffsetY()
    {
        return lvx;
    }

    internal Axis GetAxis()
    {
        // Finds the series axis by the id stored under AxIdZ.
        return lvi.ᜈ().ᜀ((int)lvh.ᜐ().ᜀ(DmlChartAttrs.AxIdZ));
    }

    private Matrix2 GetDepthTransform()
    {
        // The translation is built once from the lvw, lvx and item count current at that time.
        if (Matrix2.ᜁ(lvv, null))
        {
            lvv = new Matrix2();
            lvv.ᜀ(lvw * GetItemCount(), (0f - lvx) * GetItemCount());
        }

        return lvv;
    }

    protected virtual int GetItemCount()
    {
        // Returns 1 without an axis, so one slice of depth is still laid out.
        if (GetAxis() == null)
        {
            return 1;
        }

        return lvh.ᜏ().Count;
    }

    protected virtual bool IsReversed()
    {
        return false;
    }

    protected virtual int GetRotation()
    {
        return GetOptions().ᜄ();
    }

    protected virtual int GetAngle()
    {
        return GetOptions().ᜁ();
    }

    protected ChartOptions GetOptions()
    {
        return lvi.ᜄ();
    }

    private float GetMaxDepth()
    {
        // Caps the total vertical depth at three quarters of lvd() by dividing that limit over the
        // items.
        return lvd() * 3f / 4f / GetItemCount();
    }

    private float GetLeftDepthMargin()
    {
        // When depth is drawn leftward, the left side needs the whole span.
        if (!(lvw > 0f))
        {
            return Math.Abs(lvw * GetItemCount());
        }
        return ᜰ();
    }

    private float GetRightDepthMargin()
    {
        if (!(lvw < 0f))
        {
            return Math.Abs(lvw * GetItemCount());
        }
        return ᜰ();
    }

    private float GetTopDepthMargin()
    {
        if (!(lvx < 0f))
        {
            return Math.Abs(lvx * GetItemCount());
        }
        return lve();
    }

    private float GetBottomDepthMargin()
    {
        if (!(lvx > 0f))
        {
            return Math.Abs(lvx * GetItemCount());
        }
        return lve();
    }

    private AxisOptions GetFloorOptions()
    {
        return lvi.ᜌ();
    }

    private AxisOptions GetBackWallOptions()
    {
        return lvi.ᜇ();
    }

    private AxisOptions GetSideWallOptions()
    {
        return lvi.ᜆ();
    }

    private bool IsAngleUnder180()
    {
        return GetAngle() < 180;
    }

    private float GetMaxLabelWidth()
    {
        // Measures once and caches the result in lvy, with lvz as the flag that it has been
        // measured.
        if (!lvz)
        {
            lvy = MeasureMaxLabelWidth();
            lvz = true;
        }

        return lvy;
    }

    private bool HasSeriesLabels()
    {
        // Labels are off for negative rotation, a missing axis, or an axis with ᜀ() or lyd() set.
        if (GetRotation() < 0)
        {
            return false;
        }

        if (GetAxis() == null)
        {
            return false;
        }

        if (GetAxis().ᜀ())
        {
            return false;
        }

        return !GetAxis().lyd();
    }

    private int GetLabelInterval()
    {
        return ChartGeometry.ᜀ(lvx, GetAxis().lym(), luy);
    }
}
