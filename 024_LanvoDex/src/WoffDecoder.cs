/*
 * Rebuilds a font from a container of stored tables: entries are read and sorted, given new
 * 4-byte-aligned output offsets, then a table directory and each table's bytes are written,
 * inflated when the output length exceeds the stored size.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Base.Zip;

internal class WoffDecoder
{
	private static int Align4(int value)
	{
		// Adds 3, then clears the low two bits: 13 becomes 16, and 16 stays 16.
		return value + 3 & -4;
	}

	private static int FloorLog2(int value)
	{
		// Returns the largest exponent whose power of two is at most value: 10 gives 3, and 0
		// gives -1.
		int exponent = 0;
		while (Math.Pow(2.0, (double)exponent) <= (double)value)
		{
			exponent++;
		}
		return exponent - 1;
	}

	public void Convert(Stream input, Stream output)
	{
		spr៏ reader = new spr៏(input);
		BinaryWriter writer = new BinaryWriter(output);
		wh header = new wh();
		header.ᜀ(reader);
		wg[] tables = new wg[(int)header.ᜃ];
		for (int index = 0; index < tables.Length; index++)
		{
			wg table = new wg();
			table.ᜀ(reader);
			tables[index] = table;
		}
		Array.Sort(tables, new wf());
		// Table data starts after a 12-byte header plus 16 bytes for each table record.
		int offset = 12 + header.ᜃ * 16;
		for (int index = 0; index < tables.Length; index++)
		{
			wg table = tables[index];
			offset = WoffDecoder.Align4(offset);
			// Ensures the output length is not below the stored size and that offsets stay in int
			// range after later alignment.
			if (table.ᜃ < table.ᜂ || (long)offset + (long)((ulong)table.ᜃ) > (long)(int.MaxValue - 3))
			{
				throw new InvalidDataException("Invalid font table length.");
			}
			table.ᜅ = (uint)offset;
			offset += (int)table.ᜃ;
		}
		writer.Write(avs.ᜀ(header.ᜁ));
		ushort tableCount = header.ᜃ;
		writer.Write(avs.ᜀ(tableCount));
		ushort entrySelector = (ushort)WoffDecoder.FloorLog2((int)tableCount);
		// For 10 tables, entrySelector is 3 and searchRange is 128, so the value written below is
		// 160 minus 128, which is 32.
		ushort searchRange = (ushort)((1 << entrySelector) * 16);
		writer.Write(avs.ᜀ(searchRange));
		writer.Write(avs.ᜀ(entrySelector));
		writer.Write(avs.ᜀ((ushort)(tableCount * 16 - searchRange)));
		for (int index = 0; index < tables.Length; index++)
		{
			wg table = tables[index];
			writer.Write(avs.ᜀ(table.khk));
			writer.Write(avs.ᜀ(table.ᜄ));
			writer.Write(avs.ᜀ(table.ᜅ));
			writer.Write(avs.ᜀ(table.ᜃ));
		}
		for (int index = 0; index < tables.Length; index++)
		{
			wg table = tables[index];
			int padding = (int)((long)((ulong)table.ᜅ) - writer.BaseStream.Position);
			if (padding > 0)
			{
				writer.Write(new byte[padding]);
			}
			writer.Write(WoffDecoder.ReadTableData(reader, table));
		}
		output.Flush();
	}

	private static byte[] ReadTableData(spr៏ reader, wg table)
	{
		Stream source = reader.ᜃ();
		if ((long)((ulong)table.ᜁ) + (long)((ulong)table.ᜂ) > source.Length)
		{
			throw new InvalidDataException("Font table lies outside the input data.");
		}
		source.Seek((long)((ulong)table.ᜁ), SeekOrigin.Begin);
		byte[] data = reader.ᜁ((int)table.ᜂ);
		// An output length no larger than the stored size means the bytes are used as stored.
		if (table.ᜃ <= table.ᜂ)
		{
			return data;
		}
		bmy inflater = new bmy(new MemoryStream(data), CompressionMode.Decompress);
		byte[] result = new byte[(long)table.ᜃ];
		int total = 0;
		int read;
		// Loops because Read can return fewer bytes than asked; if the stream ends early, the rest
		// of the buffer stays zero.
		while (total < result.Length && (read = inflater.Read(result, total, result.Length - total)) > 0)
		{
			total += read;
		}
		return result;
	}
}
