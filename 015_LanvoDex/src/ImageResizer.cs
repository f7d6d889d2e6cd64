/*
 * Re-renders an image as PNG bytes. The pixel size comes from a target SizeF and a resolution that
 * starts at 300 and is halved until ImageFormatDetector accepts the dimensions. The chosen
 * resolution is also written into the bitmap.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

class ImageResizer
{
	private ImageResizer()
	{
	}

	public static byte[] Resize(byte[] data, SizeF size)
	{
		using (MemoryStream memoryStream = new MemoryStream(data))
		{
			return Resize(memoryStream, size);
		}
	}

	public static byte[] Resize(Stream stream, SizeF size)
	{
		using (Image image = Image.FromStream(stream))
		{
			int resolution = 300;
			int width;
			int height;
			// Example: a 100x100 image with size 4x2 gives 7500x15000 at 300; if that is rejected,
			// 150 gives 3750x7500.
			while (true)
			{
				float scaleY = resolution / size.Height;
				float scaleX = resolution / size.Width;
				width = (int)(image.Size.Width * scaleX);
				height = (int)(image.Size.Height * scaleY);
				if (!ImageFormatDetector.IsImageTooLarge(width, height))
				{
					break;
				}
				// Integer halving runs 300, 150, 75, 37, 18 and so on.
				resolution /= 2;
			}
			using (Bitmap bitmap = new Bitmap(width, height))
			{
				bitmap.SetResolution(resolution, resolution);
				using (Graphics graphics = CreateGraphics(bitmap))
				{
					graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
					graphics.DrawImage(image, 0, 0, width, height);
				}
				using (MemoryStream memoryStream = new MemoryStream())
				{
					bitmap.Save(memoryStream, ImageFormat.Png);
					return NameComparer.ReadAllBytes(memoryStream);
				}
			}
		}
	}

	public static Graphics CreateGraphics(Image image)
	{
		Graphics result = Graphics.FromImage(image);
		return result;
	}
}
