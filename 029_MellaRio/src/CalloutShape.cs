/*
 * Paints a layered callout: a front panel whose lower edge is a Bezier curve, plus two L-shaped
 * strips stepped up and to the right behind it, then draws the element's text inside the front
 * panel. Draw sets the marginX and marginY fields from the element's bounds, fills the three
 * shapes, outlines them, and then calls RenderShape. RenderShape reads those same margins to place
 * the text, so it depends on Draw having set them first.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CalloutShape : ElementRenderer
{
    /// <summary>
    /// Step between layers. Draw recomputes it on each call and RenderShape reuses it; it stays 0
    /// until Draw has run once.
    /// </summary>
    private float marginX;
    private float marginY;

    internal CalloutShape(Canvas context, float x, float y, DiagramShape shape)
    : base(context, x, y, shape)
    {
    }

    internal override void Draw()
    {
        // Saved so the caller's smoothing mode can be put back after the text is drawn.
        SmoothingMode smoothingMode = canvas.GetSmoothingMode();
        canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        // Margins are fixed fractions of the bounds: a 200 by 100 shape gives marginX = 14.8 and
        // marginY = 9.2.
        marginX = 0.074f * (float)element.Bounds().Width;
        marginY = 0.092f * (float)element.Bounds().Height;

        // Front panel area: it starts two vertical margins down and is two horizontal margins
        // narrower, which leaves room for the strips; in the 200 by 100 example it is 170.4 by
        // 81.6 at a y offset of 18.4.
        RectangleF rect = new RectangleF(initialX, initialY + (2 *
        marginY), element.Bounds().Width - (2 * marginX), element.Bounds().Height - (2 * marginY));

        Pen pen = ChartPainter3.CreateLinePen(element.Spacing());
        GraphicsPath path2 = new GraphicsPath();
        path2.AddRectangle(element.Bounds());
        Brush brush = ChartPainter3.CreatePathBrush(element.Handles(), path2);

        if (!element.Handles().IsTransparent())
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            // The right side ends at 80% of the height and the left side at 93%. The Bezier
            // between them bulges downward, with its second control point at 113%, to form the
            // wavy lower edge.
            PointF[] graphicsPath_pts0 =
                        {
            new PointF(rect.X, rect.Y),
            new PointF(rect.X + rect.Width, rect.Y),
            new PointF(rect.X + rect.Width, rect.Y + 0.8f * rect.Height),
            new PointF(rect.X, rect.Y + 0.93f * rect.Height)
        };
            PointF graphicsPath_pt4 = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height * 1.13f);
            PointF graphicsPath_pt3 = new PointF(rect.X + rect.Width / 2, rect.Y + 0.8f * rect.Height);
            graphicsPath.AddLine(graphicsPath_pts0[0], graphicsPath_pts0[1]);
            graphicsPath.AddLine(graphicsPath_pts0[1], graphicsPath_pts0[2]);
            graphicsPath.AddBezier(graphicsPath_pts0[2], graphicsPath_pt3, graphicsPath_pt4, graphicsPath_pts0[3]);
            graphicsPath.AddLine(graphicsPath_pts0[3], graphicsPath_pts0[0]);
            graphicsPath.CloseFigure();
            canvas.FillPath(brush, graphicsPath);

            System.Drawing.Drawing2D.GraphicsPath graphicsPath5 = new System.Drawing.Drawing2D.GraphicsPath();
            // First strip: a six-point L. Its top band runs between marginY and 2·marginY, and its
            // right leg hangs down to marginY plus 66% of the height, between Width() − 2·marginX
            // and Width() − marginX.
            PointF[] pts7 = new PointF[6];
            pts7[0] = new PointF(initialX + marginX, initialY + 2f * marginY);
            pts7[1] = new PointF(initialX + marginX, initialY + marginY);
            pts7[2] = new PointF(initialX + element.Width() - marginX, initialY + marginY);
            pts7[3] = new PointF(initialX + element.Width() - marginX, initialY + marginY + 0.66f * element.Height());
            pts7[4] = new PointF(initialX + element.Width() - 2 * marginX, initialY + marginY + 0.66f * element.Height());
            pts7[5] = new PointF(initialX + element.Width() - 2 * marginX, initialY + 2 * marginY);

            graphicsPath5.AddPolygon(pts7);
            canvas.FillPath(brush, graphicsPath5);

            System.Drawing.Drawing2D.GraphicsPath graphicsPath6 = new System.Drawing.Drawing2D.GraphicsPath();
            PointF[] pts8 = new PointF[6];
            // Second strip: the same L shifted one more margin up and to the right, reaching the
            // element's top-right corner at (Width(), 0) from the origin.
            pts8[0] = new PointF(initialX + 2 * marginX, initialY + marginY);
            pts8[1] = new PointF(initialX + 2 * marginX, initialY);
            pts8[2] = new PointF(initialX + element.Width(), initialY);
            pts8[3] = new PointF(initialX + element.Width(), initialY + 0.66f * element.Height());
            pts8[4] = new PointF(initialX + element.Width() - marginX, initialY + 0.66f * element.Height());
            pts8[5] = new PointF(initialX + element.Width() - marginX, initialY + marginY);

            graphicsPath6.AddPolygon(pts8);
            canvas.FillPath(brush, graphicsPath6);
            graphicsPath.Dispose();
            graphicsPath5.Dispose();
            graphicsPath6.Dispose();
        }

        // The outline pass repeats the three geometries from the fill pass and strokes them in the
        // same order; it runs whether or not a fill was painted.
        if (!element.Spacing().IsHidden())
        {
            GraphicsPath graphicsPath4 = new GraphicsPath();
            PointF[] graphicsPath4_pts0 =
                            {
            new PointF(rect.X, rect.Y),
            new PointF(rect.X + rect.Width, rect.Y),
            new PointF(rect.X + rect.Width, rect.Y + 0.8f * rect.Height),
            new PointF(rect.X, rect.Y + 0.93f * rect.Height)
        };
            PointF graphicsPath4_pt4 = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height * 1.13f);
            PointF graphicsPath4_pt3 = new PointF(rect.X + rect.Width / 2, rect.Y + 0.8f * rect.Height);
            graphicsPath4.AddLine(graphicsPath4_pts0[0], graphicsPath4_pts0[1]);
            graphicsPath4.AddLine(graphicsPath4_pts0[1], graphicsPath4_pts0[2]);
            graphicsPath4.AddBezier(graphicsPath4_pts0[2], graphicsPath4_pt3, graphicsPath4_pt4, graphicsPath4_pts0[3]);
            graphicsPath4.AddLine(graphicsPath4_pts0[3], graphicsPath4_pts0[0]);
            graphicsPath4.CloseFigure();
            canvas.DrawPath(pen, graphicsPath4);

            System.Drawing.Drawing2D.GraphicsPath graphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
            PointF[] pts4 = new PointF[6];
            pts4[0] = new PointF(initialX + marginX, initialY + 2 * marginY);
            pts4[1] = new PointF(initialX + marginX, initialY + marginY);
            pts4[2] = new PointF(initialX + element.Width() - marginX, initialY + marginY);
            pts4[3] = new PointF(initialX + element.Width() - marginX, initialY + marginY + 0.66f * element.Height());
            pts4[4] = new PointF(initialX + element.Width() - 2 * marginX, initialY + marginY + 0.66f * element.Height());
            pts4[5] = new PointF(initialX + element.Width() - 2 * marginX, initialY + 2 * marginY);

            graphicsPath2.AddPolygon(pts4);
            canvas.DrawPath(pen, graphicsPath2);
            GraphicsPath graphicsPath3 = new GraphicsPath();
            PointF[] pts5 = new PointF[6];
            pts5[0] = new PointF(initialX + 2 * marginX, initialY + marginY);
            pts5[1] = new PointF(initialX + 2 * marginX, initialY);
            pts5[2] = new PointF(initialX + element.Width(), initialY);
            pts5[3] = new PointF(initialX + element.Width(), initialY + 0.66f * element.Height());
            pts5[4] = new PointF(initialX + element.Width() - marginX, initialY + 0.66f * element.Height());
            pts5[5] = new PointF(initialX + element.Width() - marginX, initialY + marginY);

            graphicsPath3.AddPolygon(pts5);
            canvas.DrawPath(pen, graphicsPath3);
            graphicsPath4.Dispose();
            graphicsPath2.Dispose();
            graphicsPath3.Dispose();
        }

        // The text comes last so it sits on top of the layers, and smoothing is restored only
        // afterwards so the label is anti-aliased too.
        RenderShape();
        canvas.SetSmoothingMode(smoothingMode);
        pen.Dispose();
        brush.Dispose();
        path2.Dispose();
    }

    internal override void RenderShape()
    {
        // Clears any canvas transform, so the label rect below is in untransformed coordinates.
        canvas.ResetTransform();

        RectangleF rect = element.Bounds();

        float num;

        if (!element.Spacing().IsHidden())
        {
            // Shrinks the rect by half the line width on each side so the text stays inside a
            // drawn outline.
            rect.Inflate(-element.Spacing().LineWidth() / 2f, -element.Spacing().LineWidth() / 2f);
        }

        // The font-derived padding moves the left edge in for Dot and LongDash, and trims the
        // right side for None and Dash; other alignments keep the full width.
        num = ChartPainter3.GetFontScale(element.Font());
        if (element.Alignment() == ShapeKind2.Dot || element.Alignment() == ShapeKind2.LongDash)
        {
            rect.X += num;
        }
        else if (element.Alignment() == ShapeKind2.None || element.Alignment() == ShapeKind2.Dash)
        {
            rect.Width -= num;
        }

        rect.X += (float)element.Selection().LeftOffset();
        // The text area starts below the two margins taken by the strips and loses three
        // horizontal margins; with marginX = 14.8 the width shrinks by 44.4.
        rect.Y += (float)element.Selection().TopOffset() + marginY * 2;
        rect.Height -= marginY * 2;

        rect.Width -= marginX * 3;
        // A rect that is too short is grown to one font height and moved up by half the difference
        // to stay centred: height 10 with a 16-unit font gives y − 3 and height 16.
        if (rect.Height < element.Font().Height)
        {
            float num2 = (element.Font().Height - rect.Height) / 2;
            rect = new RectangleF(rect.X, rect.Y - num2, rect.Width, (float)element.Font().Height);
        }

        ChartPainter3.DrawAxisLabel(canvas, element, rect, element.Text(), element.Weight(), element.Font(), element.Color(), element.Alignment(), element.Anchor());
    }
}
