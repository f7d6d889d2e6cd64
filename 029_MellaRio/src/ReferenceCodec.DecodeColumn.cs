// ReferenceCodec: the 14-bit column decoder (flag bit 0x40 = relative to the origin) under the names the formula scanners call.
internal partial class ReferenceCodec
{
    internal static int amey(byte[] buffer, int offset, int origin, byte flags) { return DecodeColumn14(buffer, offset, origin, flags); }
    internal static int DecodeColumn(byte[] buffer, int offset, int origin, byte flags) { return DecodeColumn14(buffer, offset, origin, flags); }
    internal static int DecodeColumn20(byte[] buffer, int offset, int origin, byte flags) { return DecodeColumn14(buffer, offset, origin, flags); }
}
