using System.IO;

#nullable disable

internal sealed class ImageInfoReader : ImageReader
{
	public ImageInfoReader(Stream stream)
	{
	}

#if WELRITEC_IMAGEINFOREADER_GETIMAGEINFO_UNUSED // named by nothing built; ImageInfo is declared nowhere and settled by no twin
	public ImageInfo GetImageInfo()
	{
		return null;
	}
#endif
}
