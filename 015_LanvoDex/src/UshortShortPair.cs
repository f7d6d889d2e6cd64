/// <summary>
/// Pairs an unsigned 16-bit First with a signed 16-bit Second.
/// </summary>
internal struct UshortShortPair
{
    public ushort First;
    public short Second;
}
