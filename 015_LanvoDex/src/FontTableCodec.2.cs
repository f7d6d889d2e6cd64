/*
 * Moves a list of unsigned 32-bit entries between a block-based stream and memory. Up to 109
 * entries sit at offset 76, and the rest fill 512-byte blocks, each of which ends with the number
 * of the next block. ReadOffsets joins the entries into one MemoryStream for a FontTableReader.
 * WriteOffsets writes consecutive numbers and records the chain start and block count in
 * WriterState.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;

static class FontTableCodec
{
	internal static FontTableReader ReadOffsets(Stream stream, int headerCount, uint firstSector, int sectorCount)
	{
		var output = new MemoryStream();
		var block = new byte[512];
		stream.Position = 76;
		// The header holds at most 109 four-byte entries, so a headerCount of 200 still reads only
		// 436 bytes.
		int headerLength = Math.Min(headerCount, 109) * 4;
		stream.Read(block, 0, headerLength);
		output.Write(block, 0, headerLength);
		uint sector = firstSector;
		for (int i = 0; i < sectorCount; i++)
		{
			stream.Position = StreamHelpers.vcl(sector, true);
			stream.Read(block, 0, 512);
			const int dataLength = 512 - 4;
			output.Write(block, 0, dataLength);
			// The last four bytes, read little-endian, name the next block, in the same form that
			// WriteOffsets writes its links.
			sector = (uint)(block[dataLength] | (block[dataLength + 1] << 8) | (block[dataLength + 2] << 0x10) | (block[dataLength + 3] << 0x18));
		}
		return new FontTableReader(output);
	}

	internal static void WriteOffsets(Stream stream, uint firstSector, int count, WriterState state)
	{
		var next = firstSector;
		var writer = new BinaryWriter(stream, Encoding.Unicode);
		long origin = stream.Position;
		stream.Position = 76;
		int headerCount = Math.Min(count, 109);
		for (int i = 0; i < headerCount; i++)
			writer.Write(next++);
		StreamHelpers.vcl(writer);
		stream.Position = origin;
		int remaining = count - headerCount;
		// When everything fits in the header, the chain start is the end marker 0xFFFFFFFE and the
		// block count is zero.
		if (remaining <= 0)
		{
			state.isq = 0xFFFFFFFE;
			state.isi = 0;
			return;
		}
		state.isq = StreamHelpers.vcl(stream.Position, true);
		state.isi = 0;
		while (remaining > 0)
		{
			// Each block takes up to 127 entries; for example, a count of 300 leaves 191, which
			// split into 127 and 64, so isi ends at 2.
			int blockCount = Math.Min(remaining, 127);
			for (int i = 0; i < blockCount; i++)
				writer.Write(next++);
			StreamHelpers.vcl(writer);
			remaining -= blockCount;
			state.isi++;
			// Overwrites the last four bytes written with the link: the end marker after the final
			// block, otherwise vcl of the current position plus one.
			stream.Position -= 4;
			if (remaining <= 0)
				writer.Write(0xFFFFFFFE);
			else
				writer.Write(StreamHelpers.vcl(stream.Position, true) + 1u);
		}
	}
}
