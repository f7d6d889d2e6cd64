/*
 * Serializes a ChunkSet into one packet and, when it exceeds maxChunk, into extra pages sent as
 * tag-60 packets. WriteNodes writes the outer header, then WriteEntry, WriteRecords and either the
 * chunks or Trailer, all into a shared buffer. WriteBytes and FlushBuffer move on to a new page
 * when the buffer fills, while remaining counts the bytes still to allocate and Offsets records
 * how full each page got. WriteTo then emits the first packet followed by each page.
 */
using System;
using System.Collections;

internal class PageWriter2 : PacketBase
{
	private static readonly byte[] Trailer = new byte[]
	{
		51, 0, 11, 240, 18, 0, 0, 0, 191, 0, 8, 0, 8, 0, 129, 1, 9, 0, 0, 8, 192, 1, 64, 0, 0, 8, 64, 0,
		30, 241, 16, 0, 0, 0, 13, 0, 0, 8, 12, 0, 0, 8, 23, 0, 0, 8, 247, 0, 0, 16
	};

	private short maxChunk;

	private ArrayList pages;

	private WorkbookContext context;

	private ChunkSet chunks;

	private int remaining;

	private byte[] buffer;

	private int bufferPos;

	internal ArrayList Offsets;

	internal PageWriter2(WorkbookContext context, int reserved)
	{
		Tag(235);
		this.context = context;
		// Each packet holds at most 8224 minus reserved bytes.
		maxChunk = (short)(8224 - reserved);
	}

	internal ArrayList GetPages()
	{
		return pages;
	}

	internal void WriteNodes(ChunkSet set)
	{
		chunks = set;
		int size = (int)set.ComputeSize();
		// The 8 covers the outer header written below; with maxChunk 8224 and size 20000, the
		// first packet takes 8224 bytes and 11784 remain for the pages.
		remaining = size + 8;
		bufferPos = 0;
		if (size + 8 <= maxChunk)
		{
			Size((short)(size + 8));
			remaining = 0;
		}
		else
		{
			Size(maxChunk);
			pages = new ArrayList();
			remaining -= Size();
		}
		data = new byte[Size()];
		buffer = data;
		buffer[bufferPos] = 15;
		buffer[bufferPos + 2] = 0;
		buffer[bufferPos + 3] = 240;
		Array.Copy(BitConverter.GetBytes(size), 0, buffer, bufferPos + 4, 4);
		bufferPos += 8;
		WriteEntry(set.Resolver());
		WriteRecords();
		ArrayList list = chunks.GetChunks();
		if (list == null || list.Count == 0)
		{
			WriteBytes(Trailer);
		}
		else
		{
			foreach (byte[] bytes in list)
			{
				WriteBytes(bytes);
			}
		}
		buffer = null;
	}

	internal void WriteRecords()
	{
		RecordCollection records = chunks.Store();
		if (records == null || records.Count == 0)
		{
			return;
		}
		byte[] header = new byte[8];
		ushort tag = 15;
		// The record count sits above the low four bits, so 3 records give 15 | 48 = 63.
		tag |= (ushort)(records.Count << 4);
		Array.Copy(BitConverter.GetBytes(tag), 0, header, 0, 2);
		header[2] = 1;
		header[3] = 240;
		Array.Copy(BitConverter.GetBytes(records.ByteSize), 0, header, 4, 4);
		WriteBytes(header);
		foreach (Picture2 picture in records)
		{
			byte[] bytes = new byte[picture.GetTotalSize() + 8];
			picture.WriteBytes(bytes);
			WriteBytes(bytes);
			if (picture.GetRecord().ImageBytes() != null)
			{
				WriteBytes(picture.GetRecord().ImageBytes());
			}
		}
	}

	internal void WriteBytes(byte[] bytes)
	{
		int offset = 0;
		int count = 0;
		bool split = false;
		do
		{
			count = bytes.Length - offset;
			if (count > buffer.Length - bufferPos)
			{
				count = buffer.Length - bufferPos;
				split = true;
			}
			else
			{
				split = false;
			}
			Array.Copy(bytes, offset, buffer, bufferPos, count);
			offset += count;
			if (split)
			{
				bufferPos = buffer.Length;
				FlushBuffer();
			}
		}
		while (split);
		// Only the last, unsplit piece advances bufferPos here, and a piece that exactly fills the
		// page flushes at once.
		bufferPos += count;
		if (bufferPos == buffer.Length)
		{
			FlushBuffer();
		}
	}

	internal void WriteEntry(BlockTable block)
	{
		buffer[bufferPos + 2] = 6;
		buffer[bufferPos + 3] = 240;
		Array.Copy(BitConverter.GetBytes(block.Size), 0, buffer, bufferPos + 4, 4);
		bufferPos += 8;
		Array.Copy(BitConverter.GetBytes(block.State2.SheetIndex), 0, buffer, bufferPos, 4);
		bufferPos += 4;
		Array.Copy(BitConverter.GetBytes(block.Blocks2.Count + 1), 0, buffer, bufferPos, 4);
		bufferPos += 4;
		Array.Copy(BitConverter.GetBytes(block.State2.FirstRow), 0, buffer, bufferPos, 4);
		bufferPos += 4;
		Array.Copy(BitConverter.GetBytes(block.State2.LastRow), 0, buffer, bufferPos, 4);
		bufferPos += 4;
		foreach (GridPosition position in block.Blocks2)
		{
			Array.Copy(BitConverter.GetBytes(position.Row), 0, buffer, bufferPos, 4);
			Array.Copy(BitConverter.GetBytes(position.Column), 0, buffer, bufferPos + 4, 4);
			bufferPos += 8;
			// Positions take 8 bytes each, and a new page starts once the next one would not fit,
			// which leaves the tail of the page unused.
			if (bufferPos + 8 > buffer.Length)
			{
				FlushBuffer();
			}
		}
	}

	internal void FlushBuffer()
	{
		// Unused tail bytes are added back to remaining, so the pages allocated later still hold
		// every byte.
		if (bufferPos < buffer.Length)
		{
			remaining += buffer.Length - bufferPos;
		}
		if (Offsets == null)
		{
			Offsets = new ArrayList();
		}
		Offsets.Add(bufferPos);
		if (remaining == 0)
		{
			return;
		}
		if (remaining > maxChunk)
		{
			buffer = new byte[maxChunk];
			remaining -= maxChunk;
		}
		else
		{
			buffer = new byte[remaining];
			remaining = 0;
		}
		pages.Add(buffer);
		bufferPos = 0;
	}

	internal override void WriteTo(BinaryStreamWriter writer)
	{
		int length;
		if (Offsets == null)
		{
			length = Size();
		}
		else
		{
			// After any flush, the first packet's length is the byte count filled in the first
			// buffer, not its allocated size.
			length = (int)Offsets[0];
		}
		writer.Write(Tag());
		writer.Write((short)length);
		writer.Write(data);
		if (pages == null)
		{
			return;
		}
		for (int i = 0; i < pages.Count; i++)
		{
			byte[] page = (byte[])pages[i];
			writer.WriteInt16(60);
			writer.Write((short)page.Length);
			writer.Write(page);
		}
	}
}
