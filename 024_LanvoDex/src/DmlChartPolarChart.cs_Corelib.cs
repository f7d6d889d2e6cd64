/*
 * Lays out and draws a polar (radar-style) chart: category values become angles around a circle
 * and values become distances from its centre. ToPolarPoint is the single mapping every drawing
 * step uses: spokes, polygon gridlines, and axis and category labels. ComputeLayout grows the
 * margin fields inherited from the base class so category labels at the rim fit. BalanceMargins
 * then centres the circle when no label needs extra room. Radius and CenterPoint read the plot
 * size and margins, so they give final positions only after layout has run.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class DmlChartPolarChart : DmlChartRenderer {

    internal DmlChartPolarChart (
        ChartAxis categoryAxis,
        ChartAxis valueAxis,
        ChartContext context,
        RectangleF bounds,
        bool flag
    )
        : base (categoryAxis, valueAxis, context, bounds)
    {
        Initialize (flag);
    }

    public override DmlChartPlaneType GetPlaneType ()
    {
        return DmlChartPlaneType.Polar;
    }

    internal float Radius ()
    {
        // The circle fits the shorter side of the plot area. For example, a 400 by 300 plot gives
        // a radius of 150.
        return (GetPlotWidth () > GetPlotHeight ()) ? GetPlotHeight () / 2 : GetPlotWidth () / 2;
    }

    private float GetTickSpacing ()
    {
        // This is the distance between adjacent value-axis major ticks along the radius. For
        // example, radius 150 with 6 major points gives 150 / 5 = 30.
        return Radius () / (valueAxis.GetMajorPoints ().Length - 1);
    }

    private int GetLabelInterval ()
    {
        return GridCalculator.CalculateInterval (GetTickSpacing (), valueAxis.GetTextProperties (), context);
    }

    private float GetValueScale ()
    {
        // Converts a value offset from the axis minimum into a distance, so the full value range
        // spans exactly one radius.
        return Radius () / valueAxis.GetRange ();
    }

    private float GetDegreesPerCategory ()
    {
        // With a category range of 4, each category step turns 90 degrees, so the whole range
        // fills one full turn.
        return 360f / categoryAxis.GetRange ();
    }

    public override PointF ConvertPoint (
        float first,
        float second
    )
    {
        float x;
        float y;

        // isCategoryFirst says which argument holds the category (angle) and which holds the value
        // (radius).
        if (isCategoryFirst) {
            x = first;
            y = second;
        } else {
            x = second;
            y = first;
        }

        return ToPolarPoint (x, y);
    }

    private PointF ToPolarPoint (
        float angleValue,
        float radiusValue
    )
    {
        float degree;
        float distance;
        PointF center;
        RectangleF circle;

        // Both inputs are measured from their axis minimum, so the value-axis minimum lands at the
        // centre and the category minimum at angle 0.
        angleValue -= categoryAxis.GetMinimum ();
        radiusValue -= valueAxis.GetMinimum ();

        // A zero distance would build a zero-sized ellipse, so the centre is returned directly.
        if (MathHelper.IsZero (radiusValue))
            return CenterPoint ();

        degree = angleValue * GetDegreesPerCategory ();
        distance = radiusValue * GetValueScale ();
        center = CenterPoint ();
        circle = new RectangleF (center.X - distance, center.Y - distance, distance * 2, distance * 2);

        // The arc starts at -90 degrees and sweeps by the category angle; its end point is the
        // screen position on a circle of the computed distance.
        return new EllipseArc (circle, -90d, degree).GetEndPoint ();
    }

    public override PointF CenterPoint ()
    {
        return new PointF (leftMargin + GetPlotWidth () / 2, topMargin + GetPlotHeight () / 2);
    }

    protected override void RenderSeries ()
    {
        DataPoint[] series;
        DataPoint s;
        int i;

        PointF center;
        PointF next;

        center = CenterPoint ();

        // Draws one spoke per category major point, from the centre out to the value-axis maximum,
        // each with its category label.
        series = categoryAxis.GetMajorPoints ();

        for (i = 0; i < series.Length; i++) {
            s = series[i];

            next = ToPolarPoint (s.GetValue (), valueAxis.GetMaximum ());
            DrawLine (center, next, valueAxis.GetShapeProperties ());
            RenderLabel (s, false);
        }
    }

    protected override void RenderAxisLabels ()
    {
        int i;

        i = 0;

        while (i < valueAxis.GetMajorPoints ().Length) {
            // Only every GetLabelInterval-th tick gets a label, starting with the first, so that
            // closely spaced ticks do not overlap.
            if (i % GetLabelInterval () == 0)
                RenderLabel (valueAxis.GetMajorPoints () [i], true);
            i++;
        }
    }

    protected override void RenderDataLabel (DataPoint point, bool isValueLabel)
    {
        ChartAxis map;

        map = (isValueLabel) ? valueAxis : categoryAxis;

        float degree;
        PointF p;
        PointF drawP;
        LabelRenderer renderer;

        // Value labels sit along the spoke at the category maximum. Category labels sit on the
        // outer rim at their own angle.
        if (isValueLabel)
            p = ToPolarPoint (categoryAxis.GetMaximum (), point.GetValue ());
        else
            p = ToPolarPoint (point.GetValue (), valueAxis.GetMaximum ());
        drawP = p;

        renderer = point.CreateLabel (context.GetTextMeasurer (), map.GetTextProperties (), map.GetShapeProperties (), context);

        if (isValueLabel) {
            // Value labels are placed left of their point by their width plus labelOffset, and
            // centred vertically.
            drawP = new PointF (
                p.X - (renderer.GetBounds ().Width + labelOffset),
                p.Y - renderer.GetBounds ().Height / 2
            );
        } else {
            // The label position depends on the angle. At 0 it goes above, between 0 and 180 to
            // the right, at 180 below, and between 180 and 360 to the left. Any other angle, such
            // as exactly 360, leaves the label's corner at the point.
            degree = (point.GetValue () - categoryAxis.GetMinimum ()) * GetDegreesPerCategory ();

            if (degree == 0) {
                drawP = new PointF (
                    p.X - renderer.GetBounds ().Width / 2,
                    p.Y - (renderer.GetBounds ().Height + spacing)
                );
            } else if (degree > 0 && degree < 180) {
                drawP = new PointF (
                    p.X + spacing,
                    p.Y - renderer.GetBounds ().Height / 2
                );
            } else if (degree == 180) {
                drawP = new PointF (
                    p.X - renderer.GetBounds ().Width / 2,
                    p.Y + spacing
                );
            } else if (degree > 180 && degree < 360) {
                drawP = new PointF (
                    p.X - renderer.GetBounds ().Width - spacing,
                    p.Y - renderer.GetBounds ().Height / 2
                );
            }
        }

        renderer.GetElement ().GetTransform ().Translate (drawP.X, drawP.Y);
        context.GetCanvas ().Add (renderer.GetElement ());
    }

    /// <summary>
    /// Does nothing; this class keeps no fields of its own to clear.
    /// </summary>
    protected override void Reset ()
    {
    }

    protected override void RenderAllSeries ()
    {
        // Minor gridlines are drawn before major ones, so major lines are painted over them.
        if (valueAxis.GetMinorGridlines () != null) {
            RenderGridlines (false);
        }

        if (valueAxis.GetMajorGridlines () != null) {
            RenderGridlines (true);
        }
    }

    private void RenderGridlines (bool major)
    {
        DataPoint[] ticks;
        LabelCollection tf;

        ticks = major ? valueAxis.GetMajorPoints () : valueAxis.GetMinorPoints ();
        tf = major ? valueAxis.GetMajorGridlines () : valueAxis.GetMinorGridlines ();

        int j;
        DataPoint tick;
        PointF p;
        PointF[] pArray;

        // Each tick becomes a closed shape through the points at that tick's distance on every
        // category spoke. This gives a polygon rather than a true circle.
        foreach (DataPoint t in ticks) {
            tick = t;
            pArray = new PointF [categoryAxis.GetMajorPoints ().Length];

            for (j = 0; j < categoryAxis.GetMajorPoints ().Length; j++) {
                DataPoint cat = categoryAxis.GetMajorPoints () [j];
                p = ToPolarPoint (cat.GetValue (), tick.GetValue ());
                pArray [j] = p;
            }

            DrawGridline (pArray, tf, major);
        }
    }

    protected override void ComputeLayout ()
    {
        float degree;
        double radian;

        float width;
        float overflow;

        float center;

        // The circle's top starts below the header, with spacing added.
        center = headerHeight + spacing;
        topMargin = center;

        foreach (DataPoint cat in categoryAxis.GetMajorPoints ()) {
            degree = (cat.GetValue () - categoryAxis.GetMinimum ()) * GetDegreesPerCategory ();
            radian = MathHelper.ToRadians (degree);
            width = cat.CreateLabel (
                        context.GetTextMeasurer (),
                        categoryAxis.GetTextProperties (),
                        categoryAxis.GetShapeProperties (),
                        context
                    )
                    .GetBounds ().Width + spacing;

            // Labels exactly at 0 or 180 degrees are centred on their point, so half their width
            // may stick out on each side.
            if (degree == 0 || degree == 180) {
                leftMargin = Math.Max (leftMargin, width / 2 - Radius ());
                rightMargin = Math.Max (rightMargin, width / 2 - Radius ());
            }

            // The label width is compared with the horizontal gap between its rim point and the
            // circle's bounding edge. At 90 degrees that gap is 0, so the whole label width is
            // needed.
            overflow = width - (Radius () - (float) Math.Abs (Math.Sin (radian)) * Radius ());

            if (degree > 0 && degree < 180)
                rightMargin = Math.Max (rightMargin, overflow);
            else if (degree > 180 && degree < 360)
                leftMargin = Math.Max (leftMargin, overflow);

            // The bottom margin grows by the difference between the header offset and the point's
            // vertical depth on the circle, computed as R plus cos times R.
            bottomMargin = Math.Max (
                bottomMargin,
                center - (Radius () + (float) Math.Cos (radian) * Radius ())
            );
        }

        BalanceMargins ();
    }

    private void BalanceMargins ()
    {
        float rightMaxDistToCenter;
        float topMaxDistToCenter;

        // This is the margin on each side that would centre a circle of this radius within bounds.
        rightMaxDistToCenter = (bounds.Width - Radius () * 2) / 2;
        topMaxDistToCenter = (bounds.Height - Radius () * 2) / 2;

        // The margins are replaced only when both sides need less than the centring value.
        // Otherwise the larger label overflow is kept.
        if (leftMargin < rightMaxDistToCenter && rightMargin < rightMaxDistToCenter) {
            leftMargin = rightMaxDistToCenter;
            rightMargin = rightMaxDistToCenter;
        }

        if (topMargin < topMaxDistToCenter && bottomMargin < topMaxDistToCenter) {
            topMargin = topMaxDistToCenter;
            bottomMargin = topMaxDistToCenter;
        }
    }
}
