/*
 * Associates an integer id with a raw IntPtr handle.
 */
using System;

internal struct HandleRecord
{
    public int id;
    public IntPtr handle;
}
