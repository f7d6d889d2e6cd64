/// <summary>
/// Describes raw image data: width, height, bits per pixel, depth, row and column counts, and the
/// bytes.
/// </summary>
internal struct ImageBuffer
{
	public int Width;

	public int Height;

	public int BitsPerPixel;

	public int Depth;

	public int Rows;

	public int Columns;

	public byte[] Bytes;
}
