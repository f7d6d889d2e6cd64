/*
 * Locks the whole bitmap as 32-bit ARGB for read and write, copies its bytes into a managed array,
 * and copies that array back on request. Callers read or edit Pixels(), or swap in another array
 * with SetPixels. They then call Bitmap() to write the array into the locked memory and Dispose to
 * unlock. The bitmap stays locked from construction until Dispose.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class BitmapLocker : System.IDisposable
{
	private Bitmap bitmap;

	private BitmapData bitmapData;

	private nint scan0;

	private int byteCount;

	private byte[] pixels;

	[System.Runtime.CompilerServices.SpecialName]
	public int Stride()
	{
		return bitmapData.Stride;
	}

	public BitmapLocker(Bitmap bitmap)
	{
		this.bitmap = bitmap;
		bitmapData = this.bitmap.LockBits(new Rectangle(0, 0, this.bitmap.Width, this.bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
		scan0 = bitmapData.Scan0;
		// Each ARGB pixel takes 4 bytes, so a 10x3 bitmap gives stride 40 and a byteCount of 120.
		byteCount = Stride() * this.bitmap.Height;
		pixels = new byte[byteCount];
		Marshal.Copy(scan0, pixels, 0, byteCount);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] Pixels()
	{
		return pixels;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPixels(byte[] pixels)
	{
		this.pixels = pixels;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Bitmap Bitmap()
	{
		// Copies exactly byteCount bytes, so an array passed to SetPixels must hold at least that
		// many.
		Marshal.Copy(pixels, 0, scan0, byteCount);
		return bitmap;
	}

	public void Dispose()
	{
		bitmap.UnlockBits(bitmapData);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Width()
	{
		return bitmapData.Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Height()
	{
		return bitmapData.Height;
	}
}
