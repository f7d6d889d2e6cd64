/// <summary>
/// Draws a ring of twenty-four pointed rays fitted to a rectangle and lays the shape's label out
/// inside them. CreatePath sets the innerOffset field from the canvas's first adjustment, and
/// RenderContent reads it to shrink the text area. CreatePath must therefore run first; otherwise
/// the field stays zero and the text gets the full bounds. Both rings of points lie on ellipses
/// fitted to the rectangle, so the rays stretch with its aspect ratio.
/// </summary>
internal class FineDialElement : ShapeRenderer4
{
private float innerOffset; // Distance from the outer edge to the inner ends of the rays

internal FineDialElement(Canvas canvas, float offsetX, float offsetY, Shape shape) : base(canvas, offsetX, offsetY, shape)
{
}

// Returns the outline of twenty-four pointed rays around the centre.
internal override System.Drawing.Drawing2D.GraphicsPath
    CreatePath(System.Drawing.RectangleF bounds)
{
    // Bounding rectangle
    var cx = bounds.X;
    var cy = bounds.Y;
    var cw = bounds.Width;
    var ch = bounds.Height;

    // Inner offset from the first adjustment, or the default one
    if (Shape.canvas.Adjustments.Count > 0)
    {
        // An adjustment of 10800 gives an offset of zero, and 0 gives half the height. With height
        // 100 and value 2700: 50 × (1 − 0.25) = 37.5.
        innerOffset = ch / 2f * (1f - System.Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 10800f);
    }
    else
    {
        innerOffset = ch / 2f * 0.7708333f;
    }

    // Wedge dimensions 
    var ry = (float)(
        bounds.Height / 2f - innerOffset);
    // Since ry is half the height minus the offset, this reduces to twice innerOffset. The inner
    // points therefore lie on an ellipse whose vertical radius equals innerOffset, for example
    // 38.54 against an outer 50 at height 100 with the default.
    var heightOfWedge = (float)(
        ch - 2f * ry);
    var widthOfWedge = (float)(
        heightOfWedge * cw / ch);

    // Create path
    var result = new System.Drawing.Drawing2D.GraphicsPath();
    var graphPath = result;
    var points = new System.Drawing.PointF[3];
    var loopVariable = 0;
    // Each pass spans 15 degrees, and one pass ends where the next begins. The 24 lines pairs thus
    // join into one outline that returns to its start.
    for (loopVariable = 0; loopVariable <= 23; loopVariable++)
    {
        // Two outer points and the inner point between them
        points[0] = new System.Drawing.PointF((int)(cx + cw / 2f + System.Math.Cos(AngleConverter4.DegreesToRadians(loopVariable * 15)) *
            cw / 2d), (int)(cy + ch / 2f + -System.Math.Sin(AngleConverter4.DegreesToRadians(loopVariable * 15)) *
                ch / 2d));
        // Sine is negated because screen y grows downward, and each coordinate is truncated to a
        // whole number.
        points[2] = new System.Drawing.PointF((int)(cx + cw / 2f + System.Math.Cos(AngleConverter4.DegreesToRadians((loopVariable + 1) * 15)) *
            cw / 2d), (int)(cy + ch / 2f + -System.Math.Sin(AngleConverter4.DegreesToRadians((loopVariable + 1) * 15)) *
                ch / 2d));
        // The inner point sits halfway between the pass's two outer angles, 7.5 degrees on the
        // first pass, and forms the valley between two tips.
        points[1] = new System.Drawing.PointF((int)(cx + cw / 2f + System.Math.Cos(AngleConverter4.DegreesToRadians(7.5 + loopVariable * 15)) *
            widthOfWedge / 2d), (int)(cy + ch / 2f + -System.Math.Sin(AngleConverter4.DegreesToRadians(7.5 + loopVariable *
                15)) * heightOfWedge / 2d));

        // Add ray
        graphPath.AddLine(points[0], points[1]);
        graphPath.AddLine(points[1], points[2]);
    }
    // ..and return
    return result;
}

internal override void RenderContent()
{
    Canvas.ResetTransform();

    // Text area inside the rays
    var textBounds = Shape.getBoundsRect();
    // The box loses innerOffset in each dimension and is moved by half of it below, so the shrink
    // is centred: 200 × 100 with offset 38.54 becomes 161.46 × 61.46.
    textBounds.Width -= innerOffset;
    textBounds.Height -= innerOffset;
    if (!Shape.getHandleStyle().IsActive())
    {
        textBounds.Inflate(-(Shape.getHandleStyle().BorderWidth() / 2f), -(Shape.getHandleStyle().BorderWidth() / 2f));
    }

    var fontScale = GraphicsHelper.GetFontScale(Shape.getFont());
    if (Shape.getStartCap() == ShapeStyleKind.Right || Shape.getStartCap() == ShapeStyleKind.Distributed)
    {
        textBounds.X += fontScale;
    }
    else if (Shape.getStartCap() == ShapeStyleKind.Left || Shape.getStartCap() == ShapeStyleKind.Justify)
    {
        textBounds.Width -= fontScale;
    }

    textBounds.X += (float)Shape.getShadow().GetLeft() + innerOffset / 2f;
    textBounds.Y += (float)Shape.getShadow().GetTop() + innerOffset / 2f;

    // Keep at least one line of text visible
    if (textBounds.Height < Shape.getFont().Height)
    {
        // Short boxes grow to one font height about their centre: a height of 10 with a 16-high
        // font gives a shift of 3, so Y moves up by 3 and the height becomes 16.
        var shift = (Shape.getFont().Height - textBounds.Height) / 2f;
        textBounds = new System.Drawing.RectangleF(textBounds.X, textBounds.Y - shift, textBounds.Width, Shape.getFont().Height);
    }

    GraphicsHelper.DrawTextInBounds(Canvas, Shape, textBounds, Shape.getLabel(), Shape.getAlignment(), Shape.getFont(), Shape.getColor(), Shape.getStartCap(), Shape.getEndCap());
}

}
