/*
 * Keeps a list of sector ids: the first 109 sit in the header and the rest spill into a chain of
 * extra sectors. The stream constructor copies the header entries, then walks the chain, adding
 * each sector's ids and following its last slot to the next sector. PrepareBlocks resizes the
 * chain through the allocator for a given entry count, and WriteTo then stores the list into the
 * header and the chain sectors in link order.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class MasterSectorTable
{
	public MasterSectorTable()
	{
		this.entries = new List<int>();
	}

	public MasterSectorTable(Stream stream, AllocationParams header)
	{
		int num = header.MasterSectorCount();
		int num2 = header.SectorSize();
		ushort num3 = header.SectorShift();
		// The capacity is 109 header entries plus (size-4)/4 per chain sector, capped by what the
		// stream length could hold so that a large count in the header cannot force an allocation
		// beyond the stream's size.
		long num4 = 109L + (long)num * (num2 - 4) / 4;
		long maxEntries = 109L + stream.Length / 4;
		this.entries = new List<int>((int)Math.Max(109L, Math.Min(num4, maxEntries)));
		this.entries.AddRange(header.HeaderEntries());
		if (num > 0)
		{
			int i = header.FirstMasterSector();
			header.SectorShift();
			byte[] array = new byte[num2];
			int[] array2 = new int[num2 / 4 - 1];
			HashSet<int> visited = new HashSet<int>();
			// The loop stops at a negative id, which ends the chain, or at an id already seen, so
			// a cyclic chain cannot loop forever.
			while (i >= 0 && visited.Add(i))
			{
				long offset = CompoundFile2.GetSectorOffset(i, num3);
				this.masterSectors.Add(i);
				stream.Position = offset;
				stream.Read(array, 0, num2);
				// The last four bytes hold the next-sector id, so only size-4 bytes are taken as
				// entries; with 512-byte sectors that is 127 ids.
				Buffer.BlockCopy(array, 0, array2, 0, num2 - 4);
				this.entries.AddRange(array2);
				i = BitConverter.ToInt32(array, num2 - 4);
			}
		}
	}

	public List<int> Entries
	{
		get
		{
			return this.entries;
		}
	}

	internal void WriteTo(Stream stream, AllocationParams header)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		int count = this.entries.Count;
		int[] array = header.HeaderEntries();
		int i = 0;
		// Header slots take the first 109 entries, and any unused slots are padded with -1.
		while (i < count && i < 109)
		{
			array[i] = this.entries[i];
			i++;
		}
		while (i < 109)
		{
			array[i] = -1;
			i++;
		}
		if (this.masterSectors.Count > 0)
		{
			header.SetFirstMasterSector(this.masterSectors[0]);
			header.SetMasterSectorCount(this.masterSectors.Count);
		}
		byte[] array2 = new byte[header.SectorSize()];
		int num = header.SectorSize();
		int num2 = num / 4 - 1;
		int sectorCount = this.masterSectors.Count;
		for (int num3 = 0; num3 < sectorCount; num3++)
		{
			int num4 = this.masterSectors[num3];
			long offset = header.GetSectorOffset(num4);
			int num6 = 0;
			for (int num5 = 0; num5 < num2; num5++)
			{
				// Entries continue from where the header stopped, and slots past the end of the
				// list get -1.
				int num7 = (i < count) ? this.entries[i] : -1;
				byte[] bytes = BitConverter.GetBytes(num7);
				Buffer.BlockCopy(bytes, 0, array2, num6, 4);
				i++;
				num6 += 4;
			}
			// The last slot links to the next chain sector, or holds -2 in the final one.
			int num8 = (num3 == sectorCount - 1) ? -2 : this.masterSectors[num3 + 1];
			byte[] bytes2 = BitConverter.GetBytes(num8);
			Buffer.BlockCopy(bytes2, 0, array2, num - 4, 4);
			stream.Position = offset;
			stream.Write(array2, 0, num);
		}
	}

	internal void PrepareBlocks(int entryCount, FatAllocator allocator)
	{
		int num = entryCount - 109;
		if (num <= 0)
		{
			return;
		}
		// Each chain sector carries size-4 bytes of ids. For example, 300 entries with 512-byte
		// sectors leave 191 overflow entries, which is 764 bytes, and ceil(764/508) gives 2
		// sectors.
		int num2 = (int)Math.Ceiling((double)(num * 4) / (double)(allocator.SectorSize() - 4));
		this.ResizeSectors(num2, allocator);
	}

	private void ResizeSectors(int sectorCount, FatAllocator allocator)
	{
		int num = this.masterSectors.Count;
		if (num == sectorCount)
		{
			return;
		}
		if (num > sectorCount)
		{
			this.RemoveSectors(num - sectorCount, allocator);
			return;
		}
		this.AddSectors(sectorCount - num, allocator);
	}

	private void RemoveSectors(int num, FatAllocator allocator)
	{
		if (num < 0)
		{
			throw new ArgumentOutOfRangeException("count");
		}
		if (num == 0)
		{
			return;
		}
		if (allocator == null)
		{
			throw new ArgumentNullException("stream");
		}
		int i = 0;
		int num2 = this.masterSectors.Count - 1;
		// Sectors are released from the tail of the chain, then the same number is removed from
		// the end of the list.
		while (i < num)
		{
			int id = this.masterSectors[num2];
			allocator.ReleaseSector(id);
			i++;
			num2--;
		}
		this.masterSectors.RemoveRange(this.masterSectors.Count - num, num);
	}

	private void AddSectors(int count, FatAllocator allocator)
	{
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException("count");
		}
		if (allocator == null)
		{
			throw new ArgumentNullException("stream");
		}
		for (int i = 0; i < count; i++)
		{
			int num = allocator.AcquireSector(-4);
			this.masterSectors.Add(num);
		}
	}

	public const int HeaderSize = 109;

	private List<int> entries;

	/// <summary>
	/// Ids of the chain sectors in link order, which WriteTo follows when writing entries.
	/// </summary>
	private List<int> masterSectors = new List<int>();
}
