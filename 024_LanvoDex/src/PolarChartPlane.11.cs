/// <summary>
/// Places and draws a polar plot: values on ugh become angles, values on ugi become distances, and
/// ToPolarPoint turns each pair into a point on a circle around GetCenter(). BuildSeriesGroup draws
/// a spoke and a label for each ugh tick, BuildLabelGroup labels a thinned subset of ugi ticks, and
/// DrawGridLines hands one point per ugh tick at each ugi tick to a single drawing call.
/// ComputeExtents grows the four extents ugd, uge, ugf and ugg to fit angle labels, and
/// AdjustExtents evens them out. Both group builders bracket their drawing between ugk.ahaq(group)
/// and ugk.ahba().
/// </summary>
internal class PolarChartPlane : ChartPlaneBase
{
    internal PolarChartPlane(PlaneContext context, PlotOptions options, System.Drawing.RectangleF bounds, bool flag) : base(
        context.__nd4735e3a265e16eee03f5971(), context.__n4e07408562bedb8b60ce05c1(), options, bounds, flag)
    {
        this.ugp();
    }
    /// <summary>
    /// With ugj false, y is the angle and x the radius; ugj true swaps them.
    /// </summary>
    public override System.Drawing.PointF __n4e07408562bedb8b60ce05c1(float x, float y)
    {
        float angleValue;
        float radiusValue;
        if (!this.ugj)
        {
            angleValue = y;
            radiusValue = x;
        }
        else
        {
            angleValue = x;
            radiusValue = y;
        }
        return this.ToPolarPoint(angleValue, radiusValue);
    }
    /// <summary>
    /// Both values are measured from their axis's rfu(); when MathHelper2.ajfw accepts the shifted
    /// radius, the center is returned without building an arc.
    /// </summary>
    private System.Drawing.PointF ToPolarPoint(float angleValue, float radiusValue)
    {
        angleValue -= this.ugh.umn().rfu();
        radiusValue -= this.ugi.umn().rfu();
        if (MathHelper2.ajfw((double) radiusValue))
        {
            return this.__n73475cb40a568e8da8a045ce();
        }
        // The angle becomes degrees at 360 / rfs() per unit, so 3 units at rfs() 12 give 90
        // degrees; the radius becomes a length through GetRadiusScale.
        float num = angleValue * this.GetAngleScale();
        float num2 = radiusValue * this.GetRadiusScale();
        System.Drawing.PointF pointF = this.__n73475cb40a568e8da8a045ce();
        // A square of side twice that length, centred on the center, bounds an arc that starts at
        // -90 degrees and sweeps the angle; the result is that arc's amps() point.
        System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(
            pointF.X - num2, pointF.Y - num2,
            num2 * 2f, num2 * 2f);
        ArcShape arc = new ArcShape(rectangle, -90.0, (double) num);
        return arc.amps();
    }
    public override System.Drawing.PointF GetCenter()
    {
        // The ugd and ugf extents shift the center along x and y before half of ugq() and ugr() is
        // added.
        return new System.Drawing.PointF(
            this.ugd + this.ugq() / 2f, this.ugf + this.ugr() / 2f);
    }
    protected override ShapeGroup BuildSeriesGroup()
    {
        System.Drawing.PointF pointF = this.__n73475cb40a568e8da8a045ce();
        ShapeGroup group = new ShapeGroup();
        this.ugk.ahaq(group);
        AxisTick[] array = this.ugh.umn().rfq();
        System.Drawing.PointF pointF2;
        for (int i = 0; i < array.Length; i++)
        {
            AxisTick tick = array[i];
            // Each spoke runs from the center to the tick's angle at the ugi rft() value, drawn
            // with ugi.umg().
            pointF2 = this.ToPolarPoint(tick.wgk(), this.ugi.umn().rft());
            this.__nd4735e3a265e16eee03f5971(
                pointF,
                pointF2,
                this.ugi.umg());
            this.__n4e07408562bedb8b60ce05c1(tick, false);
        }
        this.ugk.ahba();
        return group;
    }
    protected override ShapeGroup BuildLabelGroup()
    {
        int num2 = 0;
        ShapeGroup group = new ShapeGroup();
        this.ugk.ahaq(group);
        while (num2 < this.ugi.umn().rfq().Length)
        {
            // Only every GetLabelInterval()-th ugi tick is labelled: an interval of 2 labels
            // indices 0, 2, 4 and so on.
            if (num2 % this.GetLabelInterval() == 0)
            {
                this.__n4e07408562bedb8b60ce05c1(this.ugi.umn().rfq()[num2], true);
            }
            num2++;
        }
        this.ugk.ahba();
        return group;
    }
    protected override void amwo(AxisTick tick, bool isValueAxis)
    {
        AxisModel value;
        if (!isValueAxis)
        {
            value = this.ugh;
        }
        else
        {
            value = this.ugi;
        }
        float angleValue;
        if (isValueAxis)
        {
            angleValue = this.ugh.umn().rft();
        }
        else
        {
            angleValue = tick.wgk();
        }
        float radiusValue;
        if (isValueAxis)
        {
            radiusValue = tick.wgk();
        }
        else
        {
            radiusValue = this.ugi.umn().rft();
        }
        System.Drawing.PointF point = this.ToPolarPoint(angleValue, radiusValue);
        System.Drawing.PointF location = point;
        LabelFormatter label = tick.wgk(this.ugk.ahay(), value.uml(), value.umg(), this.ugk);
        // Value-axis labels end ugi.unb() to the left of their point and are centred on it
        // vertically.
        if (isValueAxis)
        {
            location = new System.Drawing.PointF(
                point.X - (label.amwn().Width + this.ugi.unb()),
                point.Y - label.amwn().Height / 2f);
        }
        else
        {
            // Angle-axis labels follow the shifted angle in degrees: centred and raised by height
            // plus unb() at 0, to the right in (0, 180), centred below at 180, to the left in
            // (180, 360); any other angle, such as 360, leaves the label's corner on the point.
            float angle = (tick.wgk() - this.ugh.umn().rfu()) * this.GetAngleScale();
            if (angle == 0f)
            {
                location = new System.Drawing.PointF(
                    point.X - label.amwn().Width / 2f,
                    point.Y - (label.amwn().Height + this.ugh.unb()));
            }
            else if (angle > 0f && angle < 180f)
            {
                location = new System.Drawing.PointF(
                    point.X + this.ugh.unb(),
                    point.Y - label.amwn().Height / 2f);
            }
            else if (angle == 180f)
            {
                location = new System.Drawing.PointF(
                    point.X - label.amwn().Width / 2f,
                    point.Y + this.ugh.unb());
            }
            else if (angle > 180f && angle < 360f)
            {
                location = new System.Drawing.PointF(
                    point.X - label.amwn().Width - this.ugh.unb(),
                    point.Y - label.amwn().Height / 2f);
            }
        }
        label.amwm().__nd4735e3a265e16eee03f5971().akwk(location.X, location.Y);
        this.ugk.ahar().imh((ShapeElement) label.amwm());
    }
    protected override void ResetBounds()
    {
    }
    protected override void DrawSeriesLabels()
    {
        // Each present set gets its own pass: uma() with the rfr() ticks, ulv() with the rfq()
        // ticks.
        if (this.ugi.uma() != null)
        {
            this.DrawGridLines(false);
        }
        if (this.ugi.ulv() != null)
        {
            this.DrawGridLines(true);
        }
    }
    private void DrawGridLines(bool isValueAxis)
    {
        AxisTick[] array;
        if (isValueAxis)
        {
            array = this.ugi.umn().rfq();
        }
        else
        {
            array = this.ugi.umn().rfr();
        }
        ChartSeriesSet seriesSet;
        if (isValueAxis)
        {
            seriesSet = this.ugi.ulv();
        }
        else
        {
            seriesSet = this.ugi.uma();
        }
        for (int i = 0; i < array.Length; i++)
        {
            AxisTick element = array[i];
            // One point per ugh tick, all at the same ugi value, so each outline has as many
            // vertices as the angle axis has ticks.
            System.Drawing.PointF[] array2 = new System.Drawing.PointF[this.ugh.umn().rfq().Length];
            for (int num = 0; num < this.ugh.umn().rfq().Length; num++)
            {
                AxisTick angleTick = this.ugh.umn().rfq()[num];
                array2[num] = this.__n3d914f9348c9cc0ff8a79716(angleTick.wgk(), element.wgk());
            }
            this.__n4e07408562bedb8b60ce05c1(array2, seriesSet, isValueAxis);
        }
    }
    protected override void ComputeExtents()
    {
        // ugf is set to ugh.umz() plus ugh.unb(), and the same amount is kept as labelOffset; the
        // other three extents only grow here.
        float labelOffset = this.ugh.umz() + this.ugh.unb();
        this.ugf = labelOffset;
        AxisTick[] array = this.ugh.umn().rfq();
        for (int i = 0; i < array.Length; i++)
        {
            AxisTick tick = array[i];
            float c = (tick.wgk() - this.ugh.umn().rfu()) * this.GetAngleScale();
            double num = MathHelper2.ajfx(c);
            LabelFormatter element = tick.wgk(
                this.ugk.ahay(), this.ugh.uml(), this.ugh.umg(), this.ugk);
            float num2 = element.amwn().Width + this.ugh.unb();
            // At 0 and 180 degrees a label is centred, so half its width beyond the radius counts
            // toward both ugd and uge.
            if (c == 0f || c == 180f)
            {
                this.ugd = System.Math.Max(this.ugd, num2 / 2f - this.GetRadius());
                this.uge = System.Math.Max(this.uge, num2 / 2f - this.GetRadius());
            }
            // num4 is the label width minus r - |sin|·r: the full width when |sin| is 1 and width
            // minus radius when sin is 0; it feeds uge for (0, 180) and ugd for (180, 360).
            float num4 = num2 - (this.GetRadius() -
                                 (float) System.Math.Abs(System.Math.Sin(num)) * this.GetRadius());
            if (c > 0f && c < 180f)
            {
                this.uge = System.Math.Max(this.uge, num4);
            }
            else if (c > 180f && c < 360f)
            {
                this.ugd = System.Math.Max(this.ugd, num4);
            }
            // num3 is labelOffset itself when cos is -1 and labelOffset - 2r when cos is 1; ugg
            // keeps the largest.
            float num3 = labelOffset - (this.GetRadius() +
                                        (float) System.Math.Cos(num) * this.GetRadius());
            this.ugg = System.Math.Max(this.ugg, num3);
        }
        this.AdjustExtents();
    }
    private void AdjustExtents()
    {
        // A negative radius clears all four extents before the centering checks below.
        if (this.GetRadius() < 0f)
        {
            this.ugd = 0f;
            this.uge = 0f;
            this.ugf = 0f;
            this.ugg = 0f;
        }
        // num and num2 are half the space ugl leaves beside the circle; when both extents on an
        // axis are smaller, both rise to it: width 400 and radius 150 give 50, turning 20 and 30
        // into 50 and 50, but if either exceeds 50 both stay.
        float num = (this.ugl.Width - this.GetRadius() * 2f) / 2f;
        float num2 = (this.ugl.Height - this.GetRadius() * 2f) / 2f;
        if (this.ugd < num && this.uge < num)
        {
            this.ugd = num;
            this.uge = num;
        }
        if (this.ugf < num2 && this.ugg < num2)
        {
            this.ugf = num2;
            this.ugg = num2;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType
        GetPlaneType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal float GetRadius()
    {
        // Half the smaller of ugq() and ugr(), so the circle fits both: 300 and 200 give 100.
        if (this.ugq() > this.ugr())
        {
            return this.ugr() / 2f;
        }
        return this.ugq() / 2f;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float GetTickSpacing()
    {
        return this.GetRadius() / (this.ugi.umn().rfq().Length - 1);
    }
    [System.Runtime.CompilerServices.SpecialName]
    private int GetLabelInterval()
    {
        return CoordinateMath.ainm(this.GetTickSpacing(), this.ugi.uml(), this.ugk);
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float GetRadiusScale()
    {
        // Length per ugi unit: radius 100 over rfs() 50 gives 2.
        return this.GetRadius() / this.ugi.umn().rfs();
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float GetAngleScale()
    {
        // Degrees per ugh unit, so an rfs() span of ugh covers one full turn: rfs() 12 gives 30.
        return 360.0f / this.ugh.umn().rfs();
    }
}
