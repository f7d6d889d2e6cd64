/*
 * Draws one data point as a box-shaped outline with filled side faces. The front four corners are
 * always stroked with the point's border pen. When depth is non-zero, the back four corners and
 * the edges joining them are also stroked. The value from renderer.Padding() then picks, by
 * 45-degree sector, which two adjacent side faces are filled. The sign of renderer.Gap() picks
 * which end face is shaded and added to the border. The pen and outline path created at the start
 * are disposed at the end, after both branches.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout3 {
    /// <summary>
    /// corners must hold four points when depth is zero and eight otherwise; corners[i] and
    /// corners[i + 4] are the two ends of the same box edge.
    /// </summary>
    private static void DrawCuboid(Canvas context, PageRenderer2 renderer, DataPoint point, PointF[] corners, float depth) {
        BrushFactory brushFactory = point.GetBrushFactory();
        GraphicsPath outline = new GraphicsPath();
        outline.AddPolygon(corners);
        Pen pen = point.GetBorder().CreatePen(outline);
        // The front quadrilateral is stroked in both branches, before the depth test.
        context.DrawLine(pen, corners[0], corners[1]);
        context.DrawLine(pen, corners[1], corners[2]);
        context.DrawLine(pen, corners[2], corners[3]);
        context.DrawLine(pen, corners[0], corners[3]);

        // With zero depth there are no side faces, so only the front face is shaded and added to
        // the border.
        if (depth == 0f) {
            GraphicsPath frontFace = new GraphicsPath();
            frontFace.AddPolygon(new PointF[] { corners[0], corners[1], corners[2], corners[3] });
            // A gap of zero or below takes the one-third shade; any positive gap takes two-thirds.
            if (renderer.Gap() <= 0) {
                brushFactory.ApplyShade(frontFace, 0.33333334f);
            } else {
                brushFactory.ApplyShade(frontFace, 0.6666667f);
            }
            point.GetBorder().AddPath(frontFace);
        } else {
            // Back face first, then the four edges joining each front corner to its back corner.
            context.DrawLine(pen, corners[4], corners[5]);
            context.DrawLine(pen, corners[5], corners[6]);
            context.DrawLine(pen, corners[6], corners[7]);
            context.DrawLine(pen, corners[4], corners[7]);
            context.DrawLine(pen, corners[0], corners[4]);
            context.DrawLine(pen, corners[1], corners[5]);
            context.DrawLine(pen, corners[2], corners[6]);
            context.DrawLine(pen, corners[3], corners[7]);

            // The value is read as degrees and split into eight sectors; each sector chooses a lit
            // face, a shaded face and the edge they share. For example, 100 falls in the third
            // sector: lit {1,2,6,5}, shaded {2,3,7,6}, shared edge 2–6. Negative values land in
            // the first sector, and values above 360 match no sector, so no side faces are drawn.
            int angle = renderer.Padding();
            int[] litFace = null;
            int[] shadedFace = null;
            int edgeStart = 0;
            int edgeEnd = 0;
            if (angle <= 45 || angle == 360) {
                litFace = new int[] { 0, 1, 5, 4 };
                edgeStart = 1;
                edgeEnd = 5;
                shadedFace = new int[] { 1, 2, 6, 5 };
            } else if (angle <= 90) {
                litFace = new int[] { 1, 2, 6, 5 };
                edgeStart = 1;
                edgeEnd = 5;
                shadedFace = new int[] { 0, 1, 5, 4 };
            } else if (angle <= 135) {
                litFace = new int[] { 1, 2, 6, 5 };
                edgeStart = 2;
                edgeEnd = 6;
                shadedFace = new int[] { 2, 3, 7, 6 };
            } else if (angle <= 180) {
                litFace = new int[] { 2, 3, 7, 6 };
                edgeStart = 2;
                edgeEnd = 6;
                shadedFace = new int[] { 1, 2, 6, 5 };
            } else if (angle <= 225) {
                litFace = new int[] { 2, 3, 7, 6 };
                edgeStart = 3;
                edgeEnd = 7;
                shadedFace = new int[] { 3, 0, 4, 7 };
            } else if (angle <= 270) {
                litFace = new int[] { 3, 0, 4, 7 };
                edgeStart = 3;
                edgeEnd = 7;
                shadedFace = new int[] { 2, 3, 7, 6 };
            } else if (angle <= 315) {
                litFace = new int[] { 3, 0, 4, 7 };
                edgeStart = 0;
                edgeEnd = 4;
                shadedFace = new int[] { 0, 1, 5, 4 };
            } else if (angle < 360) {
                litFace = new int[] { 0, 1, 5, 4 };
                edgeStart = 0;
                edgeEnd = 4;
                shadedFace = new int[] { 3, 0, 4, 7 };
            }

            if (litFace != null) {
                GraphicsPath litPath = new GraphicsPath();
                litPath.AddPolygon(new PointF[] { corners[litFace[0]], corners[litFace[1]], corners[litFace[2]], corners[litFace[3]] });
                Brush litBrush = brushFactory.CreateBrush(litPath);
                // When the border pen is fully transparent, the shared edge is stroked with the
                // lit brush before the fills.
                if (pen.Color.A == 0) {
                    using (Pen edgePen = new Pen(litBrush)) {
                        context.DrawLine(edgePen, corners[edgeStart].X, corners[edgeStart].Y, corners[edgeEnd].X, corners[edgeEnd].Y);
                    }
                }
                context.FillPath(litBrush, litPath);
                litBrush.Dispose();

                GraphicsPath shadedPath = new GraphicsPath();
                shadedPath.AddPolygon(new PointF[] { corners[shadedFace[0]], corners[shadedFace[1]], corners[shadedFace[2]], corners[shadedFace[3]] });
                // The shaded face uses the same factory with a 0.5 argument, unlike the lit face.
                Brush shadedBrush = brushFactory.CreateBrush(shadedPath, 0.5f);
                context.FillPath(shadedBrush, shadedPath);
                shadedBrush.Dispose();

                // Face outlines are stroked after both fills so the border sits on top of them.
                if (pen.Color.A != 0) {
                    context.DrawPath(pen, litPath);
                    context.DrawPath(pen, shadedPath);
                }
                litPath.Dispose();
                shadedPath.Dispose();
            }

            // A negative gap shades the back end face (corners 4–7) at one-third when depth is
            // positive; a positive gap shades the front face (0–3) at two-thirds. Negative depth
            // swaps the faces, and a gap of zero adds no face.
            int gap = renderer.Gap();
            if (gap < 0) {
                GraphicsPath face = new GraphicsPath();
                if (depth <= 0f) {
                    face.AddPolygon(new PointF[] { corners[0], corners[1], corners[2], corners[3] });
                } else {
                    face.AddPolygon(new PointF[] { corners[4], corners[5], corners[6], corners[7] });
                }
                brushFactory.ApplyShade(face, 0.33333334f);
                point.GetBorder().AddPath(face);
            } else if (gap > 0) {
                GraphicsPath face = new GraphicsPath();
                if (depth <= 0f) {
                    face.AddPolygon(new PointF[] { corners[4], corners[5], corners[6], corners[7] });
                } else {
                    face.AddPolygon(new PointF[] { corners[0], corners[1], corners[2], corners[3] });
                }
                brushFactory.ApplyShade(face, 0.6666667f);
                point.GetBorder().AddPath(face);
            }
        }

        // The pen and outline are released here for both the flat and the deep case.
        if (pen != null) {
            pen.Dispose();
        }
        outline.Dispose();
    }
}
