using System;
using System.IO;
using System.Linq;

partial class AllocationTable
{
    public AllocationTable()
    {
        this.entries = new System.Collections.Generic.List<int>();
    }

    public AllocationTable(System.IO.Stream stream, PageReader reader)
    {
        int extensionCount = reader.ᜎ();
        int sectorSize = reader.ᜁ();
        ushort sectorShift = reader.ᜍ();
        long capacity = 109L + (long)extensionCount * (sectorSize - 4) / 4;
        capacity = Math.Max(109L, Math.Min(capacity, 109L + stream.Length / 4));
        this.entries = new System.Collections.Generic.List<int>((int)capacity);

        this.entries.AddRange(reader.ᜂ());

        if (extensionCount > 0)
        {
            int sector = reader.ᜋ();
            reader.ᜍ();

            byte[] buffer = new byte[sectorSize];
            int[] values = new int[sectorSize / 4 - 1];

            while (sector >= 0 && this.extensionSectors.Count < extensionCount)
            {
                long position = OffsetCalculator.ᜀ(sector, sectorShift);
                this.extensionSectors.Add(sector);
                stream.Position = position;
                stream.Read(buffer, 0, sectorSize);

                Buffer.BlockCopy(buffer, 0, values, 0, sectorSize - 4);
                this.entries.AddRange(values);

                sector = System.BitConverter.ToInt32(buffer, sectorSize - 4);
            }
        }
    }

    /// <summary>
    /// Gets the entries of the table.
    /// </summary>
    public System.Collections.Generic.List<int> Values()
    {
        return this.entries;
    }

    internal void Write(System.IO.Stream stream, PageReader reader)
    {
        if (stream == null)
        {
            throw new ArgumentNullException();
        }

        int count = this.entries.Count;
        // the first entries are kept in the header
        int[] headerEntries = reader.ᜂ();
        int index = 0;
        while (index < 109)
        {
            if (index < count)
            {
                headerEntries[index] = this.entries[index];
            }
            else
            {
                headerEntries[index] = -1;
            }

            index++;
        }

        // update the header with the start and length of the extension chain
        if (this.extensionSectors.Count > 0)
        {
            reader.ᜀ(this.extensionSectors[0]);
            reader.ᜃ(this.extensionSectors.Count);
        }

        int sectorSize = reader.ᜁ();
        int entriesPerSector = sectorSize / 4 - 1;

        byte[] buffer = new byte[reader.ᜁ()];

        int sectorIndex = 0;
        int sectorCount = this.extensionSectors.Count;

        // write the remaining entries into the extension sectors
        while (sectorIndex < sectorCount)
        {
            int sector = this.extensionSectors[sectorIndex];
            long position = reader.ᜅ(sector);
            int written = 0;
            int offset = 0;

            while (written < entriesPerSector)
            {
                int value;
                // fill the unused entries as free
                if (index < count)
                {
                    value = this.entries[index];
                }
                else
                {
                    value = -1;
                }

                byte[] valueBytes = BitConverter.GetBytes(value);
                System.Buffer.BlockCopy(valueBytes, 0, buffer, offset, 4);

                written++;
                index++;
                offset += 4;
            }

            // next sector of the chain or END_OF_CHAIN
            int next;
            if (sectorIndex == sectorCount - 1)
            {
                next = -2; /*ENDOFCHAIN*/
            }
            else
            {
                next = this.extensionSectors[sectorIndex + 1];
            }

            byte[] nextBytes = BitConverter.GetBytes(next);
            System.Buffer.BlockCopy(nextBytes, 0, buffer, sectorSize - 4, 4);

            stream.Position = position;
            stream.Write(buffer, 0, sectorSize);

            sectorIndex++;
        }
    }

    /// <summary>
    /// Expands or truncates, if necessary, the extension chain to hold the specified number of entries.
    /// </summary>
    /// <param name="length">The number of entries.</param>
    /// <param name="writer">The writer that allocates and frees the sectors.</param>
    internal void ReadEntry(int length, BlockWriter writer)
    {
        int overflow = length - 109;
        if (overflow > 0)
        {
            int sectorCount = (int)(Math.Ceiling((double)(overflow * 4) / (writer.ᜁ() - 4)));

            this.Resize(sectorCount, writer);
        }
    }

    /// <summary>
    /// Resizes the extension chain to the specified number of sectors.
    /// </summary>
    /// <param name="sectorCount">The number of sectors.</param>
    /// <param name="writer">The writer that allocates and frees the sectors.</param>
    private void Resize(int sectorCount, BlockWriter writer)
    {
        int current = this.extensionSectors.Count;
        if (current < sectorCount)
        {
            this.Extend((sectorCount - current), writer);
        }
        else if (current > sectorCount)
        {
            this.Shrink((current - sectorCount), writer);
        }
    }

    /// <summary>
    /// Removes sectors from the end of the extension chain.
    /// </summary>
    /// <param name="count">The number of sectors to remove.</param>
    /// <param name="writer">The writer that frees the sectors.</param>
    private void Shrink(int count, BlockWriter writer)
    {
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException("count");
        }

        if (count == 0)
        {
            return;
        }

        if (writer == null)
        {
            throw new ArgumentNullException("header");
        }

        int removed, position;
        //start from the end
        removed = 0;
        position = this.extensionSectors.Count - 1;

        while (removed < count)
        {
            int sector;
            sector = this.extensionSectors[position];
            writer.ᜄ(sector);

            removed++;
            position--;
        }

        this.extensionSectors.RemoveRange(this.extensionSectors.Count - count, count);
    }

    /// <summary>
    /// Appends sectors to the extension chain.
    /// </summary>
    /// <param name="count">The number of sectors to add.</param>
    /// <param name="writer">The writer that allocates the sectors.</param>
    private void Extend(int count, BlockWriter writer)
    {
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException();
        }

        if (writer == null)
        {
            throw new ArgumentNullException("header");
        }

        int added = 0;
        int sector;

        while (added < count)
        {
            sector = writer.ᜁ(-4);

            this.extensionSectors.Add(sector);

            added++;
        }
    }
}
