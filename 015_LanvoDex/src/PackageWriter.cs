/*
 * Writes a package as a header, then a table of entries, then the data blocks. WriteTo reserves 16
 * bytes per entry after the header and jumps back and forth: each entry's name, size, offset and
 * checksum go into the table slot, and its bytes go at the next data offset, padded to a 4-byte
 * boundary. The output stream must therefore support seeking. ToBytes runs the same writing into
 * memory.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System;

#pragma warning disable 1587

/// @cond
internal class PackageWriter
{
	private readonly int paddingLength;
	private readonly EntryDictionary dataBlocks;

	public PackageWriter(int paddingLength)
	{
		this.paddingLength = paddingLength;
		this.dataBlocks = new EntryDictionary(true);
	}

	public void AddEntry(string name, byte[] dataBlock)
	{
		this.dataBlocks.Add(name, dataBlock);
	}
	
	public byte[] ToBytes()
	{
		using (MemoryStream mem = new MemoryStream())
		{
			this.WriteTo(mem);
			return mem.ToArray();
		}
	}

	public void WriteTo(Stream output)
	{
		BinaryOutput w = new BinaryOutput(output);

		XmpPacketHeader head = new XmpPacketHeader
		{
			PacketLength = this.paddingLength,
			EntryCount = (ushort)dataBlocks.Count
		};

		head.WriteTo(w);

		// For example, a header ending at 32 with 3 entries puts the first block at 32 + 48 = 80.
		uint nextOffset = (uint)(output.Position + 16 * dataBlocks.Count);

		// Marks where the next table entry goes; it advances by one entry per loop.
		long reservedBoundary = output.Position;

		foreach (DictionaryEntry block in this.dataBlocks)
		{
			// Seek back to the table, because writing the previous block moved the stream past it.
			output.Position = reservedBoundary;

			byte[] blockContent = (byte[])block.Value;

			XmpDataBlockEntry block_entry = new XmpDataBlockEntry
			{
				EntryName = (string)block.Key,
				DataBlockSize = (uint)blockContent.Length,
				DataBlockOffset = nextOffset,
				CheckSum = XmpDataBlockEntry.CalculateCheckSum(blockContent)
			};

			block_entry.WriteTo(w);

			reservedBoundary = output.Position;

			output.Position = nextOffset;
			w.Write(blockContent, 0, blockContent.Length);
			WriteEndMark(w);
			// The block plus its alignment padding sets the start of the next block.
			nextOffset = (uint)output.Position;
		}
	}

	private void WriteEndMark(BinaryOutput w)
	{
		GeneralUtils.AlignStreamPosition(w.BaseStream(), 4);
	}
}
