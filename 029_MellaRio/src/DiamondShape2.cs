/*
 * Two ShapeRenderer7 subclasses draw a ShapeStyle5 onto a Canvas from its size, fill, line and
 * text settings, using CapRenderer for pens, brushes, font padding and rotated text. DiamondShape2
 * fills and outlines its bounding rectangle, strokes two centre lines across it, then draws the
 * label through the base class. ArrowShape7 applies a flip matrix to the Canvas when constructed.
 * It builds a path of a frame plus a three-segment leader placed from adjustment values, and lays
 * out its label with the same offset arithmetic so the text follows the frame.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
class DiamondShape2 : ShapeRenderer7
{
internal DiamondShape2(Canvas canvas, float left, float top, ShapeStyle5 shape) : base(canvas, left, top, shape)
{
}
/// <summary>
/// Saves the smoothing mode and switches to anti-aliasing, restoring it only after the label is
/// drawn, so the label is also drawn anti-aliased.
/// </summary>
internal override void DrawShape()
{
    SmoothingMode previousMode;
    Pen pen;
    RectangleF bounds;
    GraphicsPath path;
    Brush brush;
    PointF[] points;

    previousMode = Canvas.SmoothingMode();
    Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
    // The pen is created before either branch and disposed at the end, even when the line is empty
    // and the outline is skipped.
    pen = CapRenderer.CreatePen(Shape.GetLine());
    bounds = new RectangleF(Left, Top, Shape.GetWidth(), Shape.GetHeight());

    // An empty fill skips filling; otherwise the path gives CapRenderer the bounds the brush is
    // built for, and the whole bounding rectangle is filled.
    if (!Shape.GetFill().IsEmpty())
    {
        path = new GraphicsPath();
        path.AddRectangle(bounds);
        brush = CapRenderer.CreatePathBrush(Shape.GetFill(), path);
        Canvas.FillRectangle(brush, bounds);
        if (!(brush is TextureBrush) && !(brush is HatchBrush))
        {
            brush.Dispose();
        }
        path.Dispose();
    }

    if (!Shape.GetLine().IsEmpty())
    {
        // The points are the midpoints of the left, top, right and bottom edges; joining 0 to 2
        // and 1 to 3 draws a horizontal and a vertical line through the centre. For bounds
        // (10,10,40,20) they are (10,20), (30,10), (50,20) and (30,30).
        points = new PointF[4];
        points[0] = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
        points[1] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
        points[2] = new PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
        points[3] = new PointF(bounds.X + bounds.Width / 2f, bounds.Bottom);
        Canvas.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        Canvas.DrawLine(pen, points[0], points[2]);
        Canvas.DrawLine(pen, points[1], points[3]);
    }

    base.DrawLabel();
    Canvas.SetSmoothingMode(previousMode);
    pen.Dispose();
}
}
class ArrowShape7 : ShapeRenderer7
{
internal ArrowShape7(Canvas canvas, float left, float top, ShapeStyle5 shape) : base(canvas, left, top, shape)
{
    Matrix rotate, mirror;
    // Code 3 maps (x,y) to (W−x, H−y), a half turn within the bounds; 2 maps to (x, H−y); 4 maps
    // to (W−x, y); any other value applies no matrix. With W=200, code 4 sends x=50 to 150.
    switch (Shape.Flip)
    {
        case 3:
            rotate = new Matrix(-1, 0, 0, -1, Shape.GetBounds().Width, Shape.GetBounds().Height);
            Canvas.MultiplyTransform(rotate);
            rotate.Dispose();
            break;
        case 2:
            Matrix flip = new Matrix(1, 0, 0, -1, 0, Shape.GetBounds().Height);
            Canvas.MultiplyTransform(flip);
            flip.Dispose();
            break;
        case 4:
            mirror = new Matrix(-1, 0, 0, 1, Shape.GetBounds().Width, 0);
            Canvas.MultiplyTransform(mirror);
            mirror.Dispose();
            break;
    }
}
/// <summary>
/// Point coordinates are scaled by the shape's own width and height, while the overflow and
/// mirroring below use the width and height of rect.
/// </summary>
internal override GraphicsPath CreateBasePath(RectangleF rect)
{
    GraphicsPath path;
    float x, y, width, height;
    float x1, y1, x2, y2, x3, y3, x4, y4;
    float minX, maxX, minY, maxY;
    float offsetX, overflowX, offsetY, overflowY;
    RectangleF frame;

    path = new GraphicsPath();
    x = rect.X;
    y = rect.Y;
    width = rect.Width;
    height = rect.Height;

    // The default points sit left of the shape (negative x) and the last one ends below it (y4
    // above the full height).
    if (Shape.AdjustValues == null || Shape.AdjustValues.Values.Count <= 0)
    {
        x1 = -0.08333f * Shape.GetWidth();
        y1 = 0.1875f * Shape.GetHeight();
        x2 = -0.16667f * Shape.GetWidth();
        y2 = 0.1875f * Shape.GetHeight();
        x3 = -0.16667f * Shape.GetWidth();
        y3 = 1f * Shape.GetHeight();
        x4 = -0.08333f * Shape.GetWidth();
        y4 = 1.12963f * Shape.GetHeight();
    }
    else
    {
        // Adjustment values are fractions scaled by 100000, even indices for y and odd for x;
        // missing entries after the first take the defaults.
        x1 = (Shape.AdjustValues.Values.Count > 1 ? Convert.ToSingle(Shape.AdjustValues.Values[1]) : -8333f) / 100000f * Shape.GetWidth();
        y1 = Convert.ToSingle(Shape.AdjustValues.Values[0]) / 100000f * Shape.GetHeight();
        x2 = (Shape.AdjustValues.Values.Count > 3 ? Convert.ToSingle(Shape.AdjustValues.Values[3]) : -16667f) / 100000f * Shape.GetWidth();
        y2 = (Shape.AdjustValues.Values.Count > 2 ? Convert.ToSingle(Shape.AdjustValues.Values[2]) : 18750f) / 100000f * Shape.GetHeight();
        x3 = (Shape.AdjustValues.Values.Count > 5 ? Convert.ToSingle(Shape.AdjustValues.Values[5]) : -16667f) / 100000f * Shape.GetWidth();
        y3 = (Shape.AdjustValues.Values.Count > 4 ? Convert.ToSingle(Shape.AdjustValues.Values[4]) : 100000f) / 100000f * Shape.GetHeight();
        x4 = (Shape.AdjustValues.Values.Count > 7 ? Convert.ToSingle(Shape.AdjustValues.Values[7]) : -8333f) / 100000f * Shape.GetWidth();
        y4 = (Shape.AdjustValues.Values.Count > 6 ? Convert.ToSingle(Shape.AdjustValues.Values[6]) : 112963f) / 100000f * Shape.GetHeight();
    }

    // Nested conditionals pick the smallest and largest of the four values on each axis.
    minX = x3 > (x1 > x2 ? x2 : x1) ? (x1 > x2 ? x2 : x1) : x3;
    minX = x4 > minX ? minX : x4;
    maxX = x3 < (x1 < x2 ? x2 : x1) ? (x1 < x2 ? x2 : x1) : x3;
    maxX = x4 < maxX ? maxX : x4;
    minY = y3 > (y1 > y2 ? y2 : y1) ? (y1 > y2 ? y2 : y1) : y3;
    minY = y4 > minY ? minY : y4;
    maxY = y3 < (y1 < y2 ? y2 : y1) ? (y1 < y2 ? y2 : y1) : y3;
    maxY = y4 < maxY ? maxY : y4;

    offsetX = 0f;
    overflowX = 0f;
    offsetY = 0f;
    overflowY = 0f;
    // With width 120, height 80 and the defaults, x values are about −10, −20, −20, −10 and y
    // values 15, 15, 80, 90.37; minX −20 gives offsetX 20, and maxY gives overflowY 10.37.
    if (minX < 0f)
    {
        offsetX = -minX;
    }
    if (maxX > width)
    {
        overflowX = maxX - width;
    }
    if (maxY > height)
    {
        overflowY = maxY - height;
    }
    if (minY < 0f)
    {
        offsetY = -minY;
    }

    // When flipped, each x is mirrored about the width and the shift becomes the right-hand
    // overflow; the next block does the same for y with height. Both test the same IsFlipped call,
    // so they run together.
    if (Shape.IsFlipped())
    {
        x1 = -x1 + width;
        x2 = -x2 + width;
        x3 = -x3 + width;
        x4 = -x4 + width;
        offsetX = overflowX;
    }
    if (Shape.IsFlipped())
    {
        y1 = -y1 + height;
        y2 = -y2 + height;
        y3 = -y3 + height;
        y4 = -y4 + height;
        offsetY = overflowY;
    }

    // The frame keeps rect's size but moves by the offsets; in the example above it starts at x+20
    // and the leader runs between x+10 and x, inside the space the shift opened.
    frame = new RectangleF(x + offsetX, y + offsetY, width, height);
    path.AddRectangle(frame);
    // The leader goes from point 1 to 2 to 3 to 4, and StartFigure makes each segment its own open
    // figure.
    path.AddLine(x + x1 + offsetX, y + y1 + offsetY, x + x2 + offsetX, y + y2 + offsetY);
    path.StartFigure();
    path.AddLine(x + x2 + offsetX, y + y2 + offsetY, x + x3 + offsetX, y + y3 + offsetY);
    path.StartFigure();
    path.AddLine(x + x3 + offsetX, y + y3 + offsetY, x + x4 + offsetX, y + y4 + offsetY);
    return path;
}
/// <summary>
/// Repeats the point and offset arithmetic of CreateBasePath on the shape's own left, top and size,
/// so the text rectangle gets the frame's shift when the path was built for the same size.
/// </summary>
internal override void DrawLabel()
{
    float left, top, width, height;
    float x1, y1, x2, y2, x3, y3, x4, y4;
    float minX, maxX, minY, maxY;
    float offsetX, overflowX, offsetY, overflowY;
    RectangleF textRect;
    float padding;
    float insetX, insetY;

    left = Shape.GetLeft();
    top = Shape.GetTop();
    width = Shape.GetWidth();
    height = Shape.GetHeight();

    if (Shape.AdjustValues == null || Shape.AdjustValues.Values.Count <= 0)
    {
        x1 = -0.08333f * Shape.GetWidth();
        y1 = 0.1875f * Shape.GetHeight();
        x2 = -0.16667f * Shape.GetWidth();
        y2 = 0.1875f * Shape.GetHeight();
        x3 = -0.16667f * Shape.GetWidth();
        y3 = 1f * Shape.GetHeight();
        x4 = -0.08333f * Shape.GetWidth();
        y4 = 1.12963f * Shape.GetHeight();
    }
    else
    {
        x1 = (Shape.AdjustValues.Values.Count > 1 ? Convert.ToSingle(Shape.AdjustValues.Values[1]) : -8333f) / 100000f * Shape.GetWidth();
        y1 = Convert.ToSingle(Shape.AdjustValues.Values[0]) / 100000f * Shape.GetHeight();
        x2 = (Shape.AdjustValues.Values.Count > 3 ? Convert.ToSingle(Shape.AdjustValues.Values[3]) : -16667f) / 100000f * Shape.GetWidth();
        y2 = (Shape.AdjustValues.Values.Count > 2 ? Convert.ToSingle(Shape.AdjustValues.Values[2]) : 18750f) / 100000f * Shape.GetHeight();
        x3 = (Shape.AdjustValues.Values.Count > 5 ? Convert.ToSingle(Shape.AdjustValues.Values[5]) : -16667f) / 100000f * Shape.GetWidth();
        y3 = (Shape.AdjustValues.Values.Count > 4 ? Convert.ToSingle(Shape.AdjustValues.Values[4]) : 100000f) / 100000f * Shape.GetHeight();
        x4 = (Shape.AdjustValues.Values.Count > 7 ? Convert.ToSingle(Shape.AdjustValues.Values[7]) : -8333f) / 100000f * Shape.GetWidth();
        y4 = (Shape.AdjustValues.Values.Count > 6 ? Convert.ToSingle(Shape.AdjustValues.Values[6]) : 112963f) / 100000f * Shape.GetHeight();
    }

    minX = x3 > (x1 > x2 ? x2 : x1) ? (x1 > x2 ? x2 : x1) : x3;
    minX = x4 > minX ? minX : x4;
    maxX = x3 < (x1 < x2 ? x2 : x1) ? (x1 < x2 ? x2 : x1) : x3;
    maxX = x4 < maxX ? maxX : x4;
    minY = y3 > (y1 > y2 ? y2 : y1) ? (y1 > y2 ? y2 : y1) : y3;
    minY = y4 > minY ? minY : y4;
    maxY = y3 < (y1 < y2 ? y2 : y1) ? (y1 < y2 ? y2 : y1) : y3;
    maxY = y4 < maxY ? maxY : y4;

    offsetX = 0f;
    overflowX = 0f;
    offsetY = 0f;
    overflowY = 0f;
    if (minX < 0f)
    {
        offsetX = -minX;
    }
    if (maxX > width)
    {
        overflowX = maxX - width;
    }
    if (maxY > height)
    {
        overflowY = maxY - height;
    }
    if (minY < 0f)
    {
        offsetY = -minY;
    }

    if (Shape.IsFlipped())
    {
        x1 = -x1 + width;
        x2 = -x2 + width;
        x3 = -x3 + width;
        x4 = -x4 + width;
        offsetX = overflowX;
    }
    if (Shape.IsFlipped())
    {
        y1 = -y1 + height;
        y2 = -y2 + height;
        y3 = -y3 + height;
        y4 = -y4 + height;
        offsetY = overflowY;
    }

    textRect = new RectangleF(left + offsetX, top + offsetY, width, height);
    // Shrinks the text area by half the line width on every side; a line width of 4 moves each
    // edge in by 2 and cuts width and height by 4.
    if (!Shape.GetLine().IsEmpty())
    {
        textRect.Inflate(-(Shape.GetLine().GetWidth() / 2f), -(Shape.GetLine().GetWidth() / 2f));
    }

    padding = CapRenderer.MeasureFontPadding(Shape.GetFont());
    // Left alignments move the whole rectangle right by the font padding, keeping its width; right
    // alignments narrow it from the right instead; other alignments get no padding.
    if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Left || Shape.GetHorizontalAlignment() == ShapeStyleKind.LeftJustified)
    {
        textRect.X += padding;
    }
    else if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Right || Shape.GetHorizontalAlignment() == ShapeStyleKind.RightJustified)
    {
        textRect.Width -= padding;
    }

    insetX = 0f;
    insetY = 0f;
    // Insets are subtracted only for a shape inside a group (its parent's kind is 0, Group);
    // otherwise both stay zero.
    if (Shape.parent != null && Shape.parent.Kind == 0)
    {
        ShapeRenderer7.GetTextInset(Shape, out insetX, out insetY);
    }

    // The insets move the rectangle left and up without changing its size; when they are zero it
    // stays put.
    textRect.X -= insetX;
    textRect.Y -= insetY;
    // The final rectangle, text, format, font, colour and both alignments go to CapRenderer, which
    // draws the label on the Canvas.
    CapRenderer.DrawRotatedText(Canvas, Shape, textRect, Shape.GetText(), Shape.GetTextFormat(), Shape.GetFont(), Shape.GetFontColor(), Shape.GetHorizontalAlignment(), Shape.GetVerticalAlignment());
}
}
