/// <summary>
/// X and Y offsets stored as signed 64-bit integers.
/// </summary>
internal struct PointOffset
{
    public long X;
    public long Y;
}
