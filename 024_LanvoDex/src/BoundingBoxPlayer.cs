/*
 * Measures how far drawing calls reach instead of rendering them, keeping a running minimum and
 * maximum X and Y in four fields that every call shares and none resets. Most draw overrides
 * reduce their shape to a few points, pass them through the transform from ipa().rab().qyq() and
 * widen the box by half the current pen width. Rectangles and ellipses give two opposite corners,
 * lines and polygons all their vertices, and arcs, chords and pies their end points plus chosen
 * edge midpoints. Text gives the four corners of its measured box after renderer.akvc handles
 * them. Bounds() reads the box at any time, and path, clip-reset and mode calls throw instead.
 */
using System;
using System.Drawing;

/// <summary>The bounding box player.</summary>
internal class BoundingBoxPlayer : spr3816 {
    #region Fields & Constructors

    /// <summary>
    /// The largest Y coordinate reached so far.
    /// </summary>
    private float maxY = float.MinValue;

    /// <summary>
    /// The smallest X coordinate reached so far.
    /// </summary>
    private float minX = float.MaxValue;

    /// <summary>
    /// The largest X coordinate reached so far.
    /// </summary>
    private float maxX = float.MinValue;

    /// <summary>
    /// The smallest Y coordinate reached so far.
    /// </summary>
    private float minY = float.MaxValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="BoundingBoxPlayer" /> class.
    /// </summary>
    internal BoundingBoxPlayer(LayoutContext A_0, bool A_1)
        : base(A_0, A_1) {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the bounding box.
    /// </summary>
    /// <value>The bounding box.</value>
    [System.Runtime.CompilerServices.SpecialName]
    internal RectangleF Bounds() {
        // Until a point is included, left and top are still float.MaxValue and right and bottom
        // float.MinValue, so an empty run yields a rectangle with negative width and height.
        return RectangleF.FromLTRB(minX, minY, maxX, maxY);
    }

    #endregion

    #region GdiPlayer Overrides

    internal override void DrawText(PointF location, string text, SizeF[] dx, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode graphicsMode
        , float baseAngle, float ascentAngle) {
        // The pen width plays no part for text; AddTextBounds measures the box and includes its
        // corners with zero margin.
        AddTextBounds(location, text, dx
            , graphicsMode, baseAngle, ascentAngle);
    }

    internal override void DrawAt(PointF location, Color2 path) {
        // Only location is measured, transformed and then widened by half the pen width.
        DrawTransformedPoint(location, HalfPenWidth());
    }

    internal override void DrawPoint(PointF location) {
        // The point returned by ipa().raa() and location are both included, so the box spans from
        // that point to location.
        DrawPointsWidth
         (new[]
         {
          ipa().raa(), location
         }, HalfPenWidth());
    }

    internal override void DrawEllipse(RectangleF rect) {
        // An ellipse lies inside its bounding rectangle, so that rectangle's corners cover it.
        AddRectangleBounds(rect);
    }

    internal override void DrawRectangle(RectangleF rect) {
        AddRectangleBounds(rect);
    }

    internal override void DrawRect(RectangleF rect) {
        AddRectangleBounds(rect);
    }

    internal override void DrawClippedPath(ClipRegion rect, PenInfo endRange, ClipOptions record) {
        // Only the rectangle from rect.aigs() counts; the pen and option arguments do not affect
        // the bounds.
        AddRectangleBounds(rect.aigs());
    }

    internal override void FillPolygon(PointF[] points) {
        DrawPointsWidth(points, HalfPenWidth());
    }

    internal override void DrawPolygon(PointF[] points) {
        DrawPointsWidth(points, HalfPenWidth());
    }

    internal override void DrawPolyPolygon(PointF[][] points) {
        // Each sub-array is transformed and included separately by DrawPathSet.
        DrawPathSet(points, HalfPenWidth());
    }

    internal override void DrawLines(PointF[] points) {
        DrawPointsWidth(points, HalfPenWidth());
    }

    internal override void DrawPolyLines(PointF[][] points) {
        DrawPathSet(points, HalfPenWidth());
    }

    internal override void DrawChord(RectangleF rc, PointF start, PointF
        end) {
        // Chords, pies and arcs share one bounds rule, so the straight edges of a chord or pie add
        // nothing beyond the arc's points.
        AddArcBounds(rc, start, end);
    }

    internal override void FillEllipse(RectangleF rc) {
        AddRectangleBounds(rc);
    }

    internal override void DrawPie(RectangleF rect, PointF start, PointF
        end) {
        AddArcBounds(rect, start, end);
    }

    internal override void DrawArc(RectangleF rect, PointF start, PointF
        end) {
        AddArcBounds(rect, start, end);
    }

    internal override void DrawRectangleSized(RectangleF rect, SizeF extent) {
        // Only rect counts; extent does not change the bounds.
        AddRectangleBounds(rect);
    }

    internal override void DrawImageData(RectangleF dest, RectangleF src, byte
        [] record) {
        AddRectangleBounds(src);
    }

    internal override void DrawImageRegion(RectangleF dest, RectangleF src, ImageSource2 metafile
        , byte[] record) {
        // This and the path and mode calls below raise InvalidOperationException through
        // ThrowNotSupported, which reaches whatever plays the records into this object.
        ThrowNotSupported();
    }

    internal override void ResetClip() {
        ThrowNotSupported();
    }

    internal override void StrokePath() {
        ThrowNotSupported();
    }

    internal override void FillPath() {
        ThrowNotSupported();
    }

    internal override void EndPath() {
        ThrowNotSupported();
    }

    internal override void BeginPath() {
        ThrowNotSupported();
    }

    internal override void ClosePathFigure() {
        ThrowNotSupported();
    }

    internal override void StrokeAndFillPath() {
        ThrowNotSupported();
    }

    internal override void SetRegionMode(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode combineMode) {
        ThrowNotSupported();
    }

    internal override void SetFillMode(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiFillMode fillMode) {
        ThrowNotSupported();
    }

    public override void SetUseTransform(bool f) {
    }

    /// <summary>Rejects an operation that this player does not support.</summary>
    private static void ThrowNotSupported() {
        throw new InvalidOperationException("6608: not implemented");
    }

    #endregion

    #region Instance Methods

    /// <summary>
    /// Processes Bounding Box Player Draw String.
    /// </summary>
    /// <param name="location">The location.</param>
    /// <param name="text">The text.</param>
    /// <param name="dx">The dx.</param>
    /// <param name="graphicsMode">The graphics mode.</param>
    /// <param name="baseAngle">The base angle.</param>
    /// <param name="ascentAngle">The ascent angle.</param>
    private void AddTextBounds(PointF location, string text, SizeF[] dx
        , LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode graphicsMode, float baseAngle, float
        ascentAngle) {
        SizeF size;
        ImageSource2 renderer;
        PointF[] points;
        // Without per-character advances the size comes from ipa().rab().qza(text); with them it
        // is their sum plus the extra height SumAdvances adds.
        size = ((dx == null)
            ? ipa().rab().qza(text)
            : SumAdvances(dx));
        renderer = ipa().rab().qza(location, size, graphicsMode, baseAngle, ascentAngle);
        // The corners are in the text box's own space with origin (0,0); a size of (40,12) gives
        // (0,0), (40,0), (0,12) and (40,12).
        points = new[]
            {
                new PointF(0, 0), new PointF(size.Width, 0), new PointF(0, size.Height)
                ,
                new PointF(size.Width, size.Height)
            };
        renderer.akvc(points);
        // DrawPointArray is used rather than DrawPointsWidth so that, after akvc, the corners skip
        // the qyq() transform, and the zero pen width adds no margin.
        DrawPointArray(points, 0);
    }

    /// <summary>
    /// Adds up the character advances and the current font height.
    /// </summary>
    /// <param name="dx">The advances.</param>
    /// <returns>The size of the text.</returns>
    private SizeF SumAdvances(SizeF[] dx) {
        SizeF size = new SizeF(0f, 0f);
        // Both components are summed: dx {(5,1),(7,0)} totals (12,1) before the height from
        // qyw().yoe() is added, and an empty array gives width 0 and just that height.
        for (var i = 0; i < dx.Length; ++i) {
            size += dx[i];
        }
        return new SizeF(size.Width, size.Height + (ipa().rab().qyw().yoe()));
    }

    /// <summary>
    /// Processes Bounding Box Player Draw Rect.
    /// </summary>
    /// <param name="rect">The rect.</param>
    private void AddRectangleBounds(RectangleF rect) {
        var w = HalfPenWidth();
        // Only the top-left and bottom-right corners are included, each widened by w after the
        // transform; rect (0,0,10,5) with w 1 and an identity transform gives (-1,-1) to (11,6).
        DrawPointsWidth
         (new[]
         {
          new PointF(rect.X, rect.Y), new PointF(rect.X + rect.Width, rect.Y + rect
              .Height)
         }
         , w);
    }

    /// <summary>
    /// Processes Bounding Box Player Draw Rect Inner.
    /// </summary>
    /// <param name="rc">The rectangle.</param>
    /// <param name="start">The start point.</param>
    /// <param name="end">The end point.</param>
    private void AddArcBounds(RectangleF rc, PointF start, PointF end) {
        var w = HalfPenWidth();
        // The end points are included in absolute coordinates here, before start and end are
        // rebased on the center below.
        DrawPointsWidth(new[]
            {
                start, end
            }, w);
        var topLeft = new PointF(rc.X, rc.Y);
        var btmRight = new PointF(rc.X + rc.Width, rc.Y + rc.Height);
        var ctr = new PointF((topLeft.X + btmRight.X)/2,
            (topLeft.Y + btmRight.Y)/2);
        // From here start and end are relative to the center, as GetQuadrant expects; the four
        // midpoints stay absolute because DrawTransformedPoint transforms them itself.
        start = new PointF(start.X - ctr.X, start.Y - ctr.Y);
        end = new PointF(end.X - ctr.X, end.Y - ctr.Y);
        var s = GetQuadrant(start);
        var e = GetQuadrant(end);
        // These are the midpoints of rc's edges, the farthest points an ellipse inscribed in rc
        // reaches in each direction.
        var left = new PointF(topLeft.X, ctr.Y);
        var top = new PointF(ctr.X, topLeft.Y);
        var right = new PointF(btmRight.X, ctr.Y);
        var bottom = new PointF(ctr.X, btmRight.Y);
        // Each pair of start and end quadrants picks a fixed subset of the four midpoints; rc
        // (0,0,10,10) has center (5,5), start (10,5) becomes (5,0) in quadrant 1 and end (5,10)
        // becomes (0,5) in quadrant 2, so only top (5,0) is added beyond the end points.
        switch (s)
        {
            case 1:
                switch (e)
                {
                    case 1:
                        // With both ends in quadrant 1, nothing more is added when end lies left
                        // of and above start; otherwise all four midpoints are included.
                        if (end.X < start.X && end.Y < start.Y)
                        {
                            return;
                        }
                        DrawTransformedPoint(right, w);
                        DrawTransformedPoint(bottom, w);
                        DrawTransformedPoint(left, w);
                        DrawTransformedPoint(top, w);
                        return;
                    case 2:
                        DrawTransformedPoint(top, w);
                        return;
                    case 3:
                        DrawTransformedPoint(left, w);
                        DrawTransformedPoint(top, w);
                        return;
                    case 4:
                        DrawTransformedPoint(bottom, w);
                        DrawTransformedPoint(left, w);
                        DrawTransformedPoint(top, w);
                        return;
                }
                // GetQuadrant returns only 1 to 4, so this throw and the ones like it are reached
                // only if that changes.
                throw new InvalidOperationException("Unexpected quadrant.");
            case 2:
                switch (e)
                {
                    case 1:
                        DrawTransformedPoint(right, w);
                        DrawTransformedPoint(bottom, w);
                        DrawTransformedPoint(left, w);
                        return;
                    case 2:
                        // Same-quadrant rule for quadrant 2: nothing more when end lies left of
                        // and below start, else all four midpoints.
                        if (end.X < start.X && end.Y > start.Y)
                        {
                            return;
                        }
                        DrawTransformedPoint(top, w);
                        DrawTransformedPoint(right, w);
                        DrawTransformedPoint(bottom, w);
                        DrawTransformedPoint(left, w);
                        return;
                    case 3:
                        DrawTransformedPoint(left, w);
                        return;
                    case 4:
                        DrawTransformedPoint(bottom, w);
                        DrawTransformedPoint(left, w);
                        return;
                }
                throw new InvalidOperationException("Unexpected quadrant.");
            case 3:
                switch (e)
                {
                    case 1:
                        DrawTransformedPoint(right, w);
                        DrawTransformedPoint(bottom, w);
                        return;
                    case 2:
                        DrawTransformedPoint(top, w);
                        DrawTransformedPoint(right, w);
                        DrawTransformedPoint(bottom, w);
                        return;
                    case 3:
                        // Same-quadrant rule for quadrant 3: nothing more when end lies right of
                        // and below start, else all four midpoints.
                        if (end.X > start.X && end.Y > start.Y)
                        {
                            return;
                        }
                        DrawTransformedPoint(left, w);
                        DrawTransformedPoint(top, w);
                        DrawTransformedPoint(right, w);
                        DrawTransformedPoint(bottom, w);
                        return;
                    case 4:
                        DrawTransformedPoint(bottom, w);
                        return;
                }
                throw new InvalidOperationException("Unexpected quadrant.");
            case 4:
                switch (e)
                {
                    case 1:
                        DrawTransformedPoint(right, w);
                        return;
                    case 2:
                        DrawTransformedPoint(top, w);
                        DrawTransformedPoint(right, w);
                        return;
                    case 3:
                        DrawTransformedPoint(left, w);
                        DrawTransformedPoint(top, w);
                        DrawTransformedPoint(right, w);
                        return;
                    case 4:
                        // Same-quadrant rule for quadrant 4: nothing more when end lies right of
                        // and above start, else all four midpoints.
                        if (end.X > start.X && end.Y < start.Y)
                        {
                            return;
                        }
                        DrawTransformedPoint(bottom, w);
                        DrawTransformedPoint(left, w);
                        DrawTransformedPoint(top, w);
                        DrawTransformedPoint(right, w);
                        return;
                }
                throw new InvalidOperationException("Unexpected quadrant.");
        }
        throw new InvalidOperationException("Unexpected quadrant.");
    }

    /// <summary>
    /// Determines in which quadrant around the center a point lies.
    /// </summary>
    /// <param name="point">The point, relative to the center.</param>
    /// <returns>The quadrant, 1 to 4.</returns>
    private static int GetQuadrant(PointF point) {
        // The strict and non-strict tests give each axis ray to exactly one quadrant: (5,0) gives
        // 1, (0,5) gives 2, (-5,0) gives 3, and (0,-5) and the center (0,0) fall through to 4.
        if (point.X > 0 && point.Y >= 0)
        {
            return 1;
        }

        if (point.X <= 0 && point.Y > 0)
        {
            return 2;
        }

        if (point.X < 0 && point.Y <= 0)
        {
            return 3;
        }

        return 4;
    }

    /// <summary>
    /// Processes Bounding Box Player Calculate Half Pen Width.
    /// </summary>
    /// <returns>System.Single.</returns>
    private float HalfPenWidth() {
        var pen = ipa().rab().qyt();
        // With no pen from qyt() no margin is added; otherwise it is half of ymt(), so a width of
        // 3 widens every included point by 1.5 on each side.
        if (pen != null)
        {
            return pen.ymt()/2;
        }

        return 0;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Transforms a point and adds it to the bounds.
    /// </summary>
    /// <param name="point">The point.</param>
    /// <param name="pen">The half pen width.</param>
    internal void DrawTransformedPoint(PointF point, float pen) {
        // The point is wrapped in a one-element array because the transform call takes an array,
        // and the element is read back afterwards.
        var p = new[]
                {
                    point
                };
        ipa().rab().qyq().__n6b86b273ff34fce19d6b804e(p);
        point = p[0];
        IncludePoint(point, pen);
    }

    /// <summary>
    /// Transforms points and adds them to the bounds.
    /// </summary>
    /// <param name="points">The points.</param>
    /// <param name="pen">The half pen width.</param>
    internal void DrawPointsWidth(PointF[] points, float pen) {
        // Points are transformed before they are widened, so the pen margin is applied in the
        // transformed space.
        ipa().rab().qyq().__n6b86b273ff34fce19d6b804e(points);

        for (var i = 0; (i < points.Length); i++)
        {
            IncludePoint(points[i], pen);
        }
    }

    /// <summary>
    /// Transforms each set of points and adds them to the bounds.
    /// </summary>
    /// <param name="points">The point sets.</param>
    /// <param name="pen">The half pen width.</param>
    internal void DrawPathSet(PointF[][] points, float pen) {
        // A set of point arrays therefore counts exactly as if each array were drawn on its own.
        for (var i = 0; (i < points.Length); i++)
        {
            DrawPointsWidth(points[i], pen);
        }
    }

    /// <summary>
    /// Adds already transformed points to the bounds.
    /// </summary>
    /// <param name="points">The points.</param>
    /// <param name="pen">The half pen width.</param>
    internal void DrawPointArray(PointF[] points, float pen) {
        for (var i = 0; (i < points.Length); i++)
        {
            IncludePoint(points[i], pen);
        }
    }

    /// <summary>
    /// Processes Bounding Box Player calculate Bounds.
    /// </summary>
    /// <param name="point">The point.</param>
    /// <param name="penBounds">The pen bounds.</param>
    private void IncludePoint(PointF point, float penBounds) {
        // Each point widens the box by penBounds on every side: point (10,20) with 1.5 brings minX
        // to at most 8.5 and maxX to at least 11.5, and likewise for Y; because Min and Max only
        // grow the box, the order of points does not matter.
        minX = Math.Min(minX, (point.X - penBounds));
        minY = Math.Min(minY, (point.Y - penBounds));
        maxX = Math.Max(maxX, (point.X + penBounds));
        maxY = Math.Max(maxY, (point.Y + penBounds));
    }

    #endregion
}
