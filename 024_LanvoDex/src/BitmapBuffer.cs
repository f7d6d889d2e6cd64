/*
 * Copies the raw bytes of a locked GDI+ bitmap into a managed array, so the pixels stay readable
 * after the bitmap is unlocked. The width, height and stride are captured at the same time and
 * returned by the accessors below.
 */
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class BitmapBuffer
{
	private readonly byte[] pixels;

	private readonly int height;

	private readonly int stride;

	private readonly int width;

	public BitmapBuffer(BitmapData data)
	{
		width = data.Width;
		height = data.Height;
		stride = data.Stride;
		// The copy covers whole rows including padding, so pixel (x, y) starts at y * Stride plus
		// x times the bytes per pixel. For example, 5 rows with a Stride of 32 copy 160 bytes.
		int num = data.Stride * data.Height;
		pixels = new byte[num];
		Marshal.Copy(data.Scan0, pixels, 0, num);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] Pixels()
	{
		return pixels;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Width()
	{
		return width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Height()
	{
		return height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Stride()
	{
		return stride;
	}
}
