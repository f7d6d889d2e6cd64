using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.Enums;
using System;
using System.Collections.Generic;

/// <summary>
/// Block that indexes data trees; data is split into chunks that are spread over these trees.
/// </summary>
internal class BlockWriter : Block2
{
	/// <summary>
	/// Largest data payload a single block may hold; writes and appends reject anything bigger.
	/// </summary>
	private const int MaxBlockDataSize = 8176;
	/// <summary>
	/// A tree is full at this many entries, so a new tree is started or another one is searched.
	/// </summary>
	private const int MaxEntriesPerTree = 1021;
	/// <summary>
	/// Upper bound on trees under one index block; WriteData throws instead of adding another tree
	/// past it.
	/// </summary>
	private const int MaxTrees = 64;

	public BlockWriter()
	{
	}

	#region Fields

	private byte btype;

	private byte cLevel;

	private ushort cEnt;

	private uint lcbTotal;

	private BlockEntry blockEntry;

	private byte[] encodedData;

	private IList<BlockId> rgbid = new List<BlockId>();

	#endregion

	#region Properties

	/// <summary>
	/// Identifiers of the data trees indexed by this block.
	/// </summary>
	public IList<BlockId> Children
	{
		get
		{
			return this.rgbid;
		}
		set
		{
			this.rgbid = value;
		}
	}

	public byte Depth
	{
		get
		{
			return this.btype;
		}
		set
		{
			this.btype = value;
		}
	}

	public byte Flags
	{
		get
		{
			return this.cLevel;
		}
		set
		{
			this.cLevel = value;
		}
	}

	/// <summary>
	/// Number of data trees indexed by this block.
	/// </summary>
	public ushort EntryCount
	{
		get
		{
			return this.cEnt;
		}
		set
		{
			this.cEnt = value;
		}
	}

	/// <summary>
	/// Total size in bytes of all data stored below this block.
	/// </summary>
	public uint TotalSize
	{
		get
		{
			return this.lcbTotal;
		}
		set
		{
			this.lcbTotal = value;
		}
	}

	#endregion

	#region Derived Properties

	/// <summary>
	/// Eight bytes per child identifier plus eight more bytes; three children give (3 + 1) * 8 =
	/// 32.
	/// </summary>
	public int IndexSize
	{
		get
		{
			return (this.Children.Count + 1) * 8;
		}
	}

	#endregion

	#region Block

	#region Properties

	public BlockType Kind
	{
		get
		{
			return BlockType.XxBlock;
		}
	}

	public BlockEntry NodeId
	{
		get
		{
			return this.blockEntry;
		}
		set
		{
			this.blockEntry = value;
		}
	}

	public byte[] Data
	{
		get
		{
			return this.encodedData;
		}
		set
		{
			this.encodedData = value;
		}
	}

	#endregion

	#region Methods

	/// <summary>
	/// Replaces the data of the given block inside the tree that holds it.
	/// </summary>
	/// <returns>Reference of this block after rewriting, or null if the block is not found.</returns>
	public BlockReference AppendBlock(NodeId2 nodeId, BlockId blockId, byte[] data, BlockStore store)
	{
		// Checked before any store access, so a rejected call leaves the trees and the index
		// unchanged.
		if (data == null || data.Length == 0)
		{
			throw new ArgumentNullException("data", "The data of block cannot be null or empty.");
		}
		if (data.Length > MaxBlockDataSize)
		{
			throw new InvalidOperationException("The data of block cannot be exceeds 8176 bytes in size");
		}

		// Trees are searched in order and the first one holding an entry with the same masked id
		// is rewritten.
		for (int i = 0; i < this.rgbid.Count; i++)
		{
			var treeDescriptor = store.phs(this.rgbid[i]);
			var tree = (DataTree)store.phr(treeDescriptor);
			foreach (var entry in tree.mwb())
			{
				if (entry.GetMaskedId() != blockId.GetMaskedId())
				{
					continue;
				}

				var treeReference = tree.mwc((NodeId2)null, blockId, data, store);
				// Rewriting the tree gives it a new identifier, so this block's child list must
				// point at the new one before this block is written again.
				this.rgbid[i] = treeReference.BlockId;
				var ownDescriptor = store.phs(this.blockEntry.BlockReference);
				var ownReference = store.phs((Block2)this);
				// Without a node id the old descriptor of this block is replaced; with one, the
				// new descriptor is stored under that node.
				if (nodeId == null)
				{
					store.phs(ownDescriptor, new BlockDescriptor(ownReference, (ushort)this.IndexSize, ownDescriptor.skh()), true);
				}
				else
				{
					store.phs(nodeId, new BlockDescriptor(ownReference, (ushort)this.IndexSize, ownDescriptor.skh()));
				}
				return ownReference;
			}
		}

		// Reached when no tree holds the block; nothing has been written in that case.
		return null;
	}

	/// <summary>
	/// Writes the data as a new block and adds it to a tree that has room, or to a new tree.
	/// </summary>
	public BlockReference WriteData(NodeId2 nodeId, byte[] blockData, BlockStore store)
	{
		if (blockData == null || blockData.Length == 0)
		{
			throw new ArgumentNullException("blockData", "The data of block cannot be null or empty.");
		}
		if (blockData.Length > MaxBlockDataSize)
		{
			throw new InvalidOperationException("The data of block cannot be exceeds 8176 bytes in size");
		}

		// The data block is written first so its identifier exists before a tree refers to it.
		var dataNode = store.phs(blockData, true);
		var dataDescriptor = new BlockDescriptor(dataNode, (ushort)blockData.Length, (ushort)2);
		store.phv(dataDescriptor);

		var tree = this.FindAvailableTree(store);
		if (tree != null)
		{
			tree.mwb().Add(dataNode.BlockId);
			// Entry count and byte total of the tree are raised together with the new entry so
			// they stay in step with its list.
			tree.mwc((ushort)(tree.mwe() + 1));
			tree.mwc(tree.mwd() + (uint)blockData.Length);
			var oldTreeDescriptor = store.phs(tree.__nd4735e3a265e16eee03f5971().BlockReference);
			var treeReference = store.phs((Block2)tree);
			var newTreeDescriptor = new BlockDescriptor(treeReference, (ushort)tree.mwc(), (ushort)2);
			store.phs(oldTreeDescriptor, newTreeDescriptor, true);

			// Every child with the old tree's masked id is redirected to the rewritten tree.
			for (int i = 0; i < this.rgbid.Count; i++)
			{
				if (this.rgbid[i].GetMaskedId() == oldTreeDescriptor.ski().BlockId.GetMaskedId())
				{
					this.rgbid[i] = treeReference.BlockId;
				}
			}

			this.TotalSize = this.TotalSize + (uint)blockData.Length;
			var ownDescriptor = store.phs(this.blockEntry.BlockReference);
			var ownReference = store.phs((Block2)this);
			if (nodeId == null)
			{
				store.phs(ownDescriptor, new BlockDescriptor(ownReference, (ushort)this.IndexSize, ownDescriptor.skh()), true);
			}
			else
			{
				store.phs(nodeId, new BlockDescriptor(ownReference, (ushort)this.IndexSize, ownDescriptor.skh()));
			}
			return ownReference;
		}

		// All trees are full and no more may be added, so the write fails after the data block was
		// already stored.
		if (this.Children.Count == MaxTrees)
		{
			throw new InvalidOperationException("Unable to perform operation. Data structure limit reached.");
		}

		// A fresh tree starts with exactly one entry, the block just written, and its byte total
		// equals that block's length.
		var newTree = new DataTree();
		newTree.mwc((byte)1);
		newTree.mwc((ushort)1);
		newTree.mwc((uint)blockData.Length);
		newTree.mwb().Add(dataNode.BlockId);
		var newTreeReference = store.phs((Block2)newTree);
		store.phv(new BlockDescriptor(newTreeReference, (ushort)newTree.mwc(), (ushort)2));
		// EntryCount is kept equal to the number of children.
		this.EntryCount = (ushort)(this.EntryCount + 1);
		this.TotalSize = this.TotalSize + (uint)blockData.Length;
		this.Children.Add(newTreeReference.BlockId);

		var descriptor = store.phs(this.blockEntry.BlockReference);
		var reference = store.phs((Block2)this);
		if (nodeId == null)
		{
			store.phs(descriptor, new BlockDescriptor(reference, (ushort)this.IndexSize, descriptor.skh()), true);
		}
		else
		{
			store.phs(nodeId, new BlockDescriptor(reference, (ushort)this.IndexSize, descriptor.skh()));
		}
		return reference;
	}

	/// <summary>
	/// Appends data to the last data block when it still fits there, otherwise writes it as a new block.
	/// </summary>
	public BlockReference AppendData(NodeId2 nodeId, byte[] data, BlockStore store)
	{
		// Only the tree picked by FindAvailableTree is checked, and it may not be the tree holding
		// the last block overall.
		var tree = this.FindAvailableTree(store);
		if (tree != null)
		{
			var lastBlock = tree.mwd(store);
			// Combining is done only when the result still fits one block; e.g. 8000 + 100 bytes
			// goes to a new block instead.
			if (lastBlock != null && lastBlock.Data.Length + data.Length <= MaxBlockDataSize)
			{
				byte[] combined = ByteArrayHelper.qlj(lastBlock.Data, data);
				this.TotalSize = this.TotalSize + (uint)data.Length;
				return this.AppendBlock(nodeId, lastBlock.Header.BlockReference, combined, store);
			}
		}

		return this.WriteData(nodeId, data, store);
	}

	/// <summary>
	/// Releases this block and, when it is no longer used, all of its trees.
	/// </summary>
	public void Release(BlockStore store)
	{
		var descriptor = store.phs(this.blockEntry.BlockReference);
		// The children are released only when this call reports the block as no longer used;
		// otherwise the trees stay.
		if (!store.phs(descriptor, this.blockEntry.Id, this.Data.Length))
		{
			return;
		}

		foreach (var child in this.Children)
		{
			var childDescriptor = store.phs(child);
			Block2 block = store.phr(childDescriptor);
			block.Release(store);
		}
	}

	/// <summary>
	/// Returns the data block at the given position; the position is reduced by the entries of the trees skipped.
	/// </summary>
	internal DataBlock2 GetEntryAt(BlockStore store, ref int index)
	{
		for (int i = 0; i < this.Children.Count; i++)
		{
			var descriptor = store.phs(this.Children[i]);
			var tree = store.phr(descriptor) as DataTree;
			if (tree == null)
			{
				continue;
			}
			// The position counts over all trees in order; with trees of 1021 entries, position
			// 1500 becomes 479 in the second tree.
			if (index >= tree.mwb().Count)
			{
				index = index - tree.mwb().Count;
				continue;
			}
			return tree.mwc(store, index);
		}

		// Returned when the position is past the last entry; the reduced position is left in the
		// ref argument.
		return null;
	}

	/// <summary>
	/// Finds a tree that can take another entry, starting with the last one.
	/// </summary>
	private DataTree FindAvailableTree(BlockStore store)
	{
		// Assumes at least one child; with no children this indexing throws.
		var descriptor = store.phs(this.Children[this.Children.Count - 1]);
		var tree = (DataTree)store.phr(descriptor);
		// The last tree is tried first since appends usually fill it, and the full scan below runs
		// only when it is full.
		if (tree.mwb().Count < MaxEntriesPerTree)
		{
			return tree;
		}

		foreach (var child in this.Children)
		{
			descriptor = store.phs(child);
			tree = (DataTree)store.phr(descriptor);
			if (tree.mwb().Count < MaxEntriesPerTree)
			{
				return tree;
			}
		}

		return null;
	}

	#endregion

	#region Static Methods

	/// <summary>
	/// Splits the data into blocks, groups them into trees and writes a new index block over them.
	/// </summary>
	internal static BlockReference CreateFromBytes(byte[] encodedData, BlockStore store)
	{
		byte[] data = new byte[MaxBlockDataSize];
		int loc = 0, treeSize = 0;
		var xxBlock0 = new BlockWriter();
		xxBlock0.Flags = 2;
		xxBlock0.TotalSize = (uint)encodedData.Length;
		var tree = new DataTree();
		tree.mwc((byte)1);

		while (loc < encodedData.Length)
		{
			// Only the final chunk may be shorter; e.g. 20000 bytes become chunks of 8176, 8176
			// and 3648.
			if (encodedData.Length - loc < data.Length)
			{
				data = new byte[encodedData.Length - loc];
			}
			Buffer.BlockCopy(encodedData, loc, data, 0, data.Length);
			loc += data.Length;
			treeSize += data.Length;
			// A chunk buffer is reused for the next chunk, so the store must have taken the bytes
			// by the time this returns.
			var dataNode = store.phs(data, true);
			store.phv(new BlockDescriptor(dataNode, (ushort)data.Length, (ushort)2));
			tree.mwb().Add(dataNode.BlockId);

			// A tree is closed when it reaches its entry limit or when the input ends, so every
			// chunk lands in exactly one tree.
			if (tree.mwb().Count == MaxEntriesPerTree || loc == encodedData.Length)
			{
				tree.mwc((ushort)tree.mwb().Count);
				tree.mwc((uint)treeSize);
				var treeNode = store.phs((Block2)tree);
				store.phv(new BlockDescriptor(treeNode, (ushort)tree.mwc(), (ushort)2));
				xxBlock0.Children.Add(treeNode.BlockId);
				treeSize = 0;

				// No empty tree is left behind after the last chunk.
				if (loc != encodedData.Length)
				{
					tree = new DataTree();
					tree.mwc((byte)1);
				}
			}
		}

		// EntryCount is set once at the end to match the number of trees written.
		xxBlock0.EntryCount = (ushort)xxBlock0.Children.Count;
		var xx = store.phs((Block2)xxBlock0);
		store.phv(new BlockDescriptor(xx, (ushort)xxBlock0.IndexSize, (ushort)2));

		return xx;
	}

	#endregion

	#endregion
}
