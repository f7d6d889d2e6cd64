/*
 * Draws a filled box with a three-segment line reaching out from it, then the shape's text, onto a
 * drawing target. The constructor mirrors or turns the target's transform by the shape's direction
 * before anything is drawn, so DrawShape and RenderContent work in unflipped coordinates.
 * DrawShape turns six adjustment values into line points and shifts the box so points outside it
 * stay in view. It then fills, strokes and calls RenderContent, which repeats the same shift
 * arithmetic so the text lands inside the box just drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class OrientationPainter : ShapeRenderer3
{
    // Methods
    internal OrientationPainter(Canvas A_0, float A_1, float A_2, LayoutItem A_3)
        : base(A_0, A_1, A_2, A_3)
    {
        ShapeKind2 prstGeom = Shape.Direction;
        // LeftArrow maps (x,y) to (W-x, H-y), a half-turn about the bounds' centre; DownArrow
        // flips vertically and UpArrow horizontally, W and H being the resolved draw bounds. Any
        // other direction leaves the transform unchanged.
        switch (prstGeom)
        {
            case ShapeKind2.LeftArrow:
                {
                    Matrix matrix3 = new Matrix(-1f, 0f, 0f, -1f, Shape.ResolveDrawBounds().Width, Shape.ResolveDrawBounds().Height);
                    Target.MultiplyTransform(matrix3);
                    matrix3.Dispose();
                    break;
                }
            case ShapeKind2.DownArrow:
                {
                    Matrix matrix2 = new Matrix(1f, 0f, 0f, -1f, 0f, Shape.ResolveDrawBounds().Height);
                    Target.MultiplyTransform(matrix2);
                    matrix2.Dispose();
                    break;
                }
            case ShapeKind2.UpArrow:
                {
                    Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, Shape.ResolveDrawBounds().Width, 0f);
                    Target.MultiplyTransform(matrix);
                    matrix.Dispose();
                    break;
                }
        }
    }
    internal override void DrawShape()
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float x = Shape.OffsetX();
        float y = Shape.OffsetY();
        float width = Shape.ContentWidth();
        float height = Shape.ContentHeight();
        float num5 = 0f;
        float num6 = 0f;
        float num7 = 0f;
        float num8 = 0f;
        float num9 = 0f;
        float num10 = 0f;
        if (Shape.placement != null && Shape.placement.AdjValList.Count > 0)
        {
            // The guide values are in thousandths of a percent of the box size, so 100000 means
            // the full width or height. The indices map 5/4 to the pointer end, 1/0 to the bend
            // and 3/2 to the tip. Entries missing after the first take the defaults.
            num5 = (Shape.placement.AdjValList.Count > 5 ? Convert.ToSingle(Shape.placement.AdjValList[5]) : -46667f) / 100000f * Shape.ContentWidth();
            num6 = (Shape.placement.AdjValList.Count > 4 ? Convert.ToSingle(Shape.placement.AdjValList[4]) : 112500f) / 100000f * Shape.ContentHeight();
            num7 = (Shape.placement.AdjValList.Count > 1 ? Convert.ToSingle(Shape.placement.AdjValList[1]) : -8333f) / 100000f * Shape.ContentWidth();
            // Index 0 needs no fallback because the enclosing check ensures at least one entry.
            num8 = Convert.ToSingle(Shape.placement.AdjValList[0]) / 100000f * Shape.ContentHeight();
            num9 = (Shape.placement.AdjValList.Count > 3 ? Convert.ToSingle(Shape.placement.AdjValList[3]) : -16667f) / 100000f * Shape.ContentWidth();
            num10 = (Shape.placement.AdjValList.Count > 2 ? Convert.ToSingle(Shape.placement.AdjValList[2]) : 18750f) / 100000f * Shape.ContentHeight();
        }
        else
        {
            num5 = -0.46667f * Shape.ContentWidth();
            num6 = 1.125f * Shape.ContentHeight();
            num7 = -0.08333f * Shape.ContentWidth();
            num8 = 0.1875f * Shape.ContentHeight();
            num9 = -0.16667f * Shape.ContentWidth();
            num10 = 0.1875f * Shape.ContentHeight();
        }
        // These nested ternaries give the minimum and maximum of the three x and three y values,
        // as Math.Min and Math.Max do in RenderContent. With the defaults, width 100 and height
        // 80, the x values -46.667, -8.333 and -16.667 give min -46.667 and max -8.333. The y
        // values 90, 15 and 15 give min 15 and max 90.
        float num11 = (num9 > ((num5 > num7) ? num7 : num5)) ? ((num5 > num7) ? num7 : num5) : num9;
        float num17 = (num9 < ((num5 < num7) ? num7 : num5)) ? ((num5 < num7) ? num7 : num5) : num9;
        float num12 = (num10 > ((num6 > num8) ? num8 : num6)) ? ((num6 > num8) ? num8 : num6) : num10;
        float num18 = (num10 < ((num6 < num8) ? num8 : num6)) ? ((num6 < num8) ? num8 : num6) : num10;
        // The shift moves the box right or down by how far the leftmost or topmost point sits
        // before it, so in the example the box moves 46.667 right and the pointer end lands at
        // x+0. The overflow is how far the farthest point passes the far edge, 10 in y here.
        float num13 = (num11 < 0f) ? -num11 : 0f;
        float num14 = (num12 < 0f) ? -num12 : 0f;
        float num15 = (num17 > width) ? (num17 - width) : 0f;
        float num16 = (num18 > height) ? (num18 - height) : 0f;
        // Mirroring x as width minus x turns a point that was d past the right edge into one d
        // before the left edge, so the shift takes the overflow instead.
        if (Shape.IsFrozen())
        {
            num5 = -num5 + width;
            num7 = -num7 + width;
            num9 = -num9 + width;
            num13 = num15;
        }
        // The y values are mirrored the same way, against the height, and the vertical shift
        // likewise becomes the overflow.
        if (Shape.IsHidden())
        {
            num6 = -num6 + height;
            num8 = -num8 + height;
            num10 = -num10 + height;
            num14 = num16;
        }
        RectangleF bounds = new RectangleF(x + num13, y + num14, width, height);
        GraphicsPath boundsPath = new GraphicsPath();
        boundsPath.AddRectangle(bounds);
        Brush fill = GeometryHelper3.CreateBrush(Shape.LayoutHandler(), boundsPath);
        Pen pen = GeometryHelper3.CreatePen(Shape.PaddingCalc());
        // The box is filled only when the fill source is not empty; the lines below are drawn
        // either way.
        if (!Shape.LayoutHandler().IsEmpty())
        {
            graphicsPath.AddRectangle(bounds);
            Target.FillPath(fill, graphicsPath);
        }
        // The segments run from pointer end to tip and from tip to bend; the third is a vertical
        // stroke at the bend's x spanning the full box height, whatever the bend's y is.
        Target.DrawLine(pen, (x + num5) + num13, (y + num6) + num14, (x + num9) + num13, (y + num10) + num14);
        Target.DrawLine(pen, (x + num9) + num13, (y + num10) + num14, (x + num7) + num13, (y + num8) + num14);
        Target.DrawLine(pen, (x + num7) + num13, y + num14, (x + num7) + num13, (y + height) + num14);
        graphicsPath.Dispose();
        boundsPath.Dispose();
        // Texture and hatch brushes are not disposed here; brushes of other kinds and the pen are.
        if (fill != null && !(fill is TextureBrush) && !(fill is HatchBrush))
        {
            fill.Dispose();
        }
        if (pen != null)
        {
            pen.Dispose();
        }
        // Text is drawn last so it sits on top of the fill and the lines.
        RenderContent();
    }
    /// <summary>
    /// Recomputes the guide points only to get the same shift DrawShape used. The mirrored point
    /// values are not needed, because only the shift reaches the text box, and under IsFrozen or
    /// IsHidden the shift becomes the overflow just as in DrawShape.
    /// </summary>
    internal override void RenderContent()
    {
        float x = Shape.OffsetX();
        float y = Shape.OffsetY();
        float width = Shape.ContentWidth();
        float height = Shape.ContentHeight();
        float pointerX = 0f;
        float pointerY = 0f;
        float bendX = 0f;
        float bendY = 0f;
        float tipX = 0f;
        float tipY = 0f;
        if (Shape.placement != null && Shape.placement.AdjValList.Count > 0)
        {
            pointerX = (Shape.placement.AdjValList.Count > 5 ? Convert.ToSingle(Shape.placement.AdjValList[5]) : -46667f) / 100000f * Shape.ContentWidth();
            pointerY = (Shape.placement.AdjValList.Count > 4 ? Convert.ToSingle(Shape.placement.AdjValList[4]) : 112500f) / 100000f * Shape.ContentHeight();
            bendX = (Shape.placement.AdjValList.Count > 1 ? Convert.ToSingle(Shape.placement.AdjValList[1]) : -8333f) / 100000f * Shape.ContentWidth();
            bendY = Convert.ToSingle(Shape.placement.AdjValList[0]) / 100000f * Shape.ContentHeight();
            tipX = (Shape.placement.AdjValList.Count > 3 ? Convert.ToSingle(Shape.placement.AdjValList[3]) : -16667f) / 100000f * Shape.ContentWidth();
            tipY = (Shape.placement.AdjValList.Count > 2 ? Convert.ToSingle(Shape.placement.AdjValList[2]) : 18750f) / 100000f * Shape.ContentHeight();
        }
        else
        {
            pointerX = -0.46667f * Shape.ContentWidth();
            pointerY = 1.125f * Shape.ContentHeight();
            bendX = -0.08333f * Shape.ContentWidth();
            bendY = 0.1875f * Shape.ContentHeight();
            tipX = -0.16667f * Shape.ContentWidth();
            tipY = 0.1875f * Shape.ContentHeight();
        }
        float minX = Math.Min(Math.Min(pointerX, bendX), tipX);
        float maxX = Math.Max(Math.Max(pointerX, bendX), tipX);
        float minY = Math.Min(Math.Min(pointerY, bendY), tipY);
        float maxY = Math.Max(Math.Max(pointerY, bendY), tipY);
        float shiftX = (minX < 0f) ? -minX : 0f;
        float shiftY = (minY < 0f) ? -minY : 0f;
        float overflowX = (maxX > width) ? (maxX - width) : 0f;
        float overflowY = (maxY > height) ? (maxY - height) : 0f;
        if (Shape.IsFrozen())
        {
            shiftX = overflowX;
        }
        if (Shape.IsHidden())
        {
            shiftY = overflowY;
        }
        RectangleF textBounds = new RectangleF(x + shiftX, y + shiftY, width, height);
        if (!Shape.PaddingCalc().IsEmpty())
        {
            // The text box is inset by half the pen width on every side, so a pen 4 wide removes 2
            // from each edge and 4 from both width and height.
            textBounds.Inflate(-(Shape.PaddingCalc().Width() / 2f), -(Shape.PaddingCalc().Width() / 2f));
        }
        float indent = GeometryHelper3.GetIndent(Shape.Font());
        ShapeKind2 alignment = Shape.Alignment();
        // Left and Distributed alignment move the left edge in by the font indent, while Right and
        // Justify trim the same amount from the right by narrowing the width; any other alignment
        // keeps the full box.
        if (alignment == ShapeKind2.Left || alignment == ShapeKind2.Distributed)
        {
            textBounds.X += indent;
        }
        else if (alignment == ShapeKind2.Right || alignment == ShapeKind2.Justify)
        {
            textBounds.Width -= indent;
        }
        GeometryHelper3.DrawText(Target, Shape, textBounds, Shape.Text(), Shape.Orientation(), Shape.Font(), Shape.Color(), Shape.Alignment(), Shape.VerticalAlignment());
    }
}
