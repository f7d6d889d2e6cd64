/*
 * Builds an eight-pointed star outline. Outer points sit on the ellipse that fills the bounds at
 * every 45 degrees. Between each pair, a point at the midway angle sits on a smaller ellipse whose
 * size comes from the first adjustment value.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcBlockShape : ShapeRenderer7 {
    internal ArcBlockShape(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style) {
    }

    internal override GraphicsPath CreateBasePath(RectangleF bounds) {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float depth = 0f;

        // Adjustment values are in hundred-thousandths, and both branches pick the height: when
        // width exceeds height the minimum is the height, otherwise the maximum is. With the
        // default 38542 and height 100, depth is 38.542.
        if (Shape.aorn != null && Shape.aorn.Values.Count > 0) {
            if (width > height)
                depth = Math.Min(width, height) * Convert.ToSingle(Shape.aorn.Values[0]) / 100000f;
            else
                depth = Math.Max(width, height) * Convert.ToSingle(Shape.aorn.Values[0]) / 100000f;
        } else {
            if (width > height)
                depth = Math.Min(width, height) * 38542f / 100000f;
            else
                depth = Math.Max(width, height) * 38542f / 100000f;
        }

        // In that example the inset is 50 - 38.542 = 11.458, so the inner ellipse is 77.084 high
        // and keeps the bounds' aspect ratio.
        float inset = bounds.Height / 2f - depth;
        float innerHeight = height - 2f * inset;
        float innerWidth = innerHeight * width / height;
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];

        for (int i = 0; i < 8; i++) {
            // Coordinates are truncated to whole units, and sine is subtracted because screen y
            // grows downward.
            points[0] = new PointF(
                (int)(x + width / 2f + Math.Cos(AngleConverter3.ToRadians(i * 45)) * width / 2d),
                (int)(y + height / 2f - Math.Sin(AngleConverter3.ToRadians(i * 45)) * height / 2d));
            points[2] = new PointF(
                (int)(x + width / 2f + Math.Cos(AngleConverter3.ToRadians((i + 1) * 45)) * width / 2d),
                (int)(y + height / 2f - Math.Sin(AngleConverter3.ToRadians((i + 1) * 45)) * height / 2d));
            points[1] = new PointF(
                (int)(x + width / 2f + Math.Cos(AngleConverter3.ToRadians(22.5 + i * 45)) * innerWidth / 2d),
                (int)(y + height / 2f - Math.Sin(AngleConverter3.ToRadians(22.5 + i * 45)) * innerHeight / 2d));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        return path;
    }
}
