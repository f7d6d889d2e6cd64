/*
 * Keeps a table of next-sector links for a sector-based stream: each entry names the next sector
 * of a chain, -2 ends a chain and -1 marks a free sector. The table is loaded from a raw byte
 * stream or from the sectors a directory lists. Callers then follow chains to read data, extend or
 * release chains, and add or drop sectors. Growth appends whole sectors to the data stream, so
 * list index and sector number stay in step only while entries.Count equals the stream's sector
 * count. WriteStream and WriteSectorTable write the table back as 4-byte values padded with -1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal class SectorTable
{
	private ushort sectorShift;
	private System.IO.Stream stream;
	/// <summary>
	/// Bytes before sector 0 in the data stream; AppendSector and ExtendStream subtract it to turn
	/// a stream length into a sector number.
	/// </summary>
	private int headerSize;
	public int SectorSize
	{
		get
		{
			// A shift of 9 gives 1 << 9 = 512 bytes.
			return 1 << sectorShift;
		}
	}
	private System.Collections.Generic.List<int> entries = new System.Collections.Generic.List<int>();
	/// <summary>
	/// Sectors marked -1 and open for reuse; AllocateSector takes from the end of this list,
	/// ReuseFreeSectors from the front.
	/// </summary>
	private System.Collections.Generic.List<int> freeSectors = new System.Collections.Generic.List<int>();
	public SectorTable(System.IO.Stream dataStream, ushort shift, int offset)
	{
		this.stream = dataStream;
		this.sectorShift = shift;
		this.headerSize = offset;
	}
	public SectorTable(System.IO.Stream dataStream, ushort shift, System.IO.Stream tableStream, int offset)
	{
		this.sectorShift = shift;
		this.headerSize = offset;
		this.stream = dataStream;
		tableStream.Position = 0L;

		byte[] array = new byte[4];
		// Each 4-byte group becomes one entry, read in the machine's byte order; reading stops
		// once Read returns 0.
		while (tableStream.Read(array, 0, 4) > 0)
		{
			this.entries.Add(System.BitConverter.ToInt32(array, 0));
		}
	}
	public SectorTable(CompoundFileHeader header, System.IO.Stream fileStream, sprḨ directory, CompoundFileReader reader)
	{
		if (header == null)
		{
			throw new System.ArgumentNullException("zqMSATStream");
		}
		if (fileStream == null)
		{
			throw new System.ArgumentNullException("fileStream");
		}
		this.stream = header.ᜉ();
		System.Collections.Generic.List<int> sectors = directory.Sectors();
		this.headerSize = 512;
		int size = reader.ᜁ();
		this.sectorShift = reader.ᜍ();
		byte[] array = new byte[size];
		int[] values = new int[size >> 2];
		int index = 0;
		int count = sectors.Count;
		// Each listed sector's bytes are block-copied into size/4 ints, so a 512-byte sector adds
		// 128 entries; negative sector ids in the list are skipped.
		while (index < count)
		{
			int sector = sectors[index];
			if (sector >= 0)
			{
				header.ᜀ(array, 0, sector, reader);
				System.Buffer.BlockCopy(array, 0, values, 0, size);
				this.entries.AddRange(values);
			}
			index++;
		}
	}
	public byte[] ReadChainData(System.IO.Stream source, int startSector, CompoundFileHeader header)
	{
		if (source == null)
		{
			throw new System.ArgumentNullException("sidStream");
		}
		if (header == null)
		{
			throw new System.ArgumentNullException("zqMSATStream");
		}
		if (startSector < 0)
		{
			return null;
		}
		System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
		header.ᜅ();
		int sector = startSector;
		// Walks the chain until -2; an out-of-range link throws, and so does a chain longer than
		// the table, which keeps a cycle from looping forever.
		while (sector != -2)
		{
			if (sector < 0 || sector >= this.entries.Count)
			{
				throw new System.ApplicationException();
			}
			if (list.Count >= this.entries.Count)
			{
				throw new System.ApplicationException();
			}
			list.Add(sector);
			sector = this.entries[sector];
		}
		int count = list.Count;
		// Computed as long so a size above int.MaxValue is caught before the array is made.
		long totalSize = (long)count * (long)this.SectorSize;
		if (totalSize > int.MaxValue)
		{
			throw new System.ApplicationException();
		}
		byte[] array = new byte[(int)totalSize];
		int size = this.SectorSize;
		int i = 0;
		int position = 0;
		// Each chain sector is read at its own offset and packed back to back, so the result holds
		// count * SectorSize bytes.
		while (i < count)
		{
			long offset = this.GetSectorOffset(list[i]);
			source.Position = offset;
			source.Read(array, position, size);
			i++;
			position += size;
		}
		return array;
	}
	internal int GetNext(int sector)
	{
		return this.entries[sector];
	}
	/// <summary>
	/// The given sector is kept and becomes the chain's end (-2); every later sector is marked -1
	/// and pooled. For 3→7→9→-2, entry 3 becomes -2 and sectors 7 and 9 become free.
	/// </summary>
	internal void ReleaseChain(int sector)
	{
		int next = this.entries[sector];
		this.entries[sector] = -2;
		while (next != -2)
		{
			sector = next;
			next = this.entries[sector];
			this.entries[sector] = -1;
			this.freeSectors.Add(sector);
		}
	}
	/// <summary>
	/// Pooled sectors are used first and the rest appended: asking for 5 with 2 pooled reuses 2 and
	/// appends 3. A negative lastSector starts a new chain, and the new tail is marked -2.
	/// </summary>
	internal int AllocateChain(int lastSector, int count)
	{
		if (count <= 0)
		{
			return lastSector;
		}
		int freeCount = this.freeSectors.Count;
		int reused = System.Math.Min(count, freeCount);
		int appended = count - reused;
		int result = this.ReuseFreeSectors(ref lastSector, reused);
		if (appended > 0)
		{
			result = this.AppendChain(ref lastSector, appended);
		}
		this.entries[lastSector] = -2;
		return result;
	}
	internal void RemoveSector(int sector)
	{
		int count = this.entries.Count;
		if (sector < 0 || sector >= count)
		{
			throw new System.ArgumentOutOfRangeException("entryIndex");
		}
		// Only the final sector is dropped from the table and the stream shortened by one sector;
		// any other sector stays in place and is pooled as free.
		if (sector == count - 1)
		{
			this.entries.RemoveAt(sector);
			this.TruncateLastSector();
			return;
		}
		this.entries[sector] = -1;
		this.freeSectors.Add(sector);
	}
	private void TruncateLastSector()
	{
		long length = stream.Length - (long)SectorSize;
		length = System.Math.Max(0L, length);
		this.stream.SetLength(length);
	}
	/// <summary>
	/// New sectors are contiguous, so each appended entry points at the next number, the old tail
	/// is linked to the first new sector, and the last one is set to -2.
	/// </summary>
	private int AppendChain(ref int lastSector, int count)
	{
		int result = lastSector;
		int previous = lastSector;
		lastSector = this.ExtendStream(count);
		if (result < 0)
		{
			result = lastSector;
		}
		int i = 0;
		while (i < count)
		{
			this.entries.Add(lastSector + 1);
			if (previous >= 0)
			{
				this.entries[previous] = lastSector;
			}
			previous = lastSector;
			i++;
			lastSector++;
		}
		lastSector--;
		this.entries[lastSector] = -2;
		return result;
	}
	private int ExtendStream(int count)
	{
		long length = this.stream.Length;
		this.stream.SetLength(length + (long)(count << (int)this.sectorShift));
		// For example, header 512, shift 9, old length 2048: (2048 - 512) >> 9 = 3, the number of
		// the first new sector.
		return (int)(length - (long)this.headerSize >> (int)this.sectorShift);
	}
	private int ReuseFreeSectors(ref int lastSector, int count)
	{
		// Takes pooled sectors in order from the front, linking each after the current tail; the
		// used pool entries are removed afterwards.
		int result = lastSector;
		int i = 0;
		while (i < count)
		{
			int sector = this.freeSectors[i];
			if (lastSector < 0)
			{
				result = sector;
			}
			else
			{
				this.entries[lastSector] = sector;
			}
			lastSector = sector;
			i++;
		}
		this.freeSectors.RemoveRange(0, count);
		return result;
	}
	public void WriteStream(System.IO.Stream target, sprḨ directory, CompoundFileReader reader)
	{
		int count = this.entries.Count;
		int num = reader.ᜁ();
		ushort shift = reader.ᜍ();
		int num3 = this.SectorSize / 4;
		int num4 = num3 - 1;
		// Works out how many sectors are needed to hold the table: with SectorSize 512 and 1000
		// entries, (127 * 1000 - 109) = 126891 over (127 * 127 - 1) = 16128 rounds up to 8.
		double num5 = (double)num4 * (double)count - 109.0;
		double num6 = (double)num4 * (double)num4 - 1.0;
		int num7 = (int)System.Math.Ceiling(num5 / num6);
		reader.ᜁ(num7);
		byte[] array = new byte[num];
		directory.ExpandTo(num7, this);
		// Reservation runs before writing because each newly allocated sector adds a -3 entry that
		// must be in the data written out.
		this.ReserveMasterSectors(num7, directory);
		System.Collections.Generic.List<int> list = directory.Sectors();
		int num8 = 0;
		int num9 = 0;
		while (num8 < list.Count)
		{
			// Each listed sector receives the next run of entries, padded with -1 past the table's
			// end.
			num9 = this.FillBuffer(num9, array);
			int num10 = list[num8];
			long offset = CompoundFileHeader.ᜀ(num10, shift);
			target.Seek(offset, System.IO.SeekOrigin.Begin);
			target.Write(array, 0, num);
			num8++;
		}
	}
	private void ReserveMasterSectors(int count, sprḨ directory)
	{
		if (directory == null)
		{
			throw new System.ArgumentNullException("directoryRBTree");
		}
		System.Collections.Generic.List<int> list = directory.Sectors();
		int existing = list.Count;
		for (int i = existing; i < count; i++)
		{
			int item = this.AllocateSector(-3);
			list.Add(item);
		}
	}
	/// <summary>
	/// Copies entries from startIndex into buffer as 4-byte values and returns the index where the
	/// next call continues. A buffer length that is not a multiple of 4 makes the last BlockCopy
	/// throw.
	/// </summary>
	private int FillBuffer(int startIndex, byte[] buffer)
	{
		int count = this.entries.Count;
		int length = buffer.Length;
		int i = 0;
		while (i < length)
		{
			byte[] bytes = System.BitConverter.GetBytes(-1);
			while (i < length)
			{
				if (startIndex < count)
				{
					System.Buffer.BlockCopy(System.BitConverter.GetBytes(this.entries[startIndex]), 0, buffer, i, 4);
					i += 4;
					startIndex++;
				}
				else
				{
					System.Buffer.BlockCopy(bytes, 0, buffer, i, 4);
					i += 4;
				}
			}
		}
		return startIndex;
	}
	/// <summary>
	/// Reuses the most recently pooled sector if there is one, or else grows the stream by one
	/// sector; either way that sector's entry is set to value.
	/// </summary>
	internal int AllocateSector(int value)
	{
		int sector;
		if (this.freeSectors.Count > 0)
		{
			int index = this.freeSectors.Count - 1;
			sector = this.freeSectors[index];
			this.freeSectors.RemoveAt(index);
			this.entries[sector] = value;
		}
		else
		{
			sector = this.AppendSector();
			this.entries.Add(value);
		}
		return sector;
	}
	internal int AppendSector()
	{
		long length = this.stream.Length;
		int count = this.SectorSize;
		this.stream.SetLength(length + (long)count);
		return (int)(length - (long)this.headerSize >> (int)this.sectorShift);
	}
	internal void WriteSectorTable(System.IO.MemoryStream target, int length)
	{
		if (target == null)
		{
			throw new System.ArgumentNullException("sourceStream");
		}
		if (length <= 0)
		{
			throw new System.ArgumentOutOfRangeException("length");
		}
		int count = this.entries.Count;
		// Writes ceil(count * 4 / length) blocks, each starting length / 4 entries after the last:
		// 300 entries and length 512 give 3 blocks starting at 0, 128 and 256, with the last
		// padded by -1.
		int num = (int)System.Math.Ceiling((double)(count * 4) / (double)length);
		byte[] array = new byte[length];
		int num2 = length / 4;
		int i = 0;
		while (i < num)
		{
			int num3 = i * num2;
			this.FillBuffer(num3, array);
			target.Write(array, 0, length);
			i++;
		}
	}
	internal long GetSectorOffset(int sector)
	{
		return CompoundFileHeader.ᜀ(sector, this.sectorShift, this.headerSize);
	}
	/// <summary>
	/// Counts sectors from the given one until a negative link, so 3→7→-2 gives 2; reaching the
	/// table size throws instead of looping on a cycle.
	/// </summary>
	internal int CountChain(int sector)
	{
		int num = 1;
		while ((sector = this.GetNext(sector)) >= 0)
		{
			if (num >= this.entries.Count)
			{
				throw new System.ApplicationException();
			}
			num++;
		}
		return num;
	}
}
