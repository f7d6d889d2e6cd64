/// <summary>
/// Pairs a BoundingBox with a DimensionPair as two public fields.
/// </summary>
internal struct FieldPair
{
    public BoundingBox Primary;

    public DimensionPair Secondary;
}
