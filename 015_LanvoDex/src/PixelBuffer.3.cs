/*
 * Copies the pixel bytes of locked bitmap data into a managed array, together with its width,
 * height and stride.
 */
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class PixelBuffer
{
	private readonly byte[] pixels;

	private readonly int height;

	private readonly int stride;

	private readonly int width;

	public byte[] get_Pixels()
	{
		return this.pixels;
	}

	public int get_Width()
	{
		return this.width;
	}

	public int get_Height()
	{
		return this.height;
	}

	public int get_Stride()
	{
		return this.stride;
	}

	public PixelBuffer(BitmapData data)
	{
		this.width = data.Width;
		this.height = data.Height;
		this.stride = data.Stride;
		// The copy covers stride times height bytes, padding included. Later writes through Scan0
		// do not show up in Pixels.
		int size = data.Stride * data.Height;
		this.pixels = new byte[size];
		Marshal.Copy(data.Scan0, this.pixels, 0, size);
	}
}
