// PageInfo is the PST ROOT record ([MS-PST] 2.2.2.5: cbFileEof, ibAMapLast, cbAMapFree, cbPMapFree, BREFNBT, BREFBBT,
// fAMapValid) that FileHeader.RootInfo() holds; DataStore reads and writes it under these names (plus the two stream
// positions it patches later). PageInfo.cs keeps the same nine values (four ulong, two long, two BlockHandle, one
// DisplayMode) under other names that no other class reads, so the names below forward to them one to one, by type.
internal partial class PageInfo
{
	public ulong FileEof { get { return Key; } set { Key = value; } }
	public ulong AMapLast { get { return ParentKey; } set { ParentKey = value; } }
	public ulong AMapFree { get { return DataKey; } set { DataKey = value; } }
	public ulong PMapFree { get { return SubKey; } set { SubKey = value; } }
	public long AMapLastPosition { get { return Offset; } set { Offset = value; } }
	public long ValidFlagPosition { get { return Size; } set { Size = value; } }
	public BlockHandle NodeTreeRoot { get { return Block; } set { Block = value; } }
	public BlockHandle BlockTreeRoot { get { return SubBlock; } set { SubBlock = value; } }
	public DisplayMode AMapValid { get { return Mode; } set { Mode = value; } }
}
