/// <summary>
/// Pairs an integer bounds rectangle with a size in one value-type record.
/// </summary>
internal struct ElementPair
{
    public IntRectangle Bounds;
    public IntSize Size;
}
