/// <summary>
/// Lays out and draws a polar chart plane whose radius is half the smaller inner side, with
/// categories from PrimaryAxis.grt() spread around the circle and values from SecondaryAxis.grt()
/// measured outward from the center. PointAt and the drawing methods all map data through
/// ToPolarPoint, which offsets both values by the axis ᜋ() and scales them into degrees and radius
/// units. Width works out the edge margins that the category labels need and then centers the
/// circle. Left draws the spokes and their labels, Reset draws the radial labels, and Top draws the
/// rings. Label placement treats 0 degrees as the top and 0–180 as the right half.
/// </summary>
internal class PolarChartPlane : sprὸ
{
    internal PolarChartPlane(sprṌ A_0, sprṌ A_1, ChartContext2 A_2,
        System.Drawing.RectangleF A_3,
        bool A_4) : base(A_0, A_1, A_2, A_3)
    {
        ClampMargins(A_4);
    }
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
    }
    internal float Radius()
    {
        // For example, a 300 by 200 inner area gives a radius of 100.
        if (InnerWidth() <= InnerHeight())
        {
            return InnerWidth() / 2;
        }
        return InnerHeight() / 2;
    }
    private float GetLabelSpacing()
    {
        // This is the gap between adjacent rings; for example, a radius of 100 with 5 values gives
        // 25.
        return Radius() / (SecondaryAxis.grt().Length - 1);
    }
    private int GetLabelInterval()
    {
        return sprᾫ.CountLinesNeeded(GetLabelSpacing(), SecondaryAxis.grr(), Context);
    }
    private float GetRadiusUnit()
    {
        return Radius() / SecondaryAxis.gru();
    }
    private float GetAngleUnit()
    {
        // This is the degrees per primary unit; for example, a gru() of 12 gives 30 degrees.
        return 360f / PrimaryAxis.gru();
    }
    public override System.Drawing.PointF PointAt(float A_0, float A_1)
    {
        float angle;
        float thickness;

        // SwapAxes decides which argument is the angle and which is the distance from the center.
        if (SwapAxes)
        {
            angle = A_0;
            thickness = A_1;
        }
        else
        {
            angle = A_1;
            thickness = A_0;
        }

        return ToPolarPoint(angle, thickness);
    }
    private System.Drawing.PointF ToPolarPoint(float A_0, float A_1)
    {
        // Subtracting each axis ᜋ() makes the axis start land at angle 0 and radius 0.
        A_0 -= PrimaryAxis.ᜋ();
        A_1 -= SecondaryAxis.ᜋ();

        // A zero radius returns the center at once rather than building a zero-size rectangle for
        // the arc.
        if (MathUtil.IsZero(A_1))
        {
            return Center();
        }

        float anglee = A_0 * GetAngleUnit();
        float r = A_1 * GetRadiusUnit();

        System.Drawing.PointF center = Center();
        // This square bounds the circle of radius r around the center, so the arc end lies on that
        // circle.
        System.Drawing.RectangleF rect = new System.Drawing.RectangleF(center.X - r, center.Y - r, r * 2, r * 2);

        // The arc starts at -90 and sweeps anglee degrees, so the returned end point is the point
        // at that angle on the circle.
        EllipseArc arc = new EllipseArc(rect, -90, anglee);
        return arc.EndPoint();
    }
    public override System.Drawing.PointF Center()
    {
        return new System.Drawing.PointF(LeftEdge + InnerWidth() / 2, TopEdge + InnerHeight() / 2);
    }
    /// <summary>
    /// Each category gets a spoke from the center out to radius SecondaryAxis.grv(), and is then
    /// labeled through ApplyPoint with isAxis false.
    /// </summary>
    protected override void Left()
    {
        System.Drawing.PointF center = Center();
        ChartValue[] values = PrimaryAxis.grt();

        for (int i = 0; i < values.Length; i++)
        {
            ChartValue majorUnitDataItem = values[i];
            System.Drawing.PointF point = ToPolarPoint(majorUnitDataItem.Value(), SecondaryAxis.grv());
            DrawLine(center, point, SecondaryAxis.ᜊ());
            ApplyPoint(majorUnitDataItem,false);
        }
    }
    protected override void Reset()
    {
        for (int i = 0; i < SecondaryAxis.grt().Length; i++)
        {
            // Only every interval-th value is labeled; with an interval of 2, indices 0, 2, 4 and
            // so on get labels.
            if (i % GetLabelInterval() == 0)
            {
                ApplyPoint(SecondaryAxis.grt()[i], true);
            }
        }
    }
    /// <summary>
    /// When isAxis is true, the label is a radial value placed along the spoke at
    /// PrimaryAxis.grv(); otherwise it is a category label placed at radius SecondaryAxis.grv().
    /// </summary>
    protected override void DrawPoint(ChartValue A_0, bool isAxis)
    {
        sprṌ axis;

        if (isAxis)
        {
            axis = SecondaryAxis;
        }
        else
        {
            axis = PrimaryAxis;
        }

        float angle;

        if (isAxis)
        {
            angle = PrimaryAxis.grv();
        }
        else
        {
            angle = A_0.Value();
        }

        float r1;

        if (isAxis)
        {
            r1 = A_0.Value();
        }
        else
        {
            r1 = SecondaryAxis.grv();
        }

        System.Drawing.PointF centerr = ToPolarPoint(angle, r1);
        System.Drawing.PointF pt = centerr;

        PlacedShape tl = A_0.CreateElement(Context.GapWidth(), axis.grr(), axis.ᜊ(), Context);

        if (isAxis)
        {
            // A radial label sits to the left of its point, centered vertically.
            pt.X = centerr.X - (tl.Bounds().Width + SecondaryOffset);
            pt.Y = centerr.Y - tl.Bounds().Height / 2;
        }
        else
        {
            // The label is pushed outward from the circle: above at 0 degrees, to the right from 0
            // to 180, below at 180, and to the left from 180 to 360; any other angle leaves it at
            // the point itself.
            float degrees = (A_0.Value() - PrimaryAxis.ᜋ()) * GetAngleUnit();

            if (degrees == 0)
            {
                pt.X = centerr.X - tl.Bounds().Width / 2;
                pt.Y = centerr.Y - (tl.Bounds().Height + PrimaryOffset);
            }
            else if ((degrees > 0) && (degrees < 180))
            {
                pt.X = centerr.X + PrimaryOffset;
                pt.Y = centerr.Y - tl.Bounds().Height / 2;
            }
            else if (degrees == 180)
            {
                pt.X = centerr.X - tl.Bounds().Width / 2;
                pt.Y = centerr.Y + PrimaryOffset;
            }
            else if ((degrees > 180) && (degrees < 360))
            {
                pt.X = centerr.X - tl.Bounds().Width - PrimaryOffset;
                pt.Y = centerr.Y - tl.Bounds().Height / 2;
            }
        }

        tl.Shape().ᜀ().ᜀ(pt.X, pt.Y);
        Context.CurrentState().ᜁ(tl.Shape());
    }
    /// <summary>
    /// The polar plane needs no work in this step.
    /// </summary>
    protected override void Height()
    {
        return;
    }
    protected override void Top()
    {
        // The ᜩ() style rings use the ᜥ() values, and the grm() style rings use the grt() values.
        if (SecondaryAxis.ᜩ() != null)
        {
            DrawGridLines(false);
        }
        if (SecondaryAxis.grm() != null)
        {
            DrawGridLines(true);
        }
    }
    /// <summary>
    /// Each ring is a polyline through the points where that value meets every category spoke, so
    /// the rings are polygons rather than circles.
    /// </summary>
    private void DrawGridLines(bool A_0)
    {
        ChartValue[] axisDataItems;

        if (A_0)
        {
            axisDataItems = SecondaryAxis.grt();
        }
        else
        {
            axisDataItems = SecondaryAxis.ᜥ();
        }

        SeriesStyle axis;

        if (A_0)
        {
            axis = SecondaryAxis.grm();
        }
        else
        {
            axis = SecondaryAxis.ᜩ();
        }

        for (int i = 0; i < axisDataItems.Length; i++)
        {
            ChartValue majorUnitAxisItem = axisDataItems[i];

            System.Drawing.PointF[] points1 = new System.Drawing.PointF[PrimaryAxis.grt().Length];

            for (int j = 0; j < PrimaryAxis.grt().Length; j++)
            {
                ChartValue categoryValueItem = PrimaryAxis.grt()[j];
                System.Drawing.PointF axisLineInterSectionPoint = ToPolarPoint(categoryValueItem.Value(), majorUnitAxisItem.Value());
                points1[j] = axisLineInterSectionPoint;
            }
            DrawPolyline(points1, axis, A_0);
        }
    }
    protected override void Width()
    {
        float startAng = PrimarySize + PrimaryOffset;
        // The top margin is reserved for the label above the first spoke.
        TopEdge = startAng;

        ChartValue[] values = PrimaryAxis.grt();

        for (int i = 0; i < values.Length; i++)
        {
            ChartValue majorUnitDataItem = values[i];
            float currentAng = (majorUnitDataItem.Value() - PrimaryAxis.ᜋ()) * GetAngleUnit();
            double radian = MathUtil.DegreesToRadians(currentAng);

            PlacedShape contentLayout = majorUnitDataItem.CreateElement(Context.GapWidth(),
                PrimaryAxis.grr(), PrimaryAxis.ᜊ(), Context);

            float w = contentLayout.Bounds().Width + PrimaryOffset;

            if (currentAng == 0 || currentAng == 180)
            {
                LeftEdge = System.Math.Max(LeftEdge, w / 2 - Radius());
                RightEdge = System.Math.Max(RightEdge, w / 2 - Radius());
            }

            // Radius minus |sin|·Radius is the horizontal room between the spoke end and the
            // circle's side, so side is how far the label pokes past the side. For radius 100 at
            // 90° with w 40 this gives 40; at 30° it gives -10, so no extra room is needed.
            float side = w - (Radius() - (float)System.Math.Abs(System.Math.Sin(radian)) * Radius());

            if (currentAng > 0 && currentAng < 180)
            {
                RightEdge = System.Math.Max(RightEdge, side);
            }
            else if (currentAng > 180 && currentAng < 360)
            {
                LeftEdge = System.Math.Max(LeftEdge, side);
            }

            // Radius + cos·Radius is how far the spoke end sits above the bottom of the circle; at
            // 180° it is 0, so t equals startAng and a bottom label needs that full margin.
            float t = startAng - (Radius() + (float)System.Math.Cos(radian) * Radius());
            BottomEdge = System.Math.Max(BottomEdge, t);
        }

        CenterPlot();
    }
    private void CenterPlot()
    {
        // This is the side slack when the circle is centered in Bounds; for example, a width of
        // 400 with radius 100 gives 100 on each side.
        float up = (Bounds.Width - Radius() * 2) / 2;
        float bottom = (Bounds.Height - Radius() * 2) / 2;

        if (LeftEdge < up && RightEdge < up)
        {
            LeftEdge = up;
            RightEdge = up;
        }

        if (TopEdge < bottom && BottomEdge < bottom)
        {
            TopEdge = bottom;
            BottomEdge = bottom;
        }
    }
}
