/// <summary>
/// Tracks buffer dimensions, flags, stride, a native pointer, a count and an array of offsets.
/// </summary>
internal struct ScanState
{
	public int 			Width;
	public int 			Height;
	public uint 		Flags;
	public int 			Stride;
	public System.IntPtr Buffer;
	public int 			Count;
    public int[]        Offsets;
}
