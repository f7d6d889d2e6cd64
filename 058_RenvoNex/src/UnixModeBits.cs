/// <summary>
/// Holds the file-type values of a Unix mode word as constants. FileTypeMask 0xF000 isolates the
/// type nibble, so a mode of 0x41ED masked gives 0x4000, which equals both DirectoryBits and
/// DirectoryMirrorBits.
/// </summary>
internal class UnixModeBits
{
    // Fields
    internal const ushort CharDeviceBits = 0x2000;
    internal const ushort DirectoryBits = 0x4000;
    internal const ushort TypeBits3000 = 0x3000;
    internal const ushort FifoBits = 0x1000;
    internal const ushort RegularFileBits = 0x8000;
    internal const ushort NoTypeBits = 0;
    internal const ushort TypeBits5000 = 0x5000;
    internal const ushort FileTypeMask = 0xf000;
    internal const ushort DirectoryMirrorBits = 0x4000;
    internal const ushort TypeBits7000 = 0x7000;
    internal const ushort TypeBits9000 = 0x9000;
    internal const ushort SymlinkBits = 0xa000;

    // Methods
    public UnixModeBits()
    {
    }
}
