/*
 * Bitmap compression kinds numbered 0 to 5, from RGB to PNG.
 */
namespace LanvoDex.Native
{
	internal enum DIB_COMPRESSION
	{
		BI_RGB,
		BI_RLE8,
		BI_RLE4,
		BI_BITFIELDS,
		BI_JPEG,
		BI_PNG
	}
}
