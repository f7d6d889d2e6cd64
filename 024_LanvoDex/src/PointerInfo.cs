/*
 * Pairs an int size with a native handle pointer.
 */
using System;
using System.Drawing;

internal struct PointerInfo
{
    #region fields
    public int Size;
    public IntPtr Handle;
    #endregion
}
