/*
 * Couples an int Kind with a raw IntPtr Handle in one value.
 */
using System;



internal struct NativeHandle
{
    public int Kind;

    public IntPtr Handle;
}
