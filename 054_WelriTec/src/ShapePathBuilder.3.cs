internal class ShapePathBuilder
{
    /// <summary>
    /// Values 5 and 6 in bits 13–15 mark the escape layout, in which bits 8–15 hold the whole type
    /// and bits 0–7 the value.
    /// </summary>
    private const int EscapeSegmentType = 5;
    private const int ClientEscapeSegmentType = 6;
    private ShapePathBuilder()
    {
    }
    /// <summary>
    /// Builds the segment list in attribute 326 from the points in 325 when no segments are stored
    /// yet. The path kind comes from 324 and defaults to LinesClosed. 324 is removed before the
    /// early returns, so it is consumed even when nothing is built.
    /// </summary>
    internal static void LoadShapePath(ShapeAttributes A_0)
    {
        PathPoint[] points;
        PathSegment[] segments;
        WelriTec.Documents.ShapeType shapeType;
        WelriTec.Fields.Shape.EsShapePath pathKind;
        object value;
        pathKind = WelriTec.Fields.Shape.EsShapePath.LinesClosed;
        value = A_0.ᜐ(324);
        if (value != null)
        {
            pathKind = (WelriTec.Fields.Shape.EsShapePath)value;
            A_0.Remove(324);
        }
        points = (PathPoint[])A_0.ᜐ(325);
        if (points == null || points.Length == 0)
            return;
        segments = (PathSegment[])A_0.ᜐ(326);
        // Existing segments are kept as they are and are never overwritten.
        if (segments != null && segments.Length > 0)
            return;
        shapeType = (WelriTec.Documents.ShapeType)A_0.ᜐ(4155);
        // Arc shapes ignore the path kind and reuse the default Arc segments.
        if (shapeType == WelriTec.Documents.ShapeType.Arc)
        {
            segments = GetArcSegments();
        }
        else
        {
            switch (pathKind)
            {
                case WelriTec.Fields.Shape.EsShapePath.Lines:
                default:
                    segments = CreateLineSegments(points);
                    break;
                case WelriTec.Fields.Shape.EsShapePath.LinesClosed:
                    // Five points give MoveTo 0, LineTo 4, Close 1 and End.
                    segments = new PathSegment[] {
                        new PathSegment(WelriTec.Fields.Shape.PathType.MoveTo, 0),
                        new PathSegment(WelriTec.Fields.Shape.PathType.LineTo, points.Length - 1),
                        new PathSegment(WelriTec.Fields.Shape.PathType.Close, 1),
                        new PathSegment(WelriTec.Fields.Shape.PathType.End, 0)
                    };
                    break;
                // Each CurveTo step takes three points after the start, so 7 points give (7−1)/3 =
                // 2. With 8 points the result is still 2, and the extra point is dropped.
                case WelriTec.Fields.Shape.EsShapePath.Curves:
                    segments = new PathSegment[] {
                        new PathSegment(WelriTec.Fields.Shape.PathType.MoveTo, 0),
                        new PathSegment(WelriTec.Fields.Shape.PathType.CurveTo, (points.Length - 1) / 3),
                        new PathSegment(WelriTec.Fields.Shape.PathType.End, 0)
                    };
                    break;
                case WelriTec.Fields.Shape.EsShapePath.CurvesClosed:
                    segments = new PathSegment[] {
                        new PathSegment(WelriTec.Fields.Shape.PathType.MoveTo, 0),
                        new PathSegment(WelriTec.Fields.Shape.PathType.CurveTo, (points.Length - 1) / 3),
                        new PathSegment(WelriTec.Fields.Shape.PathType.Close, 1),
                        new PathSegment(WelriTec.Fields.Shape.PathType.End, 0)
                    };
                    break;
            }
        }
        A_0.SetAttr(326, segments);
    }
    private static PathSegment[] GetArcSegments()
    {
        ShapeAttributes attributes;
        // Reads attribute 326 from the defaults for Arc.
        attributes = ShapeDefaults.ᜀ(WelriTec.Documents.ShapeType.Arc);
        return (PathSegment[])attributes.ᜐ(326);
    }
    private static PathSegment[] CreateLineSegments(PathPoint[] A_0)
    {
        return new PathSegment[] { new PathSegment(WelriTec.Fields.Shape.PathType.MoveTo, 0), new PathSegment(WelriTec.Fields.Shape.PathType.LineTo, A_0.Length - 1), new PathSegment(WelriTec.Fields.Shape.PathType.End, 0) };
    }
    internal static PathSegment UnpackSegment(int A_0)
    {
        int type;
        // The mask 57344 (0xE000) takes bits 13–15. For 0x4005 the type is 2, and the value from
        // the low 13 bits is 5.
        type = (A_0 & 57344) >> 13;
        if (type == EscapeSegmentType || type == ClientEscapeSegmentType)
        {
            // For 0xA305 the top bits are 5, so the type is 0xA3 (163) and the value is 5.
            type = (A_0 & 65280) >> 8;
            return new PathSegment((WelriTec.Fields.Shape.PathType)type, A_0 & 255);
        }
        return new PathSegment((WelriTec.Fields.Shape.PathType)type, A_0 & 8191);
    }
    internal static int PackSegment(PathSegment A_0)
    {
        int packed;
        // Types from 160 up use the escape layout. Type 163 with value 5 packs to 0xA305, and
        // UnpackSegment reads that back. Lower types shift by 13 so they sit in bits 13–15.
        if ((int)A_0.ᜀ() >= 160)
        {
            packed = A_0.ᜅ();
            packed |= (int)A_0.ᜀ() << 8;
        }
        else
        {
            packed = A_0.ᜅ();
            packed |= (int)A_0.ᜀ() << 13;
        }
        return packed;
    }
}
