/// <summary>
/// Holds Unix file-type codes stored in the top four bits of a 16-bit mode. A mode is ANDed with
/// TypeMask (0xF000) before it is compared with these values, and Directory and DirectoryAlt are
/// equal.
/// </summary>
internal class UnixFileModes
{
    internal const ushort CharDevice = 8192;
    internal const ushort Directory = 16384;
    internal const ushort BlockDevice = 12288;
    internal const ushort Fifo = 4096;
    internal const ushort RegularFile = 32768;
    internal const ushort NoType = 0;
    internal const ushort SymbolicLink = 20480;
    internal const ushort TypeMask = 61440;
    internal const ushort DirectoryAlt = 16384;
    internal const ushort ModeSeven = 28672;
    internal const ushort ModeNine = 36864;
    internal const ushort ModeTen = 40960;
}
