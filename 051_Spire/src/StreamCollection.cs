/*
 * Holds ExportWriter items and writes them as blocks, each led by a RecordHeader and limited to
 * writers whose sizes stay below 8224 bytes. MeasureBlock decides how many consecutive writers
 * fit. WriteBlocks writes a first header with aub 252, the summed lock counts and the item count,
 * then the writers, with an aub 60 header before each later block. ByteSize totals block sizes and
 * headers without writing anything. AddStream tags each writer with its index and copies it into
 * the lookup collection when one is set, and AddFile searches that lookup before adding.
 */
using System;
using Spire.DataExport.ResourceMgr;

[System.Reflection.DefaultMember("Item")]
internal class StreamCollection : TokenCollection2
{
	private ItemCollection2 lookup;

	public StreamCollection(SheetStream sheet)
		: base(sheet)
	{
	}

	/// <summary>
	/// Moves end forward from start for as long as adding the next writer keeps blockSize under
	/// 8224; blockSize comes in holding the bytes already counted. Example: with blockSize 8 and
	/// sizes 4000, 4000, 300, the first two fit (total 8008), the third would make 8308, so end
	/// becomes start + 2. If the first writer alone does not fit, it throws.
	/// </summary>
	private void MeasureBlock(int start, ref int end, ref ushort blockSize)
	{
		int size = 0;
		end = start;
		if (end < Count())
		{
			size = Item(end).Size();
		}
		while (end < Count() && blockSize + size < 8224)
		{
			blockSize = (ushort)(blockSize + size);
			end++;
			if (end < Count())
			{
				size = Item(end).Size();
			}
		}
		if (start == end && end < Count())
		{
			throw new Exception(ResManager.GetResourceManager().GetString("错误的编号"));
		}
	}

	public int AddStream(ExportWriter writer)
	{
		int num = Add(writer);
		// The tag holds the index that Add returned.
		writer.Tag(num);
		if (lookup != null)
		{
			lookup.Add(writer);
		}
		return num;
	}

	public void SetStream(int index, ExportWriter writer)
	{
		Insert(index, writer);
	}

	public void WriteChunks(LengthPacket packet)
	{
		// The offset starts at 8, and it is shared with the record reference across iterations.
		// One writer is added for each unit of packet.Length().
		int offset = 8;
		DataRecord record = packet;
		int count = 0;
		while (count < packet.Length())
		{
			SearchKey key = new SearchKey(true, ref record, ref offset);
			AddStream(new ExportWriter(key));
			count++;
		}
	}

	public void WriteBlocks(ChunkedStream stream)
	{
		byte[] buffer = null;
		int position = (int)stream.Position;
		RecordHeader header = default(RecordHeader);
		header.aub = 252;
		int total = 0;
		// Each writer's mode is set to its position in the list, and the lock counts are summed
		// for the integer written after the first header.
		for (int i = 0; i < Count(); i++)
		{
			Item(i).Mode(i);
			total += Item(i).LockCount();
		}
		int start = 0;
		int end = 0;
		// auc starts at 8 to cover the two four-byte integers written right after the first
		// header.
		header.auc = 8;
		MeasureBlock(start, ref end, ref header.auc);
		buffer = RecordHeader.aud(header);
		stream.WriteChunk(buffer, buffer.Length);
		buffer = BitConverter.GetBytes(total);
		stream.WriteChunk(buffer, buffer.Length);
		buffer = BitConverter.GetBytes(Count());
		stream.WriteChunk(buffer, buffer.Length);
		while (start < Count())
		{
			for (int j = start; j < end; j++)
			{
				// Each writer's offset is measured from the stream position at the start of its
				// current block.
				Item(j).Write(stream, position);
			}
			start = end;
			if (start < Count())
			{
				position = (int)stream.Position;
				// Later headers use aub 60 and start auc at 0, because no leading integers follow
				// them.
				header.aub = 60;
				header.auc = 0;
				MeasureBlock(start, ref end, ref header.auc);
				buffer = RecordHeader.aud(header);
				stream.WriteChunk(buffer, buffer.Length);
			}
		}
	}

	public int AddFile(string name)
	{
		SearchKey key = new SearchKey(true, name);
		int index = 0;
		// Lookup must be set before this is called, since it is used without a null check. On a
		// match, the index filled in by BinarySearch is returned; otherwise a new writer is
		// appended.
		if (!lookup.BinarySearch(key, ref index))
		{
			ExportWriter writer = new ExportWriter(key);
			index = AddStream(writer);
		}
		return index;
	}

	public void RemoveAll()
	{
		// The loop runs backwards so that RemoveAt does not shift indices still to be visited;
		// writers with a lock count above zero are kept.
		for (int i = Count() - 1; i >= 0; i--)
		{
			if (Item(i).LockCount() <= 0)
			{
				RemoveAt(i);
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public unsafe int ByteSize()
	{
		// Starts at 8 for the two leading integers, then adds each block's size. One header is
		// added per block except the last, and a final header closes the total, so n blocks add n
		// headers. An empty collection gives 8 plus one header.
		int num = 8;
		ushort blockSize = 0;
		int start = 0;
		int end = 0;
		while (start < Count())
		{
			MeasureBlock(start, ref end, ref blockSize);
			start = end;
			num += blockSize;
			if (end < Count())
			{
				num += sizeof(RecordHeader);
			}
			blockSize = 0;
		}
		num += sizeof(RecordHeader);
		return num;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ExportWriter Item(int index)
	{
		return bk(index) as ExportWriter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Item(int index, ExportWriter writer)
	{
		bk(index, (object)writer);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ItemCollection2 Lookup()
	{
		return lookup;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Lookup(ItemCollection2 value)
	{
		lookup = value;
	}
}
