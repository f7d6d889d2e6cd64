/*
 * Builds a seven-point arrow outline: a centered shaft and a triangular head, pointing down for
 * levels 1 and 4 and up for levels 2 and 3. Shaft width and head position come from canvas
 * adjustment tokens scaled from a 21600-unit range, or from fixed fractions. Points are placed
 * from bounds.X and bounds.Y. A shaft width of zero or less can yield an open line figure or a
 * triangle instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HeptagonShape : ShapeRenderer4
{
    internal HeptagonShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float stemWidth = 1.0F;
        float headOffset = 1.0F;
        PointF[] points = new PointF[7];
        GraphicsPath path = new GraphicsPath();
        int tokenCount = Shape.canvas.aefw.Count;

        // One token sets the head position if its Code is 327 and the shaft otherwise; two tokens
        // set the shaft from the second and the head from the first; any other count uses the
        // defaults.
        switch (tokenCount)
        {
            case 1:
                if (((PathToken)Shape.canvas.aefw[0]).Code == 327)
                {
                    // This fraction is measured up from the bottom: Value 5400 on a 100-high box
                    // gives headOffset 100 - 25 = 75.
                    headOffset = bounds.Height - Convert.ToSingle(((PathToken)Shape.canvas.aefw[0]).Value) / 21600F * bounds.Height;
                    stemWidth = bounds.Width - 2.0F * (bounds.Width * 0.24842593F);
                }
                else
                {
                    stemWidth = bounds.Width - 2.0F * (Convert.ToSingle(((PathToken)Shape.canvas.aefw[0]).Value) / 21600F) * bounds.Width;
                    headOffset = bounds.Height * 0.74819446F;
                }
                break;

            case 2:
                stemWidth = bounds.Width - 2.0F * (Convert.ToSingle(((PathToken)Shape.canvas.aefw[1]).Value) / 21600F) * bounds.Width;
                // Here the first token's fraction is taken down from the top: Value 5400 gives
                // headOffset 0.25 * height.
                headOffset = Convert.ToSingle(((PathToken)Shape.canvas.aefw[0]).Value) / 21600F * bounds.Height;
                break;

            default:
                // For 80 by 100 bounds the defaults give headOffset about 74.8 and stemWidth about
                // 40.25, so the shaft spans x 19.87 to 60.13.
                headOffset = bounds.Height * 0.74819446F;
                stemWidth = bounds.Width - 2.0F * (bounds.Width * 0.24842593F);
                break;
        }

        if (stemWidth <= 0.0F)
        {
            // With the head base at the bottom edge, the result is a top horizontal line plus a
            // vertical line down the center, left open.
            if (headOffset == bounds.Height)
            {
                points[0] = new PointF(bounds.X, bounds.Y);
                points[1] = new PointF(bounds.X + bounds.Width / 2.0F, bounds.Y);
                points[2] = new PointF(bounds.Width + bounds.X, bounds.Y);
                points[3] = new PointF(bounds.Width / 2.0F + bounds.X, bounds.Height + bounds.Y);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[1], points[3]);
                return path;
            }

            // A head position at or above the top gives a closed triangle with its apex at the top
            // center.
            if (headOffset <= 0.0F)
            {
                points[0] = new PointF(bounds.Width / 2.0F + bounds.X, bounds.Y);
                points[1] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
                points[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[0]);
                return path;
            }
        }

        switch (Shape.level)
        {
            case 1:
            case 4:
                // headOffset is the y of the head's base below the top; the tip sits at the bottom
                // center.
                points[0] = new PointF((bounds.Width - stemWidth) / 2.0F + bounds.X, bounds.Y);
                points[1] = new PointF((bounds.Width - stemWidth) / 2.0F + stemWidth + bounds.X, bounds.Y);
                points[2] = new PointF((bounds.Width - stemWidth) / 2.0F + stemWidth + bounds.X, headOffset + bounds.Y);
                points[3] = new PointF(bounds.Width + bounds.X, headOffset + bounds.Y);
                points[4] = new PointF(bounds.Width / 2.0F + bounds.X, bounds.Height + bounds.Y);
                points[5] = new PointF(bounds.X, headOffset + bounds.Y);
                points[6] = new PointF((bounds.Width - stemWidth) / 2.0F + bounds.X, headOffset + bounds.Y);
                break;

            case 2:
            case 3:
                // Mirrored: the head base sits at bounds.Height - headOffset, the tip at the top
                // center, and the shaft reaches the bottom edge.
                points[0] = new PointF(bounds.X, bounds.Height - headOffset + bounds.Y);
                points[1] = new PointF(bounds.Width / 2.0F + bounds.X, bounds.Y);
                points[2] = new PointF(bounds.Width + bounds.X, bounds.Height - headOffset + bounds.Y);
                points[3] = new PointF((bounds.Width - stemWidth) / 2.0F + stemWidth + bounds.X, bounds.Height - headOffset + bounds.Y);
                points[4] = new PointF((bounds.Width - stemWidth) / 2.0F + stemWidth + bounds.X, bounds.Height + bounds.Y);
                points[5] = new PointF((bounds.Width - stemWidth) / 2.0F + bounds.X, bounds.Height + bounds.Y);
                points[6] = new PointF((bounds.Width - stemWidth) / 2.0F + bounds.X, bounds.Height - headOffset + bounds.Y);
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
