/*
 * Computes the axis-aligned bounding box of a rectangle turned by an angle in degrees about its
 * own center, by rotating its four corners and taking their extremes. A nested RowFormat subclass
 * holds a copy of another row format's horizontal and vertical border settings.
 */
using System;

internal partial class ParagraphLayouter : RendererBase, System.IDisposable {
    /// <summary>
    /// Example: a 10x20 rectangle at (0,0) turned 90 degrees about (5,10) has corners (-5,15),
    /// (-5,5), (15,5) and (15,15), so the result is at (-5,5) and sized 20x10.
    /// </summary>
    internal System.Drawing.RectangleF GetRotatedBounds(System.Drawing.RectangleF bounds, float angle) {
        // An empty input returns an all-zero rectangle, which drops its position as well.
        if (bounds.IsEmpty) {
            return new System.Drawing.RectangleF();
        }
        // Only these three exact values skip the trigonometry; 720 or 180 go through the math and
        // may carry float rounding.
        if (angle == 0 || angle == 360 || angle == -360) {
            return bounds;
        }
        System.Drawing.PointF center = new System.Drawing.PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
        System.Drawing.PointF topLeft = new System.Drawing.PointF(bounds.X, bounds.Y);
        System.Drawing.PointF topRight = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y);
        System.Drawing.PointF bottomRight = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
        System.Drawing.PointF bottomLeft = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height);
        System.Drawing.PointF rotatedTopLeft = RotatePoint(topLeft, center, (double)angle);
        System.Drawing.PointF rotatedTopRight = RotatePoint(topRight, center, (double)angle);
        System.Drawing.PointF rotatedBottomRight = RotatePoint(bottomRight, center, (double)angle);
        System.Drawing.PointF rotatedBottomLeft = RotatePoint(bottomLeft, center, (double)angle);
        float minX = Math.Min(rotatedTopLeft.X, Math.Min(rotatedTopRight.X, Math.Min(rotatedBottomRight.X, rotatedBottomLeft.X)));
        float minY = Math.Min(rotatedTopLeft.Y, Math.Min(rotatedTopRight.Y, Math.Min(rotatedBottomRight.Y, rotatedBottomLeft.Y)));
        float maxX = Math.Max(rotatedTopLeft.X, Math.Max(rotatedTopRight.X, Math.Max(rotatedBottomRight.X, rotatedBottomLeft.X)));
        float maxY = Math.Max(rotatedTopLeft.Y, Math.Max(rotatedTopRight.Y, Math.Max(rotatedBottomRight.Y, rotatedBottomLeft.Y)));
        return new System.Drawing.RectangleF(minX, minY, Math.Abs(maxX - minX), Math.Abs(maxY - minY));
    }
    private System.Drawing.PointF RotatePoint(System.Drawing.PointF point, System.Drawing.PointF origin, double angle) {

        // Converts degrees to radians and rotates by the negated angle, so at 90 degrees an offset
        // of (1,0) from the origin maps to (0,-1).
        angle = angle * Math.PI / 180;
        float x = (float)((point.X - origin.X) * Math.Cos(-angle) - (point.Y - origin.Y) * Math.Sin(-angle)) + origin.X;

        float y = (float)((point.X - origin.X) * Math.Sin(-angle) + (point.Y - origin.Y) * Math.Cos(-angle)) + origin.Y;

        return new System.Drawing.PointF(x, y);
    }

    internal class BorderInfo : WelriTec.Formatting.RowFormat {

        /// <summary>
        /// Returns this object's own copied border, not the source's.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public WelriTec.Formatting.Border VerticalBorder() {

            return Borders.Vertical;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public WelriTec.Formatting.Border HorizontalBorder() {

            return Borders.Horizontal;
        }

        /// <summary>
        /// Copies only the horizontal and vertical borders from the source; nothing else from the
        /// source row format is taken here.
        /// </summary>
        public BorderInfo(WelriTec.Formatting.RowFormat source) {

            CopyBorder(Borders.Horizontal, source.Borders.Horizontal);
            CopyBorder(Borders.Vertical, source.Borders.Vertical);
        }

        private void CopyBorder(WelriTec.Formatting.Border target, WelriTec.Formatting.Border source) {

            target.BorderType = source.BorderType;
            target.Color = source.Color;
            target.LineWidth = source.LineWidth;
            target.Shadow = source.Shadow;
            target.Space = source.Space;
            target.HasNoneStyle = source.HasNoneStyle;
        }
    }
}
