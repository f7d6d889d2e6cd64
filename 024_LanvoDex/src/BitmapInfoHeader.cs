/*
 * Holds bitmap header fields: size, width, height, planes, bit count, compression, image size,
 * resolution and color counts.
 */
using LanvoDex.Native;

internal struct BitmapInfoHeader
{
	public int Size;

	public int Width;

	public int Height;

	public short Planes;

	public short BitCount;

	public DIB_COMPRESSION Compression;

	public uint ImageSize;

	public int XPixelsPerMeter;

	public int YPixelsPerMeter;

	public int ColorsUsed;

	public int ColorsImportant;
}
