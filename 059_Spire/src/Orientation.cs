/// <summary>
/// Uint-backed; Default aliases Horizontal at zero, Diagonal is two.
/// </summary>
internal enum Orientation : uint
{
    Horizontal,
    Default = Horizontal,
    Vertical,
    Diagonal
}
