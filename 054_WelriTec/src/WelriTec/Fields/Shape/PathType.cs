// Written from its callers (PathCodec/ShapePathSerializer encode and decode, the VML path parsers): the shape path segment kinds,
// MS-ODRAW MSOPATHINFO (segment type in bits 13-15) and, from 0xA0, the escapes (0xA0 | MSOPATHESCAPE code), as PathCodec packs them.
// Its callers also name it SegmentType and PathSegmentType.
global using SegmentType = WelriTec.Fields.Shape.PathType;
global using PathSegmentType = WelriTec.Fields.Shape.PathType;

namespace WelriTec.Fields.Shape
{
    internal enum PathType
    {
        // no path command (the parsers' default); no MS-ODRAW value
        Unknown = -1,
        None = Unknown,
        LineTo = 0,
        CurveTo = 1,
        MoveTo = 2,
        Close = 3,
        End = 4,
        EscapeBase = 0xA0,
        AngleEllipseTo = 0xA1,
        AngleEllipse = 0xA2,
        ArcTo = 0xA3,
        Arc = 0xA4,
        ClockwiseArcTo = 0xA5,
        ClockwiseArc = 0xA6,
        EllipticalQuadrantX = 0xA7,
        EllipticalQuadrantY = 0xA8,
        QuadraticBezier = 0xA9,
        NoFill = 0xAA,
        NoLine = 0xAB,
        EscapeAutoLine = 0xAC,
        AutoLine = EscapeAutoLine,
        EscapeAutoCurve = 0xAD,
        EscapeCornerLine = 0xAE,
        EscapeCornerCurve = 0xAF,
        EscapeSmoothLine = 0xB0,
        EscapeSmoothCurve = 0xB1,
        EscapeSymmetricLine = 0xB2,
        EscapeSymmetricCurve = 0xB3,
        EscapeFreeForm = 0xB4,
        FillColor = 0xB5,
        LineColor = 0xB6
    }
}
