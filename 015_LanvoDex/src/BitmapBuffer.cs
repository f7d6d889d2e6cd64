/*
 * Gives byte-level access to a bitmap's pixels. The constructor locks the whole image as 32bpp
 * ARGB and copies its pixels into a managed array. Callers then read or replace that array,
 * ToBitmap copies it back, and Dispose unlocks the image.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class BitmapBuffer : System.IDisposable
{
    private Bitmap bitmap;

    private BitmapData bitmapData;

    private System.IntPtr scan0;

    private System.Int32 length;

    private System.Byte[] data;

    public BitmapBuffer(Bitmap bitmap)
    {
        this.bitmap = bitmap;
        this.bitmapData = this.bitmap.LockBits(new Rectangle(0, 0, this.bitmap.Width, this.bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
        this.scan0 = this.bitmapData.Scan0;
        // The buffer size covers padded rows; for example, a 10x4 image with a 40-byte stride
        // gives 160 bytes.
        this.length = this.Stride() * this.bitmap.Height;
        this.data = new System.Byte[this.length];
        Marshal.Copy(this.scan0, this.data, 0, this.length);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Int32 Stride()
    {
        return this.bitmapData.Stride;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Byte[] Data()
    {
        return this.data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetData(System.Byte[] data)
    {
        this.data = data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Bitmap ToBitmap()
    {
        // Returns the same Bitmap that was passed in, and its bits stay locked until Dispose runs.
        Marshal.Copy(this.data, 0, this.scan0, this.length);
        return this.bitmap;
    }

    public void Dispose()
    {
        this.bitmap.UnlockBits(this.bitmapData);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Int32 Width()
    {
        return this.bitmapData.Width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Int32 Height()
    {
        return this.bitmapData.Height;
    }
}
