/*
 * Gives byte-level access to a Bitmap. The constructor locks the whole image as 32-bit ARGB and
 * copies stride × height bytes into a managed array. ToBitmap copies that array back into the
 * locked memory, and Dispose unlocks it, so ToBitmap must run before Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class PixelBuffer2 : IDisposable
{
    private Bitmap bitmap;
    private BitmapData bitmapData;
    private IntPtr scan0;
    private int length;
    private byte[] pixels;
    public int GetStride()
    {
        return bitmapData.Stride;
    }
    public PixelBuffer2(Bitmap image)
    {
        bitmap = image;
        bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        scan0 = bitmapData.Scan0;
        // For example, a 10-pixel-wide image 2 rows high has a stride of 40 bytes, giving a length
        // of 80.
        length = GetStride() * bitmap.Height;
        pixels = new byte[length];
        Marshal.Copy(scan0, pixels, 0, length);
    }
    public byte[] GetPixels()
    {
        return pixels;
    }
    /// <summary>
    /// A replacement array must hold at least length bytes, because ToBitmap copies that many.
    /// </summary>
    public void SetPixels(byte[] value)
    {
        pixels = value;
    }
    public Bitmap ToBitmap()
    {
        Marshal.Copy(pixels, 0, scan0, length);
        return bitmap;
    }
    public void Dispose()
    {
        bitmap.UnlockBits(bitmapData);
    }
    public int GetWidth()
    {
        return bitmapData.Width;
    }
    public int GetHeight()
    {
        return bitmapData.Height;
    }
}
