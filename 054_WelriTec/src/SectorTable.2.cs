/*
 * Reads and writes a 512-byte page that ties runs to property sets. The page starts with count+1
 * uint offsets, then one byte per run giving the location of its property set in 2-byte words,
 * while the sets themselves are packed downward from the end of the page. A page is either decoded
 * from a DiskPage by ReadFrom, or created empty and sized with Allocate and then filled through
 * the arrays that GetOffsets and GetSectors return. BuildBlock, used by CopyToBuffer, lays this
 * layout out in a new DiskPage. WriteTable writes the same layout straight to a stream, lets an
 * entry share the slot of a later identical set, and puts the run count in the last byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

[CLSCompliant(false)]
internal class CharacterPropertyPage : BinaryIoHelper
{
	private const Int32 EntrySize = 4;
	/// <summary>
	/// Holds one more value than there are sectors; it is copied byte for byte as the page header.
	/// </summary>
	private uint[] offsets;
	/// <summary>
	/// One property set per run; a null entry is skipped when writing, so its position byte stays
	/// 0.
	/// </summary>
	private PropertySet2[] sectors;

	internal uint[] GetOffsets()
	{
		return offsets;
	}

	internal PropertySet2[] GetSectors()
	{
		return sectors;
	}

	internal int GetSectorCount()
	{
		return this.sectors.Length;
	}

	/// <summary>
	/// Reallocates only when the length differs: a call with the current count keeps the existing
	/// sets and offsets, otherwise every entry becomes a fresh empty set and all offsets are
	/// zeroed.
	/// </summary>
	internal void Allocate(Int32 count)
	{
		// Negative counts are rejected before any array is replaced.
		if (count < 0)
			throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 12));

		if ((this.sectors != null) && (this.sectors.Length == count))
			return;

		// выделить/очистить данные
		this.sectors = new PropertySet2[count];
		for (Int32 i = 0; i < count; i++)
			this.sectors[i] = new PropertySet2();
		this.offsets = new uint[count + 1];
	}

	internal override Int32 ComputeSize()
	{
		// The page size is fixed no matter how many entries it holds.
		return 512;
	}

	internal CharacterPropertyPage()
	{
	}
	internal CharacterPropertyPage(DiskPage block)
	{
		this.ReadFrom(block);
	}

	// преобразовать данные из массива
	private void ReadFrom(DiskPage block)
	{
		// получить массив данных
		byte[] data = block.GetData();

		// размер коллекции
		this.offsets = new uint[block.GetCount() + 1];

		Int32 i, j;
		byte[] positions = new byte[block.GetCount()];
		// Header length in bytes: with 3 runs it is (3+1)*4 = 16, so the position bytes start at
		// byte 16.
		Int32 headerLength = (block.GetCount() + 1) * sizeof(uint);
		System.Buffer.BlockCopy(data, 0, this.offsets, 0, headerLength);

		Array.Copy(data, headerLength, positions, 0, block.GetCount());

		this.sectors = new PropertySet2[block.GetCount()];
		for (i = 0; i < block.GetCount(); i++)
		{
			// Position bytes count in 2-byte units, so byte 250 means the set starts at offset
			// 500.
			j = positions[i] * 2;
			// An offset of 0 means the run has no CHPX (default character properties).
			this.sectors[i] = j == 0 ? new PropertySet2() : new PropertySet2(data, j);
		}
	}

	// преобразовать данные в массив
	private DiskPage BuildBlock()
	{
		DiskPage result = new DiskPage();

		Int32 count = this.GetSectorCount();
		Int32 total = 0;

		result.SetCount((byte)count);
		Int32 headerLength = (count + 1) * sizeof(uint);
		System.Buffer.BlockCopy(this.offsets, 0, result.GetData(), 0, headerLength);
		byte[] positions = new byte[count];
		// Sets are placed from byte 511 downward, and the last byte of the page is left free.
		Int32 position = 511;

		// Entries go from last to first, so the last entry ends up nearest the end of the page.
		for (Int32 i = count - 1; i >= 0; i--)
		{
			if (this.sectors[i] == null)
				continue;

			Int32 size = this.sectors[i].ComputeSize();
			// Example: a size of 7 gives 504, which is already even and is stored as byte 252; a
			// size of 6 gives 505, which is moved down to 504 so that position/2 loses nothing.
			Int32 start = position - size;

			// проверим, что позиция записи кратна двум
			if (start % 2 != 0)
				start--;

			position = start;
			positions[i] = (byte)(position / 2);

			this.sectors[i].CopyToBuffer(result.GetData(), position);

			// записать позицию
			total += size + 4 + 1;
		}

		// Each placed set adds its own size plus four offset bytes and one position byte, and the
		// sum must fit in 512.
		if (total > 512)
			throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("", 5) + total.ToString());

		// The lowest set must not reach into the header or the position bytes: with 2 entries
		// these use 12 + 2 = 14 bytes, so position must be at least 14.
		if (position < headerLength + positions.Length)
			throw new Exception(string.Concat(new object[]
			{
				Spire.CompoundFile.Doc.ClipboardData.b("", 5),
				position.ToString(),
				Spire.CompoundFile.Doc.ClipboardData.b("", 5),
				headerLength,
				Spire.CompoundFile.Doc.ClipboardData.b("", 5),
				(headerLength + positions.Length).ToString()
			}));

		// The position bytes are written last because each one is known only after its set has
		// been placed.
		positions.CopyTo(result.GetData(), headerLength);

		return result;
	}

	// преобразовать данные в массив
	internal override Int32 CopyToBuffer(byte[] buffer, Int32 offset)
	{
		// создать результирующий массив
		DiskPage tmp = this.BuildBlock();

		// Returns whatever DiskPage.CopyTo returns for the rebuilt page.
		return tmp.CopyTo(buffer, offset);
	}

	/// <summary>
	/// Сохранить данные в файл/поток
	/// </summary>
	internal Int32 WriteTable(BinaryWriter writer, Stream stream)
	{
		if (stream == null)
			throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 12));

		// сдвиг от начала класса
		long start = stream.Position;

		// Maps each index already written to its position byte so that an earlier duplicate can
		// point at the same slot.
		Dictionary<int, byte> written = new Dictionary<int, byte>();

		Int32 count = this.GetSectorCount();
		Int32 total = 0;

		Int32 headerLength = (count + 1) * sizeof(uint);
		byte[] header = new byte[headerLength];
		System.Buffer.BlockCopy(this.offsets, 0, header, 0, headerLength);
		stream.Write(header, 0, header.Length);
		byte[] positions = new byte[count];
		Int32 position = 511;

		for (Int32 i = count - 1; i >= 0; i--)
		{
			Int32 same = -1;
			// The last entry has no later entry to match, so it is written unless null; an earlier
			// entry equal to a later one reuses that entry's position byte and takes no space.
			if (i < count - 1 && this.TryFindSector(i, out same))
			{
				positions[i] = written[same];
				continue;
			}

			if (this.sectors[i] == null)
				continue;

			Int32 size = this.sectors[i].ComputeSize();
			Int32 sectorStart = position - size;

			// проверим, что позиция записи кратна двум
			if (sectorStart % 2 != 0)
				sectorStart--;

			position = sectorStart;
			positions[i] = (byte)(position / 2);

			written.Add(i, positions[i]);
			// Seeks relative to where the page began, so the stream must support seeking.
			stream.Position = start + position;

			this.sectors[i].WriteTo(writer, stream, size);

			// записать позицию
			total += size + 4 + 1;
		}

		if (total > 512)
			throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("", 12) + total.ToString());

		long end = stream.Position;
		// Goes back to fill in the position bytes now that all of them are known.
		stream.Position = start + headerLength;
		stream.Write(positions, 0, positions.Length);

		// end is the stream position just after the last set written, or just after the header if
		// no set was written; it must not pass byte 511 of the page.
		if (end > start + 511L)
			throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("", 12));

		stream.Position = start + 511L;
		// The run count goes into the last byte of the page.
		stream.WriteByte((byte)count);

		// Returns the absolute stream position just past the page (start + 512), not the page
		// length.
		return (Int32)stream.Position;
	}

	/// <summary>
	/// Searches from the last entry down to index+1 for a set with the same content. foundIndex
	/// ends on the matching index, or on the last index checked when nothing matched, which is
	/// index+1, or -1 if there is no later entry.
	/// </summary>
	internal bool TryFindSector(int index, out int foundIndex)
	{
		PropertySet2 current = sectors[index];
		bool tmpExist = false;
		foundIndex = -1;
		int i = sectors.Length - 1;

		while (i > index)
		{
			PropertySet2 other = sectors[i];
			foundIndex = i;
			if (tmpExist = current.SameContentAs(other))
				break;
			i--;
		}
		return tmpExist;
	}
}
