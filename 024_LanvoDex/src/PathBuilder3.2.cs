/*
 * Appends points and cubic curve segments to a path held in the host's PipelineConfig. Each
 * builder reads the current point from config.Format, moves it by deltas or replaces it, and then
 * maps the result through config.Primary.uik. It appends the mapped element through
 * config.Secondary.aqck().amxa and returns it. Format keeps the unmapped coordinates, so later
 * relative moves build on untransformed values. CloneLastPoint scans that list backward for the
 * newest OffsetPoint and appends a Size2D copy of it.
 */
using System;
using System.Runtime;
using System.Resources;
using System.Security;
internal class PathBuilder3
{
    public static OffsetPoint AddOffsetPoint(IContentHost host, Double dx, Double dy)
    {
        PipelineConfig config = host.__n19581e27de7ced00ff1ce50b().rfl();
        Double offsetX = dx;
        Double offsetY = dy;
        // Relative move: current (10, 20) with dx 5 and dy -3 becomes (15, 17) before mapping.
        config.Format = new PointD((config.Format.aksx() + offsetX), (config.Format.aksz() + offsetY));
        Double x, y;
        // Only the mapped coordinates go into the appended element; Format stays unmapped.
        config.Primary.uik(config.Format.aksx(), config.Format.aksz(), out x, out y);
        OffsetPoint point = new OffsetPoint(x, y);
        config.Secondary.aqck().amxa(point);
        return point;
    }
    public static Extent2D AddAbsolutePoint(IContentHost host, Double px, Double py)
    {
        PipelineConfig config = host.__n19581e27de7ced00ff1ce50b().rfl();
        Double pointX = px;
        Double pointY = py;
        // Absolute move replaces the current point outright, ignoring its previous value.
        config.Format = new PointD(pointX, pointY);
        Double x, y;
        config.Primary.uik(config.Format.aksx(), config.Format.aksz(), out x, out y);
        Extent2D point = new Extent2D(x, y);
        config.Secondary.aqck().amxa(point);
        return point;
    }
    public static Extent2D AddRelativePoint(IContentHost host, Double dx, Double dy)
    {
        PipelineConfig config = host.__n19581e27de7ced00ff1ce50b().rfl();
        Double offsetX = dx;
        Double offsetY = dy;
        // Same arithmetic as AddOffsetPoint; only the appended element type differs.
        config.Format = new PointD((config.Format.aksx() + offsetX), (config.Format.aksz() + offsetY));
        Double x, y;
        config.Primary.uik(config.Format.aksx(), config.Format.aksz(), out x, out y);
        Extent2D point = new Extent2D(x, y);
        config.Secondary.aqck().amxa(point);
        return point;
    }
    public static CurveSegment AddRelativeCurve(IContentHost host, Double dx1, Double dy1, Double dx2, Double dy2, Double dx3, Double dy3)
    {
        PipelineConfig config = host.__n19581e27de7ced00ff1ce50b().rfl();
        Double startX = config.Format.aksx();
        Double startY = config.Format.aksz();
        // Each point is relative to the one before it: start (0, 0) with deltas (1, 2), (3, 4),
        // (5, 6) gives controls (1, 2), (4, 6) and end (9, 12).
        Double cx1 = startX + dx1;
        Double cy1 = startY + dy1;
        Double cx2 = cx1 + dx2;
        Double cy2 = cy1 + dy2;
        Double endX = cx2 + dx3;
        Double endY = cy2 + dy3;
        // Only the endpoint becomes the new current point; control points are not kept.
        config.Format = new PointD(endX, endY);
        Double x1, x2, x3, y1;
        config.Primary.uik(cx1, cy1, out x1, out y1);
        Double y2;
        config.Primary.uik(cx2, cy2, out x2, out y2);
        Double y3;
        config.Primary.uik(endX, endY, out x3, out y3);
        CurveSegment curve = new CurveSegment(x1, y1, x2, y2, x3, y3);
        config.Secondary.aqck().amxa(curve);
        return curve;
    }
    internal static Size2D CloneLastPoint(IContentHost host)
    {
        PipelineConfig config = host.__n19581e27de7ced00ff1ce50b().rfl();
        Size2D result = null;
        // Walks from the newest element backward; an empty list or one without an OffsetPoint
        // returns null and appends nothing.
        for (Int32 index = config.Secondary.aqck().Count - 1; index >= 0; index--)
        {
            if ((config.Secondary.aqck().amxa(index)) is OffsetPoint)
            {
                OffsetPoint point = (OffsetPoint)config.Secondary.aqck().amxa(index);
                result = new Size2D(point.Width(), point.Height());
                // The copy is appended after the existing elements, and the loop stops at the
                // newest OffsetPoint.
                config.Secondary.aqck().amxa(result);
                break;
            }
            else
            {
                continue;
            }
        }
        return result;
    }
}
