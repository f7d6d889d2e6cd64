/*
 * Computes the smallest axis-aligned rectangle that covers everything drawn through this canvas,
 * without drawing anything. The drawing overrides reduce each shape to a few key points: line and
 * polygon vertices, two rectangle corners, arc endpoints plus ellipse edge midpoints, or text box
 * corners. Apart from text, those points go through the object from ila().qws().qvh() and then
 * widen four shared running extremes by half the current pen width. GetBounds reads those extremes
 * at any time. Several other overrides throw InvalidOperationException instead of measuring.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class BoundsTrackingRenderer : GraphicsCanvas
{
    /// <summary>
    /// The minimums start at float.MaxValue and the maximums at -float.MaxValue, so the first
    /// AddPoint replaces all four. Until then GetBounds returns an inverted rectangle with negative
    /// width and height.
    /// </summary>
    private float maxY = -float.MaxValue;
    private float minX = float.MaxValue;
    private float maxX = -float.MaxValue;
    private float minY = float.MaxValue;

    internal BoundsTrackingRenderer(RenderContext3 context, bool flag) : base(context, flag) { }

    [SpecialName]
    internal RectangleF GetBounds() { return RectangleF.FromLTRB(minX, minY, maxX, maxY); }

    /// <summary>
    /// Text is measured through AddTextBounds, which does not add the pen half width.
    /// </summary>
    internal override void __n6b86b273ff34fce19d6b804e(PointF origin, string text,
     SizeF[] charSizes, GdiGraphicsMode graphicsMode, float firstValue, float secondValue) { AddTextBounds(origin, text, charSizes, graphicsMode, firstValue, secondValue); }
    internal override void __n6b86b273ff34fce19d6b804e(PointF point, ColorValue color) { AddTransformedPoint(point, GetHalfPenWidth()); }
    /// <summary>
    /// Measures a two-point segment from the point returned by ila().qwr() to the given point, so
    /// both ends widen the bounds.
    /// </summary>
    internal override void __n6b86b273ff34fce19d6b804e(PointF point) { AddTransformedPoints(new PointF[] { ila().qwr(), point }, GetHalfPenWidth()); }

    internal override void __n4e07408562bedb8b60ce05c1(RectangleF rect) { AddRectangle(rect); }

    internal override void __nd4735e3a265e16eee03f5971(RectangleF rect) { AddRectangle(rect); }

    internal override void __n6b86b273ff34fce19d6b804e(RectangleF rect) { AddRectangle(rect); }

    /// <summary>
    /// Only the region's bounding rectangle is used. The pen and brush arguments are ignored, apart
    /// from the pen width that AddRectangle reads from qvk().
    /// </summary>
    internal override void __n6b86b273ff34fce19d6b804e(RegionObject region, DrawingPen pen, BrushRecord brush) { AddRectangle(region.Bounds()); }

    internal override void __n4e07408562bedb8b60ce05c1(PointF[] points) { AddTransformedPoints(points, GetHalfPenWidth()); }
    internal override void __n6b86b273ff34fce19d6b804e(PointF[] points) { AddTransformedPoints(points, GetHalfPenWidth()); }
    internal override void __n6b86b273ff34fce19d6b804e(PointF[][] polygons) { AddTransformedPolygons(polygons, GetHalfPenWidth()); }

    internal override void __nd4735e3a265e16eee03f5971(PointF[] points) { AddTransformedPoints(points, GetHalfPenWidth()); }
    internal override void __nd4735e3a265e16eee03f5971(PointF[][] polygons) { AddTransformedPolygons(polygons, GetHalfPenWidth()); }

    internal override void __n4e07408562bedb8b60ce05c1(RectangleF bounds, PointF start, PointF end) { AddArc(bounds, start, end); }
    internal override void __n4b227777d4dd1fc61c6f884f(
     RectangleF rect) { AddRectangle(rect); }
    internal override void __nd4735e3a265e16eee03f5971(RectangleF bounds, PointF start, PointF end) { AddArc(bounds, start, end); }
    internal override void __n6b86b273ff34fce19d6b804e(RectangleF bounds, PointF start, PointF end) { AddArc(bounds, start, end); }

    /// <summary>
    /// The corner size is ignored, so a rounded rectangle is measured like its plain bounding
    /// rectangle.
    /// </summary>
    internal override void __n6b86b273ff34fce19d6b804e(RectangleF rect, SizeF cornerSize) { AddRectangle(rect); }
    /// <summary>
    /// For images, only the destination rectangle counts. The source rectangle and image bytes do
    /// not affect the bounds.
    /// </summary>
    internal override void __n6b86b273ff34fce19d6b804e(RectangleF sourceRect, RectangleF destinationRect, byte[] imageData) { AddRectangle(destinationRect); }
    /// <summary>
    /// This image overload, the parameterless overrides and the mode setters below all throw
    /// through ThrowNotEnoughObjects rather than measuring.
    /// </summary>
    internal override void __n6b86b273ff34fce19d6b804e(
     RectangleF sourceRect, RectangleF destinationRect, TransformMatrix matrix, byte[] imageData) { ThrowNotEnoughObjects(); }

    internal override void __n4b227777d4dd1fc61c6f884f() { ThrowNotEnoughObjects(); }

    internal override void __nd4735e3a265e16eee03f5971() { ThrowNotEnoughObjects(); }

    internal override void __ne7f6c011776e8db7cd330b54() { ThrowNotEnoughObjects(); }

    internal override void __n6b86b273ff34fce19d6b804e() { ThrowNotEnoughObjects(); }

    internal override void __n4e07408562bedb8b60ce05c1() { ThrowNotEnoughObjects(); }

    internal override void __n7902699be42c8a8e46fbbb45() { ThrowNotEnoughObjects(); }

    internal override void __nef2d127de37b942baad06145() { ThrowNotEnoughObjects(); }

    internal override void __n6b86b273ff34fce19d6b804e(GdiRegionMode mode) { ThrowNotEnoughObjects(); }
    internal override void __n6b86b273ff34fce19d6b804e(GdiFillMode mode) { ThrowNotEnoughObjects(); }
    /// <summary>
    /// The bool setter has no effect on the tracked bounds.
    /// </summary>
    public override void __n6b86b273ff34fce19d6b804e(bool value) { }

    private static void ThrowNotEnoughObjects() { throw new InvalidOperationException("Not enough GDI objects to cache the necessary drawing features.\r\nPlease call Reset method of MetafilePlayer."); }

    /// <summary>
    /// Builds the text's box from (0,0) to (width, height) and maps its four corners with the
    /// matrix from qvr. Because of that mapping, rotated or skewed text still yields every corner
    /// of its box. The corners are added with AddPoints and a half width of 0. They skip the qvh()
    /// step and the pen width used for other shapes.
    /// </summary>
    private void AddTextBounds(PointF origin, string text, SizeF[] charSizes, GdiGraphicsMode graphicsMode, float firstValue, float secondValue)
    {
        // Without per-character sizes, qvr(text) supplies the size. Otherwise the sizes are summed
        // by SumSizes.
        SizeF size = (charSizes == null) ? ila().qws().qvr(text) : SumSizes(charSizes);
        TransformMatrix matrix = ila().qws().qvr(origin, size, graphicsMode, firstValue, secondValue);
        PointF[] corners = new PointF[4];
        corners[0] = new PointF(0F, 0);
        corners[1] = new PointF(size.Width, 0);
        corners[2] = new PointF(0, size.Height);
        corners[3] = new PointF(size.Width, size.Height);
        // The corners are read back after akpo, so the measured points are whatever the array
        // holds once akpo has run.
        matrix.akpo(corners);
        AddPoints(corners, 0);
    }

    /// <summary>
    /// SizeF addition adds both components, so width and height are each summed, and qvn().yiv() is
    /// then added to the height. For example, sizes (5,10) and (7,10) give (12, 20 + yiv()).
    /// </summary>
    private SizeF SumSizes(SizeF[] sizes)
    {
        SizeF total = new SizeF(0, 0);
        for (int index = 0; index < sizes.Length; index++)
            total += sizes[index];
        return new SizeF(total.Width, total.Height + ila().qws().qvn().yiv());
    }

    /// <summary>
    /// Only the top-left corner (X,Y) and the opposite corner (X+Width, Y+Height) are measured. For
    /// example, rect (10,20,30,40) contributes (10,20) and (40,60), each widened by the pen half
    /// width.
    /// </summary>
    private void AddRectangle(RectangleF rect) { AddTransformedPoints(new PointF[] {
 new PointF(rect.X, rect.Y), new PointF(rect.X + rect.Width, rect.Y + rect.Height) }, GetHalfPenWidth()); }

    /// <summary>
    /// Covers an elliptical arc by adding its two endpoints, then any of the four edge midpoints of
    /// the bounding box that the code assigns to the quadrant boundaries between start and end.
    /// Quadrants are numbered around the centre, and each boundary in the order 1→2→3→4→1 has one
    /// midpoint. 1→2 adds the top (center.X, topLeft.Y), 2→3 the left (topLeft.X, center.Y), 3→4
    /// the bottom (center.X, bottomRight.Y) and 4→1 the right (bottomRight.X, center.Y). All
    /// boundaries from the start quadrant up to the end quadrant are added.
    /// </summary>
    private void AddArc(RectangleF bounds, PointF start, PointF end)
    {
        float halfWidth = GetHalfPenWidth();
        // The endpoints are added before start and end are overwritten with centre-relative values
        // below.
        AddTransformedPoints(new PointF[] { start, end }, halfWidth);
        PointF topLeft = new PointF(bounds.X, bounds.Y);
        PointF bottomRight = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
        PointF center = new PointF((topLeft.X + bottomRight.X) / 2, (topLeft.Y + bottomRight.Y) / 2);
        // Quadrants are taken relative to the ellipse centre, so only the signs of these offsets
        // matter.
        start = new PointF(start.X - center.X, start.Y - center.Y);
        end = new PointF(end.X - center.X, end.Y - center.Y);
        int startQuadrant = GetQuadrant(start);
        int endQuadrant = GetQuadrant(end);

        switch (startQuadrant)
        {
            case 1:
                {
                    switch (endQuadrant)
                    {
                        case 1:
                            {
                                // When both points lie in the same quadrant and the end comes
                                // before the start by this test, only the endpoints count. For
                                // example, start (5,2) and end (3,1) return here. Otherwise the
                                // arc is taken to wrap all the way round, and all four midpoints
                                // are added.
                                if (end.X < start.X && end.Y < start.Y)
                                    return;
                                AddTransformedPoint(new PointF(bottomRight.X, center.Y), halfWidth);
                                AddTransformedPoint(new PointF(center.X, bottomRight.Y), halfWidth);
                                AddTransformedPoint(new PointF(topLeft.X, center.Y), halfWidth);
                                AddTransformedPoint(new PointF(center.X, topLeft.Y), halfWidth);
                                return;
                            }

                        case 2:
                            {
                                // From quadrant 1 to 2 the only boundary passed is 1→2, hence only
                                // the top midpoint.
                                AddTransformedPoint(new PointF(center.X, topLeft.Y), halfWidth);
                                return;
                            }

                        case 3:
                            {
                                AddTransformedPoint(new PointF(topLeft.X, center.Y), halfWidth);
                                AddTransformedPoint(new PointF(center.X, topLeft.Y), halfWidth);
                                return;
                            }

                        case 4:
                            {
                                AddTransformedPoint(new PointF(center.X, bottomRight.Y), halfWidth);
                                AddTransformedPoint(new PointF(topLeft.X, center.Y), halfWidth);
                                AddTransformedPoint(new PointF(center.X, topLeft.Y), halfWidth);
                                return;
                            }
                    }
                }
                break;

            case 2:
                {
                    switch (endQuadrant)
                    {
                        case 1:
                            {
                                // From 2 back to 1 the boundaries 2→3, 3→4 and 4→1 are passed,
                                // giving the left, bottom and right midpoints.
                                AddTransformedPoint(new PointF(bottomRight.X, center.Y), halfWidth);
                                AddTransformedPoint(new PointF(center.X, bottomRight.Y), halfWidth);
                                AddTransformedPoint(new PointF(topLeft.X, center.Y), halfWidth);
                                return;
                            }

                        case 2:
                            {
                                // The same-quadrant test, mirrored for quadrant 2: if it holds,
                                // only the endpoints count, otherwise all four midpoints are
                                // added.
                                if (end.X < start.X && end.Y > start.Y)
                                    return;
                                AddTransformedPoint(new PointF(center.X, topLeft.Y), halfWidth);
                                AddTransformedPoint(new PointF(bottomRight.X, center.Y), halfWidth);
                                AddTransformedPoint(new PointF(center.X, bottomRight.Y), halfWidth);
                                AddTransformedPoint(new PointF(topLeft.X, center.Y), halfWidth);
                                return;
                            }

                        case 3:
                            {
                                AddTransformedPoint(new PointF(topLeft.X, center.Y), halfWidth);
                                return;
                            }

                        case 4:
                            {
                                AddTransformedPoint(new PointF(center.X, bottomRight.Y), halfWidth);
                                AddTransformedPoint(new PointF(topLeft.X, center.Y), halfWidth);
                                return;
                            }
                    }
                }
                break;

            case 3:
                {
                    switch (endQuadrant)
                    {
                        case 1:
                            {
                                AddTransformedPoint(new PointF(bottomRight.X, center.Y), halfWidth);
                                AddTransformedPoint(new PointF(center.X, bottomRight.Y), halfWidth);
                                return;
                            }

                        case 2:
                            {
                                AddTransformedPoint(new PointF(center.X, topLeft.Y), halfWidth);
                                AddTransformedPoint(new PointF(bottomRight.X, center.Y), halfWidth);
                                AddTransformedPoint(new PointF(center.X, bottomRight.Y), halfWidth);
                                return;
                            }

                        case 3:
                            {
                                // The same-quadrant test for quadrant 3.
                                if (end.X > start.X && end.Y > start.Y)
                                    return;
                                AddTransformedPoint(new PointF(topLeft.X, center.Y), halfWidth);
                                AddTransformedPoint(new PointF(center.X, topLeft.Y), halfWidth);
                                AddTransformedPoint(new PointF(bottomRight.X, center.Y), halfWidth);
                                AddTransformedPoint(new PointF(center.X, bottomRight.Y), halfWidth);
                                return;
                            }

                        case 4:
                            {
                                AddTransformedPoint(new PointF(center.X, bottomRight.Y), halfWidth);
                                return;
                            }
                    }
                }
                break;

            case 4:
                {
                    switch (endQuadrant)
                    {
                        case 1:
                            {
                                AddTransformedPoint(new PointF(bottomRight.X, center.Y), halfWidth);
                                return;
                            }

                        case 2:
                            {
                                AddTransformedPoint(new PointF(center.X, topLeft.Y), halfWidth);
                                AddTransformedPoint(new PointF(bottomRight.X, center.Y), halfWidth);
                                return;
                            }

                        case 3:
                            {
                                AddTransformedPoint(new PointF(topLeft.X, center.Y), halfWidth);
                                AddTransformedPoint(new PointF(center.X, topLeft.Y), halfWidth);
                                AddTransformedPoint(new PointF(bottomRight.X, center.Y), halfWidth);
                                return;
                            }

                        case 4:
                            {
                                // The same-quadrant test for quadrant 4.
                                if (end.X > start.X && end.Y < start.Y)
                                    return;
                                AddTransformedPoint(new PointF(center.X, bottomRight.Y), halfWidth);
                                AddTransformedPoint(new PointF(topLeft.X, center.Y), halfWidth);
                                AddTransformedPoint(new PointF(center.X, topLeft.Y), halfWidth);
                                AddTransformedPoint(new PointF(bottomRight.X, center.Y), halfWidth);
                                return;
                            }
                    }
                }
                break;
        }
        // GetQuadrant returns only 1 to 4, and every inner case returns, so the code never reaches
        // this throw.
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Classifies a centre-relative point into quadrant 1, 2, 3 or 4. For x &gt; 0, y &gt;= 0 gives
    /// 1 and y &lt; 0 gives 4. For x &lt; 0, y &gt; 0 gives 2 and otherwise 3. Examples: (3,0) is 1
    /// and (-3,0) is 3.
    /// </summary>
    private static int GetQuadrant(PointF point)
    {
        if (point.X > 0f)
            return ((point.Y >= 0f) ? 1 : 4);
        else if (point.X < 0f)
            return ((point.Y > 0f) ? 2 : 3);
        // Points on the vertical axis go to 2 when y > 0 and otherwise to 4, so the centre (0,0)
        // counts as quadrant 4.
        if (point.Y > 0f)
            return 2;
        return 4;
    }

    /// <summary>
    /// Without a pen from qvk() the half width is 0. Otherwise it is yhk() / 2, so a width of 4
    /// widens a point at (10,10) to cover 8..12 on both axes.
    /// </summary>
    private float GetHalfPenWidth()
    {
        DrawingPen pen = ila().qws().qvk();
        return ((pen == null) ? 0F : pen.yhk() / 2F);
    }

    /// <summary>
    /// The point is wrapped in a one-element array because qvh()'s method takes an array. The entry
    /// is read back after the call, and that value is what gets measured.
    /// </summary>
    internal void AddTransformedPoint(PointF point, float halfWidth)
    {
        PointF[] points = new PointF[1];
        points[0] = point;
        ila().qws().qvh().__n6b86b273ff34fce19d6b804e(points);
        point = points[0];
        AddPoint(point, halfWidth);
    }

    internal void AddTransformedPoints(PointF[] points, float halfWidth)
    {
        // The array is handed to qvh()'s method before its entries are read, so the bounds reflect
        // the entries as they stand after that call.
        ila().qws().qvh().__n6b86b273ff34fce19d6b804e(points);
        for (int i = 0; i < points.Length; i++)
            AddPoint(points[i], halfWidth);
    }
    /// <summary>
    /// Each polygon goes through the same pass as a single point list. An empty outer array adds
    /// nothing.
    /// </summary>
    internal void AddTransformedPolygons(PointF[][] polygons, float halfWidth) { for (int i = 0; i < polygons.Length; i++) AddTransformedPoints(polygons[i], halfWidth); }
    internal void AddPoints(PointF[] points, float halfWidth) { for (int i = 0; i < points.Length; i++) AddPoint(points[i], halfWidth); }

    /// <summary>
    /// Widens the running extremes by the point plus or minus halfWidth. For example, point (10,5)
    /// with halfWidth 1 can lower minX to 9 and minY to 4, and raise maxX to 11 and maxY to 6.
    /// </summary>
    private void AddPoint(PointF point, float halfWidth)
    {
        minX = Math.Min(minX, point.X - halfWidth);
        minY = Math.Min(minY, point.Y - halfWidth);
        maxX = Math.Max(maxX, point.X + halfWidth);
        maxY = Math.Max(maxY, point.Y + halfWidth);
    }
}
