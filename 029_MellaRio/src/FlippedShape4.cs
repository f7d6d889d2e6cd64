/*
 * Draws a frame rectangle together with a three-segment polyline whose four points are given as
 * fractions of the frame size and may lie outside it. The constructor first mirrors the canvas
 * according to FlipMode. DrawShape measures how far the points stick out past the frame, then
 * shifts frame and polyline together by that overhang. It fills the frame, strokes the polyline,
 * then calls DrawLabel. DrawLabel repeats the same point and overhang arithmetic to place text in
 * the shifted frame, so the two methods must be changed together.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlippedShape4 : ShapeRenderer7
{
	internal FlippedShape4(Canvas canvas, float x, float y, ShapeStyle5 shape)
		: base(canvas, x, y, shape)
	{
        // Mode 3 mirrors both axes, mapping (x, y) to (W - x, H - y), where W and H are the
        // bounds' width and height.
        if (this.Shape.FlipMode == 3)
        {
            Matrix matrix0 = new Matrix(-1f, 0f, 0f, -1f, this.Shape.GetBounds().Width, this.Shape.GetBounds().Height);
            this.Canvas.MultiplyTransform(matrix0);
            matrix0.Dispose();
        }
        else if (this.Shape.FlipMode == 2)
        {
            // Mode 2 mirrors only vertically, y to H - y.
            Matrix matrix1 = new Matrix(1f, 0f, 0f, -1f, 0f, this.Shape.GetBounds().Height);
            this.Canvas.MultiplyTransform(matrix1);
            matrix1.Dispose();
        }
        else if (this.Shape.FlipMode == 4)
        {
            // Mode 4 mirrors only horizontally, x to W - x; any other mode leaves the canvas
            // transform untouched.
            Matrix matrix2 = new Matrix(-1f, 0f, 0f, 1f, this.Shape.GetBounds().Width, 0f);
            this.Canvas.MultiplyTransform(matrix2);
            matrix2.Dispose();
        }
	}

	internal override void DrawShape()
	{
        GraphicsPath path = new GraphicsPath();
        float num1 = this.Shape.GetLeft();
        float num2 = this.Shape.GetTop();
        float width = this.Shape.GetWidth();
        float height = this.Shape.GetHeight();
        float x9 = 0f;
        float y9 = 0f;
        float x12 = 0f;
        float y12 = 0f;
        float x15 = 0f;
        float y15 = 0f;
        float x18 = 0f;
        float y18 = 0f;
        if (this.Shape.Adjustments != null && this.Shape.Adjustments.Values.Count > 0)
        {
            // Adjustments come in y,x pairs, in hundred-thousandths of the size. Values missing
            // after the first take the defaults.
            x9 = (this.Shape.Adjustments.Values.Count > 1 ? Convert.ToSingle(this.Shape.Adjustments.Values[1]) : -8333f) / 100000f * width;
            // Values[0] needs no fallback, because the guard above ensures at least one value
            // exists.
            y9 = Convert.ToSingle(this.Shape.Adjustments.Values[0]) / 100000f * height;
            x12 = (this.Shape.Adjustments.Values.Count > 3 ? Convert.ToSingle(this.Shape.Adjustments.Values[3]) : -16667f) / 100000f * width;
            y12 = (this.Shape.Adjustments.Values.Count > 2 ? Convert.ToSingle(this.Shape.Adjustments.Values[2]) : 18750f) / 100000f * height;
            x15 = (this.Shape.Adjustments.Values.Count > 5 ? Convert.ToSingle(this.Shape.Adjustments.Values[5]) : -16667f) / 100000f * width;
            y15 = (this.Shape.Adjustments.Values.Count > 4 ? Convert.ToSingle(this.Shape.Adjustments.Values[4]) : 100000f) / 100000f * height;
            x18 = (this.Shape.Adjustments.Values.Count > 7 ? Convert.ToSingle(this.Shape.Adjustments.Values[7]) : -8333f) / 100000f * width;
            y18 = (this.Shape.Adjustments.Values.Count > 6 ? Convert.ToSingle(this.Shape.Adjustments.Values[6]) : 112963f) / 100000f * height;
        }
        else
        {
            // These defaults equal the fallbacks above. With width 120 and height 80 they give
            // (-10, 15), (-20, 15), (-20, 80) and (-10, 90.37): three points left of the frame and
            // the last below it.
            x9 = -0.08333f * width;
            y9 = 0.1875f * height;
            x12 = -0.16667f * width;
            y12 = 0.1875f * height;
            x15 = -0.16667f * width;
            y15 = 1f * height;
            x18 = -0.08333f * width;
            y18 = 1.12963f * height;
        }
        // These are the extents of the four points relative to the frame, which itself spans
        // 0..width and 0..height.
        float minX = Math.Min(x15, Math.Min(x9, x12));
        minX = Math.Min(minX, x18);
        float maxX = Math.Max(x15, Math.Max(x9, x12));
        maxX = Math.Max(maxX, x18);
        float minY = Math.Min(y15, Math.Min(y9, y12));
        minY = Math.Min(minY, y18);
        float maxY = Math.Max(y15, Math.Max(y9, y12));
        maxY = Math.Max(maxY, y18);
        float dx = 0f;
        float num14 = 0f;
        float dy = 0f;
        float num16 = 0f;
        // dx and dy measure how far points stick out left of and above the frame; num14 and num16
        // measure right and below. The defaults above give dx 20, dy 0, num14 0, num16 10.37.
        if (minX < 0f)
        {
            dx = -minX;
        }
        if (maxX > width)
        {
            num14 = maxX - width;
        }
        if (maxY > height)
        {
            num16 = maxY - height;
        }
        if (minY < 0f)
        {
            dy = -minY;
        }
        // Mirroring maps x to width - x, which turns the old right overhang into the left one, so
        // num14 replaces dx. With the defaults the x values become 130, 140, 140, 130 and dx
        // becomes 0.
        if (this.Shape.IsFlipped())
        {
            x9 = -x9 + width;
            x12 = -x12 + width;
            x15 = -x15 + width;
            x18 = -x18 + width;
            dx = num14;
        }
        // The y axis repeats the same IsFlipped test, so both axes are always mirrored together.
        if (this.Shape.IsFlipped())
        {
            y9 = -y9 + height;
            y12 = -y12 + height;
            y15 = -y15 + height;
            y18 = -y18 + height;
            dy = num16;
        }
        // Frame and points shift by the same overhang, so the combined drawing starts at the
        // shape's left and top. With the defaults the frame starts at left + 20 and the leftmost
        // point at left.
        RectangleF visibleBounds = new RectangleF(num1 + dx, num2 + dy, width, height);
        GraphicsPath path1 = new GraphicsPath();
        path1.AddRectangle(visibleBounds);
        // The brush is built for the frame rectangle even when the fill is none; path only
        // receives the rectangle inside the fill branch.
        Brush brush = CapRenderer.CreatePathBrush(this.Shape.GetFill(), path1);
        Pen pen1 = CapRenderer.CreatePen(this.Shape.GetLine());
        if (!this.Shape.GetFill().IsNone())
        {
            path.AddRectangle(visibleBounds);
            this.Canvas.FillPath(brush, path);
        }
        // The segments join point 9 to 12, 12 to 15 and 15 to 18, each offset by the frame's dx
        // and dy.
        this.Canvas.DrawLine(pen1, num1 + x9 + dx, num2 + y9 + dy, num1 + x12 + dx, num2 + y12 + dy);
        this.Canvas.DrawLine(pen1, num1 + x12 + dx, num2 + y12 + dy, num1 + x15 + dx, num2 + y15 + dy);
        this.Canvas.DrawLine(pen1, num1 + x15 + dx, num2 + y15 + dy, num1 + x18 + dx, num2 + y18 + dy);
        path.Dispose();
        path1.Dispose();
        if (brush != null && !(brush is TextureBrush) && !(brush is HatchBrush)) brush.Dispose();
        if (pen1 != null) pen1.Dispose();
        // This calls the override below, not the base label placement.
        this.DrawLabel();
	}

	/// <summary>
	/// Rebuilds the shifted frame from DrawShape and lays the text into it. The points matter only
	/// for the overhang, so the flipped branches swap offsets without mirroring coordinates.
	/// </summary>
	internal override void DrawLabel()
	{
        float num1 = this.Shape.GetLeft();
        float num2 = this.Shape.GetTop();
        float width = this.Shape.GetWidth();
        float height = this.Shape.GetHeight();
        float x9 = 0f;
        float y9 = 0f;
        float x12 = 0f;
        float y12 = 0f;
        float x15 = 0f;
        float y15 = 0f;
        float x18 = 0f;
        float y18 = 0f;
        if (this.Shape.Adjustments != null && this.Shape.Adjustments.Values.Count > 0)
        {
            x9 = (this.Shape.Adjustments.Values.Count > 1 ? Convert.ToSingle(this.Shape.Adjustments.Values[1]) : -8333f) / 100000f * width;
            y9 = Convert.ToSingle(this.Shape.Adjustments.Values[0]) / 100000f * height;
            x12 = (this.Shape.Adjustments.Values.Count > 3 ? Convert.ToSingle(this.Shape.Adjustments.Values[3]) : -16667f) / 100000f * width;
            y12 = (this.Shape.Adjustments.Values.Count > 2 ? Convert.ToSingle(this.Shape.Adjustments.Values[2]) : 18750f) / 100000f * height;
            x15 = (this.Shape.Adjustments.Values.Count > 5 ? Convert.ToSingle(this.Shape.Adjustments.Values[5]) : -16667f) / 100000f * width;
            y15 = (this.Shape.Adjustments.Values.Count > 4 ? Convert.ToSingle(this.Shape.Adjustments.Values[4]) : 100000f) / 100000f * height;
            x18 = (this.Shape.Adjustments.Values.Count > 7 ? Convert.ToSingle(this.Shape.Adjustments.Values[7]) : -8333f) / 100000f * width;
            y18 = (this.Shape.Adjustments.Values.Count > 6 ? Convert.ToSingle(this.Shape.Adjustments.Values[6]) : 112963f) / 100000f * height;
        }
        else
        {
            x9 = -0.08333f * width;
            y9 = 0.1875f * height;
            x12 = -0.16667f * width;
            y12 = 0.1875f * height;
            x15 = -0.16667f * width;
            y15 = 1f * height;
            x18 = -0.08333f * width;
            y18 = 1.12963f * height;
        }
        float minX = Math.Min(x15, Math.Min(x9, x12));
        minX = Math.Min(minX, x18);
        float maxX = Math.Max(x15, Math.Max(x9, x12));
        maxX = Math.Max(maxX, x18);
        float minY = Math.Min(y15, Math.Min(y9, y12));
        minY = Math.Min(minY, y18);
        float maxY = Math.Max(y15, Math.Max(y9, y12));
        maxY = Math.Max(maxY, y18);
        float num11 = 0f;
        float num12 = 0f;
        float num13 = 0f;
        float num14 = 0f;
        if (minX < 0f)
        {
            num11 = -minX;
        }
        if (maxX > width)
        {
            num12 = maxX - width;
        }
        if (maxY > height)
        {
            num14 = maxY - height;
        }
        if (minY < 0f)
        {
            num13 = -minY;
        }
        if (this.Shape.IsFlipped())
        {
            num11 = num12;
        }
        if (this.Shape.IsFlipped())
        {
            num13 = num14;
        }
        RectangleF rect = new RectangleF(num1 + num11, num2 + num13, width, height);
        if (!this.Shape.GetLine().IsNone())
        {
            // Pulls every side in by half the stroke width so text sits inside the line. A width
            // of 4 trims 2 per side, so 4 from each dimension.
            rect.Inflate(-(this.Shape.GetLine().GetWidth() / 2f), -(this.Shape.GetLine().GetWidth() / 2f));
        }
        float padding = CapRenderer.MeasureFontPadding(this.Shape.GetFont());
        // Left and center alignment move the box right by the font padding and keep its width;
        // right and justify narrow it instead.
        if (this.Shape.GetHorizontalAlignment() == ShapeStyleKind.Left || this.Shape.GetHorizontalAlignment() == ShapeStyleKind.Center)
        {
            rect.X += padding;
        }
        else if (this.Shape.GetHorizontalAlignment() == ShapeStyleKind.Right || this.Shape.GetHorizontalAlignment() == ShapeStyleKind.Justify)
        {
            rect.Width -= padding;
        }
        float x61 = 0f;
        float y61 = 0f;
        // The inset applies only when there is a parent of Kind 0; otherwise both offsets stay 0.
        if (this.Shape.parent != null && this.Shape.parent.Kind == 0)
        {
            ShapeRenderer7.GetTextInset(this.Shape, out x61, out y61);
        }
        // Subtracting the inset moves the box left and up.
        rect.X -= x61;
        rect.Y -= y61;
        CapRenderer.DrawRotatedText(this.Canvas, this.Shape, rect, this.Shape.GetText(), this.Shape.GetTextFormat(), this.Shape.GetFont(), this.Shape.GetFontColor(), this.Shape.GetHorizontalAlignment(), this.Shape.GetVerticalAlignment());
	}
}
