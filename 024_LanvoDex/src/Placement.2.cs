/// <summary>
/// Holds anchor bounds, an index, float X and Y offsets, and a target color value.
/// </summary>
internal struct Placement
{
    public MetafileBounds Anchor;

    public int Index;

    public float OffsetX;

    public float OffsetY;

    public ColorValue6 Target;
}
