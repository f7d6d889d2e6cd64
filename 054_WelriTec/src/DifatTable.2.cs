/*
 * Holds a compound file's DIFAT, which is the list of FAT sector numbers, along with the sectors
 * that store entries past the header's 109 slots. The stream constructor starts from the header
 * entries given by reader.jju(). It then walks the DIFAT sector chain, where each sector holds
 * entries followed by a trailing next-sector pointer. WriteSectors reverses this: it fills the
 * header slots first, then spreads the remaining entries across the recorded DIFAT sectors,
 * padding with -1 and ending the chain with -2. AllocateSectors resizes that sector list through
 * the writer to fit a given entry count.
 */
using System;
using System.IO;
using System.Collections.Generic;
using WelriTec.Collections;

internal class DifatTable
{
	/// <summary>
	/// The header holds this many entries itself, so only entries beyond it need DIFAT sectors.
	/// </summary>
	public const int HeaderDifatCount = 109;

	private List<int> fatSectors;

	/// <summary>
	/// DIFAT sector numbers in chain order; WriteSectors links them in exactly this order.
	/// </summary>
	private List<int> difatSectors = new List<int>(HeaderDifatCount);

	public DifatTable()
	{
		fatSectors = new List<int>();
	}

	public DifatTable(Stream stream, CompoundFileReader reader)
	{
		int difatSectorCount = reader.jka();
		int sectorSize = reader.jji();
		ushort sectorShift = reader.jjn();

		// The estimate is capped by how many sectors the stream can hold, so a large count cannot
		// force a huge allocation. For example, 512-byte sectors and 2 DIFAT sectors give 109 +
		// 2*508/4 = 363 entries.
		long sectorsInStream = sectorSize > 0 ? stream.Length / sectorSize : 0;
		long difatCapacity = Math.Min((long)Math.Max(difatSectorCount, 0), sectorsInStream);
		long capacity = HeaderDifatCount + (difatCapacity * (sectorSize - 4) / 4);
		// The capacity is clamped to the range 109 through int.MaxValue before the cast.
		fatSectors = new List<int>((int)Math.Min(Math.Max(capacity, (long)HeaderDifatCount), (long)int.MaxValue));

		// process the first part of the fat
		fatSectors.AddRange(reader.jju());

		// if the header lists DIFAT blocks then follow their chain
		// and append their contents
		if (difatSectorCount > 0)
		{
			int sector = reader.jjz();
			reader.jjn();

			byte[] buffer = new byte[sectorSize];

			// A 512-byte sector gives 127 entries, since the last int is the next pointer.
			int[] entries = new int[(sectorSize / 4) - 1];

			HashSet<int> visited = new HashSet<int>();

			// A negative number ends the chain, and the visited set stops a looping chain from
			// repeating forever.
			while (sector >= 0 && visited.Add(sector))
			{
				// save this fat block number
				difatSectors.Add(sector);

				// seek to the block and read the fat chain/s
				stream.Position = CompoundStorage2.tjz(sector, sectorShift);
				stream.Read(buffer, 0, sectorSize);

				// copy the bytes to the int array, skipping the trailing next block pointer
				Buffer.BlockCopy(buffer, 0, entries, 0, sectorSize - 4);

				// append the entries of this block
				fatSectors.AddRange(entries);

				// read next block
				sector = BitConverter.ToInt32(buffer, sectorSize - 4);
			}
		}
	}

	public List<int> Sectors()
	{
		return fatSectors;
	}

	internal void WriteSectors(Stream stream, CompoundFileReader reader)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("ErMrCn2\0XuAuCsHiDxTyFnVsVnAcNmV~.pJlE\0]rBp.yG|D$uTs;i", 16));
		}
		int count = fatSectors.Count;

		int[] headerEntries = reader.jju();

		int index = 0;
		// The first 109 entries go into the header, and any unused slots become -1.
		while (index < count && index < HeaderDifatCount)
		{
			headerEntries[index] = fatSectors[index];
			index++;
		}
		while (index < HeaderDifatCount)
		{
			headerEntries[index] = -1;
			index++;
		}

		if (difatSectors.Count > 0)
		{
			// attach the first block pointer
			reader.jjj(difatSectors[0]);

			// store the number of DIFAT blocks
			reader.jjl(difatSectors.Count);
		}

		byte[] buffer = new byte[reader.jji()];
		int sectorSize = reader.jji();

		// how many ints can fit inside one block -1
		// is the last field for next block position
		int entriesPerSector = (sectorSize / 4) - 1;
		int sectorIndex = 0;
		int sectorCount = difatSectors.Count;
		while (sectorIndex < sectorCount)
		{
			long position = reader.jjq(difatSectors[sectorIndex]);

			int entry = 0;
			int offset = 0;
			// Entries continue from the index the header loop stopped at; once past count, they
			// are written as -1.
			while (entry < entriesPerSector)
			{
				int value;

				if (index < count)
				{
					value = fatSectors[index];
				}
				else
				{
					value = -1;
				}

				byte[] bytes = BitConverter.GetBytes(value);
				Buffer.BlockCopy(bytes, 0, buffer, offset, 4);
				entry++;
				index++;
				offset += 4;
			}

			int next;
			// The last DIFAT sector ends the chain with -2, and every other sector points to the
			// next one in the list.
			if (sectorIndex == sectorCount - 1)
			{
				next = -2;
			}
			else
			{
				next = difatSectors[sectorIndex + 1];
			}

			byte[] nextBytes = BitConverter.GetBytes(next);
			Buffer.BlockCopy(nextBytes, 0, buffer, sectorSize - 4, 4);
			stream.Position = position;
			stream.Write(buffer, 0, sectorSize);
			sectorIndex++;
		}
	}

	internal void AllocateSectors(int entryCount, CompoundFileWriter writer)
	{
		int extraEntries = entryCount - HeaderDifatCount;

		if (extraEntries > 0)
		{
			// With 200 entries and writer.idb() returning 512, the calculation is 91*4 = 364 bytes
			// over 508, which rounds up to 1 sector. When there are 109 entries or fewer, the list
			// is left unchanged.
			int sectorCount = (int)Math.Ceiling((double)(extraEntries * 4) / (double)(writer.idb() - 4));
			SetSectorCount(sectorCount, writer);
		}
	}

	private void SetSectorCount(int sectorCount, CompoundFileWriter writer)
	{
		// Only the difference is added or removed, so existing sector numbers keep their places.
		int current = difatSectors.Count;

		if (current == sectorCount)
		{
			return;
		}

		if (current <= sectorCount)
		{
			AddSectors(sectorCount - current, writer);
			return;
		}

		RemoveSectors(current - sectorCount, writer);
	}

	private void RemoveSectors(int count, CompoundFileWriter writer)
	{
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.b("ErMrCn2\0XuAuCsHiDxTyFnVsVnAcNmV~.pJlE\0]rBp.yG|D$uTs;i", 9));
		}
		if (count == 0)
		{
			return;
		}
		if (writer == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("ErMrCn2\0XuAuCsHiDxTyFnVsVnAcNmV~.pJlE\0]rBp.yG|D$uTs;i", 9));
		}
		int removed = 0;
		int last = difatSectors.Count - 1;
		// Sectors are taken from the end of the list and passed to writer.idf, so the head of the
		// chain stays the same.
		while (removed < count)
		{
			int sector = difatSectors[last];
			writer.idf(sector);
			removed++;
			last--;
		}
		difatSectors.RemoveRange(difatSectors.Count - count, count);
	}

	private void AddSectors(int count, CompoundFileWriter writer)
	{
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.b("ErMrCn2\0XuAuCsHiDxTyFnVsVnAcNmV~.pJlE\0]rBp.yG|D$uTs;i", 4));
		}
		if (writer == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("ErMrCn2\0XuAuCsHiDxTyFnVsVnAcNmV~.pJlE\0]rBp.yG|D$uTs;i", 4));
		}
		int added = 0;
		while (added < count)
		{
			// Each new sector comes from writer.idb(-4) and is appended to the end of the chain.
			int sector = writer.idb(-4);
			difatSectors.Add(sector);
			added++;
		}
	}
}
