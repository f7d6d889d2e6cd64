/// <summary>
/// Groups a rectangle's position and size with a stride, length and byte array.
/// </summary>
internal struct BufferInfo
{
    public int X;
    public int Y;
    public int Width;
    public int Height;
    public int Stride;
    public int Length;
    public byte[] Data;
}
