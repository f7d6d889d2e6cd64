/// <summary>
/// Holds a packed family point, an integer style, and a float size and spacing.
/// </summary>
internal struct FontStyleInfo
{
    public PackedPoint Family;
    public int Style;
    public float Size;
    public float Spacing;
}
