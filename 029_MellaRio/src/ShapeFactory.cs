/*
 * Builds a list of filled regions for a two-color blend across a rectangle. CreateHandleShapes
 * picks a layout from mode and variant, makes one or more GeometryConverter shapes covering parts
 * of bounds, and attaches to each an EdgeLine whose endpoints set the direction the colors run.
 * Variants 1 and 2 cover the whole rectangle with a single shape and differ only in which end of
 * the line carries startColor. Variant 3 splits the rectangle into pieces whose lines end at a
 * shared middle line or diagonal. The shapes come back in the order they were built.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ShapeFactory
{
    /// <summary>
    /// Returns an empty list when mode is FromCorner or any unhandled value, or when variant is not
    /// 1, 2 or 3 in a mode that switches on it; FromCenter ignores variant.
    /// </summary>
    internal static ArrayList CreateHandleShapes(Color startColor, Color endColor, RectangleF bounds, ColorMode2 mode, int variant)
    {
        ArrayList shapes = new ArrayList();
        // edge and shape are reassigned for every piece, but each piece is added to the list
        // before reassignment, so earlier entries keep their own objects.
        EdgeLine edge = null;
        GeometryConverter shape = null;
        switch (mode)
        {
            case ColorMode2.DiagonalUp:
                switch (variant)
                {
                    case 1:
                        // The line runs from the top-right corner to the bottom-left corner, with
                        // startColor given for its first point.
                        edge = new EdgeLine(new PointF(bounds.Right, bounds.Top), new PointF(bounds.Left, bounds.Bottom), startColor, endColor, 1f);
                        shape = GeometryConverter.CreateShape(bounds);
                        shape.AddSegment(edge);
                        shapes.Add(shape);
                        break;
                    case 2:
                        // Same single shape with the line reversed, so the two colors swap
                        // corners.
                        edge = new EdgeLine(new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Top), startColor, endColor, 1f);
                        shape = GeometryConverter.CreateShape(bounds);
                        shape.AddSegment(edge);
                        shapes.Add(shape);
                        break;
                    case 3:
                        // angle is the diagonal's slope; offsetX = Width·sin²(angle) and offsetY =
                        // offsetX·tan(angle) locate the foot of the perpendicular dropped from a
                        // corner onto the top-left to bottom-right diagonal. With Width 4 and
                        // Height 3: sin = 0.6, offsetX = 1.44, offsetY = 1.08.
                        double angle = Math.Atan2(bounds.Height, bounds.Width);
                        float offsetX = (float)(bounds.Width * Math.Sin(angle) * Math.Sin(angle));
                        float offsetY = (float)(offsetX * Math.Tan(angle));
                        // Runs from the top-right corner to that foot, (Left + 2.56, Top + 1.92)
                        // in the 4 by 3 example, perpendicular to the diagonal that closes the
                        // triangle below.
                        edge = new EdgeLine(new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right - offsetX, bounds.Bottom - offsetY), startColor, endColor, 1f);
                        // Upper-right triangle: top-left, top-right and bottom-right corners.
                        shape = GeometryConverter.CreateTriangle(bounds.Location, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right, bounds.Bottom));
                        shape.AddSegment(edge);
                        shapes.Add(shape);
                        // Built from the bottom-right and top-left corners, the diagonal both
                        // triangles share, and given a plain endColor fill instead of a line.
                        shape = GeometryConverter.CreateShape(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Left, bounds.Top));
                        shape.AddSegment(new FillSegment(endColor));
                        shapes.Add(shape);
                        // Mirror of the first line: from the bottom-left corner to the foot on the
                        // same diagonal, (Left + 1.44, Top + 1.08) in the example, for the
                        // lower-left triangle.
                        edge = new EdgeLine(new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Left + offsetX, bounds.Top + offsetY), startColor, endColor, 1f);
                        shape = GeometryConverter.CreateTriangle(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Left, bounds.Bottom), bounds.Location);
                        shape.AddSegment(edge);
                        shapes.Add(shape);
                        break;
                }
                break;
            case ColorMode2.DiagonalDown:
                switch (variant)
                {
                    case 1:
                        // The line runs from the top-left corner to the bottom-right corner.
                        edge = new EdgeLine(bounds.Location, new PointF(bounds.Right, bounds.Bottom), startColor, endColor, 1f);
                        shape = GeometryConverter.CreateShape(bounds);
                        shape.AddSegment(edge);
                        shapes.Add(shape);
                        break;
                    case 2:
                        edge = new EdgeLine(new PointF(bounds.Right, bounds.Bottom), bounds.Location, startColor, endColor, 1f);
                        shape = GeometryConverter.CreateShape(bounds);
                        shape.AddSegment(edge);
                        shapes.Add(shape);
                        break;
                    case 3:
                        // Same offsets, here measured against the bottom-left to top-right
                        // diagonal. With Width 4 and Height 3, the first line ends at (Left +
                        // 1.44, Top + 1.92), the foot of the perpendicular from the top-left
                        // corner.
                        double angle = Math.Atan2(bounds.Height, bounds.Width);
                        float offsetX = (float)(bounds.Width * Math.Sin(angle) * Math.Sin(angle));
                        float offsetY = (float)(offsetX * Math.Tan(angle));
                        edge = new EdgeLine(bounds.Location, new PointF(bounds.Left + offsetX, bounds.Bottom - offsetY), startColor, endColor, 1f);
                        // Upper-left triangle: top-left, top-right and bottom-left corners.
                        shape = GeometryConverter.CreateTriangle(bounds.Location, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
                        shape.AddSegment(edge);
                        shapes.Add(shape);
                        // Built on the shared bottom-left to top-right diagonal, filled plainly
                        // with endColor.
                        shape = GeometryConverter.CreateShape(new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Top));
                        shape.AddSegment(new FillSegment(endColor));
                        shapes.Add(shape);
                        // From the bottom-right corner to (Right - 1.44, Top + 1.08) in the
                        // example, for the lower-right triangle.
                        edge = new EdgeLine(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Right - offsetX, bounds.Top + offsetY), startColor, endColor, 1f);
                        shape = GeometryConverter.CreateTriangle(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Right, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
                        shape.AddSegment(edge);
                        shapes.Add(shape);
                        break;
                }
                break;
            case ColorMode2.FromCenter:
                // Each of the four triangles joins two adjacent corners to this midpoint. Colors
                // are passed end-first here, so each line starts with endColor at a corner.
                PointF center = new PointF((bounds.Left + bounds.Right) / 2f, (bounds.Top + bounds.Bottom) / 2f);
                PointF topLeft = new PointF(bounds.Left, bounds.Top);
                PointF topRight = new PointF(bounds.Right, bounds.Top);
                PointF bottomRight = new PointF(bounds.Right, bounds.Bottom);
                PointF bottomLeft = new PointF(bounds.Left, bounds.Bottom);
                // Left triangle, with a horizontal line from the top-left corner to the top edge's
                // midpoint; for bounds (0, 0, 8, 6) that is (0, 0) to (4, 0).
                edge = new EdgeLine(new PointF(bounds.Left, bounds.Top), new PointF(center.X, bounds.Top), endColor, startColor, 1f);
                shape = GeometryConverter.CreateTriangle(topLeft, center, bottomLeft);
                shape.AddSegment(edge);
                shapes.Add(shape);
                // Top triangle, with a vertical line from the top-left corner down to (Left,
                // center.Y), (0, 0) to (0, 3) in that example.
                edge = new EdgeLine(new PointF(bounds.Left, bounds.Top), new PointF(bounds.Left, center.Y), endColor, startColor, 1f);
                shape = GeometryConverter.CreateTriangle(topLeft, center, topRight);
                shape.AddSegment(edge);
                shapes.Add(shape);
                // Right triangle, with a horizontal line from the top-right corner leftward to the
                // top edge's midpoint.
                edge = new EdgeLine(new PointF(bounds.Right, bounds.Top), new PointF(center.X, bounds.Top), endColor, startColor, 1f);
                shape = GeometryConverter.CreateTriangle(topRight, center, bottomRight);
                shape.AddSegment(edge);
                shapes.Add(shape);
                // Bottom triangle, with a vertical line from the bottom-right corner up to (Right,
                // center.Y).
                edge = new EdgeLine(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Right, center.Y), endColor, startColor, 1f);
                shape = GeometryConverter.CreateTriangle(bottomRight, center, bottomLeft);
                shape.AddSegment(edge);
                shapes.Add(shape);
                break;
            case ColorMode2.FromCorner:
                // No shapes are made for this mode, so the list returns empty.
                break;
            case ColorMode2.Horizontal:
                switch (variant)
                {
                    case 1:
                        // The line runs down the left edge from top to bottom, so the colors
                        // change with vertical position.
                        edge = new EdgeLine(bounds.Location, new PointF(bounds.Left, bounds.Bottom), startColor, endColor, 1f);
                        shape = GeometryConverter.CreateShape(bounds);
                        shape.AddSegment(edge);
                        shapes.Add(shape);
                        break;
                    case 2:
                        // Reversed line, bottom to top.
                        edge = new EdgeLine(new PointF(bounds.Left, bounds.Bottom), bounds.Location, startColor, endColor, 1f);
                        shape = GeometryConverter.CreateShape(bounds);
                        shape.AddSegment(edge);
                        shapes.Add(shape);
                        break;
                    case 3:
                        // Splits at the horizontal midline. The top half's line runs from the top
                        // down to Top + Height/2, and the bottom half's line runs from the bottom
                        // up to it, so both give startColor at the outer edges. With Top 0 and
                        // Height 10, both end at y = 5.
                        edge = new EdgeLine(bounds.Location, new PointF(bounds.Left, bounds.Top + bounds.Height / 2f), startColor, endColor, 1f);
                        shape = GeometryConverter.CreateShape(new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height / 2f)));
                        shape.AddSegment(edge);
                        shapes.Add(shape);
                        edge = new EdgeLine(new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Left, bounds.Top + bounds.Height / 2f), startColor, endColor, 1f);
                        shape = GeometryConverter.CreateShape(new RectangleF(bounds.Left, bounds.Top + bounds.Height / 2f, bounds.Width, bounds.Height / 2f));
                        shape.AddSegment(edge);
                        shapes.Add(shape);
                        break;
                }
                break;
            case ColorMode2.Vertical:
                switch (variant)
                {
                    case 1:
                        // The line runs along the top edge from left to right, so the colors
                        // change across the width.
                        edge = new EdgeLine(bounds.Location, new PointF(bounds.Right, bounds.Top), startColor, endColor, 1f);
                        shape = GeometryConverter.CreateShape(bounds);
                        shape.AddSegment(edge);
                        shapes.Add(shape);
                        break;
                    case 2:
                        // Reversed line, right to left.
                        edge = new EdgeLine(new PointF(bounds.Right, bounds.Top), bounds.Location, startColor, endColor, 1f);
                        shape = GeometryConverter.CreateShape(bounds);
                        shape.AddSegment(edge);
                        shapes.Add(shape);
                        break;
                    case 3:
                        // Right - Width/2 is the horizontal center; with Left 0 and Width 8 it is
                        // 4. The left half gets a line from the left edge to it, and the right
                        // half gets one from the right edge.
                        edge = new EdgeLine(bounds.Location, new PointF(bounds.Right - bounds.Width / 2f, bounds.Top), startColor, endColor, 1f);
                        shape = GeometryConverter.CreateShape(new RectangleF(bounds.Left, bounds.Top, bounds.Width / 2f, bounds.Height));
                        shape.AddSegment(edge);
                        shapes.Add(shape);
                        edge = new EdgeLine(new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right - bounds.Width / 2f, bounds.Top), startColor, endColor, 1f);
                        shape = GeometryConverter.CreateShape(new RectangleF(bounds.Left + bounds.Width / 2f, bounds.Top, bounds.Width / 2f, bounds.Height));
                        shape.AddSegment(edge);
                        shapes.Add(shape);
                        break;
                }
                break;
        }
        return shapes;
    }
}
