/*
 * Holds a list of int entries: up to 109 taken from the signature's array, plus more read from a
 * chain of sectors in the stream, each holding sectorSize/4 - 1 ints followed by a 4-byte link to
 * the next sector. Save writes the first 109 entries back into the signature's array, then writes
 * the rest into the recorded chain sectors. LoadBlocks sizes that chain through the cursor for a
 * given count.
 */
using System;
using System.IO;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Reader;


namespace WelriTec.Reader
{
	internal class MasterSectorTable
	{
		public const int FixedPrefixLength = 109;

		private List<int> entries;

		/// <summary>
		/// Chain sector numbers in chain order; Save uses them both as write targets and as the
		/// links between sectors.
		/// </summary>
		private List<int> sectors = new List<int>();

		public MasterSectorTable()
		{
			this.entries = new List<int>();
		}

		public MasterSectorTable(Stream stream, CompoundSignature signature)
		{
			int sectorCount = signature.ᜎ();
			int sectorSize = signature.ᜁ();
			ushort sectorShift = signature.ᜍ();
			this.entries = new List<int>(109);
			this.entries.AddRange(signature.ᜂ());
			if (sectorCount > 0)
			{
				int sector = signature.ᜋ();
				signature.ᜍ();
				byte[] buffer = new byte[sectorSize];
				// For a 512-byte sector this is 127 ints, because the last 4 bytes hold the link.
				int[] values = new int[sectorSize / 4 - 1];
				HashSet<int> visited = new HashSet<int>();
				while (sector >= 0)
				{
					// A repeated sector would mean a cycle, so reading stops rather than looping
					// forever.
					if (!visited.Add(sector))
					{
						break;
					}
					long offset = CompoundFile2.ᜀ(sector, sectorShift);
					// Stops the chain at the first sector that would not fit inside the stream.
					if (offset < 0 || offset + sectorSize > stream.Length)
					{
						break;
					}
					this.sectors.Add(sector);
					stream.Position = offset;
					stream.Read(buffer, 0, sectorSize);
					Buffer.BlockCopy(buffer, 0, values, 0, sectorSize - 4);
					this.entries.AddRange(values);
					sector = BitConverter.ToInt32(buffer, sectorSize - 4);
				}
			}
		}

		public List<int> Values
		{
			get
			{
				return this.entries;
			}
		}

		internal void Save(Stream stream, CompoundSignature signature)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(".bin");
			}
			int count = this.entries.Count;
			int[] header = signature.ᜂ();
			int index = 0;
			while (index < count && index < 109)
			{
				header[index] = this.entries[index];
				index++;
			}
			// Unused slots in the fixed part are filled with -1.
			while (index < 109)
			{
				header[index] = -1;
				index++;
			}
			// The signature is updated only when chain sectors exist.
			if (this.sectors.Count > 0)
			{
				signature.ᜀ(this.sectors[0]);
				signature.ᜃ(this.sectors.Count);
			}
			byte[] buffer = new byte[signature.ᜁ()];
			int sectorSize = signature.ᜁ();
			int entriesPerSector = sectorSize / 4 - 1;
			int sectorTotal = this.sectors.Count;
			for (int i = 0; i < sectorTotal; i++)
			{
				long offset = signature.ᜅ(this.sectors[i]);
				int position = 0;
				for (int j = 0; j < entriesPerSector; j++)
				{
					// Index continues past the fixed 109 entries; once the entries run out, slots
					// are padded with -1.
					int value = (index < count) ? this.entries[index] : -1;
					byte[] valueBytes = BitConverter.GetBytes(value);
					Buffer.BlockCopy(valueBytes, 0, buffer, position, 4);
					index++;
					position += 4;
				}
				// The last sector's link is -2, which ends the chain.
				int next = (i == sectorTotal - 1) ? -2 : this.sectors[i + 1];
				byte[] nextBytes = BitConverter.GetBytes(next);
				Buffer.BlockCopy(nextBytes, 0, buffer, sectorSize - 4, 4);
				stream.Position = offset;
				stream.Write(buffer, 0, sectorSize);
			}
		}

		internal void LoadBlocks(int allocationSectorCount, RecordCursor cursor)
		{
			int overflow = allocationSectorCount - 109;
			if (overflow > 0)
			{
				// With 300 sectors, 191 overflow and need 764 bytes; at 508 usable bytes per
				// 512-byte sector this rounds up to 2.
				int needed = (int)Math.Ceiling((double)(overflow * 4) / (double)(cursor.ᜁ() - 4));
				this.Resize(needed, cursor);
			}
		}

		private void Resize(int count, RecordCursor cursor)
		{
			int current = this.sectors.Count;
			if (current == count)
			{
				return;
			}
			if (current > count)
			{
				this.RemoveSectors(current - count, cursor);
				return;
			}
			this.AddSectors(count - current, cursor);
		}

		private void RemoveSectors(int count, RecordCursor cursor)
		{
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			if (count == 0)
			{
				return;
			}
			if (cursor == null)
			{
				throw new ArgumentNullException(".bin");
			}
			int removed = 0;
			// Sectors are released from the end of the chain, so the first ones keep their places.
			int index = this.sectors.Count - 1;
			while (removed < count)
			{
				int sector = this.sectors[index];
				cursor.ᜄ(sector);
				removed++;
				index--;
			}
			this.sectors.RemoveRange(this.sectors.Count - count, count);
		}

		private void AddSectors(int count, RecordCursor cursor)
		{
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			if (cursor == null)
			{
				throw new ArgumentNullException(".bin");
			}
			for (int i = 0; i < count; i++)
			{
				int sector = cursor.ᜁ(-4);
				this.sectors.Add(sector);
			}
		}
	}
}
