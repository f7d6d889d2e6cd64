/// <summary>
/// Makes a one-time managed copy of a locked bitmap's pixel bytes and keeps its width, height and
/// row stride, so later code can index rows without the native buffer.
/// </summary>
internal class BitmapBuffer
{
	private readonly byte[] pixelData;

	private readonly int height;

	private readonly int stride;

	private readonly int width;

	public BitmapBuffer(System.Drawing.Imaging.BitmapData bitmapData)
	{
		width = bitmapData.Width;
		height = bitmapData.Height;
		stride = bitmapData.Stride;
		// The buffer covers whole rows including padding. For example, a stride of 40 and a height
		// of 5 copy 200 bytes. A negative stride makes the size negative, so the allocation
		// throws.
		int num = bitmapData.Stride * bitmapData.Height;
		pixelData = new byte[num];
		System.Runtime.InteropServices.Marshal.Copy(bitmapData.Scan0, pixelData, 0, num);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] PixelData()
	{
		return pixelData;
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
