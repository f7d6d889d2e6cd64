/*
 * Draws the faces of a shape as filled, outlined polygons on a canvas. The eight-point overload
 * draws two four-point faces in an order chosen from their screen heights and the view's legend
 * width, then may add a side face. The edge overload picks one pair of edges by the view's angle
 * and joins them into a single polygon with JoinEdges. Every face is built as a GraphicsPath,
 * filled with a brush sized to the path's bounds, then stroked with the dashed pen.
 * ComputeSpanPoints returns two vertex points from LabelLayout, choosing vertex indices by which
 * side of the grid offset the value falls.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

internal partial struct ChartLayout3
{
    private static void RenderFaces(Canvas canvas, ChartView view, ShapeElement shape, PointF[] points)
    {
        var brush = shape.PageSetup();
        var pen = LineStyleRenderer.CreateDashedPen(shape.CommandQueue());
        using (pen)
        {
            // Screen Y grows downward, so a larger sum for points 0 to 3 means the front face sits
            // lower than the back face.
            bool frontIsLower = points[0].Y + points[1].Y + points[2].Y + points[3].Y > points[4].Y + points[5].Y + points[6].Y + points[7].Y;
            // A positive legend width flips the order; whichever face is drawn second paints over
            // the first where they overlap.
            bool backFirst = view.GetLegendWidth() <= 0 ? frontIsLower : !frontIsLower;

            PointF[] front = new PointF[] { points[0], points[1], points[2], points[3] };
            PointF[] back = new PointF[] { points[4], points[5], points[6], points[7] };

            if (backFirst)
            {
                FillFace(canvas, brush, pen, back, 0.6666667f);
                FillFace(canvas, brush, pen, front, 0.6666667f);
            }
            else
            {
                FillFace(canvas, brush, pen, front, 0.6666667f);
                FillFace(canvas, brush, pen, back, 0.6666667f);
            }

            // The side face uses a 0.5 factor rather than the 0.6666667 used for front and back.
            if (view.ShadowSize() <= 360)
            {
                FillFace(canvas, brush, pen, new PointF[] { points[1], points[2], points[6], points[5] }, 0.5f);
            }
        }
    }

    private static void FillFace(Canvas canvas, TileStyle style, Pen pen, PointF[] polygon, float factor)
    {
        using (var path = new GraphicsPath())
        {
            path.AddPolygon(polygon);
            using (var fill = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(path), factor))
            {
                canvas.FillPath(fill, path);
            }
            // The outline is stroked after the fill so the fill does not cover it.
            canvas.DrawPath(pen, path);
        }
    }

    private static void RenderFaces(Canvas canvas, ChartView view, ShapeElement shape, PointF[] firstEdge, PointF[] secondEdge, PointF[] firstOpposite, PointF[] secondOpposite)
    {
        var brush = shape.PageSetup();
        var pen = LineStyleRenderer.CreateDashedPen(shape.CommandQueue());
        using (pen)
        {
            var angle = view.ShadowSize();
            PointF[] polygon = null;

            // Angles in (90, 270] take the second edge pair; angles above 360 leave polygon null,
            // so nothing is drawn.
            if (angle <= 90 || (angle > 270 && angle <= 360))
            {
                polygon = JoinEdges(firstEdge, firstOpposite);
            }
            else if (angle <= 270)
            {
                polygon = JoinEdges(secondEdge, secondOpposite);
            }

            if (polygon != null)
            {
                using (var path = new GraphicsPath())
                {
                    path.AddPolygon(polygon);
                    using (var fill = BrushFactory3.CreateBrush(brush, GraphicsUtilities.GetPathBounds(path)))
                    {
                        canvas.FillPath(fill, path);
                    }
                    canvas.DrawPath(pen, path);
                }
            }
        }
    }

    private static PointF[] JoinEdges(PointF[] edge, PointF[] opposite)
    {
        // The edge goes in order and the opposite edge reversed, so the outline runs out along one
        // and back along the other: edge {A,B} and opposite {C,D} give {A,B,D,C}.
        PointF[] polygon = new PointF[edge.Length * 2];
        for (int i = 0; i < edge.Length; i++)
        {
            polygon[i] = edge[i];
            polygon[polygon.Length - 1 - i] = opposite[i];
        }
        return polygon;
    }

    private static PointF[] ComputeSpanPoints(ChartView view, float value, float width, float height, Canvas canvas)
    {
        PointF[] pts = new PointF[2];

        float end = view.GetGridStyle().OffsetX();

        if (value <= end)
        {
            // The distance from the offset is doubled: with offset 5, value 3 gives t 4 and
            // vertices 0 and 3, while value 7 gives t 4 and vertices 1 and 2.
            float t = 2 * (end - value);

            pts[0] = LabelLayout.GetVertexPoint(view, height, t, width, 0);
            pts[1] = LabelLayout.GetVertexPoint(view, height, t, width, 3);
        }
        else
        {
            float t = 2 * (value - end);

            pts[0] = LabelLayout.GetVertexPoint(view, height, t, width, 1);
            pts[1] = LabelLayout.GetVertexPoint(view, height, t, width, 2);
        }
        return pts;
    }
}
