/// <summary>
/// Builds the outline of a single straight arrow inside a given rectangle, pointing down or up
/// depending on ShapeContext.ArrowDirection. CreatePath reads up to two adjustment values from
/// ShapeContext and turns them into a shaft width and a shaft length. For a zero-width shaft it may
/// return an open T or a triangle; otherwise it returns a closed seven-point polygon, building a
/// new GraphicsPath on every call.
/// </summary>
internal class AdjustableShape2 : ShapeBase
{
    internal AdjustableShape2(Canvas context, float left, float top, ShapeStyle style) : base(context, left, top, style)
    {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        float shaftWidth;
        // Height taken up by the shaft; the head fills the remaining Height - shaftLength.
        float shaftLength;
        float aspectRatio;
        System.Drawing.PointF[] points;
        System.Drawing.Drawing2D.GraphicsPath path;
        shaftWidth = 1f;
        shaftLength = 1f;
        points = new System.Drawing.PointF[7];
        path = new System.Drawing.Drawing2D.GraphicsPath();
        // With no adjustments the shaft is half the width and the head is half the shorter side:
        // 100 wide by 200 tall gives aspectRatio 2 and shaftLength 200*(1 - 50000/200000) = 150, a
        // 50-unit head.
        if (ShapeContext.Adjustments == null || ShapeContext.Adjustments.Values.Count <= 0)
        {
            shaftWidth = bounds.Width * 0.5f;
            if (bounds.Height > bounds.Width)
            {
                aspectRatio = bounds.Height / bounds.Width;
            }
            else
            {
                aspectRatio = 1f;
            }
            shaftLength = bounds.Height * (1f - 50000f / (100000f * aspectRatio));
        }
        else
        {
            // Adjustments are in units of 1/100000. Values[0] sets the shaft and Values[1] sets
            // the head, which uses the default when absent.
            shaftWidth = bounds.Width * System.Convert.ToSingle(ShapeContext.Adjustments.Values[0]) / 100000f;
            if (bounds.Height > bounds.Width)
            {
                aspectRatio = bounds.Height / bounds.Width;
            }
            else
            {
                aspectRatio = 1f;
            }
            // Dividing by aspectRatio measures the head against the width when the shape is taller
            // than wide, so the head length is Values[1]/100000 of the shorter side.
            shaftLength = bounds.Height * (1f - (ShapeContext.Adjustments.Values.Count > 1 ? System.Convert.ToSingle(ShapeContext.Adjustments.Values[1]) : 50000f) / (100000f * aspectRatio));
        }
        // If neither inner case matches, control falls through and the seven-point polygon is
        // built with a collapsed shaft.
        if (shaftWidth <= 0f)
        {
            // A head value of zero makes shaftLength exactly the height, giving an open T of the
            // top edge plus a centre line, with no closed figure.
            if (shaftLength == bounds.Height)
            {
                points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
                points[1] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y);
                points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Y);
                points[3] = new System.Drawing.PointF(bounds.Width / 2f + bounds.X, bounds.Height + bounds.Y);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[1], points[3]);
                return path;
            }
            // A head at least as long as the height leaves no shaft, so a triangle with its apex
            // at the top centre is returned, whatever the direction.
            if (shaftLength <= 0f)
            {
                points[0] = new System.Drawing.PointF(bounds.Width / 2f + bounds.X, bounds.Y);
                points[1] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[2] = new System.Drawing.PointF(bounds.X, bounds.Height + bounds.Y);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[0]);
                return path;
            }
        }
        // Directions 1 and 4 put the tip at the bottom centre, and 2 and 3 put it at the top
        // centre; any other value leaves all seven points at (0,0).
        switch (ShapeContext.ArrowDirection)
        {
            case 1:
            case 4:
                // The shaft is centred: for a width of 100 and a shaft of 50 it spans X+25 to
                // X+75, and the barbs reach the full width at y = shaftLength.
                points[0] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Y);
                points[1] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Y);
                points[2] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, shaftLength + bounds.Y);
                points[3] = new System.Drawing.PointF(bounds.Width + bounds.X, shaftLength + bounds.Y);
                points[4] = new System.Drawing.PointF(bounds.Width / 2f + bounds.X, bounds.Height + bounds.Y);
                points[5] = new System.Drawing.PointF(bounds.X, shaftLength + bounds.Y);
                points[6] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + bounds.X, shaftLength + bounds.Y);
                break;
            case 2:
            case 3:
                points[0] = new System.Drawing.PointF(bounds.X, bounds.Height - shaftLength + bounds.Y);
                points[1] = new System.Drawing.PointF(bounds.Width / 2f + bounds.X, bounds.Y);
                points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height - shaftLength + bounds.Y);
                points[3] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Height - shaftLength + bounds.Y);
                points[4] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + bounds.X, bounds.Height + bounds.Y);
                points[5] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Height + bounds.Y);
                points[6] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + bounds.X, bounds.Height - shaftLength + bounds.Y);
                break;
        }
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[0]);
        path.CloseFigure();
        return path;
    }
}
