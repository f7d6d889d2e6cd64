/*
 * Builds a ten-point outline with a pointed tip at the top center and another at the bottom
 * center, joined by a centered vertical shaft, and returns it as a GraphicsPath. The shaft width
 * and head depth come from adjustment tokens on the canvas, scaled from a 21600-unit range to the
 * bounds, or from fixed fractions when no token applies. The bounds supply only the size, and
 * every point is placed relative to StartX and StartY. When the shaft width falls to zero or
 * below, an open line figure or a triangle can be returned instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DecagonShape : ShapeRenderer4
{
    internal DecagonShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float stemWidth = 1.0F;
        float headOffset = 1.0F;
        PointF[] points = new PointF[10];
        GraphicsPath path = new GraphicsPath();
        // The token count picks the source: one token sets either the shaft or the heads depending
        // on its Code, two tokens set both, and any other count, including zero, uses the fixed
        // fractions.
        int tokenCount = Shape.canvas.aefw.Count;

        switch (tokenCount)
        {
            case 1:
                // A token with Code 327 sets the shaft: Value 5400 gives 5400 / 21600 = 0.25, so
                // the shaft spans width - 2 * 0.25 * width, half the width, while the heads keep
                // their default depth.
                if (((PathToken)Shape.canvas.aefw[0]).Code == 327)
                {
                    stemWidth = bounds.Width - 2.0F * (Convert.ToSingle(((PathToken)Shape.canvas.aefw[0]).Value) / 21600F) * bounds.Width;
                    // headOffset is the y of the lower head's base below the top; the upper head's
                    // base sits at bounds.Height - headOffset, so both heads are bounds.Height -
                    // headOffset deep.
                    headOffset = bounds.Height - bounds.Height * 0.20101851F;
                }
                else
                {
                    stemWidth = bounds.Width - 2.0F * (bounds.Width * 0.23685186F);
                    headOffset = bounds.Height - Convert.ToSingle(((PathToken)Shape.canvas.aefw[0]).Value) / 21600F * bounds.Height;
                }
                break;

            case 2:
                stemWidth = bounds.Width - 2.0F * (Convert.ToSingle(((PathToken)Shape.canvas.aefw[0]).Value) / 21600F) * bounds.Width;
                headOffset = bounds.Height - Convert.ToSingle(((PathToken)Shape.canvas.aefw[1]).Value) / 21600F * bounds.Height;
                break;

            default:
                // Default trace for 100 by 200 bounds: headOffset = 200 - 40.2 = 159.8 and
                // stemWidth = 100 - 47.37 = 52.63, so each head is about 40.2 deep and the shaft
                // runs from x 23.685 to 76.315.
                headOffset = bounds.Height - bounds.Height * 0.20101851F;
                stemWidth = bounds.Width - 2.0F * (bounds.Width * 0.23685186F);
                break;
        }

        // A token fraction of 0.5 or more (Value 10800 or above) makes the shaft width zero or
        // negative; if neither test below matches, the ten-point outline is still built with that
        // width.
        if (stemWidth <= 0.0F)
        {
            // A head depth of zero gives three open lines meeting at the right-middle point,
            // returned without CloseFigure.
            if (headOffset == bounds.Height)
            {
                points[0] = new PointF(StartX, bounds.Height / 2.0F + StartY);
                points[1] = new PointF(bounds.Width + StartX, StartY);
                points[2] = new PointF(bounds.Width + StartX, bounds.Height / 2.0F + StartY);
                points[3] = new PointF(bounds.Width + StartX, bounds.Height + StartY);
                path.AddLine(points[0], points[2]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[3]);
                return path;
            }

            // A head depth of the full height or more gives a closed triangle from the two left
            // corners to the right-middle point.
            if (headOffset <= 0.0F)
            {
                points[0] = new PointF(StartX, StartY);
                points[1] = new PointF(bounds.Width + StartX, bounds.Height / 2.0F + StartY);
                points[2] = new PointF(StartX, bounds.Height + StartY);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[0]);
                return path;
            }
        }

        // Levels 1 through 4 place the same ten points: upper head left base, top tip, upper head
        // right base, shaft right side down, lower head right base, bottom tip, lower head left
        // base, then the shaft left side back up.
        switch (Shape.level)
        {
            case 1:
            case 2:
            case 4:
                points[0] = new PointF(StartX, bounds.Height - headOffset + StartY);
                points[1] = new PointF(bounds.Width / 2.0F + StartX, StartY);
                points[2] = new PointF(bounds.Width + StartX, bounds.Height - headOffset + StartY);
                points[3] = new PointF((bounds.Width - stemWidth) / 2.0F + stemWidth + StartX, bounds.Height - headOffset + StartY);
                points[4] = new PointF((bounds.Width - stemWidth) / 2.0F + stemWidth + StartX, headOffset + StartY);
                points[5] = new PointF(bounds.Width + StartX, headOffset + StartY);
                points[6] = new PointF(bounds.Width / 2.0F + StartX, bounds.Height + StartY);
                points[7] = new PointF(StartX, headOffset + StartY);
                points[8] = new PointF((bounds.Width - stemWidth) / 2.0F + StartX, headOffset + StartY);
                points[9] = new PointF((bounds.Width - stemWidth) / 2.0F + StartX, bounds.Height - headOffset + StartY);
                break;

            // Like the other cases, every point carries the StartX/StartY offset.
            case 3:
                points[0] = new PointF(StartX, bounds.Height - headOffset + StartY);
                points[1] = new PointF(bounds.Width / 2.0F + StartX, StartY);
                points[2] = new PointF(bounds.Width + StartX, bounds.Height - headOffset + StartY);
                points[3] = new PointF((bounds.Width - stemWidth) / 2.0F + stemWidth + StartX, bounds.Height - headOffset + StartY);
                points[4] = new PointF((bounds.Width - stemWidth) / 2.0F + stemWidth + StartX, headOffset + StartY);
                points[5] = new PointF(bounds.Width + StartX, headOffset + StartY);
                points[6] = new PointF(bounds.Width / 2.0F + StartX, bounds.Height + StartY);
                points[7] = new PointF(StartX, headOffset + StartY);
                points[8] = new PointF((bounds.Width - stemWidth) / 2.0F + StartX, headOffset + StartY);
                points[9] = new PointF((bounds.Width - stemWidth) / 2.0F + StartX, bounds.Height - headOffset + StartY);
                break;
        }

        // The last line returns to points[0], so the outline is already closed before CloseFigure
        // marks the figure closed.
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
        path.CloseFigure();
        return path;
    }
}
