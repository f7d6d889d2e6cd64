/*
 * Builds the outline of a rectangle with one rounded corner and one diagonally cut corner.
 * ShapeContext.acwe picks the pair: 1 rounds top-left and cuts top-right, 2 cuts bottom-right and
 * rounds bottom-left, 3 rounds bottom-right and cuts bottom-left, 4 rounds top-right and cuts
 * top-left. Both the round radius and the cut length are fractions of the shorter side, a fixed
 * 16% when ShapeContext.acwr is null, otherwise read from the first two entries of its lop list.
 * With the list, a zero size drops that corner's feature, and with both zero the result is a plain
 * rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedCornerRectShape : ShapeBase
{
    internal RoundedCornerRectShape(Canvas context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }

    /// <summary>
    /// Arcs and lines go into one figure in clockwise screen order, and GraphicsPath joins each new
    /// segment to the end of the previous one. A side running from an arc's end to the next line's
    /// start is therefore drawn without its own AddLine, and the final CloseFigure supplies the
    /// last side back to the figure's first point.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float roundSize;
        float cutSize;
        float diameter;
        PointF[] pointFArray;
        GraphicsPath graphicsPath;
        RectangleF arcBounds;
        int corner;
        roundSize = 0f;
        cutSize = 0f;
        diameter = 0f;
        // Six slots hold the four square corners plus one extra vertex for each of the two shaped
        // corners; branches with a single shaped corner fill five.
        pointFArray = new PointF[6];
        graphicsPath = new GraphicsPath();
        if (ShapeContext.acwr == null)
        {
            // Default sizing: for bounds 200x50 the shorter side is 50, so roundSize = cutSize = 8
            // and the arc square is 16 units wide.
            roundSize = Math.Min(bounds.Width, bounds.Height) * 0.16f;
            cutSize = Math.Min(bounds.Width, bounds.Height) * 0.16f;
            diameter = roundSize * 2f;
            // The arc square starts at the top-left of the bounds; cases that round another corner
            // move it by setting X to Right - diameter and/or Y to Bottom - diameter.
            arcBounds = new RectangleF(bounds.Location, new SizeF(diameter, diameter));
            corner = ShapeContext.acwe;
            // A value of acwe other than 1 to 4 matches no case, so this branch adds no segments.
            switch (corner)
            {
                case 1:
                    {
                        pointFArray[0] = new PointF(roundSize + bounds.X, bounds.Y);
                        pointFArray[1] = new PointF(bounds.Right - cutSize, bounds.Y);
                        pointFArray[2] = new PointF(bounds.Right, cutSize + bounds.Y);
                        pointFArray[3] = new PointF(bounds.Right, bounds.Bottom);
                        pointFArray[4] = new PointF(bounds.X, bounds.Bottom);
                        pointFArray[5] = new PointF(bounds.X, roundSize + bounds.Y);
                        // The 180° to 270° arc runs from (X, Y+roundSize) to (X+roundSize, Y); its
                        // end joins the next line, which cuts the top-right corner from
                        // (Right-cutSize, Y) to (Right, Y+cutSize).
                        graphicsPath.AddArc(arcBounds, 180f, 90f);
                        graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
                        graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
                        // Ends at the bottom-left corner; CloseFigure then draws the left side up
                        // to the arc's start.
                        graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
                        break;
                    }
                case 2:
                    {
                        pointFArray[0] = new PointF(bounds.X, bounds.Y);
                        pointFArray[1] = new PointF(bounds.Right, bounds.Y);
                        pointFArray[2] = new PointF(bounds.Right, bounds.Bottom - cutSize);
                        pointFArray[3] = new PointF(bounds.Right - cutSize, bounds.Bottom);
                        pointFArray[4] = new PointF(roundSize + bounds.X, bounds.Bottom);
                        pointFArray[5] = new PointF(bounds.X, bounds.Bottom - roundSize);
                        // Top and right sides, then the diagonal across the bottom-right corner.
                        graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
                        graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
                        graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
                        // With the square moved to the bottom-left, the 90° to 180° arc starts at
                        // (X+roundSize, Bottom), joined from the cut's end, and stops at (X,
                        // Bottom-roundSize); CloseFigure runs the left side up to (X, Y).
                        arcBounds.Y = bounds.Bottom - diameter;
                        graphicsPath.AddArc(arcBounds, 90f, 90f);
                        break;
                    }
                case 3:
                    {
                        pointFArray[0] = new PointF(bounds.X, bounds.Y);
                        pointFArray[1] = new PointF(bounds.Right, bounds.Y);
                        pointFArray[2] = new PointF(bounds.Right, bounds.Bottom - roundSize);
                        pointFArray[3] = new PointF(bounds.Right - roundSize, bounds.Bottom);
                        pointFArray[4] = new PointF(cutSize + bounds.X, bounds.Bottom);
                        pointFArray[5] = new PointF(bounds.X, bounds.Bottom - cutSize);
                        graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
                        // With the square at the bottom-right, the 0° to 90° arc starts at (Right,
                        // Bottom-roundSize), so the join from the top edge's end forms the right
                        // side.
                        arcBounds.X = bounds.Right - diameter;
                        arcBounds.Y = bounds.Bottom - diameter;
                        graphicsPath.AddArc(arcBounds, 0f, 90f);
                        // The join from the arc's end at (Right-roundSize, Bottom) forms the
                        // bottom edge, this line cuts the bottom-left corner, and the next climbs
                        // the left side to (X, Y).
                        graphicsPath.AddLine(pointFArray[4], pointFArray[5]);
                        graphicsPath.AddLine(pointFArray[5], pointFArray[0]);
                        break;
                    }
                case 4:
                    {
                        pointFArray[0] = new PointF(cutSize + bounds.X, bounds.Y);
                        pointFArray[1] = new PointF(bounds.Right - roundSize, bounds.Y);
                        pointFArray[2] = new PointF(bounds.Right, roundSize + bounds.Y);
                        pointFArray[3] = new PointF(bounds.Right, bounds.Bottom);
                        pointFArray[4] = new PointF(bounds.X, bounds.Bottom);
                        pointFArray[5] = new PointF(bounds.X, cutSize + bounds.Y);
                        // The 270° to 360° arc goes from (Right-roundSize, Y) to (Right,
                        // Y+roundSize); the next line starts at the bottom-right, so the join
                        // draws the right side.
                        arcBounds.X = bounds.Right - diameter;
                        graphicsPath.AddArc(arcBounds, 270f, 90f);
                        graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
                        graphicsPath.AddLine(pointFArray[4], pointFArray[5]);
                        // The diagonal across the top-left ends at (X+cutSize, Y); CloseFigure
                        // finishes the top edge back to the arc's start.
                        graphicsPath.AddLine(pointFArray[5], pointFArray[0]);
                        break;
                    }
            }
        }
        else
        {
            // An empty list sets both sizes to zero, which leads to the plain rectangle at the end
            // of this branch.
            if (ShapeContext.acwr.lop.Count <= 0)
            {
                roundSize = 0f;
                cutSize = 0f;
            }
            else
            {
                // List values are scaled by 100000, so 16000 means 16% of the shorter side: for
                // bounds 200x50 and lop [25000, 10000], roundSize = 50 * 25000 / 100000 = 12.5 and
                // cutSize = 5.
                roundSize = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(ShapeContext.acwr.lop[0]) / 100000f;
                // A list with only one entry takes the default 16% for the second value.
                cutSize = Math.Min(bounds.Width, bounds.Height) * (ShapeContext.acwr.lop.Count > 1 ? Convert.ToSingle(ShapeContext.acwr.lop[1]) : 16000f) / 100000f;
            }
            diameter = roundSize * 2f;
            arcBounds = new RectangleF(bounds.Location, new SizeF(diameter, diameter));
            // The exact zero tests pick one of four layouts: both features, cut only, round only,
            // or neither; for each acwe value the rounded and cut corners stay at the same places
            // in every layout.
            if (roundSize != 0f && cutSize != 0f)
            {
                // Same six-point layouts and segment order as the default branch, now sized from
                // the list.
                corner = ShapeContext.acwe;
                switch (corner)
                {
                    case 1:
                        {
                            pointFArray[0] = new PointF(roundSize + bounds.X, bounds.Y);
                            pointFArray[1] = new PointF(bounds.Right - cutSize, bounds.Y);
                            pointFArray[2] = new PointF(bounds.Right, cutSize + bounds.Y);
                            pointFArray[3] = new PointF(bounds.Right, bounds.Bottom);
                            pointFArray[4] = new PointF(bounds.X, bounds.Bottom);
                            pointFArray[5] = new PointF(bounds.X, roundSize + bounds.Y);
                            graphicsPath.AddArc(arcBounds, 180f, 90f);
                            graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
                            graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
                            graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
                            break;
                        }
                    case 2:
                        {
                            pointFArray[0] = new PointF(bounds.X, bounds.Y);
                            pointFArray[1] = new PointF(bounds.Right, bounds.Y);
                            pointFArray[2] = new PointF(bounds.Right, bounds.Bottom - cutSize);
                            pointFArray[3] = new PointF(bounds.Right - cutSize, bounds.Bottom);
                            pointFArray[4] = new PointF(roundSize + bounds.X, bounds.Bottom);
                            pointFArray[5] = new PointF(bounds.X, bounds.Bottom - roundSize);
                            graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
                            graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
                            graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
                            arcBounds.Y = bounds.Bottom - diameter;
                            graphicsPath.AddArc(arcBounds, 90f, 90f);
                            break;
                        }
                    case 3:
                        {
                            pointFArray[0] = new PointF(bounds.X, bounds.Y);
                            pointFArray[1] = new PointF(bounds.Right, bounds.Y);
                            pointFArray[2] = new PointF(bounds.Right, bounds.Bottom - roundSize);
                            pointFArray[3] = new PointF(bounds.Right - roundSize, bounds.Bottom);
                            pointFArray[4] = new PointF(cutSize + bounds.X, bounds.Bottom);
                            pointFArray[5] = new PointF(bounds.X, bounds.Bottom - cutSize);
                            graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
                            arcBounds.X = bounds.Right - diameter;
                            arcBounds.Y = bounds.Bottom - diameter;
                            graphicsPath.AddArc(arcBounds, 0f, 90f);
                            graphicsPath.AddLine(pointFArray[4], pointFArray[5]);
                            graphicsPath.AddLine(pointFArray[5], pointFArray[0]);
                            break;
                        }
                    case 4:
                        {
                            pointFArray[0] = new PointF(cutSize + bounds.X, bounds.Y);
                            pointFArray[1] = new PointF(bounds.Right - roundSize, bounds.Y);
                            pointFArray[2] = new PointF(bounds.Right, roundSize);
                            pointFArray[3] = new PointF(bounds.Right, bounds.Bottom);
                            pointFArray[4] = new PointF(bounds.X, bounds.Bottom);
                            pointFArray[5] = new PointF(bounds.X, cutSize + bounds.Y);
                            arcBounds.X = bounds.Right - diameter;
                            graphicsPath.AddArc(arcBounds, 270f, 90f);
                            graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
                            graphicsPath.AddLine(pointFArray[4], pointFArray[5]);
                            graphicsPath.AddLine(pointFArray[5], pointFArray[0]);
                            break;
                        }
                }
            }
            else if (roundSize == 0f && cutSize != 0f)
            {
                corner = ShapeContext.acwe;
                // Case 1 cuts top-right, 2 bottom-right, 3 bottom-left and 4 top-left; the other
                // three corners stay square.
                switch (corner)
                {
                    case 1:
                        {
                            pointFArray[0] = new PointF(bounds.X, bounds.Y);
                            pointFArray[1] = new PointF(bounds.Right - cutSize, bounds.Y);
                            pointFArray[2] = new PointF(bounds.Right, cutSize + bounds.Y);
                            pointFArray[3] = new PointF(bounds.Right, bounds.Bottom);
                            pointFArray[4] = new PointF(bounds.X, bounds.Bottom);
                            break;
                        }
                    case 2:
                        {
                            pointFArray[0] = new PointF(bounds.X, bounds.Y);
                            pointFArray[1] = new PointF(bounds.Right, bounds.Y);
                            pointFArray[2] = new PointF(bounds.Right, bounds.Bottom - cutSize);
                            pointFArray[3] = new PointF(bounds.Right - cutSize, bounds.Bottom);
                            pointFArray[4] = new PointF(bounds.X, bounds.Bottom);
                            break;
                        }
                    case 3:
                        {
                            pointFArray[0] = new PointF(bounds.X, bounds.Y);
                            pointFArray[1] = new PointF(bounds.Right, bounds.Y);
                            pointFArray[2] = new PointF(bounds.Right, bounds.Bottom);
                            pointFArray[3] = new PointF(cutSize + bounds.X, bounds.Bottom);
                            pointFArray[4] = new PointF(bounds.X, bounds.Bottom - cutSize);
                            break;
                        }
                    case 4:
                        {
                            pointFArray[0] = new PointF(cutSize + bounds.X, bounds.Y);
                            pointFArray[1] = new PointF(bounds.Right, bounds.Y);
                            pointFArray[2] = new PointF(bounds.Right, bounds.Bottom);
                            pointFArray[3] = new PointF(bounds.X, bounds.Bottom);
                            pointFArray[4] = new PointF(bounds.X, cutSize + bounds.Y);
                            break;
                        }
                }
                // Every case lists its points clockwise from a start on the top edge, so this one
                // shared sequence of five lines draws each variant.
                graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
                graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
                graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
                graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
                graphicsPath.AddLine(pointFArray[4], pointFArray[0]);
            }
            else if (roundSize != 0f && cutSize == 0f)
            {
                corner = ShapeContext.acwe;
                switch (corner)
                {
                    case 1:
                        {
                            pointFArray[0] = new PointF(roundSize + bounds.X, bounds.Y);
                            pointFArray[1] = new PointF(bounds.Right, bounds.Y);
                            pointFArray[2] = new PointF(bounds.Right, bounds.Bottom);
                            pointFArray[3] = new PointF(bounds.X, bounds.Bottom);
                            pointFArray[4] = new PointF(bounds.X, roundSize + bounds.Y);
                            // The arc's end at (X+roundSize, Y) joins to (Right, Y) for the top
                            // edge; after the bottom edge, CloseFigure draws the left side up to
                            // (X, Y+roundSize).
                            graphicsPath.AddArc(arcBounds, 180f, 90f);
                            graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
                            graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
                            break;
                        }
                    case 2:
                        {
                            pointFArray[0] = new PointF(bounds.X, bounds.Y);
                            pointFArray[1] = new PointF(bounds.Right, bounds.Y);
                            pointFArray[2] = new PointF(bounds.Right, bounds.Bottom);
                            pointFArray[3] = new PointF(roundSize + bounds.X, bounds.Bottom);
                            pointFArray[4] = new PointF(bounds.X, bounds.Bottom - roundSize);
                            graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
                            graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
                            // The arc is joined from the bottom-right corner and ends at (X,
                            // Bottom-roundSize); CloseFigure returns up the left side.
                            arcBounds.Y = bounds.Bottom - diameter;
                            graphicsPath.AddArc(arcBounds, 90f, 90f);
                            break;
                        }
                    case 3:
                        {
                            pointFArray[0] = new PointF(bounds.X, bounds.Y);
                            pointFArray[1] = new PointF(bounds.Right, bounds.Y);
                            pointFArray[2] = new PointF(bounds.Right, bounds.Bottom - roundSize);
                            pointFArray[3] = new PointF(bounds.Right - roundSize, bounds.Bottom);
                            pointFArray[4] = new PointF(bounds.X, bounds.Bottom);
                            graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
                            // The arc starts at (Right, Bottom-roundSize), picking up the right
                            // side from the top edge's end; the bottom edge then runs to (X,
                            // Bottom).
                            arcBounds.X = bounds.Right - diameter;
                            arcBounds.Y = bounds.Bottom - diameter;
                            graphicsPath.AddArc(arcBounds, 0f, 90f);
                            graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
                            break;
                        }
                    case 4:
                        {
                            pointFArray[0] = new PointF(bounds.X, bounds.Y);
                            pointFArray[1] = new PointF(bounds.Right - roundSize, bounds.Y);
                            pointFArray[2] = new PointF(bounds.Right, roundSize + bounds.Y);
                            pointFArray[3] = new PointF(bounds.Right, bounds.Bottom);
                            pointFArray[4] = new PointF(bounds.X, bounds.Bottom);
                            // The join from the arc's end at (Right, Y+roundSize) down to (Right,
                            // Bottom) forms the right side; the last line climbs the left side and
                            // CloseFigure finishes the top edge to (Right-roundSize, Y).
                            arcBounds.X = bounds.Right - diameter;
                            graphicsPath.AddArc(arcBounds, 270f, 90f);
                            graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
                            graphicsPath.AddLine(pointFArray[4], pointFArray[0]);
                            break;
                        }
                }
            }
            else
            {
                // Reached when both sizes are zero; AddRectangle adds a complete closed figure.
                graphicsPath.AddRectangle(bounds);
            }
        }
        // Closes the open figure from the last segment back to its first point, supplying the side
        // each arc-based case leaves undrawn.
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
