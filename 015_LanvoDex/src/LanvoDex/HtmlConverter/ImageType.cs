/*
 * Output image kind, with Bitmap at 0 as the default and Metafile at 1.
 */
namespace LanvoDex.HtmlConverter
{
	public enum ImageType
	{
		Bitmap,
		Metafile
	}
}
