/*
 * Maps chart values onto a polar plane: one model (lid) supplies angles around the circle and the
 * other (lik) supplies distances from the centre, and TransformPoint picks which coordinate is
 * which using lil. Radius, the scale helpers and PolarToPoint turn a value pair into a point on a
 * circle of that radius, starting at the top. MeasureBounds grows the margins liq, lis, lit and
 * lip so that the labels around the rim fit, and BalanceMargins then centres the circle. The label
 * and grid-line passes all place their geometry through PolarToPoint.
 */
using System;

internal class PolarChartRenderer : ChartRendererBase
{
    internal PolarChartRenderer(ChartModel primaryModel, ChartModel secondaryModel, ChartLayout layout, System.Drawing.RectangleF bounds, bool flag) : base(primaryModel, secondaryModel, layout, bounds)
    {
        this.ᜂ(flag);
    }
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
    }
    internal float Radius()
    {
        // Half of the smaller of ᜢ() and ᜤ(): for 300 and 200 the radius is 100.
        return (this.ᜢ() <= this.ᜤ()) ? this.ᜢ() / 2f : this.ᜤ() / 2f;
    }
    private float TickSpacing()
    {
        // Spaces the lik ticks evenly from the centre to the rim: a radius of 100 with 5 ticks
        // gives 25.
        return this.Radius() / (float)(this.lik.him().Length - 1);
    }
    private int LabelInterval()
    {
        return IndexCalculator.ᜀ(this.TickSpacing(), this.lik.hik(), this.lif);
    }
    private float RadialScale()
    {
        return this.Radius() / (float)this.lik.hin();
    }
    private float AngleScale()
    {
        // Degrees per angle unit: if hin() returns 12, each unit sweeps 30 degrees.
        return 360f / (float)this.lid.hin();
    }
    public override System.Drawing.PointF TransformPoint(float x, float y)
    {
        float angleValue;
        float radialValue;
        // When lil is set, x is the angle and y the radius; otherwise the two are swapped.
        if (this.lil)
        {
            angleValue = x;
            radialValue = y;
        }
        else
        {
            angleValue = y;
            radialValue = x;
        }
        return this.PolarToPoint(angleValue, radialValue);
    }
    private System.Drawing.PointF PolarToPoint(float angleValue, float radialValue)
    {
        // Both values are shifted by each model's ᜋ() first, so that value sits at angle 0 and at
        // the centre.
        angleValue -= this.lid.ᜋ();
        radialValue -= this.lik.ᜋ();
        // When AngleMath.ᜀ accepts the shifted radial value, the centre is returned and no arc is
        // built.
        if (AngleMath.ᜀ((double)radialValue))
        {
            return this.__ne22aa5195d3e052c35b9387e();
        }
        float angle = angleValue * this.AngleScale();
        float num = radialValue * this.RadialScale();
        System.Drawing.PointF center = this.__ne22aa5195d3e052c35b9387e();
        // A square with side 2 × the scaled radius around the centre bounds the arc, so the point
        // lies on a circle of that radius.
        System.Drawing.RectangleF rect = new System.Drawing.RectangleF(center.X - num, center.Y - num, num * 2f, num * 2f);
        // The arc starts at -90 degrees, which is the top of the circle, and sweeps by the scaled
        // angle.
        ArcGeometry arc = new ArcGeometry(rect, -90.0, (double)angle);
        return arc.ᜀ();
    }
    public override System.Drawing.PointF CenterPoint()
    {
        // liq and lit, which MeasureBounds sets, offset the centre from the left and top.
        return new System.Drawing.PointF((float)(this.liq + this.ᜢ() / 2f), (float)(this.lit + this.ᜤ() / 2f));
    }
    protected override void LayoutLabels()
    {
        System.Drawing.PointF center = this.__ne22aa5195d3e052c35b9387e();
        ChartSeries[] array = this.lid.him();
        int num = 0;
        while (num < array.Length)
        {
            ChartSeries series = array[num];
            // Each angle label is anchored at the point where its angle meets the radius that
            // lik.hio() gives.
            System.Drawing.PointF item = this.PolarToPoint(series.ᜀ(), this.lik.hio());
            this.ᜀ(center, item, this.lik.ᜊ());
            this.ᜁ(series, false);
            num++;
        }
    }
    protected override void RenderSeries()
    {
        int tickIndex = 0;
        while (tickIndex < this.lik.him().Length)
        {
            // Only every LabelInterval()-th radial tick is labelled. The interval is computed
            // again on each pass through the loop.
            if (tickIndex % this.LabelInterval() == 0)
            {
                this.ᜁ(this.lik.him()[tickIndex], true);
            }
            tickIndex++;
        }
    }
    protected override void PlaceLabel(ChartSeries series, bool isValueAxis)
    {
        ChartModel model = (!isValueAxis) ? this.lid : this.lik;
        float value = isValueAxis ? this.lid.hio() : series.ᜀ();
        float value2 = isValueAxis ? series.ᜀ() : this.lik.hio();
        System.Drawing.PointF point = this.PolarToPoint(value, value2);
        System.Drawing.PointF position = point;
        ChartLabel label = series.ᜀ(this.lif.ᜆ(), model.hik(), model.ᜊ(), this.lif);
        if (isValueAxis)
        {
            // Value-axis labels go to the left of their point, separated by lih and centred
            // vertically.
            position = new System.Drawing.PointF(point.X - (label.ᜁ().Width + this.lih), point.Y - label.ᜁ().Height / 2f);
        }
        else
        {
            float angle = (series.ᜀ() - this.lid.ᜋ()) * this.AngleScale();
            // Angle labels are placed by where they fall: centred above at the top, on the right
            // between 0 and 180, centred below at 180, and on the left beyond that. Any other
            // angle keeps the raw point.
            if (angle == 0f)
            {
                position = new System.Drawing.PointF(point.X - label.ᜁ().Width / 2f, point.Y - (label.ᜁ().Height + this.lig));
            }
            else if (angle > 0f && angle < 180f)
            {
                position = new System.Drawing.PointF(point.X + this.lig, point.Y - label.ᜁ().Height / 2f);
            }
            else if (angle == 180f)
            {
                position = new System.Drawing.PointF(point.X - label.ᜁ().Width / 2f, point.Y + this.lig);
            }
            else if (angle > 180f && angle < 360f)
            {
                position = new System.Drawing.PointF(point.X - label.ᜁ().Width - this.lig, point.Y - label.ᜁ().Height / 2f);
            }
        }
        label.ᜀ().ᜀ().ᜀ(position.X, position.Y);
        this.lif.ᜄ().ᜁ((sprᨛ)label.ᜀ());
    }
    protected override void ResetState()
    {
    }
    protected override void RenderPasses()
    {
        // The ᜩ() pass is drawn before the hif() pass, so the second set of lines lies over the
        // first.
        if (this.lik.ᜩ() != null)
        {
            this.DrawGridLines(false);
        }
        if (this.lik.hif() != null)
        {
            this.DrawGridLines(true);
        }
    }
    private void DrawGridLines(bool major)
    {
        ChartSeries[] array = major ? this.lik.him() : this.lik.ᜥ();
        PointCollection layout = major ? this.lik.hif() : this.lik.ᜩ();
        for (int sectionIndex = 0; sectionIndex < array.Length; sectionIndex++)
        {
            ChartSeries series = array[sectionIndex];
            // Each radial tick gives one closed outline, with one vertex for every angle value at
            // that tick's radius.
            System.Drawing.PointF[] points = new System.Drawing.PointF[this.lid.him().Length];
            for (int num = 0; num < this.lid.him().Length; num++)
            {
                ChartSeries angleSeries = this.lid.him()[num];
                points[num] = this.__n8e460346e8391531988bbcb9(angleSeries.ᜀ(), series.ᜀ());
            }
            this.ᜁ(points, layout, major);
        }
    }
    protected override void MeasureBounds()
    {
        float num = this.lio + this.lig;
        this.lit = num;
        ChartSeries[] array = this.lid.him();
        int num2 = 0;
        while (num2 < array.Length)
        {
            ChartSeries series = array[num2];
            float num3 = (series.ᜀ() - this.lid.ᜋ()) * this.AngleScale();
            double d = AngleMath.ᜄ(num3);
            float width = series.ᜀ(this.lif.ᜆ(), this.lid.hik(), this.lid.ᜊ(), this.lif).ᜁ().Width;
            // The label's width plus the gap lig is the space the label needs.
            float num4 = width + (float)this.lig;
            if (num3 == 0f || num3 == 180f)
            {
                // A label at the top or bottom is centred, so only half of its width overhangs the
                // circle on each side.
                this.liq = Math.Max(this.liq, num4 / 2f - this.Radius());
                this.lis = Math.Max(this.lis, num4 / 2f - this.Radius());
            }
            // This is the horizontal room the label still needs beyond the rim. For radius 100 at
            // 30 degrees, |sin| is 0.5, so the overhang is the width plus the gap, minus 50.
            float num5 = num4 - (this.Radius() - (float)Math.Abs(Math.Sin(d)) * this.Radius());
            if (num3 > 0f && num3 < 180f)
            {
                this.lis = Math.Max(this.lis, num5);
            }
            else if (num3 > 180f && num3 < 360f)
            {
                this.liq = Math.Max(this.liq, num5);
            }
            // The bottom overhang grows as the angle nears 180. There cos is -1, so the whole num
            // falls below the circle.
            float num6 = num - (this.Radius() + (float)Math.Cos(d) * this.Radius());
            this.lip = Math.Max(this.lip, num6);
            num2++;
        }
        this.BalanceMargins();
    }
    private void BalanceMargins()
    {
        // This is the spare width left on each side after the circle's diameter: 400 wide with
        // radius 100 gives 100.
        float val = (this.lin.Width - this.Radius() * 2f) / 2f;
        float val2 = (this.lin.Height - this.Radius() * 2f) / 2f;
        // Spare room is added only when it exceeds both margins. This keeps the circle centred
        // without cutting into space that labels need.
        if (this.liq < val && this.lis < val)
        {
            this.liq = val;
            this.lis = val;
        }
        if (this.lit < val2 && this.lip < val2)
        {
            this.lit = val2;
            this.lip = val2;
        }
    }
}
