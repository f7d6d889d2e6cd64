/// <summary>
/// Two unsigned 16-bit bounds, Start and End, plus an unsigned 32-bit Length.
/// </summary>
internal struct PackedRange
{
    public ushort Start;
    public ushort End;
    public uint Length;
}
