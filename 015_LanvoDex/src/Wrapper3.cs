/// <summary>
/// Value struct wrapping a single IntRectangle bound.
/// </summary>
internal struct Wrapper3
{
    public IntRectangle Bounds;
}
