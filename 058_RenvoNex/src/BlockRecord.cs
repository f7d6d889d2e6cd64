/*
 * Pairs a node id with a block id from the same record; the block id is built using the given file
 * format version, and Header and Tree return the two ids.
 */
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures;

internal class BlockRecord
{
	private readonly NodeId2 nodeId;

	private readonly BlockId blockId;

	public BlockRecord(uint nodeIdValue, ulong blockIdValue, FileFormatVersion fileFormatVersion)
	{
		blockId = new BlockId(blockIdValue, fileFormatVersion);
		nodeId = new NodeId2(nodeIdValue);
	}

	public BlockId Header()
	{
		return blockId;
	}

	public NodeId2 Tree()
	{
		return nodeId;
	}
}
