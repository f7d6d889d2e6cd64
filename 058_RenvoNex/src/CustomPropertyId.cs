// Written from its callers (DataStore, DirectoryNode, DirectoryEntryData): the PST page type byte of a page trailer
// (ptype, [MS-PST] 2.2.2.7.1), written twice (ptype, ptypeRepeat) by DataStore.WriteMapPage and read back by
// ReadPageTrailer. DirectoryNode sizes B-tree entries by it (block-tree leaf entries 24/12 bytes, node-tree leaf entries
// 32/16, i.e. BBTENTRY/NBTENTRY in Unicode/ANSI files), which is what its HEADER_REPAIR name stands for.
internal enum CustomPropertyId : byte
{
	BlockTree = 0x80,
	NodeTree = 0x81,
	FreeMap = 0x82,
	PageMap = 0x83,
	AllocationMap = 0x84,
	FreePageMap = 0x85,
	HEADER_REPAIR = BlockTree,
}
