/*
 * Holds image bytes and their format in plain fields, with no checks when they are set; Marked is
 * a flag this class never reads.
 */
using System.Drawing.Imaging;

class ImageData
{
	private byte[] imageBytes;
	internal bool Marked;
	private ImageFormat imageFormat;

	public ImageData()
	{

	}

	internal byte[] GetImageBytes()
	{
		return imageBytes;
	}

	internal void SetImageBytes(byte[] bytes)
	{
		imageBytes = bytes;
		return;
	}

	internal ImageFormat GetImageFormat()
	{
		return imageFormat;
	}

	internal void SetImageFormat(ImageFormat format)
	{
		imageFormat = format;
		return;
	}
}
