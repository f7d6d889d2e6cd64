/*
 * Lays out and draws a polar chart plane: category labels from jnr spread evenly around a circle,
 * and values from jny set the distance from the center. MapToPoint and the render overrides all go
 * through PolarToPoint, which turns a category and value pair into a point. MeasureLayout must run
 * before drawing, since it grows the margins joe, jog, joh and jod that Center and Radius read.
 * RenderSeries then builds one polygon per value label from the category points.
 */
using System;
using System.Drawing;

internal class PolarChartPlane : sprែ
{
    internal PolarChartPlane(sprố A_0, sprố A_1, PlaneOptions A_2, RectangleF A_3, bool A_4)
        : base(A_0, A_1, A_2, A_3)
    {
        this.ᜂ(A_4);
    }
    
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
    }
    
    /// <summary>
    /// Half of the smaller of ᜢ() and ᜤ(), so the circle fits both extents. For example, 300 and
    /// 200 give 100.
    /// </summary>
    internal float Radius()
    {
        if (this.ᜢ() > this.ᜤ())
        {
            return this.ᜤ() / 2f;
        }
        return this.ᜢ() / 2f;
    }
    
    private float ValueLabelSpacing()
    {
        // With 5 value labels and radius 100, the spacing is 25. A single label divides by zero.
        return this.Radius() / (float)(this.jny.fvt().Length - 1);
    }
    
    private int ValueLabelInterval()
    {
        return TickCalculator.ᜀ(this.ValueLabelSpacing(), this.jny.fvr(), this.jnt);
    }
    
    private float ValueUnitLength()
    {
        return this.Radius() / (float)this.jny.fvu();
    }
    
    private float CategoryAngleStep()
    {
        // If jnr.fvu() returns 5, each category step is 72 degrees.
        return 360f / (float)this.jnr.fvu();
    }

    public override PointF MapToPoint(float A_0, float A_1)
    {
        float num;
        float y;
        // Swaps the two inputs when jnz is set, so the angle and radial values can come from
        // either argument.
        if (!this.jnz)
        {
            y = A_0;
            num = A_1;
        }
        else
        {
            y = A_1;
            num = A_0;
        }
        return this.PolarToPoint(num, y);
    }
    
    private PointF PolarToPoint(float A_0, float A_1)
    {
        // Both values are shifted by their axis's ᜋ() before scaling. A radial value that meets
        // AngleMath.ᜀ maps straight to the center.
        A_0 -= (float)this.jnr.ᜋ();
        A_1 -= (float)this.jny.ᜋ();
        if (AngleMath.ᜀ((double)A_1))
        {
            return this.Center();
        }
        float angle = A_0 * this.CategoryAngleStep();
        float num = A_1 * this.ValueUnitLength();
        PointF pointF = this.Center();
        // Builds the square that bounds a circle of radius num around the center, then takes a
        // point from an arc that starts at -90 degrees and sweeps by the category angle.
        RectangleF pieRectangle = new RectangleF(pointF.X - num, pointF.Y - num, num * 2f, num * 2f);
        ArcSegment arc = new ArcSegment(pieRectangle, -90.0, (double)angle);
        return arc.ᜀ();
    }
    
    public override PointF Center()
    {
        return new PointF(this.joe + this.ᜢ() / 2f, this.joh + this.ᜤ() / 2f);
    }
    
    protected override void RenderSpokes()
    {
        PointF aap = this.Center();
        sprᷯ[] array = this.jnr.fvt();
        for (int i = 0; i < array.Length; i++)
        {
            sprᷯ label = array[i];
            // Each spoke runs from the center to the radial value jny.fvv() at its category's
            // angle.
            PointF bqp = this.PolarToPoint(label.ᜀ(), this.jny.fvv());
            base.ᜀ(aap, bqp, this.jny.ᜊ());
            this.ᜁ(label, false);
        }
    }
    
    protected override void RenderCategories()
    {
        for (int num = 0; num < this.jny.fvt().Length; num++)
        {
            // ValueLabelInterval is worked out again on each pass, and only every interval-th
            // value label is drawn.
            if (num % this.ValueLabelInterval() == 0)
            {
                this.ᜁ(this.jny.fvt()[num], true);
            }
        }
    }

    protected override void RenderLabel(sprᷯ A_0, bool A_1)
    {
        sprố axis = A_1 ? this.jny : this.jnr;
        float angleValue = A_1 ? this.jnr.fvv() : A_0.ᜀ();
        float radiusValue = A_1 ? A_0.ᜀ() : this.jny.fvv();
        PointF anchor = this.PolarToPoint(angleValue, radiusValue);
        PointF location = anchor;
        TextLayout layout = A_0.ᜀ(this.jnt.ᜆ(), axis.fvr(), axis.ᜊ(), this.jnt);
        // A value label sits to the left of its anchor, jnv away and centered vertically.
        if (A_1)
        {
            location = new PointF(anchor.X - (layout.ᜁ().Width + this.jnv), anchor.Y - layout.ᜁ().Height / 2f);
        }
        else
        {
            float num = (A_0.ᜀ() - (float)this.jnr.ᜋ()) * this.CategoryAngleStep();
            // A category label is placed by its angle: centered above at 0, to the right from 0 to
            // 180, centered below at exactly 180, and to the left from 180 to 360. Any other angle
            // keeps the anchor as the top-left corner.
            if (num == 0f)
            {
                location = new PointF(anchor.X - layout.ᜁ().Width / 2f, anchor.Y - (layout.ᜁ().Height + this.jnu));
            }
            else if (num > 0f && num < 180f)
            {
                location = new PointF(anchor.X + this.jnu, anchor.Y - layout.ᜁ().Height / 2f);
            }
            else if (num == 180f)
            {
                location = new PointF(anchor.X - layout.ᜁ().Width / 2f, anchor.Y + this.jnu);
            }
            else if (num > 180f && num < 360f)
            {
                location = new PointF(anchor.X - layout.ᜁ().Width - this.jnu, anchor.Y - layout.ᜁ().Height / 2f);
            }
        }
        // Moves the laid-out shape to the chosen location and adds it to jnt.ᜄ().
        layout.ᜀ().ᜀ().ᜀ(location.X, location.Y);
        this.jnt.ᜄ().ᜁ((ShapeElement)layout.ᜀ());
    }
    
    protected override void RenderBackground()
    {
    }
    
    protected override void RenderSeriesGroups()
    {
        // A group is drawn only when its style is present, ᜩ() before fvm().
        if (this.jny.ᜩ() != null)
        {
            this.RenderSeries(false);
        }
        if (this.jny.fvm() != null)
        {
            this.RenderSeries(true);
        }
    }
    
    private void RenderSeries(bool A_0)
    {
        sprᷯ[] array;
        sprᷴ sprᷴ;
        if (A_0)
        {
            array = this.jny.fvt();
            sprᷴ = this.jny.fvm();
        }
        else
        {
            array = this.jny.ᜥ();
            sprᷴ = this.jny.ᜩ();
        }
        sprᷯ[] array2 = array;
        for (int i = 0; i < array2.Length; i++)
        {
            // Makes one point per category at this value label, which gives a closed ring for ᜁ.
            PointF[] array3 = new PointF[this.jnr.fvt().Length];
            sprᷯ valueLabel = array2[i];

            for (int j = 0; j < this.jnr.fvt().Length; j++)
            {
                sprᷯ categoryLabel = this.jnr.fvt()[j];
                PointF pointF = this.PolarToPoint(categoryLabel.ᜀ(), valueLabel.ᜀ());
                array3[j] = pointF;
            }
            this.ᜁ(array3, sprᷴ, A_0);
       }
    }

    protected override void MeasureLayout()
    {
        sprᷯ[] array = this.jnr.fvt();
        // Margins only grow from here through Math.Max.
        float top = this.joc + this.jnu;
        this.joh = top;
        for (int i = 0; i < array.Length; i++)
        {
            sprᷯ label = array[i];
            float c = (label.ᜀ() - (float)this.jnr.ᜋ()) * this.CategoryAngleStep();
            double a = AngleMath.ᜄ((double)c);
            TextLayout layout = label.ᜀ(this.jnt.ᜆ(), this.jnr.fvr(), this.jnr.ᜊ(), this.jnt);
            RectangleF rectangleF = layout.ᜁ();
            float num = rectangleF.Width + this.jnu;
            if (c == 0f || c == 180f)
            {
                // A label at the top or bottom of the circle widens both side margins by however
                // much half its width goes past the radius.
                this.joe = Math.Max(this.joe, num / 2f - this.Radius());
                this.jog = Math.Max(this.jog, num / 2f - this.Radius());
            }
            // This is how far the label reaches past the circle's own horizontal extent at this
            // angle. With radius 100 and a label 35 wide including the gap, 90 degrees gives 35
            // and 30 degrees gives -15, which adds no margin.
            float num2 = num - (this.Radius() - (float)Math.Abs(Math.Sin(a)) * this.Radius());
            if (c > 0f && c < 180f)
            {
                this.jog = Math.Max(this.jog, num2);
            }
            else if (c > 180f && c < 360f)
            {
                this.joe = Math.Max(this.joe, num2);
            }
            float num3 = top - (this.Radius() + (float)Math.Cos(a) * this.Radius());
            this.jod = Math.Max(this.jod, num3);
        }
        this.CenterPlotArea();
    }
    
    private void CenterPlotArea()
    {
        // Spare room on each side if the circle were centered. For example, a width of 300 with
        // radius 100 gives 50.
        float num = (this.job.Width - this.Radius() * 2f) / 2f;
        float num2 = (this.job.Height - this.Radius() * 2f) / 2f;
        // Both opposite margins are raised together only when both fit, which keeps the circle
        // centered without cutting any label room.
        if (this.joe < num && this.jog < num)
        {
            this.joe = num;
            this.jog = num;
        }
        if (this.joh < num2 && this.jod < num2)
        {
            this.joh = num2;
            this.jod = num2;
        }
    }
}
