/*
 * Computes the bounding rectangle of everything drawn on this surface by turning each drawing call
 * into points and widening four running extremes, without rendering anything. Rectangles,
 * ellipses, regions and images reduce to two corners; lines, polygons, Béziers and paths use their
 * given points; text uses the four corners of its measured box; arcs use their endpoints plus
 * whichever ellipse extremes the quadrant tables select. Except for text corners, points go
 * through hyt().prs().pqh() first, and ExtendBounds then pads them by half the current pen width.
 * The extremes only grow, so Bounds read after a series of calls covers all of them. Path
 * building, fill and region modes, and DrawImageRect throw InvalidOperationException.
 */
using System;
using System.Linq;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System.Windows;

internal class BoundsCalculator2 : IGraphicsSurface
{
    /// <summary>
    /// The minimums start at float.MaxValue and the maximums at float.MinValue, so the first point
    /// sets all four. Until then Bounds has a negative width and height.
    /// </summary>
    float xMax = float.MinValue, yMax = float.MinValue, xMin = float.MaxValue, yMin = float.MaxValue;
    #region Constructors

    internal BoundsCalculator2(MetafileImage player, bool drawToPlayer)
        : base(player, drawToPlayer)
    { }
    #endregion Constructors
    #region Methods

    /// <summary>
    /// Built from the running extremes with FromLTRB, so it reflects every point recorded so far,
    /// including pen padding.
    /// </summary>
    internal System.Drawing.RectangleF Bounds
    {
        get
        {
            return System.Drawing.RectangleF.FromLTRB(xMin, yMin, xMax, yMax);
        }
    }

    internal override void DrawString(System.Drawing.PointF p, string text, System.Drawing.SizeF[] ltrDistances, GdiGraphicsMode graphicsMode, float sizeRate, float shift)
    {
        this.AddTextBounds(p, text, ltrDistances, graphicsMode, sizeRate, shift);
    }

    /// <summary>
    /// Only the placement point is recorded, padded by half the pen width; the color does not
    /// affect the bounds.
    /// </summary>
    internal override void DrawImage(System.Drawing.PointF point, ArgbColor color)
    {
        this.DrawPoint(point, GetHalfPenWidth());
    }

    internal override void DrawLine(System.Drawing.PointF point)
    {
        float halfWidth = GetHalfPenWidth();
        // A line runs from the point returned by hyt().prr() to the target, so both ends are
        // recorded.
        this.DrawPointArray(new System.Drawing.PointF[] { hyt().prr(), point }, halfWidth);
    }

    internal override void DrawEllipse(System.Drawing.RectangleF rect)
    {
        AddRectangleBounds(rect);
    }

    internal override void DrawRectangle(System.Drawing.RectangleF rect)
    {
        AddRectangleBounds(rect);
    }

    internal override void DrawRectangleEdges(System.Drawing.RectangleF rect)
    {
        AddRectangleBounds(rect);
    }

    /// <summary>
    /// Only the region's own Bounds rectangle is used; the pen and brush arguments are ignored.
    /// </summary>
    internal override void DrawRegion(MfRegionRecord region, PenSettings pen, PsBrush brush)
    {
        AddRectangleBounds(region.Bounds);
    }

    /// <summary>
    /// The given points are recorded as they are, so control points count as well as end points.
    /// </summary>
    internal override void DrawBeziers(System.Drawing.PointF[] points)
    {
        this.DrawPointArray(points, GetHalfPenWidth());
    }

    internal override void DrawPolygon(System.Drawing.PointF[] points)
    {
        this.DrawPointArray(points, GetHalfPenWidth());
    }

    internal override void DrawPaths(System.Drawing.PointF[][] paths)
    {
        DrawPathArray(paths, GetHalfPenWidth());
    }

    internal override void DrawLines(System.Drawing.PointF[] points)
    {
        this.DrawPointArray(points, GetHalfPenWidth());
    }

    internal override void DrawLinesSet(System.Drawing.PointF[][] paths)
    {
        DrawPathArray(paths, GetHalfPenWidth());
    }

    internal override void DrawChord(System.Drawing.RectangleF rect, System.Drawing.PointF start, System.Drawing.PointF end)
    {
        AddArcBounds(rect, start, end);
    }

    internal override void StrokeRectangle(System.Drawing.RectangleF rect)
    {
        AddRectangleBounds(rect);
    }

    internal override void DrawLineClipped(System.Drawing.RectangleF rect, System.Drawing.PointF start, System.Drawing.PointF end)
    {
        AddArcBounds(rect, start, end);
    }

    internal override void DrawLineSegment(System.Drawing.RectangleF rect, System.Drawing.PointF start, System.Drawing.PointF end)
    {
        AddArcBounds(rect, start, end);
    }

    internal override void DrawRectangleSized(System.Drawing.RectangleF rect, System.Drawing.SizeF corner)
    {
        AddRectangleBounds(rect);
    }

    internal override void DrawImageRegion(System.Drawing.RectangleF source, System.Drawing.RectangleF destination, byte[] data)
    {
        AddRectangleBounds(destination);
    }

    internal override void DrawImageRect(System.Drawing.RectangleF source, System.Drawing.RectangleF destination, TransformMatrix matrix, byte[] data)
    {
        // This method, the path calls and the fill and region mode setters all throw, so a caller
        // must not send these records to this surface.
        ThrowUnsupported();
    }

    internal override void EndPath()
    {
        ThrowUnsupported();
    }

    internal override void StrokePath()
    {
        ThrowUnsupported();
    }

    internal override void ClosePath()
    {
        ThrowUnsupported();
    }

    internal override void BeginPath()
    {
        ThrowUnsupported();
    }

    internal override void FillPath()
    {
        ThrowUnsupported();
    }

    internal override void FlushPath()
    {
        ThrowUnsupported();
    }

    internal override void StrokeAndFillPath()
    {
        ThrowUnsupported();
    }

    internal override void SetRegionMode(GdiRegionMode mode)
    {
        ThrowUnsupported();
    }

    internal override void SetFillMode(GdiFillMode mode)
    {
        ThrowUnsupported();
    }

    /// <summary>
    /// Smoothing cannot change the computed bounds, so this override is empty.
    /// </summary>
    public override void SetSmoothing(bool smoothing)
    {
    }

    private static void ThrowUnsupported()
    {
        throw new InvalidOperationException();
    }

    /// <summary>
    /// The size comes from the per-character distances when they are given, and from
    /// hyt().prs().pqr(text) otherwise. The four corners of a box at the origin are then passed to
    /// the matrix from pqr(p, ...). They are recorded with zero padding and without the pqh call
    /// used for other shapes.
    /// </summary>
    private void AddTextBounds(System.Drawing.PointF p, string text, System.Drawing.SizeF[] ltrDistances, GdiGraphicsMode graphicsMode, float sizeRate, float shift)
    {
        System.Drawing.SizeF textSize;
        if (ltrDistances != null)
            textSize = GetTextSize(ltrDistances);
        else
            textSize = hyt().prs().pqr(text);

        TransformMatrix textRender = hyt().prs().pqr(p, textSize, graphicsMode, sizeRate, shift);
        System.Drawing.PointF[] fragments = new System.Drawing.PointF[]{
            new System.Drawing.PointF(0f, 0f),
            new System.Drawing.PointF(textSize.Width, 0f),
            new System.Drawing.PointF(0f, textSize.Height),
            new System.Drawing.PointF(textSize.Width, textSize.Height)};
        textRender.ahbe(fragments);
        DrawPathPoints(fragments, 0f);
    }

    /// <summary>
    /// Adds up both components of every distance. For example, {(5,0),(7,0)} gives (12,0), and
    /// pqn().wic() is then added to the height. An empty array gives (0, wic()).
    /// </summary>
    private System.Drawing.SizeF GetTextSize(System.Drawing.SizeF[] gdiDistances)
    {
        System.Drawing.SizeF size = new System.Drawing.SizeF(0f, 0f);
        for (int i = 0; i < gdiDistances.Length; i++)
        {
            size += gdiDistances[i];
        }

        return new System.Drawing.SizeF(size.Width, size.Height + hyt().prs().pqn().wic());
    }

    /// <summary>
    /// Only the top-left and bottom-right corners are recorded, after the pqh call and with pen
    /// padding.
    /// </summary>
    private void AddRectangleBounds(System.Drawing.RectangleF rect)
    {
        float halfWidth = GetHalfPenWidth();
        this.DrawPointArray(new System.Drawing.PointF[]{
            new System.Drawing.PointF(rect.X, rect.Y),
            new System.Drawing.PointF(rect.X + rect.Width, rect.Y + rect.Height)}, halfWidth);
    }

    /// <summary>
    /// Chords, clipped lines and line segments share this method. Both endpoints are always
    /// recorded. The endpoints are then made relative to the rectangle's centre so that their
    /// quadrants choose which of the four ellipse extremes (right, bottom, left, top) to add.
    /// Example: rect (0,0,100,50) has centre (50,25). A start of (90,40) becomes (40,15), which is
    /// quadrant 1. An end of (10,10) becomes (-40,-15), which is quadrant 3, so left (0,25) and top
    /// (50,0) are added.
    /// </summary>
    private void AddArcBounds(System.Drawing.RectangleF rect, System.Drawing.PointF start, System.Drawing.PointF end)
    {
        float halfWidth = GetHalfPenWidth();
        this.DrawPointArray(new System.Drawing.PointF[] { start, end }, halfWidth);

        System.Drawing.PointF topLeft = new System.Drawing.PointF(rect.X, rect.Y);
        System.Drawing.PointF bottomRight = new System.Drawing.PointF(rect.X + rect.Width, rect.Y + rect.Height);
        System.Drawing.PointF center = new System.Drawing.PointF((topLeft.X + bottomRight.X) / 2f, (topLeft.Y + bottomRight.Y) / 2f);
        // The extremes themselves stay in rectangle coordinates. Only the endpoint copies are
        // shifted, because they are used just for quadrant tests.
        start = new System.Drawing.PointF(start.X - center.X, start.Y - center.Y);
        end = new System.Drawing.PointF(end.X - center.X, end.Y - center.Y);

        System.Drawing.PointF right = new System.Drawing.PointF(bottomRight.X, center.Y);
        System.Drawing.PointF bottom = new System.Drawing.PointF(center.X, bottomRight.Y);
        System.Drawing.PointF left = new System.Drawing.PointF(topLeft.X, center.Y);
        System.Drawing.PointF top = new System.Drawing.PointF(center.X, topLeft.Y);

        int startQuadrant = GetQuadrant(start);
        int endQuadrant = GetQuadrant(end);

        switch (startQuadrant)
        {
            case 1:
                switch (endQuadrant)
                {
                    case 1:
                        // When both endpoints are in the same quadrant, the comparison decides
                        // between two cases. If it holds, only the endpoints count. Otherwise all
                        // four extremes are added, as for a sweep round the whole ellipse. The
                        // other same-quadrant cases below use the same rule with their own
                        // comparison directions.
                        if (end.X < start.X && end.Y < start.Y)
                            return;
                        this.DrawPoint(right, halfWidth);
                        this.DrawPoint(bottom, halfWidth);
                        this.DrawPoint(left, halfWidth);
                        this.DrawPoint(top, halfWidth);
                        return;
                    case 2:
                        this.DrawPoint(top, halfWidth);
                        return;
                    case 3:
                        this.DrawPoint(left, halfWidth);
                        this.DrawPoint(top, halfWidth);
                        return;
                    case 4:
                        this.DrawPoint(bottom, halfWidth);
                        this.DrawPoint(left, halfWidth);
                        this.DrawPoint(top, halfWidth);
                        return;
                    default:
                        throw new InvalidOperationException();
                }
            case 2:
                switch (endQuadrant)
                {
                    case 1:
                        this.DrawPoint(right, halfWidth);
                        this.DrawPoint(bottom, halfWidth);
                        this.DrawPoint(left, halfWidth);
                        return;
                    case 2:
                        if (end.X < start.X && end.Y > start.Y)
                            return;
                        this.DrawPoint(top, halfWidth);
                        this.DrawPoint(right, halfWidth);
                        this.DrawPoint(bottom, halfWidth);
                        this.DrawPoint(left, halfWidth);
                        return;
                    case 3:
                        this.DrawPoint(left, halfWidth);
                        return;
                    case 4:
                        this.DrawPoint(bottom, halfWidth);
                        this.DrawPoint(left, halfWidth);
                        return;
                    default:
                        throw new InvalidOperationException();
                }
            case 3:
                switch (endQuadrant)
                {
                    case 1:
                        this.DrawPoint(right, halfWidth);
                        this.DrawPoint(bottom, halfWidth);
                        return;
                    case 2:
                        this.DrawPoint(top, halfWidth);
                        this.DrawPoint(right, halfWidth);
                        this.DrawPoint(bottom, halfWidth);
                        return;
                    case 3:
                        if (end.X > start.X && end.Y > start.Y)
                            return;
                        this.DrawPoint(left, halfWidth);
                        this.DrawPoint(top, halfWidth);
                        this.DrawPoint(right, halfWidth);
                        this.DrawPoint(bottom, halfWidth);
                        return;
                    case 4:
                        this.DrawPoint(bottom, halfWidth);
                        return;
                    default:
                        throw new InvalidOperationException();
                }
            case 4:
                switch (endQuadrant)
                {
                    case 1:
                        this.DrawPoint(right, halfWidth);
                        return;
                    case 2:
                        this.DrawPoint(top, halfWidth);
                        this.DrawPoint(right, halfWidth);
                        return;
                    case 3:
                        this.DrawPoint(left, halfWidth);
                        this.DrawPoint(top, halfWidth);
                        this.DrawPoint(right, halfWidth);
                        return;
                    case 4:
                        if (end.X > start.X && end.Y < start.Y)
                            return;
                        this.DrawPoint(bottom, halfWidth);
                        this.DrawPoint(left, halfWidth);
                        this.DrawPoint(top, halfWidth);
                        this.DrawPoint(right, halfWidth);
                        return;
                    default:
                        throw new InvalidOperationException();
                }
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Each case is half-open, so every point gets exactly one of 1 to 4. The positive X axis
    /// counts as 1, and both the centre (0,0) and the negative Y axis fall through to 4.
    /// </summary>
    private static int GetQuadrant(System.Drawing.PointF point)
    {
        if (point.X > 0f && point.Y >= 0f)
            return 1;
        if (point.X <= 0f && point.Y > 0f)
            return 2;
        if (point.X < 0f && point.Y <= 0f)
            return 3;
        return 4;
    }

    /// <summary>
    /// A null pen gives no padding. A pen of width 3 pads each side by 1.5.
    /// </summary>
    private float GetHalfPenWidth()
    {
        PenSettings pen = hyt().prs().pqk();
        if (pen == null)
            return 0f;
        return pen.Width / 2f;
    }

    /// <summary>
    /// The point is wrapped in a one-element array for the pqh call, and whatever that call leaves
    /// in the array is what gets recorded.
    /// </summary>
    internal void DrawPoint(System.Drawing.PointF point, float halfWidth)
    {
        System.Drawing.PointF[] points = new System.Drawing.PointF[] { point };
        hyt().prs().pqh().__n6b86b273ff34fce19d6b804e(points);
        point = points[0];
        ExtendBounds(point, halfWidth);
    }

    /// <summary>
    /// The caller's array is handed to the pqh call as is, and the values left in it afterwards are
    /// what get recorded.
    /// </summary>
    internal void DrawPointArray(System.Drawing.PointF[] points, float halfWidth)
    {
        hyt().prs().pqh().__n6b86b273ff34fce19d6b804e(points);
        for (int i = 0; i < points.Length; i++)
        {
            ExtendBounds(points[i], halfWidth);
        }
    }

    /// <summary>
    /// Each sub-array goes through DrawPointArray with the same padding. A null outer or inner
    /// array throws NullReferenceException.
    /// </summary>
    internal void DrawPathArray(System.Drawing.PointF[][] paths, float halfWidth)
    {
        for (int i = 0; i < paths.Length; i++)
        {
            this.DrawPointArray(paths[i], halfWidth);
        }
    }

    /// <summary>
    /// Unlike DrawPointArray, this records the points exactly as given, with no pqh call;
    /// AddTextBounds relies on this.
    /// </summary>
    internal void DrawPathPoints(System.Drawing.PointF[] points, float halfWidth)
    {
        for (int i = 0; i < points.Length; i++)
        {
            ExtendBounds(points[i], halfWidth);
        }
    }

    /// <summary>
    /// Pads the point by halfWidth on every side. For example, (10,20) with 1.5 can lower xMin to
    /// 8.5 and raise xMax to 11.5. Min and Max only ever widen the extremes.
    /// </summary>
    private void ExtendBounds(System.Drawing.PointF point, float halfWidth)
    {
        xMin = Math.Min(xMin, point.X - halfWidth);
        yMin = Math.Min(yMin, point.Y - halfWidth);
        xMax = Math.Max(xMax, point.X + halfWidth);
        yMax = Math.Max(yMax, point.Y + halfWidth);
    }
    #endregion Methods
}
