/// <summary>
/// Pairs an unsigned 16-bit id with a signed 16-bit offset.
/// </summary>
internal struct ShortPair
{
    public ushort id;
    public short offset;
}
