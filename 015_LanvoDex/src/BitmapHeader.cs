/*
 * Plain field layout for a bitmap header: sizes, dimensions, planes, bit depth, compression kind,
 * resolution and colour counts.
 */
using LanvoDex.Native;

internal struct BitmapHeader
{
	public int Size;

	public int Width;

	public int Height;

	public short Planes;

	public short BitCount;

	public DIB_COMPRESSION Compression;

	public uint SizeImage;

	public int XPelsPerMeter;

	public int YPelsPerMeter;

	public int ClrUsed;

	public int ClrImportant;
}
