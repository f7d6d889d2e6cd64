// Written from its callers (DataStore.KeyTree, IndexEntry, BlockLocator, KeyEntry): which kind of entry a PST B-tree
// page holds, as IEndpointProvider.Kind reports it; DataStore writes each kind in its own layout ([MS-PST] 2.2.2.7.7):
// intermediate BTENTRY, node-tree leaf NBTENTRY, block-tree leaf BBTENTRY.
internal enum LayoutMode
{
	IndexKey,
	NodeEntry,
	BlockEntry,
}
