/// <summary>
/// Stores an unsigned 16-bit Fraction field alongside a signed 16-bit Integer field.
/// </summary>
internal struct FixedPoint
{
    public ushort Fraction;

    public short Integer;
}
