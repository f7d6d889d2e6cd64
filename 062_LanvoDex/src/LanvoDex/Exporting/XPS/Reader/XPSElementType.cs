/*
 * Thirty element kinds numbered 0 to 29 with no gaps. There is no None member, so a default or
 * unset XPSElementType reads as Canvas rather than as "no element".
 */
namespace LanvoDex.Exporting.XPS.Reader
{
    internal enum XPSElementType
    {
        Canvas = 0,
        MatrixTransform = 1,
        SolidColorBrush = 2,
        ImageBrush = 3,
        Transform = 4,
        VisualBrush = 5,
        Visual = 6,
        Resources = 7,
        ResourceDictionary = 8,
        Glyphs = 9,
        Geometry = 10,
        PathGeometry = 11,
        PathFigure = 12,
        ArcSegment = 13,
        PolyBezierSegment = 14,
        PolyLineSegment = 15,
        PolyQuadraticBezierSegment = 16,
        Brush = 17,
        LinearGradientBrush = 18,
        GradientStop = 19,
        RadialGradientBrush = 20,
        Path = 21,
        FixedPage = 22,
        FixedDocument = 23,
        PageContent = 24,
        LinkTarget = 25,
        FixedDocumentSequence = 26,
        DocumentReference = 27,
        LinkTargets = 28,
        GradientStops = 29,
    }
}
