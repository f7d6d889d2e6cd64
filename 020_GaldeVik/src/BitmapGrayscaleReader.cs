/*
 * Converts each bitmap pixel to one grayscale byte taken from its HSL brightness, reading straight
 * from the bitmap, so preparing and rewinding need no work.
 */
using System.Drawing;

internal sealed class BitmapGrayscaleReader : BitmapBuffer
{
	internal BitmapGrayscaleReader(Bitmap bitmap) : base(bitmap)
	{
	}

	internal override byte GetPixel(int x, int y)
	{
		Color pixel = this.Bitmap.GetPixel(x, y);
		// Brightness lies in 0..1 and the cast truncates, so 0.5 gives 127; the checks below still
		// clamp to 0..255.
		int num = (int)(pixel.GetBrightness() * 255f);
		int result;
		if (num > 0)
		{
			bool flag = num > 255;
			if (flag)
			{
				result = 255;
				return (byte)result;
			}
			result = (int)((byte)num);
		}
		else
		{
			result = 0;
		}
		return (byte)result;
	}

	internal override void Prepare()
	{
	}

	internal override void Rewind()
	{
	}
}
