/*
 * Draws a shape outlined by eight quarter arcs that share one radius. The radius comes from the
 * first adjustment. The arcs give rounded corners and a point at mid-height on the left and right
 * frame edges. The fill uses all eight arcs as one closed figure. The stroke splits them into a
 * right and a left open figure, so the top and bottom edges are filled but not outlined.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcCornerShape2 : ShapeRenderer7
{
	internal ArcCornerShape2(Canvas canvas, float x, float y, ShapeStyle5 shape)
		: base(canvas, x, y, shape)
	{
	}

	internal override void DrawShape()
	{
        float adj = 0f;
        float num0 = this.Shape.GetLeft();
        float num1 = this.Shape.GetTop();
        RectangleF rect = new RectangleF(num0, num1, this.Shape.GetFrame().Width, this.Shape.GetFrame().Height);
        Pen pen1 = CapRenderer.CreatePen(this.Shape.GetLine());
        if (this.Shape.Adjustments != null && this.Shape.Adjustments.Values.Count > 0)
        {
            // The adjustment is in hundred-thousandths of the smaller frame side.
            adj = Convert.ToSingle(this.Shape.Adjustments.Values[0]);
        }
        else
        {
            adj = 8333f;
        }
        float width = rect.Width;
        float height = rect.Height;
        // This is the radius of every arc. Example: a 200 by 120 frame with the default 8333 gives
        // 120 * 8333 / 100000 ≈ 10.
        float num3 = Math.Min(rect.Width, rect.Height) * adj / 100000f;
        if (!this.Shape.GetFill().IsNone())
        {
            GraphicsPath path = new GraphicsPath();
            // The arcs run clockwise from the top-right corner, and GraphicsPath joins consecutive
            // arcs with straight lines. This puts the straight sides num3 inside the left and
            // right edges, while the mid-height points reach the frame edge.
            path.AddArc(num0 + width - 3f * num3, num1, 2f * num3, 2f * num3, 270f, 90f);
            path.AddArc(num0 + width - num3, num1 + height / 2f - 2f * num3, 2f * num3, 2f * num3, 180f, -90f);
            path.AddArc(num0 + width - num3, num1 + height / 2f, 2f * num3, 2f * num3, 270f, -90f);
            path.AddArc(num0 + width - 3f * num3, num1 + height - 2f * num3, 2f * num3, 2f * num3, 0f, 90f);
            path.AddArc(num0 + num3, num1 + height - 2f * num3, 2f * num3, 2f * num3, 90f, 90f);
            path.AddArc(num0 - num3, num1 + height / 2f, 2f * num3, 2f * num3, 0f, -90f);
            path.AddArc(num0 - num3, num1 + height / 2f - 2f * num3, 2f * num3, 2f * num3, 90f, -90f);
            path.AddArc(num0 + num3, num1, 2f * num3, 2f * num3, 180f, 90f);
            // CloseFigure adds the top edge, from the end of the last arc back to the start of the
            // first.
            path.CloseFigure();
            Brush brush = CapRenderer.CreatePathBrush(this.Shape.GetFill(), path);
            this.Canvas.FillPath(brush, path);
            path.Dispose();
        }
        if (!this.Shape.GetLine().IsNone())
        {
            GraphicsPath path1 = new GraphicsPath();
            path1.StartFigure();
            path1.AddArc(num0 + width - 3f * num3, num1, 2f * num3, 2f * num3, 270f, 90f);
            path1.AddArc(num0 + width - num3, num1 + height / 2f - 2f * num3, 2f * num3, 2f * num3, 180f, -90f);
            path1.AddArc(num0 + width - num3, num1 + height / 2f, 2f * num3, 2f * num3, 270f, -90f);
            path1.AddArc(num0 + width - 3f * num3, num1 + height - 2f * num3, 2f * num3, 2f * num3, 0f, 90f);
            // Starting a new figure here keeps the bottom-right corner from being joined to the
            // bottom-left. The left figure is also never joined back to the first arc, so neither
            // horizontal edge is stroked.
            path1.StartFigure();
            path1.AddArc(num0 + num3, num1 + height - 2f * num3, 2f * num3, 2f * num3, 90f, 90f);
            path1.AddArc(num0 - num3, num1 + height / 2f, 2f * num3, 2f * num3, 0f, -90f);
            path1.AddArc(num0 - num3, num1 + height / 2f - 2f * num3, 2f * num3, 2f * num3, 90f, -90f);
            path1.AddArc(num0 + num3, num1, 2f * num3, 2f * num3, 180f, 90f);
            path1.StartFigure();
            this.Canvas.DrawPath(pen1, path1);
            path1.Dispose();
        }
        // The pen is created before both branches, whatever the line setting, and is disposed once
        // here.
        if (pen1 != null)
        {
            pen1.Dispose();
        }
        // The label is drawn after the fill and stroke so neither covers it.
        base.DrawLabel();
	}
}
