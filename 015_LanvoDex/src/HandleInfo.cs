/*
 * Value struct pairing an integer index with a native pointer.
 */
using System;

internal struct HandleInfo
{
    public int Index;
    public IntPtr Handle;
}
