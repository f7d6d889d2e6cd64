// An sfnt font file (TrueType/OpenType, or a 'ttcf' collection) read whole; GetFont gives one font of it and
// WriteSfntFile writes one font out as a stand-alone sfnt file (table directory, tables padded to 4 bytes,
// table checksums and the 'head' checksum adjustment).
using System;
using System.Collections.Generic;
using System.IO;

namespace LanvoDex.General.Render.Font.OpenTypeFile
{
	internal class OpenTypeFile
	{
		private const uint CollectionTag = 0x74746366; // 'ttcf'
		private byte[] data;
		private uint[] fontOffsets = new uint[0];

		public void Open(string fileName)
		{
			Read(File.ReadAllBytes(fileName));
		}

		public void Open(Stream stream)
		{
			using (MemoryStream buffer = new MemoryStream())
			{
				stream.CopyTo(buffer);
				Read(buffer.ToArray());
			}
		}

		private void Read(byte[] bytes)
		{
			data = bytes;
			if (bytes.Length >= 12 && ReadUInt(bytes, 0) == CollectionTag)
			{
				uint count = ReadUInt(bytes, 8);
				List<uint> offsets = new List<uint>();
				for (uint i = 0; i < count && 12 + i * 4 + 4 <= bytes.Length; i++)
					offsets.Add(ReadUInt(bytes, 12 + (int)i * 4));
				fontOffsets = offsets.ToArray();
			}
			else
			{
				fontOffsets = new uint[] { 0 };
			}
		}

		public uint NumFonts
		{
			get { return (uint)fontOffsets.Length; }
		}

		internal OTFont GetFont(uint index)
		{
			if (data == null || index >= fontOffsets.Length)
				return null;
			return new OTFont(data, (int)fontOffsets[index]);
		}

		internal static void WriteSfntFile(Stream stream, OTFont font)
		{
			List<OTFont.DirectoryEntry> entries = new List<OTFont.DirectoryEntry>(font.Directory);
			entries.Sort((a, b) => a.tag.CompareTo(b.tag));
			List<byte[]> tables = new List<byte[]>();
			foreach (OTFont.DirectoryEntry entry in entries)
				tables.Add(font.GetTableData(entry.tag));

			int numTables = entries.Count;
			int entrySelector = 0;
			while ((2 << entrySelector) <= numTables)
				entrySelector++;
			int searchRange = (1 << entrySelector) * 16;

			int offset = 12 + numTables * 16;
			int headOffset = -1;
			using (MemoryStream output = new MemoryStream())
			{
				WriteUInt(output, font.SfntVersion);
				WriteUShort(output, numTables);
				WriteUShort(output, searchRange);
				WriteUShort(output, entrySelector);
				WriteUShort(output, numTables * 16 - searchRange);
				for (int i = 0; i < numTables; i++)
				{
					byte[] table = tables[i];
					if (entries[i].tag == OpenTypeFileTags.head && table.Length >= 12)
					{
						table = (byte[])table.Clone();
						table[8] = table[9] = table[10] = table[11] = 0;
						tables[i] = table;
						headOffset = offset;
					}
					WriteUInt(output, entries[i].tag);
					WriteUInt(output, CheckSum(table));
					WriteUInt(output, (uint)offset);
					WriteUInt(output, (uint)table.Length);
					offset += (table.Length + 3) & ~3;
				}
				foreach (byte[] table in tables)
				{
					output.Write(table, 0, table.Length);
					for (int pad = table.Length; (pad & 3) != 0; pad++)
						output.WriteByte(0);
				}
				byte[] file = output.ToArray();
				if (headOffset >= 0)
				{
					uint adjustment = unchecked(0xB1B0AFBA - CheckSum(file));
					file[headOffset + 8] = (byte)(adjustment >> 24);
					file[headOffset + 9] = (byte)(adjustment >> 16);
					file[headOffset + 10] = (byte)(adjustment >> 8);
					file[headOffset + 11] = (byte)adjustment;
				}
				stream.Write(file, 0, file.Length);
			}
		}

		private static uint CheckSum(byte[] bytes)
		{
			uint sum = 0;
			for (int i = 0; i < bytes.Length; i += 4)
			{
				uint word = 0;
				for (int j = 0; j < 4; j++)
					word = (word << 8) | (i + j < bytes.Length ? bytes[i + j] : (byte)0);
				sum = unchecked(sum + word);
			}
			return sum;
		}

		private static uint ReadUInt(byte[] bytes, int offset)
		{
			return (uint)(bytes[offset] << 24 | bytes[offset + 1] << 16 | bytes[offset + 2] << 8 | bytes[offset + 3]);
		}

		private static void WriteUInt(Stream stream, uint value)
		{
			stream.WriteByte((byte)(value >> 24));
			stream.WriteByte((byte)(value >> 16));
			stream.WriteByte((byte)(value >> 8));
			stream.WriteByte((byte)value);
		}

		private static void WriteUShort(Stream stream, int value)
		{
			stream.WriteByte((byte)(value >> 8));
			stream.WriteByte((byte)value);
		}
	}
}
