/*
 * Reads and writes a compound file, which is a sector-based container holding a tree of named
 * storages and streams. Loading reads the header, the FAT, the mini-FAT chain and the directory
 * entries from the input stream. The tree of EmbeddedStorage objects is built from those entries
 * only on demand, in the file-name constructor or in Root(). Writing lays out stream data and
 * mini-stream sectors first, then the directory and the FAT, and finally goes back and fills in
 * the header. Both directions share the fat, miniFat, miniStream, entries and header fields, and
 * each Load or WriteStream call replaces them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
internal partial class CompoundStorage
{
    private Fat fat;
    private Stream stream;
    private CompoundFileHeader header;
    private SectorStream miniFat;
    private MemoryStream miniStream;
    private EntryTable2 entries;
    private EmbeddedStorage root;

    public CompoundStorage(EmbeddedStorage storage)
    {
        this.root = storage;
    }

    public CompoundStorage(System.Guid classId) : this(new EmbeddedStorage(classId))
    {
    }

    public CompoundStorage(string fileName)
    {
        // The tree is built inside the using block because BuildStorage reads stream data through
        // ReadChain, and that needs the file stream to be open.
        using (Stream stream = File.OpenRead(fileName))
        {
            this.Load(stream);
            this.BuildTree();
        }
    }

    /// <summary>
    /// Only loads the stream. The tree is built later by Root(), so the caller must keep the stream
    /// open until then.
    /// </summary>
    public CompoundStorage(Stream stream)
    {
        this.Load(stream);
    }

    public EmbeddedStorage Root()
    {
        if (this.root == null)
        {
            this.BuildTree();
        }
        return this.root;
    }

    internal Fat Fat()
    {
        return this.fat;
    }

    /// <summary>
    /// Peeks at the first four bytes and then restores the position, so the caller can still hand
    /// the same stream to the Stream constructor.
    /// </summary>
    public static bool IsCompoundFile(Stream stream)
    {
        long position = stream.Position;
        byte[] buffer = new byte[4];
        int count = stream.Read(buffer, 0, 4);
        stream.Position = position;
        return MatchesSignature(buffer, count);
    }

    /// <summary>
    /// Needs at least four bytes read, and they must match a fixed four-byte signature in order.
    /// </summary>
    public static bool MatchesSignature(byte[] buffer, int count)
    {
        if (count < 4)
        {
            return false;
        }
        if (buffer[0] != 0xd0)
        {
            return false;
        }
        if (buffer[1] != 0xcf)
        {
            return false;
        }
        if (buffer[2] != 0x11)
        {
            return false;
        }
        return (buffer[3] == 0xe0);
    }

    /// <summary>
    /// Order matters here. The mini-FAT chain is read with bigSectors true before ReadDirectory
    /// fills entries, so that ReadChain never looks at the root entry while entries is still unset.
    /// </summary>
    private void Load(Stream input)
    {
        this.stream = input;
        this.stream.Position = 0L;
        this.header = new CompoundFileHeader(new BinaryReader(this.stream, Encoding.Unicode));
        this.fat = new Fat(this.stream, this.header);
        this.fat.Read();
        this.ValidateFat();
        this.miniFat = new SectorStream(this.ReadChain(this.header.FirstMiniFatSector, this.header.MiniFatByteSize(), this.header.MiniFatByteSize(), true));
        this.ReadDirectory();
    }

    /// <summary>
    /// Throws when the FAT has no entries or when its first ten entries (or all of them, if there
    /// are fewer) all point to sector 0. Any single nonzero entry is enough to accept it.
    /// </summary>
    private void ValidateFat()
    {
        int num = Math.Min(10, this.fat.GetCount());
        for (uint num3 = 0; num3 < num; num3++)
        {
            if (this.fat.GetNext(num3) != 0)
            {
                return;
            }
        }
        throw new InvalidOperationException("");
    }

    public void SaveToFile(string fileName)
    {
        using (Stream stream = File.Create(fileName))
        {
            this.WriteStream(stream);
        }
    }

    public void WriteStream(Stream output)
    {
        if (output == null)
        {
            throw new ArgumentNullException();
        }
        // A stream that cannot seek is replaced by a MemoryStream, because the header is written
        // last at offset 0. The buffer is copied to the real destination at the end.
        Stream destination = null;
        if (!output.CanSeek)
        {
            destination = output;
            output = new MemoryStream();
        }
        this.stream = output;
        // Starts writing at 0x200 so that the first 0x200 bytes stay reserved for the header,
        // which is written after everything else.
        this.stream.Position = 0x200L;
        this.header = new CompoundFileHeader();
        this.fat = new Fat(this.stream, this.header);
        this.miniFat = new SectorStream();
        this.miniStream = new MemoryStream();
        this.entries = new EntryTable2();
        this.BuildEntries(this.root, null);
        if (this.miniStream.Length <= 0L)
        {
            this.header.FirstMiniFatSector = 0xFFFFFFFE;
        }
        else
        {
            // Entry 0 is the root, and it records where the mini stream itself was written in big
            // sectors and how long it is.
            this.entries.GetEntry(0).StartSector = this.WriteChain(this.miniStream, true);
            this.entries.GetEntry(0).StreamSize = this.miniStream.Length;
            int num2;
            this.header.FirstMiniFatSector = this.WriteChain(this.miniFat.ToStream(), true, out num2);
            this.header.MiniFatSectorCount = num2;
        }
        // TransactionSignature holds the first sector of the directory chain, and ReadDirectory
        // follows the chain from that same field.
        this.header.TransactionSignature = this.WriteChain(this.entries.ToStream(), true);
        this.fat.Write();
        this.stream.Position = 0L;
        this.header.WriteTo(new BinaryWriter(this.stream, Encoding.Unicode));
        this.stream.Position = this.stream.Length;
        if (destination != null)
        {
            output.Position = 0L;
            ((MemoryStream) output).WriteTo(destination);
            output.Close();
        }
    }

    /// <summary>
    /// Flattens the storage tree depth-first into the entry table. Each storage's ChildId points to
    /// its first child, and the children are linked as a right-sibling chain. For example, with
    /// root children A (holding stream x) and B, root is 0, A is 1 with ChildId 2, x is 2, and
    /// after x is added A.RightSiblingId becomes 3, which is B.
    /// </summary>
    private void BuildEntries(EmbeddedStorage storage, DirectoryEntry2 parentEntry)
    {
        string str;
        object obj2;
        DirectoryEntry2 entry;
        EmbeddedStorage childStorage;
        if (parentEntry == null)
        {
            parentEntry = new DirectoryEntry2("", true, storage.GetClassId());
            this.entries.Add(parentEntry);
        }
        if (storage.Count > 0)
        {
            // This is the index the next Add will use, which is the first child added by the loop
            // below.
            parentEntry.ChildId = (uint) this.entries.GetCount();
        }
        for (int i = 0; i < storage.Count; i++)
        {
            str = (string) storage.GetKey(i);
            obj2 = storage.GetByIndex(i);
            if (obj2 is EmbeddedStorage)
            {
                childStorage = (EmbeddedStorage) obj2;
                entry = new DirectoryEntry2(str, false, childStorage.GetClassId());
                this.entries.Add(entry);
                this.BuildEntries(childStorage, entry);
            }
            else
            {
                if (!(obj2 is Stream))
                {
                    // Children may only be EmbeddedStorage or Stream values. Anything else throws.
                    throw new InvalidOperationException("");
                }
                entry = new DirectoryEntry2(str, DirEntryType.Stream, ((Stream) obj2).Length);
                this.entries.Add(entry);
                entry.StartSector = this.WriteChain((Stream) obj2, false);
            }
            if (i < (storage.Count - 1))
            {
                // Set after the recursion, so it skips over all of this child's descendants to the
                // index where the next sibling will be added.
                entry.RightSiblingId = (uint) this.entries.GetCount();
            }
        }
    }

    /// <summary>
    /// Appends data to the big-sector file or to the mini stream and records a contiguous chain in
    /// the matching table. For example, 1300 bytes in 0x200 sectors starting at sector s take 3
    /// sectors, adding s+1, s+2 and then the end marker 0xFFFFFFFE.
    /// </summary>
    private uint WriteChain(Stream data, bool bigSectors, out int sectorCount)
    {
        sectorCount = 0;
        if (data.Length == 0L)
        {
            // Empty data gets no sectors and returns the value this code treats as the end of a
            // chain.
            return 0xFFFFFFFE;
        }
        // bigSectors forces the FAT even for small data, so the mini stream, the mini-FAT and the
        // directory always go into big sectors.
        bool useFat = this.header.IsStandardStream(data.Length) || bigSectors;
        SectorStream table = useFat ? this.fat : this.miniFat;
        Stream target = useFat ? this.stream : this.miniStream;
        int sectorSize = useFat ? 0x200 : 0x40;
        uint num = SectorHelper.ToSector(target.Position, useFat);
        data.Position = 0L;
        Utilities.CopyStream(data, target);
        // Pads the target to a whole sector so that the next chain starts on a sector boundary,
        // which keeps ToSector exact.
        Utilities.AlignStreamLength(target, sectorSize);
        sectorCount = Utilities.CeilingDivide(data.Length, sectorSize);
        for (uint num3 = 1; num3 < sectorCount; num3++)
        {
            table.Add(num + num3);
        }
        table.Add(0xFFFFFFFE);
        return num;
    }

    private uint WriteChain(Stream data, bool bigSectors)
    {
        int num;
        return this.WriteChain(data, bigSectors, out num);
    }

    /// <summary>
    /// Each sector in the directory chain holds four entries, read in order. The set of visited
    /// sectors turns a looping chain into an exception instead of an endless read.
    /// </summary>
    private void ReadDirectory()
    {
        this.entries = new EntryTable2();
        BinaryReader reader = new BinaryReader(this.stream, Encoding.Unicode);
        uint sect = this.header.TransactionSignature;
        ObjectSet list = new ObjectSet();
        while (sect != 0xFFFFFFFE)
        {
            this.stream.Position = SectorHelper.ToOffset(sect, true);
            for (int num5 = 0; num5 < 4; num5++)
            {
                this.entries.Add(new DirectoryEntry2(reader));
            }
            list.Add(sect);
            sect = this.fat.GetNext(sect);
            if (list.Contains(sect))
            {
                throw new InvalidOperationException("");
            }
        }
    }

    /// <summary>
    /// Returns a buffer of min(size, capacity, source length) bytes, filled by following the chain
    /// from sector. Negative sizes throw.
    /// </summary>
    private MemoryStream ReadChain(uint sector, int size, int capacity, bool bigSectors)
    {
        if ((size < 0) || (capacity < 0))
        {
            throw new InvalidOperationException("");
        }
        capacity = Math.Min(size, capacity);
        bool useFat = bigSectors || this.header.IsStandardStream(size);
        // Small data lives in the mini stream, which is loaded once from the root entry's
        // big-sector chain. If there is no mini-FAT or no mini stream, the result is an empty
        // stream.
        if (!useFat)
        {
            DirectoryEntry2 rootEntry = this.entries.GetEntry(0);
            if ((rootEntry.StartSector != uint.MaxValue) && (this.miniStream == null))
            {
                this.miniStream = this.ReadChain(rootEntry.StartSector, (int) rootEntry.StreamSize, (int) rootEntry.StreamSize, true);
            }
            if ((this.header.MiniFatByteSize() == 0) || (this.miniStream == null))
            {
                return new MemoryStream();
            }
        }
        SectorStream table = useFat ? this.fat : this.miniFat;
        Stream source = useFat ? this.stream : this.miniStream;
        capacity = (int) Math.Min(capacity, source.Length);
        MemoryStream ms = new MemoryStream(capacity);
        ms.SetLength(capacity);
        int num = useFat ? 0x200 : 0x40;
        int s = 0;
        long position = source.Position;
        uint current = sector;
        // Stops at either end value, or once the buffer is full even if the chain goes on.
        while ((current != 0xFFFFFFFE) && (current != uint.MaxValue))
        {
            long offset = SectorHelper.ToOffset(current, useFat);
            // Seeks only when the next sector is not directly after the last one read.
            if (position != offset)
            {
                source.Position = position = offset;
            }
            int remaining = capacity - s;
            if (remaining == 0)
            {
                break;
            }
            // The last sector is read only partly. For example, 100 bytes in 0x40 mini sectors are
            // read as 64 and then 36.
            int num2 = Math.Min(num, remaining);
            source.Read(ms.GetBuffer(), s, num2);
            s += num2;
            position += num2;
            current = table.GetNext(current);
        }
        return ms;
    }

    public MemoryStream GetStream(string name)
    {
        DirectoryEntry2 entry = this.entries.Find(name);
        if ((entry == null))
        {
            throw new InvalidOperationException(string.Format("", name));
        }
        // Passing false lets the stored size decide between the FAT and the mini-FAT.
        return this.ReadChain(entry.StartSector, (int) entry.StreamSize, (int) entry.StreamSize, false);
    }

    private void BuildTree()
    {
        this.BuildStorage(this.entries.GetEntry(0), null);
    }

    /// <summary>
    /// Rebuilds storages from directory entries by walking the child, then the left sibling, then
    /// the right sibling. All siblings are added to the same parent. Visited stops an entry from
    /// being processed twice even when links point back to it.
    /// </summary>
    private void BuildStorage(DirectoryEntry2 entry, EmbeddedStorage parent)
    {
        if (entry.Visited)
        {
            return;
        }
        entry.Visited = true;
        DirEntryType kind = entry.EntryType;
        switch (kind)
        {
            // An invalid entry returns before its siblings are visited, so any entries reachable
            // only through it are dropped.
            case DirEntryType.Invalid:
                return;

            case DirEntryType.Storage:
            case DirEntryType.Root:
            {
                EmbeddedStorage storage = new EmbeddedStorage(entry.ClassId);
                // The first root entry becomes this.root. Any other storage is added under its
                // parent by name.
                if ((entry.EntryType == DirEntryType.Root) && (this.root == null))
                {
                    this.root = storage;
                }
                else
                {
                    parent.Add(entry.Name, storage);
                }
                DirectoryEntry2 child = this.entries.GetEntry(entry, entry.ChildId);
                if (child != null)
                {
                    this.BuildStorage(child, storage);
                }
                break;
            }

            case DirEntryType.Stream:
                parent.Add(entry.Name, this.ReadChain(entry.StartSector, (int) entry.StreamSize, (int) entry.StreamSize, false));
                break;

            default:
                throw new InvalidOperationException("");
        }
        DirectoryEntry2 leftSibling = this.entries.GetEntry(entry, entry.LeftSiblingId);
        if (leftSibling != null)
        {
            this.BuildStorage(leftSibling, parent);
        }
        DirectoryEntry2 rightSibling = this.entries.GetEntry(entry, entry.RightSiblingId);
        if (rightSibling != null)
        {
            this.BuildStorage(rightSibling, parent);
        }
    }

    /// <summary>
    /// Checks the entry table loaded or last written, not the EmbeddedStorage tree.
    /// </summary>
    public bool ContainsStream(string name)
    {
        return (this.entries.Find(name) != null);
    }
}
