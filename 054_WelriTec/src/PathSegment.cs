/// <summary>
/// Describes one run of a drawing path as a path type plus a repeat count, and works out how many
/// coordinate points that run uses. The total is one leading point for MoveTo plus a per-type point
/// count times the repeat count. Any path type not listed in the switch raises an exception instead
/// of returning a count.
/// </summary>
internal class PathSegment {
    private readonly WelriTec.Fields.Shape.PathType pathType;
    private readonly int count;

    /// <summary>
    /// The default run has the Unknown type and a count of 0. Unknown is not among the switch
    /// cases, so calling GetPointCount on it throws.
    /// </summary>
    internal PathSegment() : this(WelriTec.Fields.Shape.PathType.Unknown, 0) {
    }

    internal PathSegment(WelriTec.Fields.Shape.PathType pathType, int count) {
        this.pathType = pathType;
        this.count = count;
    }

    internal WelriTec.Fields.Shape.PathType PathType {
        get { return pathType; }
    }

    internal int Count {
        get { return count; }
    }

    public override string ToString() {
        return string.Format(Spire.CompoundFile.Doc.ClipboardData.b("", 15), (object)PathType, (object)Count);
    }

    /// <summary>
    /// For example, MoveTo with count 1 gives 1 + 0*1 = 1 point. CurveTo with count 2 gives 0 + 3*2
    /// = 6, and LineTo with count 4 gives 4.
    /// </summary>
    internal int GetPointCount() {
        return GetMoveToPoints() + GetPointsPerSegment() * Count;
    }

    internal int GetMoveToPoints() {
        if (PathType == WelriTec.Fields.Shape.PathType.MoveTo) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Returns points per repeat. CurveTo takes 3 and line, arc, ellipse, quadratic and color types
    /// take 1. MoveTo, Close, End, NoFill, NoLine and the escape types take none, so their count
    /// adds nothing.
    /// </summary>
    internal int GetPointsPerSegment() {
        switch (PathType) {
        case WelriTec.Fields.Shape.PathType.LineTo:
            return 1;
        case WelriTec.Fields.Shape.PathType.CurveTo:
            return 3;
        case WelriTec.Fields.Shape.PathType.MoveTo:
        case WelriTec.Fields.Shape.PathType.Close:
        case WelriTec.Fields.Shape.PathType.End:
            return 0;
        case WelriTec.Fields.Shape.PathType.AngleEllipseTo:
        case WelriTec.Fields.Shape.PathType.AngleEllipse:
        case WelriTec.Fields.Shape.PathType.ArcTo:
        case WelriTec.Fields.Shape.PathType.Arc:
        case WelriTec.Fields.Shape.PathType.ClockwiseArcTo:
        case WelriTec.Fields.Shape.PathType.ClockwiseArc:
        case WelriTec.Fields.Shape.PathType.EllipticalQuadrantX:
        case WelriTec.Fields.Shape.PathType.EllipticalQuadrantY:
        case WelriTec.Fields.Shape.PathType.QuadraticBezier:
            return 1;
        case WelriTec.Fields.Shape.PathType.NoFill:
        case WelriTec.Fields.Shape.PathType.NoLine:
        case WelriTec.Fields.Shape.PathType.EscapeAutoLine:
        case WelriTec.Fields.Shape.PathType.EscapeAutoCurve:
        case WelriTec.Fields.Shape.PathType.EscapeCornerLine:
        case WelriTec.Fields.Shape.PathType.EscapeCornerCurve:
        case WelriTec.Fields.Shape.PathType.EscapeSmoothLine:
        case WelriTec.Fields.Shape.PathType.EscapeSmoothCurve:
        case WelriTec.Fields.Shape.PathType.EscapeSymmetricLine:
        case WelriTec.Fields.Shape.PathType.EscapeSymmetricCurve:
        case WelriTec.Fields.Shape.PathType.EscapeFreeForm:
            return 0;
        case WelriTec.Fields.Shape.PathType.FillColor:
        case WelriTec.Fields.Shape.PathType.LineColor:
            return 1;
        }
        // Any enum value without a case ends here, so adding a new path type needs a case above.
        throw new System.InvalidOperationException(Spire.CompoundFile.Doc.ClipboardData.b("", 13));
    }
}
