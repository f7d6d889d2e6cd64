/*
 * Builds the outline of a rectangle with 45-degree corner cuts, for drawing by the ShapeRenderer7
 * base class. CreateBasePath picks a cut amount for each side from Shape.aorn (or 16% of the
 * shorter side when it is null) and uses Shape.aora to choose which side each amount applies to.
 * One of three point fillers then writes a hexagon or an octagon into a fixed array, and
 * AddOutline joins its corners into the path. Points are placed from bounds.X and bounds.Y, not
 * from the renderer's OriginalLeft and OriginalTop.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
internal class BeveledShape : ShapeRenderer7
{
    internal BeveledShape(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
    {
    }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        float firstInset = 0f;
        float secondInset = 0f;
        PointF[] hexagon = new PointF[6];
        PointF[] octagon = new PointF[8];
        GraphicsPath path = new GraphicsPath();
        // With no Shape.aorn, only one side is cut, and secondInset stays 0.
        if (Shape.aorn == null)
        {
            // For example, 200 by 100 bounds give an inset of 16.
            firstInset = Math.Min(bounds.Width, bounds.Height) * 0.16f;
            switch (Shape.aora)
            {
                case 1:
                case 4:
                    SetTopCut(hexagon, bounds, firstInset);
                    break;
                case 2:
                case 3:
                    SetBottomCut(hexagon, bounds, firstInset);
                    break;
            }
            AddOutline(path, hexagon);
        }
        else
        {
            if (Shape.aorn.ktl.Count > 0)
            {
                // Entries are scaled by 1/100000 of the shorter side, so 16000 on 200 by 100
                // bounds gives 16.
                firstInset = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
                // A second entry, when present, gives the second inset; otherwise it stays 0.
                if (Shape.aorn.ktl.Count > 1)
                    secondInset = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(Shape.aorn.ktl[1]) / 100000f;
            }
            // With one inset set, Shape.aora values 1 and 4 cut the top and 2 and 3 cut the
            // bottom.
            if (firstInset != 0f && secondInset == 0f)
            {
                switch (Shape.aora)
                {
                    case 1:
                    case 4:
                        SetTopCut(hexagon, bounds, firstInset);
                        break;
                    case 2:
                    case 3:
                        SetBottomCut(hexagon, bounds, firstInset);
                        break;
                }
                AddOutline(path, hexagon);
            }
            else if (firstInset == 0f && secondInset != 0f)
            {
                switch (Shape.aora)
                {
                    case 1:
                    case 4:
                        SetBottomCut(hexagon, bounds, secondInset);
                        break;
                    case 2:
                    case 3:
                        SetTopCut(hexagon, bounds, secondInset);
                        break;
                }
                AddOutline(path, hexagon);
            }
            else if (firstInset == 0f)
            {
                path.AddRectangle(bounds);
            }
            else
            {
                // Both insets are nonzero; for Shape.aora values 2 and 3 they swap, so the first
                // inset moves to the bottom.
                switch (Shape.aora)
                {
                    case 1:
                    case 4:
                        SetBothCuts(octagon, bounds, firstInset, secondInset);
                        break;
                    case 2:
                    case 3:
                        SetBothCuts(octagon, bounds, secondInset, firstInset);
                        break;
                }
                AddOutline(path, octagon);
            }
        }
        // Closes the figure so that fill and stroke treat the outline as one closed shape.
        path.CloseFigure();
        return path;
    }

    /// <summary>
    /// Cuts the two top corners and runs clockwise from the top edge; with bounds (0,0,100,50) and
    /// inset 8 it gives (8,0), (92,0), (100,8), (100,50), (0,50), (0,8).
    /// </summary>
    private static void SetTopCut(PointF[] points, RectangleF bounds, float inset)
    {
        points[0] = new PointF(inset + bounds.X, bounds.Y);
        points[1] = new PointF(bounds.Right - inset, bounds.Y);
        points[2] = new PointF(bounds.Right, inset + bounds.Y);
        points[3] = new PointF(bounds.Right, bounds.Bottom);
        points[4] = new PointF(bounds.X, bounds.Bottom);
        points[5] = new PointF(bounds.X, inset + bounds.Y);
    }

    /// <summary>
    /// Cuts the two bottom corners and keeps the top edge full width, again going clockwise.
    /// </summary>
    private static void SetBottomCut(PointF[] points, RectangleF bounds, float inset)
    {
        points[0] = new PointF(bounds.X, bounds.Y);
        points[1] = new PointF(bounds.Right, bounds.Y);
        points[2] = new PointF(bounds.Right, bounds.Bottom - inset);
        points[3] = new PointF(bounds.Right - inset, bounds.Bottom);
        points[4] = new PointF(inset + bounds.X, bounds.Bottom);
        points[5] = new PointF(bounds.X, bounds.Bottom - inset);
    }

    /// <summary>
    /// Fills eight points: topInset trims the top corners and bottomInset trims the bottom corners.
    /// </summary>
    private static void SetBothCuts(PointF[] points, RectangleF bounds, float topInset, float bottomInset)
    {
        points[0] = new PointF(topInset + bounds.X, bounds.Y);
        points[1] = new PointF(bounds.Right - topInset, bounds.Y);
        points[2] = new PointF(bounds.Right, topInset + bounds.Y);
        points[3] = new PointF(bounds.Right, bounds.Bottom - bottomInset);
        points[4] = new PointF(bounds.Right - bottomInset, bounds.Bottom);
        points[5] = new PointF(bottomInset + bounds.X, bounds.Bottom);
        points[6] = new PointF(bounds.X, bounds.Bottom - bottomInset);
        points[7] = new PointF(bounds.X, topInset + bounds.Y);
    }

    private static void AddOutline(GraphicsPath path, PointF[] points)
    {
        for (int i = 0; i < points.Length; i++)
        {
            // The modulo index links the last point back to the first, so a six-point array yields
            // six edges.
            path.AddLine(points[i], points[(i + 1) % points.Length]);
        }
    }
}
