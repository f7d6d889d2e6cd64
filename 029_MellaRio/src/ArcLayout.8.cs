/*
 * Paints the shaded top, bottom and side surfaces of a 3D plotted point and computes a pair of
 * border points around the plot's vertical centre. Each surface is built as a polygon path, filled
 * with a brush sized to that path's bounds from the point's fill, then outlined with a pen made
 * from the point's line style. Surfaces drawn later cover earlier ones, so the drawing order
 * decides what stays visible.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ArcLayout
{
    private static void DrawShadedFaces(Canvas context, PlotContext plot, DataPoint3 point, PointF[] p)
    {
        FillSpec fill = point.GetFill();
        Pen pen = LineStyles.CreateStylePen(point.GetLineStyle());
        try
        {
            // The summed Y of the first four corners against the last four tells which quad sits
            // lower on screen; the elevation sign then decides which one is painted first and gets
            // covered.
            bool frontHigher = p[0].Y + p[1].Y + p[2].Y + p[3].Y > p[4].Y + p[5].Y + p[6].Y + p[7].Y;
            bool backFirst = plot.GetElevation() <= 0 ? frontHigher : !frontHigher;
            PointF[] top = new PointF[] { p[0], p[1], p[2], p[3] };
            PointF[] bottom = new PointF[] { p[4], p[5], p[6], p[7] };
            PointF[][] faces = backFirst ? new PointF[][] { bottom, top } : new PointF[][] { top, bottom };
            foreach (PointF[] face in faces)
            {
                using (GraphicsPath gp = new GraphicsPath())
                {
                    gp.AddPolygon(face);
                    // The 2/3 factor passed to the brush makes the end faces shade differently
                    // from the side face, which uses 0.5.
                    using (Brush t = BrushFactory.CreateBrushScaled(fill, DimensionReader.GetPathBounds(gp), 2f / 3))
                    {
                        context.FillPath(t, gp);
                    }
                    context.DrawPath(pen, gp);
                }
            }
            // Rotations above 360 skip the side quad joining corners 1, 2, 6 and 5.
            if (plot.GetRotation() <= 360)
            {
                using (GraphicsPath gq = new GraphicsPath())
                {
                    gq.AddPolygon(new PointF[] { p[1], p[2], p[6], p[5] });
                    using (Brush tq = BrushFactory.CreateBrushScaled(fill, DimensionReader.GetPathBounds(gq), 0.5f))
                    {
                        context.FillPath(tq, gq);
                    }
                    context.DrawPath(pen, gq);
                }
            }
        }
        finally { if (pen != null) pen.Dispose(); }
    }

    private static void DrawShadedSides(Canvas context, PlotContext plot, DataPoint3 point, PointF[] p0, PointF[] p4, PointF[] e0, PointF[] e4)
    {
        FillSpec fill = point.GetFill();
        Pen pen = LineStyles.CreateStylePen(point.GetLineStyle());
        try
        {
            var angle = plot.GetRotation();
            PointF[] near;
            PointF[] far;
            // Rotations up to 90 or in (270, 360] use the p0/e0 outlines, those in (90, 270] use
            // p4/e4, and anything above 360 draws nothing.
            if (angle <= 90 || (angle > 270 && angle <= 360))
            {
                near = p0;
                far = e0;
            }
            else if (angle <= 270)
            {
                near = p4;
                far = e4;
            }
            else
            {
                return;
            }
            // Near points go in order and far points in reverse so the polygon closes as one loop:
            // with 3 near points, profile is near0, near1, near2, far2, far1, far0. far must hold
            // at least as many points as near.
            PointF[] profile = new PointF[near.Length * 2];
            for (int i = 0; i < near.Length; i++)
            {
                profile[i] = near[i];
                profile[profile.Length - 1 - i] = far[i];
            }
            using (GraphicsPath gp = new GraphicsPath())
            {
                gp.AddPolygon(profile);
                using (Brush t = BrushFactory.CreateBrush(fill, DimensionReader.GetPathBounds(gp)))
                {
                    context.FillPath(t, gp);
                }
                context.DrawPath(pen, gp);
            }
        }
        finally { if (pen != null) pen.Dispose(); }
    }

    private static PointF[] CreateBorderPoints(PlotContext plot, float min, float max, float arch, Canvas context)
    {
        PointF[] ret = new PointF[2];
        float center = plot.GetPlotArea().GetCenterY();
        // diff is twice the distance from min to the centre: centre 100 and min 130 give 60 with
        // modes 1 and 2, while min at or above the centre line takes modes 0 and 3.
        if (min > center)
        {
            float diffa = 2f * (min - center);
            ret[0] = ComputeBorderPoint.Compute(plot, arch, diffa, max, 1);
            ret[1] = ComputeBorderPoint.Compute(plot, arch, diffa, max, 2);
        }
        else
        {
            float diffb = 2f * (center - min);
            ret[0] = ComputeBorderPoint.Compute(plot, arch, diffb, max, 0);
            ret[1] = ComputeBorderPoint.Compute(plot, arch, diffb, max, 3);
        }
        return ret;
    }
}
