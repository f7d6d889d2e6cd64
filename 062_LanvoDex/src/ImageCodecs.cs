/*
 * Builds a table from image format GUID to each installed GDI+ encoder once, so later lookups skip
 * rescanning the encoder list.
 */
using System.Collections;
using System.Drawing.Imaging;

internal class ImageCodecs
{
	private static readonly Hashtable encoders;

	static ImageCodecs()
	{
		encoders = new Hashtable();
		ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
		for (int i = 0; i < imageEncoders.Length; i++)
		{
			ImageCodecInfo imageCodecInfo = imageEncoders[i];
			encoders[imageCodecInfo.FormatID] = imageCodecInfo;
		}
	}

	public static ImageCodecInfo GetEncoder(ImageFormat format)
	{
		// Returns null when no installed encoder matches the format's GUID.
		return (ImageCodecInfo)encoders[format.Guid];
	}
}
