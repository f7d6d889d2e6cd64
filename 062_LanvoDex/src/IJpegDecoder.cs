/*
 * Reports a JPEG color space, returns data as a byte array, and can be reset.
 */
using LanvoDex.General.Render.Decode.Jpeg;

internal interface IJpegDecoder
{
	[System.Runtime.CompilerServices.SpecialName]
	Colorspace ColorSpace();

	byte[] ReadData();

	void Reset();
}
