/*
 * Reads and writes a sector-based compound file. Load parses the header, sector table, mini table
 * and directory chain from a stream, and BuildStorage turns the directory entries into a Storage2
 * tree of nested storages and MemoryStream values. Saving walks that tree the other way: it writes
 * each stream's bytes after a reserved 512-byte area and records sector chains, then writes the
 * mini stream, its table and the directory, and writes the header at offset zero last. Streams for
 * which header.pmp(length) is false go into a mini stream with 64-byte sectors, and the rest use
 * 512-byte sectors. The stream, header and tables are shared fields, so each load or save replaces
 * them.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base.FileSystem;

internal class CompoundFile
{
    private DirectoryTree directory;
    private SectorTable sectorTable;
    private Stream stream;
    private Header4 header;
    private MiniFat miniFat;
    /// <summary>
    /// Holds the small-stream sectors. On read, ReadStream fills it lazily from the root entry's
    /// chain; on save, it collects mini-sector data until that data is written as one regular
    /// stream.
    /// </summary>
    private MemoryStream miniStream;
    /// <summary>
    /// Top of the storage tree. After loading from a Stream it stays null until Root builds it.
    /// </summary>
    private Storage2 root;

    public CompoundFile(Storage2 storage)
    {
        root = storage;
    }

    public CompoundFile(Guid classId) : this(new Storage2(classId))
    {
    }

    /// <summary>
    /// Builds the whole tree while the file is open, because BuildStorage reads stream data and the
    /// file is closed when the using block ends.
    /// </summary>
    public CompoundFile(string path)
    {
        using (Stream input = File.OpenRead(path))
        {
            this.Load(input);
            this.BuildStorage();
        }
    }

    /// <summary>
    /// The tree is built only on the first Root call, so input must stay open and seekable until
    /// then.
    /// </summary>
    public CompoundFile(Stream input)
    {
        this.Load(input);
    }

    public Storage2 Root()
    {
        if (root == null)
        {
            this.BuildStorage();
        }
        return root;
    }

    internal SectorTable Sectors()
    {
        return sectorTable;
    }

    public static bool IsCompoundFile(Stream input)
    {
        // Restores the position after peeking, so the caller can still read from the original
        // point.
        long position = input.Position;
        byte[] buffer = new byte[4];
        int count = input.Read(buffer, 0, 4);
        input.Position = position;
        return HasValidSignature(buffer, count);
    }

    public static bool HasValidSignature(byte[] data, int length)
    {
        // A read of fewer than four bytes fails; otherwise the first four bytes must match the
        // fixed signature values.
        if (length >= 4 &&
            data[0] == 208 &&
            data[1] == 207 &&
            data[2] == 17 &&
            data[3] == 224)
        {
            return true;
        }
        return false;
    }

    private void Load(Stream input)
    {
        stream = input;
        stream.Position = 0L;
        header = new Header4(new BinaryReader(stream, Encoding.Unicode));
        sectorTable = new SectorTable(stream, header);
        sectorTable.kcx();
        ValidateSectorTable();
        // The mini table is read as a regular chain starting at header.pmn, with header.pmp() used
        // as both the length and the cap.
        miniFat = new MiniFat(this.ReadStream(header.pmn, header.pmp(), header.pmp(), true));
        this.ReadDirectory();
    }

    private void ValidateSectorTable()
    {
        // Looks at no more than the first ten sector table values and rejects the load if all of
        // them are zero or the table is empty.
        int count = Math.Min(10, sectorTable.Count());
        uint index = 0u;
        while (true)
        {
            if (index >= count)
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 5));
            }
            if (sectorTable.kcr(index) != 0u)
            {
                return;
            }
            checked
            {
                index += 1u;
            }
        }
    }

    public void SaveToFile(string path)
    {
        using (Stream output = File.Create(path))
        {
            SaveToStream(output);
        }
    }

    public void SaveToStream(Stream output)
    {
        // Rebinds stream, header and all tables to fresh objects, so afterwards the instance no
        // longer refers to the stream it was loaded from.
        stream = output;
        // Skips the first 512 bytes so the header can be written there last, once chain starts and
        // counts are known.
        stream.Position = 512L;
        header = new Header4();
        sectorTable = new SectorTable(stream, header);
        miniFat = new MiniFat();
        miniStream = new MemoryStream();
        directory = new DirectoryTree();
        checked
        {
            // Small streams accumulate in miniStream during this walk.
            this.WriteStorage(root, null);
            if (miniStream.Length > 0)
            {
                // Entry 0 is the root entry made by WriteStorage, and it records the mini stream's
                // start and length; the mini stream itself is forced into regular sectors.
                directory.kdb(0u).tcs = this.WriteStream(miniStream, true);
                directory.kdb(0u).tct = miniStream.Length;
                header.pmn = this.WriteStream(miniFat.ToStream(), true, out int miniFatSectors);
                header.pmg = miniFatSectors;
            }
            else
            {
                // uint.MaxValue - 1 is the value the chain loops here stop on, so it marks that
                // there is no mini table.
                header.pmn = uint.MaxValue - 1;
            }
            // The directory is written after all other data, so every entry already holds its
            // start sector and links.
            header.pmm = this.WriteStream(directory.kdc(), true);
        }
        sectorTable.kcz();
        stream.Position = 0L;
        header.pmp(new BinaryWriter(stream, Encoding.Unicode));
        // Moves to the end so that later writes append instead of overwriting.
        stream.Position = stream.Length;
    }

    private void WriteStorage(Storage2 storage, DirectoryEntry parentEntry)
    {
        // A null parent means the top call: the root entry is created and added first, which makes
        // it directory entry 0.
        if (parentEntry == null)
        {
            parentEntry = new DirectoryEntry(PdfNamedAction.b("", 8), true, storage.anmq());
            directory.kdb(parentEntry);
        }
        if (storage.Count > 0)
        {
            // tci takes the value of directory.kdb() before any child entry is added.
            parentEntry.tci = (uint)directory.kdb();
        }
        int index = 0;
        checked
        {
            while (index < storage.Count)
            {
                string name = (string)storage.GetKey(index);
                object value = storage.GetByIndex(index);
                DirectoryEntry entry;
                if (value is Storage2)
                {
                    Storage2 childStorage = (Storage2)value;
                    // A child storage's entry is added before the recursion, so it precedes all of
                    // its descendants.
                    entry = new DirectoryEntry(name, false, childStorage.anmq());
                    directory.kdb(entry);
                    this.WriteStorage(childStorage, entry);
                }
                else if (value is Stream)
                {
                    Stream data = (Stream)value;
                    entry = new DirectoryEntry(name, DirEntryType.Stream, data.Length);
                    directory.kdb(entry);
                    entry.tcs = this.WriteStream(data, false);
                }
                else
                {
                    // Only Storage2 and Stream values can be saved.
                    throw new InvalidOperationException(PdfNamedAction.b("", 8));
                }
                // Every entry except the last gets tcr after its own subtree is added. With
                // children A and B, A's tcr is taken after A and all of A's descendants are in the
                // directory.
                if (index < storage.Count - 1)
                {
                    entry.tcr = (uint)directory.kdb();
                }
                index++;
            }
        }
    }

    private uint WriteStream(Stream source, bool forceRegular, out int sectorCount)
    {
        sectorCount = 0;
        // An empty source uses no sectors and returns the end-of-chain value with a count of zero.
        if (source.Length == 0L)
        {
            return uint.MaxValue - 1;
        }
        // forceRegular overrides the size test, which keeps the mini stream, its table and the
        // directory in 512-byte sectors.
        bool regular = header.pmp(source.Length) ? true : forceRegular;
        MiniFat table = regular ? (MiniFat)sectorTable : miniFat;
        Stream target = regular ? stream : miniStream;
        int sectorSize = regular ? 512 : 64;
        // The first sector comes from the target's current position, because data is appended
        // there.
        uint firstSector = SectorMath.ahxf(target.Position, regular);
        source.Position = 0L;
        Guard.abpl(source, target);
        Guard.abpm(target, sectorSize);
        // Chain entries are consecutive. For example, with a first sector of 5 and three sectors,
        // the loop adds 6 and 7, and then the end marker is added.
        sectorCount = Guard.abpm(source.Length, sectorSize);
        for (uint i = 1u; i < sectorCount; i++)
        {
            table.Add(firstSector + i);
        }
        table.Add(uint.MaxValue - 1);
        return firstSector;
    }

    private uint WriteStream(Stream source, bool forceRegular)
    {
        return this.WriteStream(source, forceRegular, out int sectorCount);
    }

    private void ReadDirectory()
    {
        directory = new DirectoryTree();
        BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);
        uint sector = header.pmm;
        ObjectList visited = new ObjectList();
        // Follows the directory chain through sectorTable until the end marker. The visited list
        // makes a looping chain throw instead of spinning forever.
        while (sector != uint.MaxValue - 1)
        {
            if (visited.__n6b86b273ff34fce19d6b804e(sector))
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 12));
            }
            stream.Position = SectorMath.ahxf(sector, true);
            checked
            {
                // Each regular sector is read as four directory entries in turn.
                for (int i = 0; i < 4; i++)
                {
                    directory.kdb(new DirectoryEntry(reader));
                }
                visited.Add(sector);
                sector = sectorTable.kcr(sector);
            }
        }
    }

    private MemoryStream ReadStream(uint firstSector, int length, int maxLength, bool forceRegular)
    {
        // Caps the copy at the smaller of length and maxLength, and later also at the source
        // length.
        maxLength = Math.Min(length, maxLength);
        bool regular = forceRegular ? true : header.pmp((long)length);
        if (!regular)
        {
            DirectoryEntry rootEntry = directory.kdb(0u);
            // Loads the mini stream only once, from the root entry's chain, unless the root
            // entry's start is uint.MaxValue.
            if (rootEntry.tcs != uint.MaxValue && miniStream == null)
            {
                miniStream = this.ReadStream(rootEntry.tcs, (int)rootEntry.tct, (int)rootEntry.tct, true);
            }
            // When header.pmp() is zero or there is no mini stream, a small stream reads as empty.
            if (header.pmp() == 0 || miniStream == null)
            {
                return new MemoryStream();
            }
        }
        MiniFat table = regular ? (MiniFat)sectorTable : miniFat;
        Stream source = regular ? stream : miniStream;
        int sectorSize = regular ? 512 : 64;
        maxLength = (int)Math.Max(0L, Math.Min((long)maxLength, source.Length));
        MemoryStream memoryStream = new MemoryStream(maxLength);
        memoryStream.SetLength(maxLength);
        checked
        {
            int offset = 0;
            long position = source.Position;
            uint sector = firstSector;
            // Stops at either end value, or earlier once maxLength bytes have been copied.
            while (sector != uint.MaxValue - 1 && sector != uint.MaxValue)
            {
                long sectorPosition = SectorMath.ahxf(sector, regular);
                // Seeks only when the next sector does not follow on from the previous read.
                if (position != sectorPosition)
                {
                    source.Position = (position = sectorPosition);
                }
                int remaining = maxLength - offset;
                if (remaining == 0)
                {
                    break;
                }
                int count = Math.Min(sectorSize, remaining);
                source.Read(memoryStream.GetBuffer(), offset, count);
                offset += count;
                position += count;
                sector = table.kcr(sector);
            }
            return memoryStream;
        }
    }

    public MemoryStream OpenStream(string name)
    {
        DirectoryEntry entry = directory.kdb(name);
        if (entry == null)
        {
            throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 0), name));
        }
        // Returns at most 512 bytes of the named entry, even if the entry is longer.
        return this.ReadStream(entry.tcs, (int)entry.tct, 512, false);
    }

    private void BuildStorage()
    {
        this.BuildNode(directory.kdb(0u), null);
    }

    private void BuildNode(DirectoryEntry entry, Storage2 parent)
    {
        // tcn marks each entry as visited, so a cycle in the links cannot recurse forever and a
        // second BuildStorage call adds nothing.
        if (entry.tcn)
        {
            return;
        }
        entry.tcn = true;
        switch (entry.tcm)
        {
            case DirEntryType.Invalid:
                return;
            case DirEntryType.Storage:
            case DirEntryType.Root:
            {
                Storage2 storage = new Storage2(entry.tcj);
                // Only the first root entry becomes root; any later root entry is attached to
                // parent by name.
                if (entry.tcm == DirEntryType.Root && root == null)
                {
                    root = storage;
                }
                else
                {
                    parent.anmq(entry.tcq, storage);
                }
                // The tci link leads to the first child, which is built into the new storage.
                DirectoryEntry child = directory.kdb(entry, entry.tci);
                if (child != null)
                {
                    this.BuildNode(child, storage);
                }
                break;
            }
            case DirEntryType.Stream:
                parent.anmq(entry.tcq, this.ReadStream(entry.tcs, (int)entry.tct, (int)entry.tct, false));
                break;
            default:
                throw new InvalidOperationException(PdfNamedAction.b("", 1));
        }
        // The tco and tcr links are both followed with the same parent, so every entry reached
        // through them is placed at this level.
        DirectoryEntry sibling = directory.kdb(entry, entry.tco);
        if (sibling != null)
        {
            this.BuildNode(sibling, parent);
        }
        sibling = directory.kdb(entry, entry.tcr);
        if (sibling != null)
        {
            this.BuildNode(sibling, parent);
        }
    }

    public bool ContainsEntry(string name)
    {
        return directory.kdb(name) != null;
    }
}
