using System;
using System.Collections.Generic;
using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc;
using System.IO;
using System.Runtime;
using System.Runtime.CompilerServices;

/// <summary>
/// Stores a list of entries with count + 1 uint offsets and lays them out in one 512-byte sector.
/// The offset table sits at the front, followed by one byte per entry holding half that entry's
/// position, and the entry data is packed downward from byte 511.
/// </summary>
[CLSCompliant(false)]
internal class SectorTable : BinaryHelper
{
	[SpecialName]
	internal uint[] Offsets()
	{
		return offsets;
	}

	[SpecialName]
	internal SprmCollection2[] Entries()
	{
		return entries;
	}

	[SpecialName]
	internal int EntryCount()
	{
		return entries.Length;
	}

	/// <summary>
	/// Sets the block count.
	/// </summary>
	[SpecialName]
	internal void AllocateEntries(int count)
	{
		// A count that matches the current length keeps the existing entries and offsets. Any
		// other count replaces both with fresh empty entries and zeroed offsets.
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(ClipboardData.b("m内晃.", 8));
		}
		if (entries != null && count == entries.Length)
		{
			return;
		}
		entries = new SprmCollection2[count];
		for (int i = 0; i < count; i++)
		{
			entries[i] = new SprmCollection2();
		}
		offsets = new uint[count + 1];
	}

	/// <summary>
	/// Size of a sector
	/// </summary>
	[SpecialName]
	internal override int SectorSize()
	{
		return 512;
	}

	internal SectorTable()
	{
	}

	internal SectorTable(SectorBuffer buffer)
	{
		Parse(buffer);
	}

	private void Parse(SectorBuffer buffer)
	{
		byte[] data = buffer.Data();
		// The layout is count + 1 raw uint offsets, then count position bytes. For example, with 3
		// entries the offsets fill bytes 0–15 and the position bytes fill bytes 16–18.
		offsets = new uint[(int)(buffer.Count() + 1)];
		byte[] entryOffsets = new byte[(int)buffer.Count()];
		int offsetTableSize = (buffer.Count() + 1) * 4;
		Buffer.BlockCopy(data, 0, offsets, 0, offsetTableSize);
		Array.Copy(data, offsetTableSize, entryOffsets, 0, (int)buffer.Count());
		entries = new SprmCollection2[(int)buffer.Count()];
		for (int i = 0; i < entries.Length; i++)
		{
			// Each stored byte is half the real position, so a byte of 200 points at offset 400.
			int entryOffset = (int)(entryOffsets[i] * 2);
			entries[i] = new SprmCollection2(data, entryOffset);
		}
	}

	private SectorBuffer CreateBuffer()
	{
		SectorBuffer buffer = new SectorBuffer();
		int count = EntryCount();
		int totalSize = 0;
		buffer.SetCount((byte)count);
		int offsetTableSize = (count + 1) * 4;
		Buffer.BlockCopy(offsets, 0, buffer.Data(), 0, offsetTableSize);
		byte[] entryOffsets = new byte[count];
		// Entries are placed from the last one backward. Each start moves down by the entry's size
		// and is then rounded down to an even number. For example, size 7 gives 504 (stored as
		// 252), and a following size 3 gives 501, rounded to 500 (stored as 250).
		int position = 511;
		for (int i = count - 1; i >= 0; i--)
		{
			// A null entry is skipped and keeps a position byte of 0.
			if (entries[i] == null)
			{
				continue;
			}
			int size = entries[i].ByteSize();
			int entryStart = position - size;
			while (entryStart % 2 != 0)
			{
				entryStart--;
			}
			position = entryStart;
			entryOffsets[i] = (byte)(position / 2);
			entries[i].WriteAt(buffer.Data(), position);
			// The running total counts each entry plus its 4-byte offset and 1-byte pointer, but
			// not the padding from rounding.
			totalSize += size + 4 + 1;
		}
		if (totalSize > 512)
		{
			throw new Exception(ClipboardData.b("m内爴쥩恫搭择敭支支敭敭搭敩昫洭漭昭洭.", 13) + totalSize);
		}
		// The packed data must stay above the offset table and the position bytes, or it would
		// overlap them.
		if (position < offsetTableSize + entryOffsets.Length)
		{
			throw new Exception(ClipboardData.b("", 13) + position + ClipboardData.b("", 13) + offsetTableSize + ClipboardData.b("", 13) + (offsetTableSize + entryOffsets.Length));
		}
		entryOffsets.CopyTo(buffer.Data(), offsetTableSize);
		return buffer;
	}

	internal override int WriteTo(byte[] data, int offset)
	{
		return CreateBuffer().WriteTo(data, offset);
	}

	internal int WriteToStream(BinaryWriter writer, Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(ClipboardData.b("m内爴쥩恫搭择敭支支攭", 11));
		}
		long start = stream.Position;
		Dictionary<int, byte> written = new Dictionary<int, byte>();
		int count = EntryCount();
		int totalSize = 0;
		int offsetTableSize = (count + 1) * 4;
		byte[] offsetBytes = new byte[offsetTableSize];
		Buffer.BlockCopy(offsets, 0, offsetBytes, 0, offsetTableSize);
		stream.Write(offsetBytes, 0, offsetBytes.Length);
		byte[] entryOffsets = new byte[count];
		int position = 511;
		for (int i = count - 1; i >= 0; i--)
		{
			int match = -1;
			// If a later entry has the same sprms, this one reuses that entry's stored position
			// byte instead of writing its data again.
			if (i < count - 1 && FindEntry(i, out match))
			{
				entryOffsets[i] = written[match];
				continue;
			}
			SprmCollection2 entry = entries[i];
			if (entry == null)
			{
				continue;
			}
			int size = entry.ByteSize();
			int entryStart = position - size;
			while (entryStart % 2 != 0)
			{
				entryStart--;
			}
			position = entryStart;
			entryOffsets[i] = (byte)(position / 2);
			// The dictionary records the position byte of each entry whose data is actually
			// written, for use when later duplicates are found.
			written.Add(i, entryOffsets[i]);
			stream.Position = start + (long)position;
			entry.Serialize(writer, stream, size);
			totalSize += size + 4 + 1;
		}
		if (totalSize > 512)
		{
			throw new Exception(ClipboardData.b("m内爴쥩恫搭择敭支支敭敭求搶敭敭爲÷ᅥ敲昨洬漭搭求敭敭爯⁦", 11) + totalSize);
		}
		// The position bytes are written only after the entry positions are known, directly after
		// the offset table.
		long end = stream.Position;
		stream.Position = start + (long)offsetTableSize;
		stream.Write(entryOffsets, 0, entryOffsets.Length);
		if (end > start + 511L)
		{
			throw new Exception(ClipboardData.b("", 11));
		}
		// The entry count goes in the sector's final byte. The returned value is the stream
		// position just past it, which is start + 512.
		stream.Position = start + 511L;
		stream.WriteByte((byte)count);
		return (int)stream.Position;
	}

	internal bool FindEntry(int index, out int match)
	{
		SprmCollection2 entry = entries[index];
		bool result = false;
		match = -1;
		// The scan runs from the last entry down to index + 1 and stops at the first equal entry.
		// If no entry matches, match is left at index + 1, or at -1 when index is the last entry.
		for (int i = entries.Length - 1; i > index; i--)
		{
			SprmCollection2 other = entries[i];
			match = i;
			if (entry.CompareSprms(other))
			{
				result = true;
				break;
			}
		}
		return result;
	}

	private const int OffsetSize = 4;

	private uint[] offsets;

	private SprmCollection2[] entries;
}
