/*
 * Builds and encodes the path segment list of a shape. WritePath reads the path kind (attribute
 * 324) and points (attribute 325) and stores a segment list in attribute 326, but only when the
 * shape has points and no segments yet. Arc shapes take the segments of the preset arc, and other
 * shapes get a fixed MoveTo/LineTo or MoveTo/CurveTo sequence. DecodePathSegment and
 * EncodePathSegment pack a segment's type and count into one integer.
 */
using WelriTec;
using WelriTec.Documents;

internal class ShapePathSerializer
{
    /// <summary>
    /// Same value as the literal 5 tested in DecodePathSegment.
    /// </summary>
    private const int EscapeType = 5;

    private const int ClientEscapeType = 6;

    private ShapePathSerializer()
    {
    }

    internal static void WritePath(ShapeAttributes attributes)
    {
        // Used when the shape stores no path kind.
        spr10909 pathKind = spr10909.LinesClosed;
        object storedKind = attributes.dbf(324);
        if (storedKind != null)
        {
            pathKind = (spr10909)storedKind;
            // The kind is consumed here, even when the method then returns early for lack of
            // points.
            attributes.Remove(324);
        }

        CoordinatePair[] points = (CoordinatePair[])attributes.dbf(325);
        if (points == null || points.Length == 0)
        {
            return;
        }

        PathSegment[] segments = (PathSegment[])attributes.dbf(326);
        // An existing segment list is kept as is, never overwritten.
        if (segments != null && segments.Length > 0)
        {
            return;
        }

        ShapeType shapeType = (ShapeType)attributes.dbf(4155);
        if (shapeType == ShapeType.Arc)
        {
            // The preset arc's segments are used no matter how many points the shape has.
            segments = GetArcSegments();
        }
        else
        {
            switch (pathKind)
            {
                case spr10909.Lines:
                    segments = CreateLineSegments(points);
                    break;
                case spr10909.LinesClosed:
                    segments = new PathSegment[4];
                    segments[0] = new PathSegment(SegmentType.MoveTo, 0);
                    // A single LineTo covers every point after the first; for example, 5 points
                    // give MoveTo then LineTo with count 4.
                    segments[1] = new PathSegment(SegmentType.LineTo, points.Length - 1);
                    segments[2] = new PathSegment(SegmentType.Close, 1);
                    segments[3] = new PathSegment(SegmentType.End, 0);
                    break;
                case spr10909.Curves:
                    segments = new PathSegment[3];
                    segments[0] = new PathSegment(SegmentType.MoveTo, 0);
                    // Each cubic curve uses three points after the start point; for example, 7
                    // points give (7 − 1) / 3 = 2 curves, and leftover points are dropped by
                    // integer division.
                    int curveCount = (points.Length - 1) / 3;
                    segments[1] = new PathSegment(SegmentType.CurveTo, curveCount);
                    segments[2] = new PathSegment(SegmentType.End, 0);
                    break;
                case spr10909.CurvesClosed:
                    segments = new PathSegment[4];
                    segments[0] = new PathSegment(SegmentType.MoveTo, 0);
                    int closedCurveCount = (points.Length - 1) / 3;
                    segments[1] = new PathSegment(SegmentType.CurveTo, closedCurveCount);
                    segments[2] = new PathSegment(SegmentType.Close, 1);
                    segments[3] = new PathSegment(SegmentType.End, 0);
                    break;
                default:
                    segments = CreateLineSegments(points);
                    break;
            }
        }
        attributes.SetAttr(326, segments);
    }

    /// <summary>
    /// Gets the path segments of the preset arc shape.
    /// </summary>
    private static PathSegment[] GetArcSegments()
    {
        ShapeAttributes arc = ShapeTypeInfo.nmz(ShapeType.Arc);
        return (PathSegment[])arc.dbf(326);
    }

    /// <summary>
    /// Builds a set of moveto/lineto commands for the given points.
    /// </summary>
    private static PathSegment[] CreateLineSegments(CoordinatePair[] points)
    {
        PathSegment[] segments = new PathSegment[3];
        segments[0] = new PathSegment(SegmentType.MoveTo, 0);
        segments[1] = new PathSegment(SegmentType.LineTo, points.Length - 1);
        segments[2] = new PathSegment(SegmentType.End, 0);
        return segments;
    }

    internal static PathSegment DecodePathSegment(int value)
    {
        // The top three bits give the type; for example, 0x4003 decodes to type 2 with count 3.
        int type = (value & 57344) >> 13;
        if (type == 5 || type == 6)
        {
            // Escape types keep the full high byte as the type and only 8 bits of count; for
            // example, 0xA003 decodes to type 0xA0 (160) with count 3.
            type = (value & 65280) >> 8;
            return new PathSegment((SegmentType)type, value & 255);
        }
        return new PathSegment((SegmentType)type, value & 8191);
    }

    internal static int EncodePathSegment(PathSegment segment)
    {
        int value;
        // 160 is 5 shifted left by 5, the smallest type whose high byte marks an escape, so this
        // branch matches the decoder's escape case.
        if ((int)segment.qmz() >= 160)
        {
            value = segment.qna();
            value |= (int)segment.qmz() << 8;
        }
        else
        {
            // The count is not masked, so a value only round-trips when the count fits in 13 bits
            // (8 bits for escape types).
            value = segment.qna();
            value |= (int)segment.qmz() << 13;
        }
        return value;
    }
}
