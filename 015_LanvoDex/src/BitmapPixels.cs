/*
 * Copies a locked bitmap's pixel buffer from unmanaged memory into a managed byte array and keeps
 * its width, height and stride beside it.
 */
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

/// <summary>
/// Represent image raw data.
/// </summary>
internal class BitmapPixels
{
	#region Class parts

	private readonly byte[] pixels;
	private readonly int height;
	private readonly int stride;
	private readonly int width;

	#endregion

	#region Constructor

	public BitmapPixels(System.Drawing.Imaging.BitmapData bitmapData)
	{
		width = bitmapData.Width;
		height = bitmapData.Height;
		stride = bitmapData.Stride;
		// The buffer size is stride times height, so any padding at the end of each row is copied
		// too; a stride of 12 and a height of 10 give 120 bytes.
		var count = bitmapData.Stride * bitmapData.Height;
		pixels = new byte[count];

		// Copy from unmanaged memory.
		Marshal.Copy(bitmapData.Scan0, pixels, 0, count);

		return;
	}

	#endregion

	#region Class properties

	public byte[] Pixels
	{
		get { return pixels; }
	}

	public int Width
	{
		get
		{
			return width;
		}
	}

	public int Height
	{
		get
		{
			return height;
		}
	}

	public int Stride
	{
		get
		{
			return stride;
		}
	}

	#endregion
}
