/*
 * Pairs an integer index with a native handle (IntPtr).
 */
using System;

internal struct Cursor2
{
    public int Index;

    public IntPtr Handle;
}
