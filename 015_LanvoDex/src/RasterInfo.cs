/// <summary>
/// Native raster description: a count, a buffer pointer, a stride, a Scan0 pointer and a palette
/// pointer.
/// </summary>
internal struct RasterInfo
{
	public int Count;

	public nint Buffer;

	public int Stride;

	public nint Scan0;

	public nint Palette;
}
