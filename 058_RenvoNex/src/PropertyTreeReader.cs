/*
 * Reads a property tree out of a heap and yields its properties one at a time as key/value pairs.
 * Each constructor builds a BlockStreamReader over the heap item named by GetHeapId. That reader
 * walks the tree's index levels once, up front, to list its leaf items, then hands out 8-byte
 * records in order. ReadNextProperty splits each record into id, type and reference, and
 * getPropertyData turns the reference into bytes. The bytes come from the record itself, a heap
 * item or a subnode's data blocks.
 */
using System;
using System.Collections.Generic;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ltp.Structures.Enums;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.Enums;

internal class PropertyTreeReader : PstTableBase
{
	private readonly BlockStreamReader hidAllocationMap;

	internal PropertyTreeReader(uint rawBid, BlockStore blockStore)
		: 
		base(rawBid, blockStore)
	{
		var heapId = this.heap.GetHeapId();

		this.hidAllocationMap = 
			new 
				BlockStreamReader(
				this.heap,
				heapId);
	}

	internal PropertyTreeReader(
		BlockId subnodeDataBid, 
		uint rawBid, 
		BlockStore blockStore)
		: 
		base(subnodeDataBid, rawBid, blockStore)
	{
		var heapId = this.heap.GetHeapId();

		this.hidAllocationMap = 
			new 
				BlockStreamReader(
				this.heap,
				heapId);
	}

	internal override NamedPropertyKey ReadNextProperty()
	{
		// A null result means every leaf item has been read, and the caller sees that as a null
		// key.
		var nextValue = this.hidAllocationMap.ReadNextUInt64();

		if 
			(!nextValue.HasValue)
		{
			return null;
		}

		var entry = nextValue.Value;
		// Record layout: bits 0-15 hold the property id, 16-31 the type and 32-63 the reference.
		// For example, 0x00000040001F0037 gives id 0x0037, type 0x001F and reference 0x40.
		var propertyId = (ushort)(entry & 0xFFFF);
		var propertyType = (ushort)((entry & 0xFFFFFFFF) >> 16);
		var hnid = (uint)(entry >> 32);
		var data = this.getPropertyData(propertyType, hnid);

		return new NamedPropertyKey(ByteArrayHelper.qlj(propertyId, propertyType), data);
	}

	private byte[] getPropertyData(ushort propertyType, uint hnid)
	{
		HnidValueType valueType;

		switch 
			(propertyType)
		{
			// These types are stored directly in the reference, so no lookup is needed.
			case 2:
			case 3:
			case 4:
			case 10:
			case 11:
				valueType = HnidValueType.DataValue;
				break;
			case 5:
			case 6:
			case 7:
			case 20:
			case 64:
			case 72:
				// A reference whose gxy() is non-zero is not resolved for these types, so null is
				// returned.
				if 
					(new NodeId2(hnid).gxy() != 0)
				{
					return null;
				}

				valueType = HnidValueType.Hid;
				break;
			default:
				// For any other type, gxy() picks the source: zero means a heap item, anything
				// else means a subnode.
				valueType = 
					new NodeId2(hnid).gxy() == 0
						? HnidValueType.HidVariable
						: HnidValueType.NidSubnode;
				break;
		}

		switch 
			(valueType)
		{
			case HnidValueType.DataValue:
				// The value is widened to long, so the result is always 8 bytes, whatever the
				// type's size.
				return BitConverter.GetBytes((long)hnid);
			case HnidValueType.Hid:
			case HnidValueType.HidVariable:
				// A zero reference means there is no value, so null is returned instead of reading
				// the heap.
				if 
					(hnid == 0)
				{
					return null;
				}

				return this.heap.ReadHeapItem(new NodeId(hnid));
			case HnidValueType.NidSubnode:
				if 
					(hnid == 0)
				{
					return null;
				}

				var nodeId = new HeapReference(hnid).dxk();
				// A parent node's subnode tree is preferred when present; otherwise the node
				// entry's own tree is used.
				var subnodeBid = 
					this.parentNode != null
						? this.parentNode.aic()
						: this.nodeEntry.NodeTree;

				return 
					this.getDataFromSubnodes(
					subnodeBid,
					nodeId,
					this.blockStore);
		}

		return null;
	}

	private byte[] getDataFromSubnodes(
		BlockId subnodeBid,
		NodeId2 nodeId,
		BlockStore blockStore)
	{
		// Search is depth-first and stops at the first non-null result. Index blocks recurse only
		// into children that are SlBlocks. Leaf blocks compare gxx() of each entry against the
		// wanted node.
		var descriptor = blockStore.phs(subnodeBid);
		var block = blockStore.phr(descriptor);

		switch 
			(block.Type)
		{
			case BlockType.SiBlock:
				var siBlock = block as IndexBlock;

				foreach 
					(var siEntry in siBlock.skd())
				{
					var childBlock =
						blockStore.phr(
						blockStore.phs(siEntry.rpn()));

					if 
						(childBlock.Type != BlockType.SlBlock)
					{
						continue;
					}

					var data = 
						this.getDataFromSubnodes(
						siEntry.rpn(),
						nodeId,
						blockStore);

					if 
						(null != data)
					{
						return data;
					}
				}
				break;
			case BlockType.SlBlock:
				var slBlock = block as BlockTable;

				foreach 
					(var slEntry in slBlock.Blocks)
				{
					if 
						(slEntry.Index.gxx() != nodeId.gxx())
					{
						continue;
					}

					var bidReadBlock =
						blockStore.phr(
						blockStore.phs(slEntry.BlockTree));

					switch 
						(bidReadBlock.Type)
					{
						case BlockType.DataBlock:
							var dataBid = bidReadBlock as DataBlock2;

							// A single data block is returned as is. Extended blocks are flattened
							// in getDataFromXblocks, and any other block type moves on to the next
							// entry.
							return dataBid.Data;
						case BlockType.XBlock:
						case BlockType.XxBlock:
							return 
								this.getDataFromXblocks(
								bidReadBlock,
								blockStore);
					}
				}
				break;
		}

		return null;

	}

	/// <summary>
	/// Concatenates the data of every block an XBlock lists, in order. An XxBlock concatenates the
	/// flattened results of its non-XxBlock children. The result is null when there are no
	/// children.
	/// </summary>
	private byte[] getDataFromXblocks(
		Block2 xBlock, 
		BlockStore blockStore)
	{
		byte[] xBlockData = null;
		byte[] returnData = null;

		switch 
			(xBlock.Type)
		{
			case BlockType.XBlock:
				foreach 
					(var rawReference in (xBlock as DataTree).mwb())
				{
					var bidReadBlock = 
						blockStore.phr(
						blockStore.phs(rawReference));

					if 
						(bidReadBlock.Type == BlockType.DataBlock)
					{
						var dataBlock = bidReadBlock as DataBlock2;
						xBlockData = dataBlock.Data;
					}

					if 
						(null == returnData)
					{
						returnData = xBlockData;
					}
					else
					{
						var prevData = returnData;
						// Each piece is appended after what has been gathered so far, keeping the
						// blocks' order.
						returnData = ByteArrayHelper.qlj(prevData, xBlockData);
					}
				}
				break;
			case BlockType.XxBlock:
				foreach 
					(var rawReference in (xBlock as BlockWriter).Children)
				{
					var bidReadBlock =
						blockStore.phr(
						blockStore.phs(rawReference));

					if 
						(bidReadBlock.Type == BlockType.XxBlock)
					{
						continue;
					}

					xBlockData = this.getDataFromXblocks(bidReadBlock, blockStore);

					if 
						(null == returnData)
					{
						returnData = xBlockData;
					}
					else
					{
						var prevData = returnData;
						returnData = ByteArrayHelper.qlj(prevData, xBlockData);
					}
				}
				break;
		}

		return returnData;
	}

	/// <summary>
	/// This private class contains the logic for collecting the allocation 
	/// information based on an HID.
	/// </summary>
	private class BlockStreamReader
	{
		private readonly HeapOnNode blockCore;
		private readonly IList<uint> hnidAllocations;
		private byte[] dataBeingProcessed;
		private int idx;
		private int idxOfDataBeingProcessed;
		private int keySize;


		public BlockStreamReader(HeapOnNode blockCore, NodeId heapId)
		{
			this.blockCore = blockCore;
			// The header supplies the record key size (TagHigh), the root reference (Stamp) and
			// the number of index levels above the leaves (Sequence).
			var data = this.blockCore.ReadHeapItem(heapId);
			var headerBO = new BlockTrailer(data);
			this.keySize = headerBO.TagHigh;
			this.idx = 0;
			this.hnidAllocations = new List<uint>();
			this.iterateBSearchBytes(headerBO.Stamp, (int)headerBO.Sequence);
			// With no leaves, an empty array makes the first ReadNextUInt64 call return null.
			this.dataBeingProcessed =
				this.hnidAllocations.Count > 0
					? this.blockCore.ReadHeapItem(new NodeId(this.hnidAllocations[0]))
					: new byte[0];
			this.idxOfDataBeingProcessed = 0;
		}

		/// <summary>
		/// Fetch the next offset information.
		/// </summary>
		/// <returns></returns>
		public ulong? ReadNextUInt64()
		{
			// Leftover bytes shorter than a full record are skipped. For example, a 20-byte item
			// yields records at 0 and 8, then 16+8>20 moves on to the next item.
			while 
				(this.idx + 8 > this.dataBeingProcessed.Length)
			{
				if (this.idxOfDataBeingProcessed >= (this.hnidAllocations.Count - 1))
				{
					return null;
				}

				this.dataBeingProcessed = this.iterateBSearchBytes();
				this.idx = 0;
			}

			var hnidAllocation = 
				BitConverter.ToUInt64(this.dataBeingProcessed, this.idx);
			this.idx += 8;

			return hnidAllocation;
		}

		/// <summary>
		/// This private helper recursively iterates the B-Search entries 
		/// contained in this HNPM
		/// </summary>
		/// <param name="bSearchFe"></param>
		/// <param name="maxLeafNodeLevel"></param>
		private void iterateBSearchBytes(NodeId bSearchFe, int maxLeafNodeLevel)
		{
			// An explicit stack is used instead of recursion. At level 0 the reference itself is a
			// leaf. At level 1 every record's reference is a leaf. Higher levels push their
			// children one level down.
			var pending = new Stack<KeyValuePair<NodeId, int>>();
			pending.Push(new KeyValuePair<NodeId, int>(bSearchFe, maxLeafNodeLevel));

			while 
				(pending.Count > 0)
			{
				var current = pending.Pop();
				var currentFe = current.Key;
				var currentLevel = current.Value;

				switch 
					(currentLevel)
				{
					case 0:
						this.hnidAllocations.Add(currentFe.Value);
						break;
					default:
					{
						var idx = 0;
						var bSearchBytes = this.blockCore.ReadHeapItem(currentFe);
						var children = new List<uint>();

						// Each record is keySize bytes of key followed by a 4-byte reference. With
						// keySize 2, a 14-byte item holds records at 0 and 6.
						while 
							(idx + this.keySize + 4 <= bSearchBytes.Length)
						{
							var intermediateHid = BitConverter.ToUInt32(bSearchBytes, idx + this.keySize);

							if 
								(currentLevel > 1)
							{
								children.Add(intermediateHid);
							}
							else if 
								(currentLevel == 1)
							{
								this.hnidAllocations.Add(intermediateHid);
							}

							idx += this.keySize + 4;
						}

						// Children are pushed in reverse so they pop in their stored order, which
						// keeps the leaves in left-to-right order.
						for 
							(var i = children.Count - 1; i >= 0; i--)
						{
							pending.Push(
								new KeyValuePair<NodeId, int>(
								new NodeId(children[i]),
								currentLevel - 1));
						}
					}

						break;
				}
			}
		}

		private byte[] iterateBSearchBytes()
		{
			// Advances to the next leaf. The caller checks the bound first, so the index never
			// passes the last entry.
			this.idxOfDataBeingProcessed++;

			var val =
				this.blockCore.ReadHeapItem(
				new NodeId(this.hnidAllocations[this.idxOfDataBeingProcessed]));

			return val;
		}
	}
}
