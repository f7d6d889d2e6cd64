/// <summary>
/// Describes a bitmap through a native handle, Area and Clip ranges, and pointers to bits, info,
/// data, extra and colors, each followed by its uint size or count.
/// </summary>
internal struct BitmapHeader
{
	public uint Size;

	public uint Version;

	public nint Handle;

	public Range Area;

	public nint Bits;

	public uint BitsSize;

	public nint Info;

	public uint InfoSize;

	public nint Data;

	public uint DataSize;

	public nint Extra;

	public uint ExtraSize;

	public nint Colors;

	public uint ColorCount;

	public uint Mode;

	public Range Clip;

	public nint Bounds;
}
