using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

[CLSCompliantAttribute(false)]
class ZipDirectory : ZipSection
{
    private List<string> names;
    private ZipDirectory.LocationTable locations;
    private ZipEntry currentEntry;
    private int currentIndex = -1;

    internal ZipDirectory(Stream centralDirectoryStream, SerializedDocument locator) : base(centralDirectoryStream, locator)
    {
    }
    internal ZipDirectory()
    {
        locations = new ZipDirectory.LocationTable();
    }
    internal override void Read(Stream zipStream, SerializedDocument locator)
    {
        base.Read(zipStream, locator);
        // Names must be read before the location table because both read from the same reader at
        // positions taken from the document.
        ReadNames(locator.Reserved31, locator.Reserved32);
        locations = new ZipDirectory.LocationTable(reader, locator);
    }

    internal override void Write(Stream zipStream, SerializedDocument locator)
    {
        base.Write(zipStream, locator);
        // Names are written after the base section and before the location table; their start and
        // size are stored on the document so Read can find them.
        save();
        locations.Write(writer, locator);
    }

    /// <summary>
    /// Location is recorded only when the entry carries a location index; -1 means the entry has no
    /// location.
    /// </summary>
    internal void RecordLocation(ZipEntry alias, int itemNumberInArchive, int partitionOffset, int partitionSize)
    {
        AddEntry(alias, itemNumberInArchive);
        int index = alias.GetLocationIndex();
        if (index != -1)
        {
            locations.AddLocation(index, new ZipDirectory.EntryLocation(partitionOffset, partitionSize));
        }
    }
    internal void AddEntry(ZipEntry alias, int itemNumberInArchive)
    {
        entries.Add(alias);
        AddIndex(itemNumberInArchive);
    }

    /// <summary>
    /// Returns the existing index for a duplicate name, so each name is stored once and indexes
    /// stay stable in insertion order.
    /// </summary>
    internal int InternName(string fileName)
    {
        if (names.Contains(fileName) == false)
        {
            int index = names.Count;
            names.Add(fileName);
            return index;
        }
        return names.IndexOf(fileName);
    }
    internal ZipEntry GetEntry(int directoryIndex)
    {
        // Caches the last entry looked up; an index past the end returns the previously cached
        // entry, which is null before any valid lookup.
        if (directoryIndex != currentIndex)
        {
            if (directoryIndex >= entries.Count)
            {
                return currentEntry;
            }
            currentEntry = entries[directoryIndex];

            currentIndex = directoryIndex;
        }
        return currentEntry;
    }
    internal string GetName(int directoryIndex)
    {
        ZipEntry file = GetEntry(directoryIndex);
        if (file != null)
        {
            // A name index beyond the stored names yields an empty string instead of throwing.
            if (file.GetNameIndex() < names.Count)
                return names[(int)file.GetNameIndex()].ToString();
            else
                return "";
        }
        return "";
    }
    internal int GetGapBefore(int file)
    {
        ZipEntry fileClass = GetEntry(file);
        if (fileClass.GetLocationIndex() == -1)
        {
            return 0;
        }
        ZipDirectory.EntryLocation ptr = locations[fileClass.GetLocationIndex()];
        if (ptr == null)
        {
            return 0;
        }
        // Gap is the entry's offset minus the start of its location; no location gives 0.
        return entryPositions[file] - ptr.Position;
    }


    internal int GetGapAfter(int file)
    {
        ZipEntry fileClass = GetEntry(file);
        if (fileClass.GetLocationIndex() == -1)
        {
            return 0;
        }
        ZipDirectory.EntryLocation ptr = locations[fileClass.GetLocationIndex()];
        if (ptr == null)
        {
            return 0;
        }
        return ptr.Length - entryPositions[file];
    }
    internal int GetOffset(int archiveNumber)
    {
        return entryPositions[archiveNumber];
    }

    private void ReadNames(int address, int size)
    {
        if (size <= 0)
        {
            return;
        }
        reader.BaseStream.Position = address;
        // Each name is a 16-bit character count followed by that many UTF-16 characters; a zero
        // count or reaching address + size ends the list.
        int fileLenght = reader.ReadInt16();
        while (fileLenght != 0)
        {
            byte[] data = reader.ReadBytes(fileLenght * 2);
            string filePath = Encoding.Unicode.GetString(data, 0, data.Length);
            InternName(filePath);
            // The recorded size bounds the read so the loop stops at the block end without needing
            // a trailing zero.
            if (reader.BaseStream.Position == address + size)
            {
                fileLenght = 0;
            }
            else
            {
                fileLenght = reader.ReadInt16();
            }
        }
    }
    private void save()
    {
        int b = 0;
        string file;
        short l;
        if (names.Count > 0)
        {
            document.Reserved31 = (int)writer.BaseStream.Position;
            file = null;
            b = 0;
            int c = names.Count;
            while (b < c)
            {
                file = names[b];
                // Length is the character count, not the byte count; the UTF-16 bytes that follow
                // are twice that long.
                l = (short)file.Length;
                writer.Write(l);
                writer.Write(Encoding.Unicode.GetBytes(file));
                b++;
            }
            document.Reserved32 = (int)(writer.BaseStream.Position - document.Reserved31);
        }
    }


    protected override void ResetNames()
    {
        base.ResetNames();
        names = new List<string>();
    }
    protected override void ReadEntryTable()
    {
        int size = document.Reserved5;
        if (size > 0)
        {
            reader.BaseStream.Position = document.Reserved4;
            // Each offset record is four bytes, so a 40-byte table holds 10 offsets.
            int num = size / 4;
            ReadOffsets(num);
        }
    }
    protected override void SeekToEndRecord()
    {
        int loc = document.Reserved3;
        if (loc > 0)
        {
            reader.BaseStream.Position = document.MarginLeft;
            ReadEntries(loc, 30);
            base.SeekToEndRecord();
        }
    }


    protected override void ReadEntry(System.IO.BinaryReader reader, int fileNameLength, int blockSize)
    {
        // Entries beyond the end of the stream are skipped instead of failing the read.
        if (reader.BaseStream.Position < reader.BaseStream.Length)
        {
            base.ReadEntry(reader, fileNameLength, blockSize);

            entries.Add(new ZipEntry(reader));
        }
    }
    protected override void WriteEntries()
    {
        document.MarginLeft = (int)writer.BaseStream.Position;
        WriteHeader(header);
        ZipEntry file = null;
        for (int i = 0; i < entries.Count; i++)
        {
            file = entries[i];
            file.Write(writer);
        }
        // Stores the entries block size as current position minus its start, so Read can bound the
        // entry reads.
        document.Reserved3 = (int)(writer.BaseStream.Position - document.MarginLeft);
    }
    protected override void WriteLocations()
    {
        if (offsets.Count > 0)
        {
            document.Reserved4 = (int)writer.BaseStream.Position;
            WriteOffsets();
            document.Reserved5 = (int)(writer.BaseStream.Position - document.Reserved4);
        }
    }


    internal class EntryLocation
    {
        private int position = -1;
        private int length = -1;
        internal int Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }
        internal int Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
            }
        }

        /// <summary>
        /// The second argument is stored as the length, not a position.
        /// </summary>
        internal EntryLocation(int partitionOffset, int positionInPartition)
        {
            length = positionInPartition;
            position = partitionOffset;
        }
    }

    internal class LocationTable
    {
        private List<int> indexes = new List<int>();
        private ZipOffsetTable offsets;
        private int indexCount;
        internal ZipDirectory.EntryLocation this[int index]
        {
            get
            {
                // Maps a location index to its slot in the offset table; an unknown index returns
                // null.
                if (indexes.Contains(index))
                {
                    int pos = indexes.IndexOf(index);
                    return new ZipDirectory.EntryLocation(offsets.GetPosition(pos), offsets.GetLength(pos));
                }
                return null;
            }
        }

        internal class LocationComparer : System.Collections.IComparer
        {
            public int Compare(Object x, Object y)
            {
                int a = (int)x;
                int b = (int)y;
                if (a > b)
                    return 1;
                else if (a == b)
                    return 0;
                else
                    return -1;
            }
        }
        internal LocationTable(System.IO.BinaryReader reader, SerializedDocument locator)
        {
            ReadTable(reader, locator);
        }
        internal LocationTable()
        {
            offsets = new ZipOffsetTable();
        }
        internal void ReadTable(System.IO.BinaryReader reader, SerializedDocument locator)
        {
            ReadIndexes(reader, locator.Reserved33, locator.Reserved34);
            if (indexCount > 0)
            {
                offsets = new ZipOffsetTable(reader.BaseStream, indexCount, locator.Reserved82, locator.Reserved83, locator.Reserved84, locator.Reserved85);
            }
            else
            {
                offsets = new ZipOffsetTable();
            }
        }
        internal void AddLocation(int indexInList, ZipDirectory.EntryLocation partitionTuple)
        {
            indexes.Add(indexInList);
            offsets.AddPosition(partitionTuple.Position);
            offsets.SetLength(offsets.GetCount() - 1, partitionTuple.Length);
        }
        internal void Write(System.IO.BinaryWriter writer, SerializedDocument locator)
        {
            if (offsets.GetCount() == 0)
            {
                return;
            }
            int[] positions = new int[offsets.GetCount()];
            int[] sibIndexes = new int[offsets.GetCount()];
            for (int i = 0; i < offsets.GetCount(); i++)
            {
                positions[i] = offsets.GetPosition(i);
                sibIndexes[i] = indexes[i];
            }
            // Sorts positions ascending and reorders the matching location indexes in step, so
            // each index stays paired with its position.
            Array.Sort(positions, sibIndexes, new LocationComparer());

            locator.Reserved33 = (int)writer.BaseStream.Position;

            WriteIndexes(writer, sibIndexes);

            locator.Reserved34 = (int)(writer.BaseStream.Position - locator.Reserved33);

            // Value written after the positions and after the lengths: the document's font count
            // plus 2.
            int offset = locator.FontCount + 2;

            locator.Reserved82 = (int)writer.BaseStream.Position;

            WritePositions(writer, positions, sibIndexes, offset);

            locator.Reserved83 = (int)(writer.BaseStream.Position - locator.Reserved82);

            locator.Reserved84 = (int)writer.BaseStream.Position;
            WriteLengths(writer, offset);

            locator.Reserved85 = (int)(writer.BaseStream.Position - locator.Reserved84);
        }
        private void ReadIndexes(System.IO.BinaryReader reader, int loc, int size)
        {
            if (size <= 0)
            {
                return;
            }
            // Skips the leading 16-bit marker written by WriteIndexes, then reads the count and
            // skips the next 16-bit field.
            reader.BaseStream.Position = loc + 2;
            indexCount = reader.ReadInt16();
            reader.ReadInt16();
            // Each record is three 32-bit values; only the middle one, the location index, is
            // kept.
            for (int i = 0; i < indexCount; i++)
            {
                reader.ReadInt32();
                indexes.Add(reader.ReadInt32());
                reader.ReadInt32();
            }
        }
        private void WriteIndexes(System.IO.BinaryWriter writer, int[] sib)
        {
            writer.Write((short)-1);
            writer.Write((short)offsets.GetCount());
            writer.Write((short)0x0A);
            for (int i = 0; i < sib.Length; i++)
            {
                writer.Write(0x01000000);
                writer.Write(sib[i]);
                writer.Write(-1);
            }
        }
        private void WritePositions(System.IO.BinaryWriter writer, int[] positions, int[] sibIndexes, int offset)
        {
            int[] order = new int[positions.Length];
            int n = 0;
            for (int i = 0; i < positions.Length; i++)
            {
                // Records, for each sorted position, where its index sat in insertion order, so
                // lengths written in insertion order can be matched to positions.
                order[n] = indexes.IndexOf(sibIndexes[i]);
                writer.Write(positions[i]);
                n++;
            }
            writer.Write(offset);
            for (int i = 0; i < positions.Length; i++)
            {
                writer.Write(order[i]);
            }
        }
        private void WriteLengths(System.IO.BinaryWriter writer, int offset)
        {
            for (int i = 0; i < offsets.GetCount(); i++)
            {
                writer.Write(offsets.GetLength(i));
            }
            writer.Write(offset);
        }
    }
}
