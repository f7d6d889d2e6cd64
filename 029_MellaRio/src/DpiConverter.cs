/*
 * Holds one PixelScale whose factor is 1024 divided by the DPI, so 96 DPI gives about 10.67.
 */
using System;

internal class DpiConverter
{
	private const int Resolution = 1024;

	private readonly PixelScale scale;

	public DpiConverter(int dpi)
	{
		scale = new PixelScale(1024f / (float)dpi);
	}

	public PixelScale Converter
	{
		get
		{
			return scale;
		}
	}
}
