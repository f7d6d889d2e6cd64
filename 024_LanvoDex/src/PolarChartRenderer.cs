/*
 * Maps chart values to points on a circle: the luv axis supplies the angle, measured from the top,
 * and the luw axis supplies the distance from the center. GetPolarPoint does this conversion for
 * data points, spokes, grid rings and axis labels alike, so its offsets and scales fix the whole
 * layout. CalculateAxisBounds measures the angle-axis labels to raise the margins luq, lur and
 * luu, and AdjustMargins then balances them. GetCenter reads luq and lus, so the margins must be
 * settled before any point is placed.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartRenderer : ChartRendererBase
{
    internal PolarChartRenderer(ChartContext2 context, ChartContext3 chartContext, RectangleF bounds, bool flag) : base(context.ᜀ(), context.ᜁ(), chartContext, bounds, flag)
    {
        ᜱ();
    }

    /// <summary>
    /// lux decides which coordinate is the angle: when set, x is the angle and y the radius;
    /// otherwise the two swap.
    /// </summary>
    public override PointF GetDataPoint(float x, float y)
    {
        float angleValue = lux ? x : y;
        float radiusValue = lux ? y : x;
        return GetPolarPoint(angleValue, radiusValue);
    }

    private PointF GetPolarPoint(float angleValue, float radiusValue)
    {
        // Each value is shifted by its axis's ᜬ().ᜋ(), so that value lands at angle zero (the top)
        // or at the center.
        angleValue -= luv.ᜬ().ᜋ();
        radiusValue -= luw.ᜬ().ᜋ();

        // When ColorMath.ᜀ accepts the shifted radius, the point is the center itself and no arc
        // is built.
        if (ColorMath.ᜀ(radiusValue))
        {
            return GetCenter();
        }

        // Example: with four angle units GetAngleStep is 90, so a shifted angle of 2 gives 180
        // degrees. With radius 100 and a value count of 5, a shifted radius of 3 gives 60.
        float angle = angleValue * GetAngleStep();
        float height = radiusValue * GetValueScale();

        PointF center = GetCenter();

        // A square of side 2*height around the center bounds the arc. The arc starts at -90
        // degrees (the top) and sweeps angle degrees, and its ᜀ() gives the returned point.
        RectangleF rect = new RectangleF(center.X - height, center.Y - height, height * 2f, height * 2f);
        ArcSegment pathEl = new ArcSegment(rect, -90d, angle);
        return pathEl.ᜀ();
    }

    public override PointF GetCenter()
    {
        // luq and lus act as left and top offsets, so adding half of ᜯ() and half of lvd() puts
        // the center in the middle of the area after them.
        return new PointF(luq + ᜯ() / 2f, lus + lvd() / 2f);
    }

    protected override ShapeGroup CreateSeriesShapes()
    {
        PointF center = GetCenter();

        ShapeGroup path = new ShapeGroup();
        // The drawing calls sit between luy.ᜀ(path) and luy.ᜂ(); CreateCategoryShapes uses the
        // same pair.
        luy.ᜀ(path);

        // One spoke per angle-axis label, running from the center to the value axis's ᜬ().ᜈ()
        // radius, followed by that label.
        AxisLabel[] array = luv.ᜬ().ᜇ();
        for (int i = 0; i < array.Length; i++)
        {
            AxisLabel elem = array[i];
            PointF p = GetPolarPoint(elem.ᜀ(), luw.ᜬ().ᜈ());
            ᜀ(center, p, luw.ᜅ());
            ᜁ(elem, false);
        }

        luy.ᜂ();
        return path;
    }

    protected override ShapeGroup CreateCategoryShapes()
    {
        ShapeGroup path = new ShapeGroup();
        luy.ᜀ(path);

        for (int i = 0; i < luw.ᜬ().ᜇ().Length; i++)
        {
            // Only every GetLabelStep()-th value label is drawn, so a step of 2 draws labels 0, 2,
            // 4 and so on.
            if (i % GetLabelStep() != 0)
            {
                continue;
            }

            ᜁ(luw.ᜬ().ᜇ()[i], true);
        }

        luy.ᜂ();
        return path;
    }

    protected override void DrawDataLabel(AxisLabel axisLabel, bool isValueAxis)
    {
        Axis labelOptions = ((!isValueAxis) ? luv : luw);

        // Value-axis labels sit along the spoke at angle luv.ᜬ().ᜈ(); angle-axis labels sit on the
        // rim at radius luw.ᜬ().ᜈ().
        float angleValue = isValueAxis ? luv.ᜬ().ᜈ() : axisLabel.ᜀ();
        float radiusValue = isValueAxis ? axisLabel.ᜀ() : luw.ᜬ().ᜈ();

        PointF p = GetPolarPoint(angleValue, radiusValue);
        PointF labelPos = p;

        TextLabel label = axisLabel.ᜀ(luy.ᜈ(), labelOptions.lym(), labelOptions.ᜅ(), luy);

        if (isValueAxis)
        {
            // Value labels go left of their point, with their right edge luw.ᜆ() away from it and
            // their middle level with it.
            labelPos = new PointF(p.X - (label.ᜂ().Width + luw.ᜆ()), p.Y - label.ᜂ().Height / 2f);
        }
        else
        {
            float degrees = (axisLabel.ᜀ() - luv.ᜬ().ᜋ()) * GetAngleStep();

            // Angle labels are pushed away from the rim: centered above at 0 degrees, to the right
            // between 0 and 180, centered below at 180, and to the left between 180 and 360. Any
            // other angle leaves the label's corner on the point.
            if (degrees == 0f)
            {
                labelPos = new PointF(p.X - label.ᜂ().Width / 2f, p.Y - (label.ᜂ().Height + luv.ᜆ()));
            }
            else if (degrees > 0f && degrees < 180f)
            {
                labelPos = new PointF(p.X + luv.ᜆ(), p.Y - label.ᜂ().Height / 2f);
            }
            else if (degrees == 180f)
            {
                labelPos = new PointF(p.X - label.ᜂ().Width / 2f, p.Y + luv.ᜆ());
            }
            else if (degrees > 180f && degrees < 360f)
            {
                labelPos = new PointF(p.X - label.ᜂ().Width - luv.ᜆ(), p.Y - label.ᜂ().Height / 2f);
            }
        }

        label.ᜃ().ᜀ().ᜀ(labelPos.X, labelPos.Y);
        luy.ᜅ().ᜁ(label.ᜃ());
    }

    protected override void ResetLayout()
    {
    }

    protected override void ApplyStyles()
    {
        // The set drawn with major false (ᜧ line, ᜊ labels) comes first, then the lyg set.
        if (luw.ᜧ() != null)
        {
            DrawGridLines(false);
        }

        if (luw.lyg() != null)
        {
            DrawGridLines(true);
        }
    }

    private void DrawGridLines(bool major)
    {
        AxisLabel[] labels = (major ? luw.ᜬ().ᜇ() : luw.ᜬ().ᜊ());
        AxisLine labelBrush = (major ? luw.lyg() : luw.ᜧ());
        AxisLabel[] array = labels;
        for (int i = 0; i < array.Length; i++)
        {
            AxisLabel elem = array[i];
            // Each grid line is a ring of points, one per angle label, at this value label's
            // radius; ᜁ receives the whole ring.
            PointF[] labelPositions = new PointF[luv.ᜬ().ᜇ().Length];
            for (int j = 0; j < luv.ᜬ().ᜇ().Length; j++)
            {
                AxisLabel relatedElem = luv.ᜬ().ᜇ()[j];
                PointF p = GetPolarPoint(relatedElem.ᜀ(), elem.ᜀ());
                labelPositions[j] = p;
            }

            ᜁ(labelPositions, labelBrush, major);
        }
    }

    protected override void CalculateAxisBounds()
    {
        // lus starts at the label height lyq() plus the gap ᜆ(); the loop then only raises luq,
        // lur and luu.
        float labelExtent = luv.lyq() + luv.ᜆ();
        lus = labelExtent;
        AxisLabel[] array = luv.ᜬ().ᜇ();
        for (int i = 0; i < array.Length; i++)
        {
            AxisLabel elem = array[i];
            float degrees = (elem.ᜀ() - luv.ᜬ().ᜋ()) * GetAngleStep();
            double radians = ColorMath.ᜅ(degrees);

            TextLabel label = elem.ᜀ(luy.ᜈ(), luv.lym(), luv.ᜅ(), luy);
            float labelRadiusDelta = label.ᜂ().Width + luv.ᜆ();

            // Labels at 0 or 180 degrees are centered on their point, so half their width may
            // spill past each side.
            if (degrees == 0f || degrees == 180f)
            {
                luq = Math.Max(luq, labelRadiusDelta / 2f - GetRadius());
                lur = Math.Max(lur, labelRadiusDelta / 2f - GetRadius());
            }

            // Sideways overflow is the label width plus gap minus the free space between the point
            // and the circle's side. Example: radius 100 at 30 degrees has sin 0.5 and leaves 50
            // free, so an 80-wide label overflows by 30.
            float width = labelRadiusDelta - (GetRadius() - (float)Math.Abs(Math.Sin(radians)) * GetRadius());

            if (degrees > 0f && degrees < 180f)
            {
                lur = Math.Max(lur, width);
            }
            else if (degrees > 180f && degrees < 360f)
            {
                luq = Math.Max(luq, width);
            }

            // At 180 degrees cos is -1, so the full labelExtent becomes the bottom margin; at 0
            // degrees it is labelExtent minus 2R.
            float height = labelExtent - (GetRadius() + (float)Math.Cos(radians) * GetRadius());
            luu = Math.Max(luu, height);
        }

        AdjustMargins();
    }

    private void AdjustMargins()
    {
        // A negative radius discards every margin before balancing.
        if (GetRadius() < 0f)
        {
            luq = 0f;
            lur = 0f;
            lus = 0f;
            luu = 0f;
        }

        float availableWidth = (luz.Width - GetRadius() * 2f) / 2f;
        float availableHeight = (luz.Height - GetRadius() * 2f) / 2f;

        // When both side margins fit in the spare width, both take it, which centers the circle:
        // width 400 and radius 150 give 50 on each side. The vertical check below works the same
        // way.
        if (luq < availableWidth && lur < availableWidth)
        {
            luq = availableWidth;
            lur = availableWidth;
        }

        if (lus < availableHeight && luu < availableHeight)
        {
            lus = availableHeight;
            luu = availableHeight;
        }
    }

    public override DmlChartPlaneType PlaneType()
    {
        return DmlChartPlaneType.Polar;
    }

    internal float GetRadius()
    {
        // Half of the smaller of ᜯ() and lvd(), so the circle fits both ways: 300 by 200 gives
        // 100.
        if (ᜯ() > lvd())
        {
            return lvd() / 2f;
        }

        return ᜯ() / 2f;
    }

    private float GetCategorySpacing()
    {
        // Radius divided by the gaps between value labels: six labels on radius 100 give 20.
        return GetRadius() / (float)(luw.ᜬ().ᜇ().Length - 1);
    }

    private int GetLabelStep()
    {
        return ChartGeometry.ᜀ(GetCategorySpacing(), luw.lym(), luy);
    }

    private float GetValueScale()
    {
        // Pixels per unit, so the value axis's ᜅ() units span the full radius.
        return GetRadius() / (float)luw.ᜬ().ᜅ();
    }

    private float GetAngleStep()
    {
        return 360f / (float)luv.ᜬ().ᜅ();
    }
}
