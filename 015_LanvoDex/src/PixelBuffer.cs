/*
 * Locks a bitmap as 32-bit ARGB and copies its pixels into a managed byte array for editing.
 * Reading Image writes the array back into the bitmap, and Dispose unlocks it.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

class PixelBuffer : IDisposable
{
    Bitmap bitmap;
    BitmapData bitmapData;
    IntPtr scan0;
    int byteCount;
    byte[] pixels;

    public PixelBuffer(Bitmap source)
    {
        bitmap = source;
        bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        scan0 = bitmapData.Scan0;
        // Stride is the row length in bytes, at four bytes per pixel, so a 3x2 image gives 12 * 2
        // = 24 bytes.
        byteCount = Stride * bitmap.Height;
        pixels = new byte[byteCount];
        Marshal.Copy(scan0, pixels, 0, byteCount);
    }

    public int Height
    {
        get { return bitmapData.Height; }
    }

    public int Stride
    {
        get { return bitmapData.Stride; }
    }

    public int Width
    {
        get { return bitmapData.Width; }
    }

    public byte[] Pixels
    {
        get { return pixels; }
        set { pixels = value; }
    }

    public Bitmap Image
    {
        get
        {
            // Edits to Pixels reach the bitmap only when this getter copies them back.
            Marshal.Copy(pixels, 0, scan0, byteCount);
            return bitmap;
        }
    }

    public void Dispose()
    {
        bitmap.UnlockBits(bitmapData);
    }
}
