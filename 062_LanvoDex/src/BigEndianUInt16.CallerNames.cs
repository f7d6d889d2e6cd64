// 024's name for the swap of the big-endian 16-bit field (024 Project.cs copy of this struct, out under #if there; 024
// GlyphMetric and Project.cs call it): the same swap as FromUInt16.
internal partial struct BigEndianUInt16
{
    public static BigEndianUInt16 FromBigEndian(ushort raw)
    {
        return FromUInt16(raw);
    }
}
