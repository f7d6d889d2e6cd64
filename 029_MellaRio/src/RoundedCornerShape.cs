/*
 * Builds a closed rectangle outline in which one pair of corners, or both pairs, are rounded. Two
 * radii come from the shape's adjustment values, scaled against the shorter side of the rectangle.
 * When both radii are zero the result is a plain rectangle. With FlipMode 1 or 4, the first radius
 * rounds the top corners and the second rounds the bottom corners. With FlipMode 2 or 3 the two
 * radii trade places. Corners without a radius are square, and GraphicsPath joins the arcs and
 * lines in each figure with straight edges.
 */
using MellaRio.Core.Converter.Exporting.EMF;
using System;
using System.Linq;

class RoundedCornerShape : ShapeRenderer7
{
    internal RoundedCornerShape(Canvas canvas, float left, float top, ShapeStyle5 shape)
        : base(canvas, left, top, shape)
    {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF rect)
    {
        float firstRadius = 0, secondRadius = 0;
        System.Drawing.PointF[] points = new System.Drawing.PointF[5];
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        // With no adjustments, the first radius is 16% of the shorter side and the second is zero.
        // For example, a 200 by 100 rect gives a radius of 16.
        if (Shape.Adjustments == null || Shape.Adjustments.Values.Count <= 0)
        {
            firstRadius = System.Math.Min(rect.Width, rect.Height) * 0.16f;
            secondRadius = 0f;
        }
        else
        {
            // Adjustment values are in units of 1/100000 of the shorter side. For example, a value
            // of 25000 on a 200 by 100 rect gives 100 * 25000 / 100000 = 25. The second radius is
            // read only when at least two values exist.
            firstRadius = System.Math.Min(rect.Width, rect.Height) * System.Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000f;
            secondRadius = Shape.Adjustments.Values.Count > 1 ? System.Math.Min(rect.Width, rect.Height) * System.Convert.ToSingle(Shape.Adjustments.Values[1]) / 100000f : 0f;
        }
        // Only a first radius of zero or below, together with a second radius of exactly zero,
        // falls back to the plain rectangle.
        if (firstRadius <= 0f && secondRadius == 0f)
        {
            path.AddRectangle(rect);
            path.CloseFigure();
            return path;
        }
        if (firstRadius != 0f && secondRadius != 0f)
        {
            // FlipMode values other than 1 to 4 match no case and add no geometry.
            switch (Shape.FlipMode)
            {
                case 1:
                case 4:
                    {
                        // Each corner arc is drawn inside a square twice the radius wide. The
                        // square starts at the rect's top-left and is moved to each corner in
                        // turn.
                        System.Drawing.RectangleF first = new System.Drawing.RectangleF(rect.Location, new System.Drawing.SizeF(firstRadius * 2f, firstRadius * 2f));
                        System.Drawing.RectangleF second = new System.Drawing.RectangleF(rect.Location, new System.Drawing.SizeF(secondRadius * 2f, secondRadius * 2f));

                        path.AddArc(first, 180f, 90f);
                        // This moves the square to the top-right corner. With rect.Right 200 and a
                        // radius of 25, first.X becomes 150.
                        first.X = rect.Right - firstRadius * 2f;
                        path.AddArc(first, 270f, 90f);

                        // The second square is moved to the bottom-right corner. The arcs continue
                        // clockwise through 0 to 90 and then 90 to 180 degrees to round the bottom
                        // corners.
                        second.X = rect.Right - secondRadius * 2f;
                        second.Y = rect.Bottom - secondRadius * 2f;
                        path.AddArc(second, 0f, 90f);
                        second.X = rect.Left;
                        path.AddArc(second, 90f, 90f);
                        path.CloseFigure();
                        break;
                    }
                case 2:
                case 3:
                    {
                        System.Drawing.RectangleF first = new System.Drawing.RectangleF(rect.Location, new System.Drawing.SizeF(firstRadius * 2f, firstRadius * 2f));
                        System.Drawing.RectangleF second = new System.Drawing.RectangleF(rect.Location, new System.Drawing.SizeF(secondRadius * 2f, secondRadius * 2f));
                        // In this case the second radius rounds the top corners and the first
                        // radius rounds the bottom corners.
                        path.AddArc(second, 180f, 90f);
                        second.X = rect.Right - secondRadius * 2f;
                        path.AddArc(second, 270f, 90f);
                        first.X = rect.Right - firstRadius * 2f;
                        first.Y = rect.Bottom - firstRadius * 2f;
                        path.AddArc(first, 0f, 90f);
                        first.X = rect.Left;
                        path.AddArc(first, 90f, 90f);
                        path.CloseFigure();
                        break;
                    }
            }
        }
        else if (firstRadius != 0f)
        {
            // Only the first radius is set. FlipMode 1 or 4 rounds the two top corners, and
            // FlipMode 2 or 3 rounds the two bottom corners.
            switch (Shape.FlipMode)
            {
                case 1:
                case 4:
                    {
                        System.Drawing.RectangleF corner = new System.Drawing.RectangleF(rect.Location, new System.Drawing.SizeF(firstRadius * 2f, firstRadius * 2f));

                        path.AddArc(corner, 180f, 90f);
                        corner.X = rect.Right - firstRadius * 2f;
                        path.AddArc(corner, 270f, 90f);
                        // The straight bottom edge runs from right to left. GraphicsPath links it
                        // to the previous arc's end, and CloseFigure adds the left edge back to
                        // the first arc.
                        points[0] = new System.Drawing.PointF(rect.Right, rect.Bottom);
                        points[1] = new System.Drawing.PointF(rect.X, rect.Bottom);
                        path.AddLine(points[0], points[1]);
                        path.CloseFigure();
                        break;
                    }
                case 2:
                case 3:
                    {
                        System.Drawing.RectangleF corner = new System.Drawing.RectangleF(rect.Location, new System.Drawing.SizeF(firstRadius * 2f, firstRadius * 2f));
                        corner.X = rect.Right - firstRadius * 2f;
                        corner.Y = rect.Bottom - firstRadius * 2f;
                        path.AddArc(corner, 0f, 90f);
                        corner.X = rect.Left;
                        path.AddArc(corner, 90f, 90f);
                        // The straight top edge runs left to right after the bottom arcs. Closing
                        // the figure draws the right edge.
                        points[0] = new System.Drawing.PointF(rect.X, rect.Y);
                        points[1] = new System.Drawing.PointF(rect.Right, rect.Y);
                        path.AddLine(points[0], points[1]);
                        path.CloseFigure();
                        break;
                    }
            }
        }
        else if (secondRadius != 0f)
        {
            // Only the second radius is set, so the pairing is mirrored: FlipMode 1 or 4 rounds
            // the bottom corners and FlipMode 2 or 3 rounds the top corners.
            switch (Shape.FlipMode)
            {
                case 1:
                case 4:
                    {
                        System.Drawing.RectangleF corner = new System.Drawing.RectangleF(rect.Location, new System.Drawing.SizeF(secondRadius * 2f, secondRadius * 2f));
                        corner.X = rect.Right - secondRadius * 2f;
                        corner.Y = rect.Bottom - secondRadius * 2f;
                        path.AddArc(corner, 0f, 90f);
                        corner.X = rect.Left;
                        path.AddArc(corner, 90f, 90f);
                        points[0] = new System.Drawing.PointF(rect.X, rect.Y);
                        points[1] = new System.Drawing.PointF(rect.Right, rect.Y);
                        path.AddLine(points[0], points[1]);
                        path.CloseFigure();
                        break;
                    }
                case 2:
                case 3:
                    {
                        System.Drawing.RectangleF corner = new System.Drawing.RectangleF(rect.Location, new System.Drawing.SizeF(secondRadius * 2f, secondRadius * 2f));

                        path.AddArc(corner, 180f, 90f);
                        corner.X = rect.Right - secondRadius * 2f;
                        path.AddArc(corner, 270f, 90f);
                        points[0] = new System.Drawing.PointF(rect.Right, rect.Bottom);
                        points[1] = new System.Drawing.PointF(rect.X, rect.Bottom);
                        path.AddLine(points[0], points[1]);
                        path.CloseFigure();
                        break;
                    }
            }
        }
        // Each branch has already closed its own figure; this call runs on every path that is not
        // the plain rectangle.
        path.CloseFigure();
        return path;
    }
}
