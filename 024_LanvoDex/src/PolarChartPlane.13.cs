/*
 * Lays out and draws a polar chart plane, where each value becomes a distance from the centre and
 * each category an angle around it. GetPolarPoint does this mapping for every spoke, grid ring and
 * label. The layout pass ᜁ() grows the fields cjj, cjl, cjm and cji so category labels fit around
 * the circle, then CenterPlot evens them out. ᜉ() adds cjj and cjm into the centre, so every point
 * depends on those fields.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlane : dp
{
    internal PolarChartPlane(sprត firstAxis, sprត secondAxis, dq chart, RectangleF bounds, bool option) : base(firstAxis, secondAxis, chart, bounds)
    {
        ᜂ(option);
    }

    public override DmlChartPlaneType ᜊ()
    {
        return DmlChartPlaneType.Polar;
    }

    internal float GetRadius()
    {
        // Half the smaller of ᜡ() and ᜟ(), so the circle fits both; for 300 and 200 it gives 100.
        return ᜡ() > ᜟ() ? ᜟ() / 2 : ᜡ() / 2;
    }

    private float GetLabelStep()
    {
        return GetRadius() / (cjd.ᜐ().Length - 1);
    }

    private int GetLabelInterval()
    {
        return spr᪘.ᜀ(GetLabelStep(), cjd.ᜑ(), ciy);
    }

    private float GetRadiusScale()
    {
        return GetRadius() / cjd.ᜈ();
    }

    private float GetAngleScale()
    {
        return 360f / ciw.ᜈ();
    }

    /// <summary>
    /// cje chooses which coordinate is the category (the angle) and which is the value (the
    /// distance); when cje is true, x is the category.
    /// </summary>
    public override PointF ᜈ(float x, float y)
    {
        return GetPolarPoint(cje ? x : y, cje ? y : x);
    }

    private PointF GetPolarPoint(float category, float value)
    {
        category -= ciw.fex();
        value -= cjd.fex();
        if (sprᵂ.ᜀ(value))
            return ᜉ();
        // Both inputs are first made relative to their axis origins from fex(). With ciw.ᜈ() of 8,
        // each category unit is 45 degrees, so a relative category of 2 gives 90. With radius 100,
        // cjd.ᜈ() of 50 and a relative value of 25, the distance is 50.
        float angle = category * GetAngleScale();
        float distance = value * GetRadiusScale();
        PointF center = ᜉ();
        var rectangle = new RectangleF(center.X - distance, center.Y - distance, distance * 2, distance * 2);
        var arc = new spr᫆(rectangle, -90.0, angle);
        return arc.ᜀ();
    }

    public override PointF ᜉ()
    {
        return new PointF(cjj + ᜡ() / 2f, cjm + ᜟ() / 2f);
    }

    protected override void ᜀ()
    {
        PointF center = ᜉ();
        sprἬ[] categories = ciw.ᜐ();
        var length = categories.Length;
        // Draws one spoke per category, from the centre to that category's point at cjd.ᜫ(),
        // followed by the category's label.
        for (int index = 0; index < length; index++)
        {
            sprἬ category = categories[index];
            PointF end = GetPolarPoint(category.ᜁ(), cjd.ᜫ());
            ᜀ(center, end, cjd.ᜨ());
            ᜁ(category, false);
        }
    }

    protected override void ᜄ()
    {
        for (int index = 0; index < cjd.ᜐ().Length; index++)
        {
            if (index % GetLabelInterval() == 0)
                ᜁ(cjd.ᜐ()[index], true);
        }
    }

    protected override void ᜀ(sprἬ item, bool isValueAxis)
    {
        sprត axis = isValueAxis ? cjd : ciw;
        float first = isValueAxis ? ciw.ᜫ() : item.ᜁ();
        float second = isValueAxis ? item.ᜁ() : cjd.ᜫ();
        PointF anchor = GetPolarPoint(first, second);
        PointF measurePoint = anchor;
        vn label = item.ᜀ(ciy.ᜅ(), axis.ᜑ(), axis.ᜨ(), ciy);
        if (isValueAxis)
        {
            // Places the label so its right edge sits cja left of the anchor and its middle is
            // level with it.
            measurePoint = new PointF(anchor.X - (label.ᜀ().Width + cja), anchor.Y - label.ᜀ().Height / 2f);
        }
        else
        {
            float angle = (item.ᜁ() - ciw.fex()) * GetAngleScale();
            // Category labels go above at 0, to the right between 0 and 180, below at 180 and to
            // the left between 180 and 360; any other angle leaves the label at the anchor.
            if (angle == 0f)
            {
                measurePoint = new PointF(anchor.X - label.ᜀ().Width / 2f, anchor.Y - (label.ᜀ().Height + ciz));
            }
            else if (angle > 0f && angle < 180f)
            {
                measurePoint = new PointF(anchor.X + ciz, anchor.Y - label.ᜀ().Height / 2f);
            }
            else if (angle == 180f)
            {
                measurePoint = new PointF(anchor.X - label.ᜀ().Width / 2f, anchor.Y + ciz);
            }
            else if (angle > 180f && angle < 360f)
            {
                measurePoint = new PointF(anchor.X - label.ᜀ().Width - ciz, anchor.Y - label.ᜀ().Height / 2f);
            }
        }

        label.ᜁ().ᜂ().ᜀ(measurePoint.X, measurePoint.Y);
        var renderer = (sprᢷ)ciy.ᜈ();
        renderer.ᜀ((sprᥩ)label.ᜁ());
    }

    protected override void ᜃ()
    {
    }

    protected override void ᜂ()
    {
        // Minor grid lines, from cjd.ᜆ(), are drawn first, then the major ones from cjd.ᜊ().
        if (cjd.ᜆ() != null)
            DrawGridLines(false);
        if (cjd.ᜊ() != null)
            DrawGridLines(true);
    }

    private void DrawGridLines(bool isMajor)
    {
        sprἬ[] values = isMajor ? cjd.ᜐ() : cjd.ᜢ();
        alg lineFormat = isMajor ? cjd.ᜊ() : cjd.ᜆ();
        for (int index = 0; index < values.Length; index++)
        {
            sprἬ value = values[index];
            // Each grid ring is a polygon with one corner per category, all at the same value, not
            // a circle.
            var points = new PointF[ciw.ᜐ().Length];
            for (int pointIndex = 0; pointIndex < ciw.ᜐ().Length; pointIndex++)
            {
                sprἬ category = ciw.ᜐ()[pointIndex];
                points[pointIndex] = GetPolarPoint(category.ᜁ(), value.ᜁ());
            }

            ᜁ(points, lineFormat, isMajor);
        }
    }

    protected override void ᜁ()
    {
        // cjm is reset here, but cjj, cjl and cji only rise through Math.Max from whatever values
        // they already hold.
        var top = cjh + ciz;
        cjm = top;
        sprἬ[] categories = ciw.ᜐ();
        for (int index = 0; index < categories.Length; index++)
        {
            sprἬ category = categories[index];
            float angle = (category.ᜁ() - ciw.fex()) * GetAngleScale();
            double radians = sprᵂ.ᜄ(angle);
            vn label = category.ᜀ(ciy.ᜅ(), ciw.ᜑ(), ciw.ᜨ(), ciy);
            float width = label.ᜀ().Width + ciz;
            if (angle == 0f || angle == 180f)
            {
                cjj = Math.Max(cjj, width / 2f - GetRadius());
                cjl = Math.Max(cjl, width / 2f - GetRadius());
            }

            // From the label width plus ciz, this subtracts the radius less |sin|·radius. With
            // radius 100 at 90 degrees that room is 0, so the whole width counts; at 30 degrees
            // the room is 50.
            float overflow = width - (GetRadius() - (float)Math.Abs(Math.Sin(radians)) * GetRadius());
            if (angle > 0f && angle < 180f)
            {
                cjl = Math.Max(cjl, overflow);
            }
            else if (angle > 180f && angle < 360f)
            {
                cjj = Math.Max(cjj, overflow);
            }

            float bottom = top - (GetRadius() + (float)Math.Cos(radians) * GetRadius());
            cji = Math.Max(cji, bottom);
        }

        CenterPlot();
    }

    private void CenterPlot()
    {
        // num1 and num2 are the margins that centre a square of side 2·radius in cjg; for a width
        // of 400 and radius 100, num1 is 100. A side is widened to that only when both of its
        // margins are smaller.
        var num1 = (cjg.Width - GetRadius() * 2f) / 2f;
        var num2 = (cjg.Height - GetRadius() * 2f) / 2f;
        if (cjj < num1 && cjl < num1)
        {
            cjj = num1;
            cjl = num1;
        }

        if (cjm < num2 && cji < num2)
        {
            cjm = num2;
            cji = num2;
        }
    }
}
