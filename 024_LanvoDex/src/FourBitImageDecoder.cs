using System;

/// <summary>Decodes packed 4-bit pixel data into an image.</summary>
internal class FourBitImageDecoder
{
	private System.IO.Stream mR;
	private int mWidth;
	private int mHeight;

	/// <summary>Initializes an instance of <see cref="FourBitImageDecoder">FourBitImageDecoder</see>
	/// </summary>
	/// <param name="reader">The stream to read the image data from.</param>
	/// <param name="width">The number of pixels per scanline.</param>
	/// <param name="height">The number of scanlines in the image.</param>
	public FourBitImageDecoder(System.IO.Stream reader, int width, int height)
	{
		this.mWidth = width;
		this.mR = reader;
		this.mHeight = height;
	}

	private System.Drawing.Color make4PlanarPixel(byte[] data, int col, int row)
	{
		int r;
		int g;
		int b;
		System.Drawing.Color pixel = System.Drawing.Color.Empty;
		int posn = (int)(((this.mWidth * row) + col) * 1.5);
		if ((((this.mWidth * row) + col) % 2) != 0)
		{
			r = (((data[posn] & (0xF)) * 16) + 15);
			g = (((data[posn + 1] >> 4) * 16) + 15);
			b = (((data[posn + 1] & (0xF)) * 16) + 15);
			return System.Drawing.Color.FromArgb(r, g, b);
		}
		r = (((data[posn] >> 4) * 16) + 15);
		g = (((data[posn] & (0xF)) * 16) + 15);
		b = (((data[posn + 1] >> 4) * 16) + 15);
		return System.Drawing.Color.FromArgb(r, g, b);
	}

	/// <summary>
	/// Reads the pixel data of the specified dimensions and returns it as a
	/// 4-bit indexed image.
	/// </summary>
	/// <returns>The created image.</returns>
	public System.Drawing.Image ToBitmap()
	{
		byte[] buf = new byte[this.mR.Length];
		this.mR.Read(buf, 0, buf.Length);
		var res = new System.Drawing.Bitmap(this.mWidth, this.mHeight, System.Drawing.Imaging.PixelFormat.Format4bppIndexed);
		var bsn = res.LockBits(new System.Drawing.Rectangle(0, 0, this.mWidth, this.mHeight), System.Drawing.Imaging.ImageLockMode.ReadWrite, res.PixelFormat);
		int rowBytes = (this.mWidth + 1) / 2;
		int inputPosn = 0;
		IntPtr outputPosn = bsn.Scan0;
		long address = outputPosn.ToInt64();
		int row = 0;
		while (row < this.mHeight)
		{
			int count = Math.Min(rowBytes, buf.Length - inputPosn);
			if (count <= 0)
			{
				break;
			}
			System.Runtime.InteropServices.Marshal.Copy(buf, inputPosn, new System.IntPtr(address), count);
			inputPosn += rowBytes;
			address = address + bsn.Stride;
			row++;
		}
		res.UnlockBits(bsn);
		return res;
	}
}
