/*
 * Two uint fields, each marshaled as a 4-byte unsigned integer; the uint type makes the struct
 * non-CLS-compliant.
 */
using System;

using System.Runtime.InteropServices;

using System.Security;

[System.CLSCompliant(false)]
[System.Runtime.InteropServices.ComVisible(true)]
internal struct UnsignedPair
{
    [MarshalAs(UnmanagedType.U4)]
    public uint First;

    [MarshalAs(UnmanagedType.U4)]
    public uint Second;
}
