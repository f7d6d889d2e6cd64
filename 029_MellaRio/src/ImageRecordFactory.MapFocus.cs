// The gradient focus of a shape fill (GradientFill.Pick()) as the built gradient builder (GradientBrushBuilder.2) names it,
// for ApplyGradient; the same cases as ShapeConverter.MapVerticalAlign gives its brush builder. ShapeKind4 has no
// top-right name: the builder draws every value it does not list (here Right) from the top-right corner, and starts
// from Center, which the unknown values keep.
internal partial class ImageRecordFactory
{
    private static ShapeKind4 MapFocus(ReasonKind kind)
    {
        switch (kind)
        {
            case ReasonKind.TopLeft:
                return ShapeKind4.TopLeft;
            case ReasonKind.TopRight:
                return ShapeKind4.Right;
            case ReasonKind.BottomLeft:
                return ShapeKind4.BottomLeft;
            case ReasonKind.BottomRight:
                return ShapeKind4.BottomRight;
            default:
                return ShapeKind4.Center;
        }
    }
}
