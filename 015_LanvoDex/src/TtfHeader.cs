/// <summary>
/// Packs header-style fields of mixed widths, including version, checksum, weight, style, a left
/// and top position, and red, green, blue and alpha bytes. Names is marshaled as an inline fixed
/// array of exactly 32 chars.
/// </summary>
internal struct TtfHeader
{
	public int Version;

	public uint Checksum;

	public uint Magic;

	public int Flags;

	public int Revision;

	public int Reserved;

	public byte Format;

	public byte Kind;

	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 32)]
	public char[] Names;

	public short Weight;

	public short Style;

	public int Id;

	public uint Low;

	public uint High;

	public short Left;

	public short Top;

	public byte Red;

	public byte Green;

	public byte Blue;

	public byte Alpha;
}
