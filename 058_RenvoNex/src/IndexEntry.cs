/*
 * Holds one node index entry: a node id, data block and subnode block addresses, and a parent node
 * id. An entry is either parsed from raw bytes or built from given values. Kind reports it as a
 * node entry, and Timestamp reads and writes the node id, truncating the value to 32 bits on set.
 */
using System;

internal class IndexEntry : IEndpointProvider
{
	readonly NodeId parentId;
	NodeId nodeId;
	AddressPair dataBlock;
	AddressPair subnodeBlock;
	ulong position;

	public IndexEntry(byte[] data, VisibilityLevel format)
	{
		// Unicode entries store 64-bit addresses at offsets 8 and 16 and the parent id at 24, so
		// they need at least 28 bytes. The other format packs 32-bit fields at 0, 4, 8 and 12, so
		// it needs 16. BitConverter throws if the data is shorter.
		if (format == VisibilityLevel.Unicode)
		{
			nodeId = new NodeId(BitConverter.ToUInt32(data, 0));
			dataBlock = new AddressPair(BitConverter.ToUInt64(data, 8), format);
			subnodeBlock = new AddressPair(BitConverter.ToUInt64(data, 16), format);
			parentId = new NodeId(BitConverter.ToUInt32(data, 24));
			return;
		}
		nodeId = new NodeId(BitConverter.ToUInt32(data, 0));
		dataBlock = new AddressPair(BitConverter.ToUInt32(data, 4), format);
		subnodeBlock = new AddressPair(BitConverter.ToUInt32(data, 8), format);
		parentId = new NodeId(BitConverter.ToUInt32(data, 12));
	}

	public IndexEntry(NodeId nodeId, AddressPair dataBlock, ulong subnodeBlock, NodeId parentId, VisibilityLevel format)
	{
		this.nodeId = nodeId;
		this.dataBlock = dataBlock;
		this.subnodeBlock = new AddressPair(subnodeBlock, format);
		this.parentId = parentId;
	}

	public IndexEntry(uint nodeId, ulong dataBlock, ulong subnodeBlock, uint parentId, VisibilityLevel format)
	{
		this.nodeId = new NodeId(nodeId);
		// A zero address becomes a default AddressPair rather than one built from zero.
		this.dataBlock = (dataBlock == 0ul ? new AddressPair() : new AddressPair(dataBlock, format));
		this.subnodeBlock = (subnodeBlock == 0ul ? new AddressPair() : new AddressPair(subnodeBlock, format));
		this.parentId = new NodeId(parentId);
	}

	public NodeId ParentId
	{
		get { return parentId; }
	}

	public AddressPair SubnodeBlock
	{
		get { return subnodeBlock; }
		set { subnodeBlock = value; }
	}

	public AddressPair DataBlock
	{
		get { return dataBlock; }
		set { dataBlock = value; }
	}

	public NodeId Node
	{
		get { return nodeId; }
	}

	public LayoutMode Kind
	{
		get { return LayoutMode.NodeEntry; }
	}

	public ulong Timestamp
	{
		get { return Node.Id(); }
		set { nodeId = new NodeId((uint)value); }
	}

	public ulong Position
	{
		get { return position; }
		set { position = value; }
	}
}
