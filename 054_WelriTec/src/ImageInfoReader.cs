using System.IO;

#nullable disable

internal sealed class ImageInfoReader : ImageReader
{
	public ImageInfoReader(Stream stream)
	{
	}

	public ImageInfo GetImageInfo()
	{
		return null;
	}
}
