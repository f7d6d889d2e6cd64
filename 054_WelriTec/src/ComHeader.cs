/*
 * Holds 16-bit major and minor numbers, 32-bit flags and a name marshalled as a wide-string
 * pointer.
 */
using System.Runtime.InteropServices;

internal struct ComHeader
{
    private ushort major;
    private ushort minor;
    private uint flags;
    [MarshalAs(UnmanagedType.LPWStr)]
    private string name;
}
