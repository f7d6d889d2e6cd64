/*
 * Describes a raster image by header rectangle, width, height, bits per pixel and planes. It also
 * holds the compression code, image size, horizontal resolution, a palette matrix, color counts
 * and per-channel masks.
 */
using LanvoDex.Native;

internal struct ImageHeader
{
	public IntRectangle Header;

	public int Width;

	public int Height;

	public int BitsPerPixel;

	public int Planes;

	public RASTER_CODE Compression;

	public int ImageSize;

	public int XPixelsPerMeter;

	public TransformMatrix4 Palette;

	public int ColorsUsed;

	public int ColorsImportant;

	public int RedMask;

	public int GreenMask;

	public int BlueMask;

	public uint AlphaMask;
}
