/// <summary>
/// Measures the area covered by drawing commands instead of painting them, by overriding the
/// MetafileRenderer callbacks to grow four running min/max fields. Each shape becomes a few points.
/// Rectangles and ellipses use two opposite corners, arcs and pies use their chord ends plus
/// extreme points of their ellipse, and strings use a box's four corners. Each point is folded in
/// by ExpandBounds, padded by half the current pen width, and Bounds reads the result. Path,
/// clip-reset, state and transform commands throw InvalidOperationException. Antialiasing changes
/// are ignored.
/// </summary>
internal class BoundsRenderer : MetafileRenderer
{
    /// <summary>
    /// All four extremes start at the opposite end of the float range (±float.MaxValue), so the
    /// first point folded in replaces every one of them.
    /// </summary>
    private float maxY = -3.4028235E+38f;

    private float minX = 3.4028235E+38f;

    private float maxX = -3.4028235E+38f;

    private float minY = 3.4028235E+38f;

    internal BoundsRenderer(Bounds3 bounds, bool flag)
        : base(bounds, flag)
    {
    }

    /// <summary>
    /// Builds the rectangle from the running extremes. If nothing was added, left is +MaxValue and
    /// right is -MaxValue, so the width and height come out negative rather than zero.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.RectangleF Bounds()
    {
        return System.Drawing.RectangleF.FromLTRB(minX, minY, maxX, maxY);
    }

    /// <summary>
    /// Strings are measured from their laid-out box, not from a pen outline.
    /// </summary>
    internal override void DrawString(System.Drawing.PointF location, string text, System.Drawing.SizeF[] sizes, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
    {
        AddStringBounds(location, text, sizes, graphicsMode, scaleX, scaleY);
    }

    /// <summary>
    /// Only the anchor point is recorded, padded by half the pen width; the color plays no part in
    /// the bounds.
    /// </summary>
    internal override void DrawTextAt(System.Drawing.PointF point, ColorValue2 color)
    {
        DrawTransformedPoint(point, GetHalfPenWidth());
    }

    /// <summary>
    /// Adds the segment from the point returned by Recorder().ᜂ() to the new point, so both ends
    /// count and both are padded by half the pen width.
    /// </summary>
    internal override void MoveTo(System.Drawing.PointF point)
    {
        float halfWidth = GetHalfPenWidth();
        DrawPolylineWithWidth(new System.Drawing.PointF[2]
        {
            Recorder().ᜂ(),
            point
        }, halfWidth);
    }

    /// <summary>
    /// Filled and outlined ellipses, like rectangles, contribute their bounding rectangle's two
    /// opposite corners.
    /// </summary>
    internal override void FillRectangle(System.Drawing.RectangleF rect)
    {
        AddRectangle(rect);
    }

    internal override void FillEllipse(System.Drawing.RectangleF rect)
    {
        AddRectangle(rect);
    }

    /// <summary>
    /// A clip rectangle enlarges the bounds like any drawn rectangle; it never shrinks them.
    /// </summary>
    internal override void SetClipRect(System.Drawing.RectangleF rect)
    {
        AddRectangle(rect);
    }

    /// <summary>
    /// Uses only the rectangle from record.ᜃ(); the pen and brush arguments are not read.
    /// </summary>
    internal override void ApplyRecord(sprᬂ record, PenDefinition pen, BrushBase brush)
    {
        AddRectangle(record.ᜃ());
    }

    /// <summary>
    /// Filled and outlined polygons and polylines all use every vertex with the same half-pen
    /// padding, even for fills.
    /// </summary>
    internal override void FillPolygon(System.Drawing.PointF[] points)
    {
        DrawPolylineWithWidth(points, GetHalfPenWidth());
    }

    internal override void DrawPolygon(System.Drawing.PointF[] points)
    {
        DrawPolylineWithWidth(points, GetHalfPenWidth());
    }

    /// <summary>
    /// Each sub-polygon is processed in turn; the combined bounds cover all of them.
    /// </summary>
    internal override void FillPolyPolygon(System.Drawing.PointF[][] polygons)
    {
        DrawPolygonsWithWidth(polygons, GetHalfPenWidth());
    }

    internal override void DrawLines(System.Drawing.PointF[] points)
    {
        DrawPolylineWithWidth(points, GetHalfPenWidth());
    }

    internal override void DrawPolyPolygon(System.Drawing.PointF[][] polygons)
    {
        DrawPolygonsWithWidth(polygons, GetHalfPenWidth());
    }

    /// <summary>
    /// Arcs, pies and filled pies share one path: chord ends plus axis points the sweep is taken to
    /// cross.
    /// </summary>
    internal override void DrawArc(System.Drawing.RectangleF rect, System.Drawing.PointF start, System.Drawing.PointF end)
    {
        AddArcBounds(rect, start, end);
    }

    internal override void DrawEllipse(System.Drawing.RectangleF rect)
    {
        AddRectangle(rect);
    }

    internal override void FillPie(System.Drawing.RectangleF rect, System.Drawing.PointF start, System.Drawing.PointF end)
    {
        AddArcBounds(rect, start, end);
    }

    internal override void DrawPie(System.Drawing.RectangleF rect, System.Drawing.PointF start, System.Drawing.PointF end)
    {
        AddArcBounds(rect, start, end);
    }

    internal override void SetFrameSize(System.Drawing.RectangleF rect, System.Drawing.SizeF size)
    {
        AddRectangle(rect);
    }

    /// <summary>
    /// Only the destination rectangle matters; the source rectangle and image bytes are ignored.
    /// </summary>
    internal override void DrawImage(System.Drawing.RectangleF source, System.Drawing.RectangleF destination, byte[] data)
    {
        AddRectangle(destination);
    }

    /// <summary>
    /// These commands cannot be measured by this renderer and raise InvalidOperationException.
    /// </summary>
    internal override void DrawImageWithAttributes(System.Drawing.RectangleF source, System.Drawing.RectangleF destination, TransformMatrix3 matrix, byte[] data)
    {
        ThrowNotSupported();
    }

    internal override void SaveState()
    {
        ThrowNotSupported();
    }

    internal override void RestoreState()
    {
        ThrowNotSupported();
    }

    internal override void ResetClip()
    {
        ThrowNotSupported();
    }

    internal override void BeginPath()
    {
        ThrowNotSupported();
    }

    internal override void EndPath()
    {
        ThrowNotSupported();
    }

    internal override void ClosePath()
    {
        ThrowNotSupported();
    }

    internal override void ResetTransform()
    {
        ThrowNotSupported();
    }

    internal override void SetRegionMode(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode mode)
    {
        ThrowNotSupported();
    }

    internal override void SetFillMode(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiFillMode mode)
    {
        ThrowNotSupported();
    }

    /// <summary>
    /// Left empty on purpose so callers can toggle antialiasing freely without affecting the
    /// bounds.
    /// </summary>
    public override void SetAntialiasing(bool enabled)
    {
    }

    private static void ThrowNotSupported()
    {
        int num = 8;
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
    }

    /// <summary>
    /// The size comes from the per-glyph sizes when given, else from Recorder().ᜁ().ᜀ(text). The
    /// four corners of a size-sized box at the origin are then mapped through the matrix built from
    /// location, size, mode and scales.
    /// </summary>
    private void AddStringBounds(System.Drawing.PointF location, string text, System.Drawing.SizeF[] sizes, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
    {
        System.Drawing.SizeF empty = ((sizes != null) ? SumSizes(sizes) : Recorder().ᜁ().ᜀ(text));
        System.Drawing.SizeF size = empty;
        TransformMatrix3 matrix = Recorder().ᜁ().ᜀ(location, size, graphicsMode, scaleX, scaleY);
        System.Drawing.PointF[] array = new System.Drawing.PointF[4]
        {
            new System.Drawing.PointF(0f, 0f),
            new System.Drawing.PointF(size.Width, 0f),
            new System.Drawing.PointF(0f, size.Height),
            new System.Drawing.PointF(size.Width, size.Height)
        };
        // The corners are mapped in place, so the array afterwards holds their final positions.
        matrix.ᜀ(array);
        // Uses zero padding and DrawPolygonWithWidth, which skips the Recorder().ᜁ().ᜌ().ᜀ step
        // that DrawPolylineWithWidth applies, so only the matrix just built positions these
        // corners.
        DrawPolygonWithWidth(array, 0f);
    }

    /// <summary>
    /// Adds all widths and all heights, then adds Recorder().ᜁ().kja().ᜇ() to the height. For
    /// example, sizes (5,10) and (7,10) give width 12 and height 20 plus that value; an empty array
    /// gives 0 and that value alone.
    /// </summary>
    private System.Drawing.SizeF SumSizes(System.Drawing.SizeF[] sizes)
    {
        System.Drawing.SizeF empty = new System.Drawing.SizeF(0f, 0f);
        for (int i = 0; i < sizes.Length; i++)
        {
            empty += sizes[i];
        }
        return new System.Drawing.SizeF(empty.Width, empty.Height + Recorder().ᜁ().kja().ᜇ());
    }

    /// <summary>
    /// Only the corners (X,Y) and (X+Width,Y+Height) are passed on. For example, rect (10,20,30,40)
    /// with half width 0.5 on a fresh renderer gives X 9.5..40.5 and Y 19.5..60.5.
    /// </summary>
    private void AddRectangle(System.Drawing.RectangleF rect)
    {
        float halfWidth = GetHalfPenWidth();
        DrawPolylineWithWidth(new System.Drawing.PointF[2]
        {
            new System.Drawing.PointF(rect.X, rect.Y),
            new System.Drawing.PointF(rect.X + rect.Width, rect.Y + rect.Height)
        }, halfWidth);
    }

    /// <summary>
    /// The chord ends are always added first, even when the sweep crosses no axis point.
    /// </summary>
    private void AddArcBounds(System.Drawing.RectangleF rect, System.Drawing.PointF start, System.Drawing.PointF end)
    {
        float halfWidth = GetHalfPenWidth();
        DrawPolylineWithWidth(new System.Drawing.PointF[2]
        {
            start,
            end
        }, halfWidth);
        System.Drawing.PointF topLeft = new System.Drawing.PointF(rect.X, rect.Y);
        System.Drawing.PointF bottomRight = new System.Drawing.PointF(rect.X + rect.Width, rect.Y + rect.Height);
        // Start and end become offsets from the rectangle's center so GetQuadrant can classify
        // them by sign.
        System.Drawing.PointF center = new System.Drawing.PointF((topLeft.X + bottomRight.X) / 2f, (topLeft.Y + bottomRight.Y) / 2f);
        start = new System.Drawing.PointF(start.X - center.X, start.Y - center.Y);
        end = new System.Drawing.PointF(end.X - center.X, end.Y - center.Y);
        int startQuadrant = GetQuadrant(start);
        int endQuadrant = GetQuadrant(end);
        // Each start/end quadrant pair adds a fixed set of the ellipse's extreme points, the
        // midpoints of the rectangle's sides. Pairs with the same quadrant either return early or
        // add all four.
        switch (startQuadrant)
        {
            case 1:
                switch (endQuadrant)
                {
                    case 1:
                        // With both ends in quadrant 1, an end left of and above the start
                        // (smaller X and Y) is treated as a short arc and only the chord counts.
                        // Any other same-quadrant pair adds all four side midpoints.
                        if (end.X < start.X && end.Y < start.Y)
                        {
                            return;
                        }
                        DrawTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), halfWidth);
                        break;
                    case 2:
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), halfWidth);
                        break;
                    case 3:
                        DrawTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), halfWidth);
                        break;
                    case 4:
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), halfWidth);
                        break;
                    default:
                        // GetQuadrant only returns 1 to 4, so this default branch and its matching
                        // ones below are never reached.
                        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
                }
                break;
            case 2:
                switch (endQuadrant)
                {
                    case 1:
                        DrawTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), halfWidth);
                        break;
                    case 2:
                        // The same short-arc test as in quadrant 1, here requiring a smaller X and
                        // a larger Y.
                        if (end.X < start.X && end.Y > start.Y)
                        {
                            return;
                        }
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), halfWidth);
                        break;
                    case 3:
                        DrawTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), halfWidth);
                        break;
                    case 4:
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), halfWidth);
                        break;
                    default:
                        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
                }
                break;
            case 3:
                switch (endQuadrant)
                {
                    case 1:
                        DrawTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), halfWidth);
                        break;
                    case 2:
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), halfWidth);
                        break;
                    case 3:
                        // Here the short-arc case needs both X and Y to grow from start to end.
                        if (end.X > start.X && end.Y > start.Y)
                        {
                            return;
                        }
                        DrawTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), halfWidth);
                        break;
                    case 4:
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), halfWidth);
                        break;
                    default:
                        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
                }
                break;
            case 4:
                switch (endQuadrant)
                {
                    case 1:
                        DrawTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), halfWidth);
                        break;
                    case 2:
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), halfWidth);
                        break;
                    case 3:
                        DrawTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), halfWidth);
                        break;
                    case 4:
                        // Quadrant 4 treats a larger X with a smaller Y as the short arc.
                        if (end.X > start.X && end.Y < start.Y)
                        {
                            return;
                        }
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, bottomRight.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(topLeft.X, center.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(center.X, topLeft.Y), halfWidth);
                        DrawTransformedPoint(new System.Drawing.PointF(bottomRight.X, center.Y), halfWidth);
                        break;
                    default:
                        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
                }
                break;
            default:
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
        }
    }

    /// <summary>
    /// X&gt;0 with Y&gt;=0 gives 1, X&lt;=0 with Y&gt;0 gives 2, and X&lt;0 with Y&lt;=0 gives 3.
    /// Everything else, including X&gt;0 with Y&lt;0, the negative Y axis and the origin, gives 4.
    /// For example, (3,0) gives 1, (0,2) gives 2, (-1,0) gives 3, and (0,-1) and (0,0) give 4.
    /// </summary>
    private static int GetQuadrant(System.Drawing.PointF point)
    {
        if (point.X > 0f)
        {
            if (point.Y >= 0f)
            {
                return 1;
            }
        }
        else
        {
            if (point.Y > 0f)
            {
                return 2;
            }
            if (point.X < 0f && point.Y <= 0f)
            {
                return 3;
            }
        }
        return 4;
    }

    /// <summary>
    /// Returns 0 when Recorder().ᜁ().kix() yields no pen, so outlines then add no padding. For
    /// example, a pen whose ᜀ() is 3 gives 1.5.
    /// </summary>
    private float GetHalfPenWidth()
    {
        PenDefinition pen = Recorder().ᜁ().kix();
        if (pen != null)
        {
            return pen.ᜀ() / 2f;
        }
        return 0f;
    }

    /// <summary>
    /// The point is wrapped in a one-element array for Recorder().ᜁ().ᜌ().ᜀ and read back
    /// afterwards. Whatever that call leaves in the array is what gets measured.
    /// </summary>
    internal void DrawTransformedPoint(System.Drawing.PointF point, float halfWidth)
    {
        System.Drawing.PointF[] array = new System.Drawing.PointF[1]
        {
            point
        };
        Recorder().ᜁ().ᜌ().ᜀ(array);
        point = array[0];
        ExpandBounds(point, halfWidth);
    }

    /// <summary>
    /// The caller's array goes to Recorder().ᜁ().ᜌ().ᜀ directly, without a copy, and its elements
    /// are read back afterwards. Any values the call writes into it therefore also stay in the
    /// caller's array.
    /// </summary>
    internal void DrawPolylineWithWidth(System.Drawing.PointF[] points, float halfWidth)
    {
        Recorder().ᜁ().ᜌ().ᜀ(points);
        for (int i = 0; i < points.Length; i++)
        {
            ExpandBounds(points[i], halfWidth);
        }
    }

    internal void DrawPolygonsWithWidth(System.Drawing.PointF[][] polygons, float halfWidth)
    {
        for (int i = 0; i < polygons.Length; i++)
        {
            DrawPolylineWithWidth(polygons[i], halfWidth);
        }
    }

    /// <summary>
    /// Points are folded in exactly as given, with no call into the recorder; AddStringBounds
    /// relies on this because its corners are already positioned.
    /// </summary>
    internal void DrawPolygonWithWidth(System.Drawing.PointF[] points, float halfWidth)
    {
        for (int i = 0; i < points.Length; i++)
        {
            ExpandBounds(points[i], halfWidth);
        }
    }

    /// <summary>
    /// Grows the box by the point padded by halfWidth on every side. For example, point (10,20)
    /// with halfWidth 1.5 makes sure minX&lt;=8.5, minY&lt;=18.5, maxX&gt;=11.5 and maxY&gt;=21.5.
    /// </summary>
    private void ExpandBounds(System.Drawing.PointF point, float halfWidth)
    {
        minX = System.Math.Min(minX, point.X - halfWidth);
        minY = System.Math.Min(minY, point.Y - halfWidth);
        maxX = System.Math.Max(maxX, point.X + halfWidth);
        maxY = System.Math.Max(maxY, point.Y + halfWidth);
    }
}
