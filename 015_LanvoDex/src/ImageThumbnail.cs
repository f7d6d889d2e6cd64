/*
 * Renders an image into PNG bytes scaled against a target size, starting from a factor of 300 and
 * halving it until ImageFileHelper.IsLargeImage no longer rejects the output dimensions.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

internal class ImageThumbnail
{
	private ImageThumbnail()
	{
	}

	/// <summary>
	/// The memory stream stays open until Resize has returned its bytes, then it is disposed.
	/// </summary>
	public static byte[] ResizeBytes(byte[] data, SizeF size)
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
			// num drives both the scale and the bitmap resolution; each failed pass halves it,
			// which halves both output sides.
			int num = 300;
			while (true)
			{
				// Example: a 1000x500 image with size 10x5 gives factors 30 and 60, so 30000x30000
				// on the first pass and 15000x15000 after one halving.
				float num2 = num / size.Height;
				float num3 = num / size.Width;
				int num4 = (int)(image.Size.Width * num3);
				int num5 = (int)(image.Size.Height * num2);
				if (!ImageFileHelper.IsLargeImage(num4, num5))
				{
					using (Bitmap bitmap = new Bitmap(num4, num5))
					{
						// The recorded dpi follows num, so it drops with each halving as well.
						bitmap.SetResolution(num, num);
						using (Graphics graphics = CreateGraphics(bitmap))
						{
							graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
							graphics.DrawImage(image, 0, 0, num4, num5);
						}
						using (MemoryStream memoryStream = new MemoryStream())
						{
							bitmap.Save(memoryStream, ImageFormat.Png);
							return DataUtilities.ReadAllBytes(memoryStream);
						}
					}
				}
				num /= 2;
			}
		}
	}

	public static Graphics CreateGraphics(Image image)
	{
		return Graphics.FromImage(image);
	}
}
