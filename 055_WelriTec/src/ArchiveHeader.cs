/*
 * Describes a size-prefixed header whose program identifier marshals as a UTF-16 string pointer.
 */
using System.Runtime.InteropServices;

internal struct ArchiveHeader
{
    private ushort cbSize;
    private ushort unknown1;
    private uint unknown2;
    [MarshalAs(UnmanagedType.LPWStr)]
    private string wzPrgID;
}
