/*
 * Value struct pairing an integer code with a native pointer.
 */
using System;

internal struct HandleRecord
{
    public int Code;
    public IntPtr Pointer;
}
