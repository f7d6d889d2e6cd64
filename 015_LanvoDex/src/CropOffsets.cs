/// <summary>
/// Four public crop distances, one for each edge of a rectangle.
/// </summary>
internal class CropOffsets
{
    public long Left;
    public long Top;
    public long Right;
    public long Bottom;
}
