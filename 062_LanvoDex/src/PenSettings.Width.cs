// The pen width under the name the 024 page-tree users read it (BoundsMeasurer, LineSegment.2, BoundsCalculator.2: half of yzh() inflates a stroked shape's bounds).
internal partial class PenSettings
{
    public float yzh()
    {
        return Width;
    }
}
