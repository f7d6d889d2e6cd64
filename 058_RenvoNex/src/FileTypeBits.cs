/// <summary>
/// Unix-style file mode type bits. FileTypeMask selects the high four bits of a 16-bit mode, and
/// the other constants are values that masked field takes, with zero meaning no type.
/// </summary>
internal class FileTypeBits
{
  internal const ushort CharDeviceType = 8192;
  internal const ushort DirectoryType = 16384;
  internal const ushort TypeCode3 = 12288;
  internal const ushort FifoType = 4096;
  internal const ushort RegularFileType = 32768;
  internal const ushort NoType = 0;
  internal const ushort TypeCode5 = 20480;
  internal const ushort FileTypeMask = 61440;
  internal const ushort DirectoryFlag = 16384;
  internal const ushort TypeCode7 = 28672;
  internal const ushort TypeCode9 = 36864;
  internal const ushort SymbolicLinkType = 40960;
}
