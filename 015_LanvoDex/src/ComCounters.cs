/*
 * Carries two unsigned 32-bit counters, each marshaled as a four-byte U4 value.
 */
using System;
using System.Runtime.InteropServices;

[CLSCompliant( false )]
[ComVisible( true )]
internal struct ComCounters
{
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 CountA;

    [MarshalAs(UnmanagedType.U4)]
    public UInt32 CountB;
}
