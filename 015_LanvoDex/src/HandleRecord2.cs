/*
 * Same layout as HandleRecord: an integer code and a native pointer.
 */
using System;

internal struct HandleRecord2
{
    public int Code;
    public IntPtr Pointer;
}
