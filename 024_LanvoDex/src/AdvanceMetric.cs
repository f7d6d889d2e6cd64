/// <summary>
/// Pairs an unsigned 16-bit horizontal advance with a signed 16-bit vertical one.
/// </summary>
internal struct AdvanceMetric
{
    public ushort Horizontal;

    public short Vertical;
}
