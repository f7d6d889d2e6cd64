/*
 * Reads the device context's mapping mode as an enum, and copies a block of unmanaged memory into
 * a new managed array.
 */
using System;
using LanvoDex.Native;
using System.Drawing;
using LanvoDex.Graphics;
using System.Runtime.InteropServices;

internal partial class EmfRecordPlayer
{
    #region Method
    private MAPPING_MODE GetMappingMode()
    {
        int mode = GdiNative.GetMapMode(GetGraphicsContext().GetHdc());
        return (MAPPING_MODE)mode;
    }
    private byte[] ReadBytesFromPointer(IntPtr value, int Size)
    {
        byte[] ret;
        ret = new byte[Size];

        // A zero pointer yields a zero-filled array of the requested length instead of a copy.
        if (value != IntPtr.Zero)
        {
            Marshal.Copy(value, ret, 0, Size);
        }
        return ret;
    }
    #endregion
}
