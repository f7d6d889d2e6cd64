/// <summary>
/// Draws a ring of eight pointed rays fitted to a rectangle and places the shape's label inside the
/// area they enclose. CreatePath stores innerOffset from the canvas's first adjustment, and
/// RenderContent uses that stored value to shrink the text box. CreatePath has to run before
/// RenderContent; until it does, the field holds zero and no shrink happens. Outer tips and inner
/// valleys are taken from two ellipses scaled to the rectangle.
/// </summary>
internal class RayDialElement : ShapeRenderer4
{
private float innerOffset; // Distance from the outer edge to the inner ends of the rays

internal RayDialElement(Canvas canvas, float offsetX, float offsetY, Shape shape) : base(canvas, offsetX, offsetY, shape)
{
}

// Returns the outline of eight pointed rays around the centre.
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
        // The first adjustment is read on a 0 to 10800 scale: 10800 puts the inner points at the
        // centre and 0 puts them on the outer ellipse. Value 5400 with height 100 gives 25.
        innerOffset = ch / 2f * (1f - System.Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 10800f);
    }
    else
    {
        // With no adjustment at height 100 the offset is 50 × 0.7364815 ≈ 36.82.
        innerOffset = ch / 2f * 0.7364815f;
    }

    // Wedge dimensions 
    var ry = (float)(
        bounds.Height / 2f - innerOffset);
    // Because ry is half the height minus the offset, this equals twice innerOffset. The valleys
    // lie innerOffset from the centre vertically and innerOffset × width / height horizontally.
    var heightOfWedge = (float)(
        ch - 2f * ry);
    var widthOfWedge = (float)(
        heightOfWedge * cw / ch);

    // Create path
    var result = new System.Drawing.Drawing2D.GraphicsPath();
    var graphPath = result;
    var points = new System.Drawing.PointF[3];
    var loopVariable = 0;
    // Eight passes of 45 degrees cover the full turn. Each pass starts where the previous one
    // ended, so the sixteen lines form one continuous outline.
    for (loopVariable = 0; loopVariable <= 7; loopVariable++)
    {
        // Two outer points and the inner point between them
        points[0] = new System.Drawing.PointF((int)(cx + cw / 2f + System.Math.Cos(AngleConverter4.DegreesToRadians(loopVariable * 45)) *
            cw / 2d), (int)(cy + ch / 2f - System.Math.Sin(AngleConverter4.DegreesToRadians(loopVariable * 45)) *
                ch / 2d));
        // Screen y points down, hence the subtracted sine. Coordinates are cut to whole numbers
        // before they become points.
        points[2] = new System.Drawing.PointF((int)(cx + cw / 2f + System.Math.Cos(AngleConverter4.DegreesToRadians((loopVariable + 1) * 45)) *
            cw / 2d), (int)(cy + ch / 2f - System.Math.Sin(AngleConverter4.DegreesToRadians((loopVariable + 1) * 45)) *
                ch / 2d));
        // The valley is at the middle angle of the pass, 22.5 degrees on the first, and on the
        // smaller ellipse.
        points[1] = new System.Drawing.PointF((int)(cx + cw / 2f + System.Math.Cos(AngleConverter4.DegreesToRadians(22.5 +
            loopVariable * 45)) * widthOfWedge / 2d), (int)(cy + ch / 2f - System.Math.Sin(AngleConverter4.DegreesToRadians(22.5 +
                loopVariable * 45)) * heightOfWedge / 2d));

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
    // Together with the half-offset moves further down, this shrinks the box evenly on all sides:
    // 200 × 100 with offset 36.82 becomes 163.18 × 63.18.
    textBounds.Width -= innerOffset;
    textBounds.Height -= innerOffset;
    if (!Shape.getHandleStyle().IsActive())
    {
        textBounds.Inflate(-(Shape.getHandleStyle().BorderWidth() / 2f), -(Shape.getHandleStyle().BorderWidth() / 2f));
    }

    var fontScale = GraphicsHelper.GetFontScale(Shape.getFont());
    // Right or distributed alignment pushes the box right by the font scale; left or justified
    // alignment trims that much from its width instead.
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
        // A box lower than one font height is grown to that height about its centre, e.g. 12
        // against 20 moves Y up by 4.
        var shift = (Shape.getFont().Height - textBounds.Height) / 2f;
        textBounds = new System.Drawing.RectangleF(textBounds.X, textBounds.Y - shift, textBounds.Width, Shape.getFont().Height);
    }

    GraphicsHelper.DrawTextInBounds(Canvas, Shape, textBounds, Shape.getLabel(), Shape.getAlignment(), Shape.getFont(), Shape.getColor(), Shape.getStartCap(), Shape.getEndCap());
}

}
