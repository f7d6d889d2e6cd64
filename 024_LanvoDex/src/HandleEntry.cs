/*
 * Associates an int Id with a native IntPtr handle; the struct has no Dispose, so holding it never
 * releases the handle.
 */
using System;
using System.Runtime.CompilerServices;

internal struct HandleEntry
{
    public int Id;

    public IntPtr Handle;
}
