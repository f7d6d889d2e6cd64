/*
 * Builds the outline of an arrow, made of a triangular head and a centred rectangular shaft, as a
 * GraphicsPath inside a box of the given size placed at StartX, StartY. CreatePath turns the
 * tokens in Shape.canvas.aefw into a shaft width and a shaft length, each taken as a fraction of
 * 21600 of the box. It returns one of two degenerate outlines when the shaft collapses, and
 * otherwise picks the head direction from Shape.level.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChevronPathBuilder : ShapeRenderer4 {
    internal ChevronPathBuilder(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape) {
    }
    /// <summary>
    /// Only the size of bounds is used. Every point is offset from StartX and StartY, so bounds.X
    /// and bounds.Y have no effect.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds) {
        int orientation;
        float shaftWidth;
        float height;
        System.Drawing.PointF[] points;
        System.Drawing.Drawing2D.GraphicsPath path;
        int adjustCount;
        shaftWidth = 1;
        height = 1;
        points = new System.Drawing.PointF[7];
        path = new System.Drawing.Drawing2D.GraphicsPath();
        // The token count picks the case. One token sets the shaft length or the shaft width,
        // depending on its Code. Two tokens set both by position. No tokens, or more than two,
        // fall back to fixed fractions.
        adjustCount = Shape.canvas.aefw.Count;
        if (adjustCount == 1)
        {
            // With Code 327 the single token sets the shaft length. For example, a value of 5400
            // on a 200-high box gives 200 - 5400/21600*200 = 150.
            if (((PathToken)Shape.canvas.aefw[0]).Code == 327)
            {
                height = bounds.Height - System.Convert.ToSingle(((PathToken)Shape.canvas.aefw[0]).Value) / 21600f * bounds.Height;
                shaftWidth = bounds.Width - 2f * (bounds.Width * 0.24685185f);
            }
            else
            {
                // Any other Code sets the inset on each side of the shaft. A value of 5400 on a
                // 100-wide box takes 2 * 0.25 * 100 = 50 off, leaving a 50-wide shaft.
                shaftWidth = bounds.Width - 2f * (System.Convert.ToSingle(((PathToken)Shape.canvas.aefw[0]).Value) / 21600f) * bounds.Width;
                height = bounds.Height - bounds.Height * 0.24615741f;
            }
        }
        else if (adjustCount == 2)
        {
            // With two tokens their position decides, not their Code: index 1 drives the width and
            // index 0 the length.
            shaftWidth = bounds.Width - 2f * (System.Convert.ToSingle(((PathToken)Shape.canvas.aefw[1]).Value) / 21600f) * bounds.Width;
            height = bounds.Height - System.Convert.ToSingle(((PathToken)Shape.canvas.aefw[0]).Value) / 21600f * bounds.Height;
        }
        else
        {
            // Without tokens, a 100-wide, 200-high box gets a shaft about 50.6 wide and about
            // 150.8 long.
            height = bounds.Height - bounds.Height * 0.24615741f;
            shaftWidth = bounds.Width - 2f * (bounds.Width * 0.24685185f);
        }
        // A width value of 10800 or more together with a length value of 0 gives an open T. It is
        // a top edge through the top centre plus a line from there down to the bottom centre,
        // returned unclosed.
        if (shaftWidth <= 0f && height == bounds.Height)
        {
            points[0] = new System.Drawing.PointF(StartX, StartY);
            points[1] = new System.Drawing.PointF(StartX + bounds.Width / 2f, StartY);
            points[2] = new System.Drawing.PointF(StartX + bounds.Width, StartY);
            points[3] = new System.Drawing.PointF(StartX + bounds.Width / 2f, bounds.Height + StartY);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[1], points[3]);
            return path;
        }
        // When a length value of 21600 or more also collapses the shaft, the result is a closed
        // triangle with its apex at the top centre, whatever the level.
        if (shaftWidth <= 0f && height <= 0f)
        {
            points[0] = new System.Drawing.PointF(StartX + bounds.Width / 2f, StartY);
            points[1] = new System.Drawing.PointF(StartX + bounds.Width, bounds.Height + StartY);
            points[2] = new System.Drawing.PointF(StartX, bounds.Height + StartY);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[0]);
            return path;
        }
        // Levels 1 and 4 put the head on top, with the shaft running from bounds.Height - height
        // down to the bottom. Levels 2 and 3 put the shaft on top, running down to height, with
        // the head's tip at the bottom centre. Any other level leaves every point at (0, 0).
        orientation = Shape.level;
        switch (orientation)
        {
            case 1:
                points[0] = new System.Drawing.PointF(StartX, bounds.Height - height + StartY);
                points[1] = new System.Drawing.PointF(bounds.Width / 2f + StartX, StartY);
                points[2] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height - height + StartY);
                // The shaft edges sit (bounds.Width - shaftWidth) / 2 in from each side, which
                // keeps the shaft centred under the head.
                points[3] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + StartX, bounds.Height - height + StartY);
                points[4] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + StartX, bounds.Height + StartY);
                points[5] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + StartX, bounds.Height + StartY);
                points[6] = new System.Drawing.PointF((bounds.Width - shaftWidth) / 2f + StartX, bounds.Height - height + StartY);
                break;
            case 2:
                points[0] = new System.Drawing.PointF(StartX + (bounds.Width - shaftWidth) / 2f, StartY);
                points[1] = new System.Drawing.PointF(StartX + (bounds.Width - shaftWidth) / 2f + shaftWidth, StartY);
                points[2] = new System.Drawing.PointF(StartX + (bounds.Width - shaftWidth) / 2f + shaftWidth, height + StartY);
                points[3] = new System.Drawing.PointF(StartX + bounds.Width, height + StartY);
                points[4] = new System.Drawing.PointF(StartX + bounds.Width / 2f, bounds.Height + StartY);
                points[5] = new System.Drawing.PointF(StartX, height + StartY);
                points[6] = new System.Drawing.PointF(StartX + (bounds.Width - shaftWidth) / 2f, height + StartY);
                break;
            case 3:
                points[0] = new System.Drawing.PointF(StartX + (bounds.Width - shaftWidth) / 2f, StartY);
                points[1] = new System.Drawing.PointF(StartX + (bounds.Width - shaftWidth) / 2f + shaftWidth, StartY);
                points[2] = new System.Drawing.PointF(StartX + (bounds.Width - shaftWidth) / 2f + shaftWidth, height + StartY);
                points[3] = new System.Drawing.PointF(StartX + bounds.Width, height + StartY);
                points[4] = new System.Drawing.PointF(StartX + bounds.Width / 2f, bounds.Height + StartY);
                points[5] = new System.Drawing.PointF(StartX, height + StartY);
                points[6] = new System.Drawing.PointF(StartX + (bounds.Width - shaftWidth) / 2f, height + StartY);
                break;
            case 4:
                points[0] = new System.Drawing.PointF(StartX, bounds.Height - height + StartY);
                points[1] = new System.Drawing.PointF(StartX + bounds.Width / 2f, StartY);
                points[2] = new System.Drawing.PointF(StartX + bounds.Width, bounds.Height - height + StartY);
                points[3] = new System.Drawing.PointF(StartX + (bounds.Width - shaftWidth) / 2f + shaftWidth, bounds.Height - height + StartY);
                points[4] = new System.Drawing.PointF(StartX + (bounds.Width - shaftWidth) / 2f + shaftWidth, bounds.Height + StartY);
                points[5] = new System.Drawing.PointF(StartX + (bounds.Width - shaftWidth) / 2f, bounds.Height + StartY);
                points[6] = new System.Drawing.PointF(StartX + (bounds.Width - shaftWidth) / 2f, bounds.Height - height + StartY);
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
        path.CloseFigure();
        return path;
    }
}
