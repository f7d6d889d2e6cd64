/// <summary>
/// Three orientations stored as uint.
/// </summary>
internal enum Orientation : uint
{
    Horizontal,
    Vertical,
    Diagonal
}
