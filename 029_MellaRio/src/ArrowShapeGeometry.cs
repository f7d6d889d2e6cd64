/// <summary>
/// Builds the outline of a horizontal arrow with a point at each end as a GraphicsPath. The path
/// uses only the width and height of bounds and is placed at StartX and StartY, not at bounds.X and
/// bounds.Y. CreatePath first turns the canvas adjustment tokens, whose values are on a 0 to 21600
/// scale, into a head inset and a shaft height, falling back to fixed fractions of the box. Two
/// limiting shapes return early when the shaft has no height; otherwise Shape.level picks the ten
/// outline points, which are joined in order and closed.
/// </summary>
internal class ArrowShapeGeometry : ShapeRenderer4
{
    internal ArrowShapeGeometry(Canvas canvas, float x, float y, Shape shape): 
        base(canvas, x, y, shape)
    {
    }
    
    /// <summary>
    /// headInset is the x offset from the left edge where the right-hand head begins; the left-hand
    /// head mirrors it and ends at Width minus headInset. shaftHeight is the shaft's thickness,
    /// centred vertically, so each head sticks out (Height - shaftHeight) / 2 above and below it.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        // Both starting values of 1 are overwritten by every branch of the switch below.
        float shaftHeight = 1f;
        float headInset = 1f;
        System.Drawing.PointF[] points = new System.Drawing.PointF[10];
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        // Adjustments come from the canvas, not the shape, and each element is cast to PathToken,
        // so an entry of another type throws InvalidCastException.
        int count = Shape.canvas.Adjustments.Count;
        switch (count)
        {
            case 1:
            {
                // With one token, Code 327 sets the head inset and the shaft keeps its default
                // thickness; any other code sets the shaft and the head keeps its default inset.
                if (((PathToken)Shape.canvas.Adjustments[0]).Code == 327)
                {
                    // The value is a share of 21600 measured back from the right edge: 16200 on a
                    // 100-wide box gives 100 - 16200 / 21600 * 100 = 25.
                    headInset = bounds.Width - System.Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f * bounds.Width;
                    shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
                }
                else
                {
                    headInset = bounds.Width * 0.74703705f;
                    // The value is the gap above the shaft as a share of 21600, taken twice for
                    // top and bottom: 5400 on a 40-high box gives 40 - 2 * 10 = 20.
                    shaftHeight = bounds.Height - 2f * (System.Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f * bounds.Height);
                }
                break;
            }
            // With two tokens the first always sets the inset and the second the shaft gap,
            // whatever their codes.
            case 2:
            {
                headInset = bounds.Width - System.Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600f * bounds.Width;
                shaftHeight = bounds.Height - 2f * ((System.Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600f) * bounds.Height);
                break;
            }
            default:
            {
                // No tokens, or three or more, use fixed fractions: a 100 by 40 box gets a head
                // starting near 74.70 and a shaft about 40 - 18.69 = 21.31 high.
                shaftHeight = bounds.Height - 2f * (bounds.Height * 0.2336574f);
                headInset = bounds.Width * 0.74703705f;
                break;
            }
        }
        // With no shaft thickness two limiting shapes are drawn instead; if neither inset test
        // matches, control falls through to the normal outline.
        if (shaftHeight <= 0f)
        {
            // Exact float equality, reached for example by a token value of 0 in the inset
            // formula. Three segments are added: left midpoint to right midpoint, top-right corner
            // to right midpoint, right midpoint to bottom-right corner, and the figure is returned
            // without CloseFigure.
            if (headInset == bounds.Width)
            {
                points[0] = new System.Drawing.PointF(StartX, bounds.Height / 2f + StartY);
                points[1] = new System.Drawing.PointF(bounds.Width + StartX, StartY);
                points[2] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height / 2f + StartY);
                points[3] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height + StartY);
                path.AddLine(points[0], points[2]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[3]);
                return path;
            }
            // An inset of zero or less, such as a token value of 21600, collapses the arrow to a
            // right-pointing triangle whose base spans the full left edge.
            if (headInset <= 0f)
            {
                points[0] = new System.Drawing.PointF(StartX, StartY);
                points[1] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height / 2f + StartY);
                points[2] = new System.Drawing.PointF(StartX, bounds.Height + StartY);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[0]);
                return path;
            }
        }
        // Levels 1 to 4 compute the same ten points, so the arrow is horizontal for each of them.
        int orientation = Shape.level;
        switch (orientation)
        {
            case 1:
            {
                // Points run clockwise from the left tip: up to the left head's top, down to the
                // shaft, across to the right head, up to its top, to the right tip, then mirrored
                // back along the bottom.
                points[0] = new System.Drawing.PointF(StartX, bounds.Height / 2f + StartY);
                points[1] = new System.Drawing.PointF(bounds.Width - headInset + StartX, StartY);
                points[2] = new System.Drawing.PointF(bounds.Width - headInset + StartX, (bounds.Height - shaftHeight) / 2f + StartY);
                points[3] = new System.Drawing.PointF(headInset + StartX, (bounds.Height - shaftHeight) / 2f + StartY);
                points[4] = new System.Drawing.PointF(headInset + StartX, StartY);
                points[5] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height / 2f + StartY);
                points[6] = new System.Drawing.PointF(headInset + StartX, bounds.Height + StartY);
                points[7] = new System.Drawing.PointF(headInset + StartX, (bounds.Height - shaftHeight) / 2f + shaftHeight + StartY);
                points[8] = new System.Drawing.PointF(bounds.Width - headInset + StartX, (bounds.Height - shaftHeight) / 2f + shaftHeight + StartY);
                points[9] = new System.Drawing.PointF(bounds.Width - headInset + StartX, bounds.Height + StartY);
                break;
            }
            case 2:
            {
                points[0] = new System.Drawing.PointF(StartX, bounds.Height / 2f + StartY);
                points[1] = new System.Drawing.PointF(bounds.Width - headInset + StartX, StartY);
                points[2] = new System.Drawing.PointF(bounds.Width - headInset + StartX, (bounds.Height - shaftHeight) / 2f + StartY);
                points[3] = new System.Drawing.PointF(headInset + StartX, (bounds.Height - shaftHeight) / 2f + StartY);
                points[4] = new System.Drawing.PointF(headInset + StartX, StartY);
                points[5] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height / 2f + StartY);
                points[6] = new System.Drawing.PointF(headInset + StartX, bounds.Height + StartY);
                points[7] = new System.Drawing.PointF(headInset + StartX, (bounds.Height - shaftHeight) / 2f + shaftHeight + StartY);
                points[8] = new System.Drawing.PointF(bounds.Width - headInset + StartX, (bounds.Height - shaftHeight) / 2f + shaftHeight + StartY);
                points[9] = new System.Drawing.PointF(bounds.Width - headInset + StartX, bounds.Height + StartY);
                break;
            }
            case 3:
            {
                points[0] = new System.Drawing.PointF(StartX, bounds.Height / 2f + StartY);
                points[1] = new System.Drawing.PointF(bounds.Width - headInset + StartX, StartY);
                points[2] = new System.Drawing.PointF(bounds.Width - headInset + StartX, (bounds.Height - shaftHeight) / 2f + StartY);
                points[3] = new System.Drawing.PointF(headInset + StartX, (bounds.Height - shaftHeight) / 2f + StartY);
                points[4] = new System.Drawing.PointF(headInset + StartX, StartY);
                points[5] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height / 2f + StartY);
                points[6] = new System.Drawing.PointF(headInset + StartX, bounds.Height + StartY);
                points[7] = new System.Drawing.PointF(headInset + StartX, (bounds.Height - shaftHeight) / 2f + shaftHeight + StartY);
                points[8] = new System.Drawing.PointF(bounds.Width - headInset + StartX, (bounds.Height - shaftHeight) / 2f + shaftHeight + StartY);
                points[9] = new System.Drawing.PointF(bounds.Width - headInset + StartX, bounds.Height + StartY);
                break;
            }
            case 4:
            {
                points[0] = new System.Drawing.PointF(StartX, bounds.Height / 2f + StartY);
                points[1] = new System.Drawing.PointF(bounds.Width - headInset + StartX, StartY);
                points[2] = new System.Drawing.PointF(bounds.Width - headInset + StartX, (bounds.Height - shaftHeight) / 2f + StartY);
                points[3] = new System.Drawing.PointF(headInset + StartX, (bounds.Height - shaftHeight) / 2f + StartY);
                points[4] = new System.Drawing.PointF(headInset + StartX, StartY);
                points[5] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height / 2f + StartY);
                points[6] = new System.Drawing.PointF(headInset + StartX, bounds.Height + StartY);
                points[7] = new System.Drawing.PointF(headInset + StartX, (bounds.Height - shaftHeight) / 2f + shaftHeight + StartY);
                points[8] = new System.Drawing.PointF(bounds.Width - headInset + StartX, (bounds.Height - shaftHeight) / 2f + shaftHeight + StartY);
                points[9] = new System.Drawing.PointF(bounds.Width - headInset + StartX, bounds.Height + StartY);
                break;
            }
            // Any other level leaves every entry at PointF's default of (0, 0), so the lines added
            // below all sit at the origin.
            default:
            {
                break;
            }
        }
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[7]);
        path.AddLine(points[7], points[8]);
        path.AddLine(points[8], points[9]);
        path.AddLine(points[9], points[0]);
        // The ten segments already end back at points[0]; CloseFigure marks the figure closed so
        // joins and fills treat it as one outline.
        path.CloseFigure();
        return path;
    }
}
