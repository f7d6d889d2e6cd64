/*
 * Reads and writes OLE compound files and maps them to and from an in-memory tree of OleStorage
 * objects, whose values are named MemoryStreams or nested storages. Loading reads the header, the
 * allocation table, the mini table and the directory sectors in that order. The storage tree is
 * built right away when a file name is given and only on first RootStorage access when a Stream is
 * given. Saving walks the tree and writes each stream as a sector chain after the 512-byte header
 * area, then writes the mini stream, mini table, directory and allocation table, and writes the
 * header at offset zero last.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Base.FileSystem;

/// <summary>
/// Entries are sorted by LengthThenNameComparer, and WriteStorage emits them in that sorted order,
/// so the comparer decides the sibling order in a saved file.
/// </summary>
internal class OleStorage : SortedList
{
    public OleStorage() : this(Guid.Empty)
    {
    }

    private Guid clsid = Guid.Empty;

    public OleStorage(Guid clsid) : base(new LengthThenNameComparer())
    {
        this.clsid = clsid;
    }

    public Guid Clsid
    {
        get
        {
            return clsid;
        }
        set
        {
            clsid = value;
        }
    }

    /// <summary>
    /// SortedList.Add throws ArgumentException on a duplicate name, so a name holds either one
    /// stream or one storage.
    /// </summary>
    public void AddStream(string name, MemoryStream stream)
    {
        base.Add(name, stream);
    }

    public void AddStorage(string name, OleStorage storage)
    {
        base.Add(name, storage);
    }

    /// <summary>
    /// The indexer yields null for a missing name, and the as-cast yields null for a storage, so
    /// both cases return null; a found stream is rewound so callers read from its start.
    /// </summary>
    public MemoryStream GetStream(string name)
    {
        MemoryStream result = this[name] as MemoryStream;
        if (result != null)
            result.Position = 0;
        return result;
    }

    public MemoryStream GetRequiredStream(string name)
    {
        MemoryStream result = GetStream(name);
        if (result == null)
            throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 5), name));
        return result;
    }

    public OleStorage GetStorage(string name)
    {
        // A missing name returns null, but a name that holds a stream throws InvalidCastException
        // rather than returning null.
        return (OleStorage)this[name];
    }

    public OleStorage GetRequiredStorage(string name)
    {
        OleStorage result = GetStorage(name);
        if (result == null)
            throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 1), name));
        return result;
    }
}

internal class OleCompoundFile
{
    private const uint EndOfChain = 0xFFFFFFFE;

    private DirectoryTree directory;
    private TableStreamCodec allocationTable;
    private Stream baseStream;
    private CompoundFileHeader header;
    private StreamChain miniTable;
    private MemoryStream miniStream;
    private OleStorage rootStorage;

    public OleCompoundFile(OleStorage rootStorage)
    {
        this.rootStorage = rootStorage;
    }

    public OleCompoundFile(Guid clsid) : this(new OleStorage(clsid))
    {
    }

    /// <summary>
    /// The storage tree is built before the file is closed because ReadChain still needs
    /// baseStream.
    /// </summary>
    public OleCompoundFile(string fileName)
    {
        using (Stream stream = File.OpenRead(fileName))
        {
            Load(stream);
            BuildStorage();
        }
    }

    /// <summary>
    /// Only Load runs here and the stream is kept, so the caller must leave it open and seekable
    /// until RootStorage, OpenStream or ContainsEntry has been used.
    /// </summary>
    public OleCompoundFile(Stream stream)
    {
        Load(stream);
    }

    public OleStorage RootStorage
    {
        get
        {
            if (rootStorage == null)
                BuildStorage();
            return rootStorage;
        }
    }

    internal TableStreamCodec Allocator
    {
        get
        {
            return allocationTable;
        }
    }

    /// <summary>
    /// The original position is restored, so a caller can probe a stream and then hand it to the
    /// constructor.
    /// </summary>
    public static bool IsCompoundFile(Stream stream)
    {
        long position = stream.Position;
        byte[] signature = new byte[4];
        int count = stream.Read(signature, 0, 4);
        stream.Position = position;
        return HasValidSignature(signature, count);
    }

    public static bool HasValidSignature(byte[] signature, int count)
    {
        // OLE2
        if (count >= 4 && signature[0] == 0xD0 && signature[1] == 0xCF && signature[2] == 0x11 && signature[3] == 0xE0)
            return true;

        return false;
    }

    private void Load(Stream stream)
    {
        baseStream = stream;
        baseStream.Position = 0;
        header = new CompoundFileHeader(new BinaryReader(baseStream, Encoding.Unicode));
        allocationTable = new TableStreamCodec(baseStream, header);
        allocationTable.ReadTable();
        ValidateTable();
        // The mini table is read as a regular chain, with its byte length also used as the read
        // limit.
        miniTable = new StreamChain(ReadChain(header.FirstMiniFatSector, header.MiniFatSize, header.MiniFatSize, true));
        ReadDirectory();
    }

    /// <summary>
    /// Looks at no more than the first 10 table entries and returns at the first nonzero one. It
    /// throws when all of them are zero, and also when the table reports no entries at all, since
    /// the loop then never runs.
    /// </summary>
    private void ValidateTable()
    {
        int count = Math.Min(10, allocationTable.kcl());
        for (uint index = 0; index < count; index++)
        {
            if (allocationTable.kcj(index) != 0)
                return;
        }

        throw new InvalidOperationException(PdfNamedAction.b("", 12));
    }

    public void Save(string fileName)
    {
        using (Stream stream = File.Create(fileName))
        {
            Save(stream);
        }
    }

    public void Save(Stream stream)
    {
        baseStream = stream;
        // The first 512 bytes are skipped so that chains begin at sector 0 while the header is
        // still unknown; it is filled in at the end.
        baseStream.Position = 512;
        header = new CompoundFileHeader();
        allocationTable = new TableStreamCodec(baseStream, header);
        miniTable = new StreamChain();
        miniStream = new MemoryStream();
        directory = new DirectoryTree();
        WriteStorage(rootStorage, null);
        if (miniStream.Length > 0)
        {
            // The gathered mini stream is written as a regular chain, and its start and size go on
            // directory entry 0, the root.
            directory.kct(0u).StartSector = WriteChain(miniStream, true);
            directory.kct(0u).Size = miniStream.Length;
            int sectorCount;
            header.FirstMiniFatSector = WriteChain(miniTable.kcm(), true, out sectorCount);
            header.MiniFatSectorCount = sectorCount;
        }
        else
        {
            header.FirstMiniFatSector = EndOfChain;
        }

        // The directory is written only after every chain, because entries receive their start
        // sectors while the data is being written.
        header.FirstDirectorySector = WriteChain(directory.kcu(), true);
        allocationTable.WriteTable();
        baseStream.Position = 0;
        header.Write(new BinaryWriter(baseStream, Encoding.Unicode));
        // Leaves the stream at its end so the caller can append or check the length.
        baseStream.Position = baseStream.Length;
    }

    /// <summary>
    /// A null entry means the root; it is added first so it becomes entry 0. Each storage links its
    /// first child through ChildId and the remaining children as a chain through RightSiblingId.
    /// </summary>
    private void WriteStorage(OleStorage storage, DirEntry entry)
    {
        if (entry == null)
        {
            entry = new DirEntry(PdfNamedAction.b("", 0), true, storage.Clsid);
            directory.kct(entry);
        }

        // ChildId is read from the directory just before the first child is added, so it refers to
        // that child.
        if (storage.Count > 0)
            entry.ChildId = (uint)directory.kct();

        for (int index = 0; index < storage.Count; index++)
        {
            string name = (string)storage.GetKey(index);
            object item = storage.GetByIndex(index);
            DirEntry itemEntry;
            if (item is OleStorage)
            {
                OleStorage childStorage = (OleStorage)item;
                itemEntry = new DirEntry(name, false, childStorage.Clsid);
                directory.kct(itemEntry);
                WriteStorage(childStorage, itemEntry);
            }
            else if (item is Stream)
            {
                Stream childStream = (Stream)item;
                itemEntry = new DirEntry(name, DirEntryType.Stream, childStream.Length);
                directory.kct(itemEntry);
                itemEntry.StartSector = WriteChain(childStream, false);
            }
            else
                throw new InvalidOperationException(PdfNamedAction.b("", 0));

            // This runs after the recursive WriteStorage call, so the value read from the
            // directory skips all of the child storage's descendants and refers to the next
            // sibling. The last child gets no right sibling.
            if (index < storage.Count - 1)
                itemEntry.RightSiblingId = (uint)directory.kct();
        }
    }

    /// <summary>
    /// An empty stream returns EndOfChain with a count of zero and uses no sectors. Large streams
    /// always use regular 512-byte sectors, and smaller ones use 64-byte mini sectors unless
    /// forceRegular is set.
    /// </summary>
    private uint WriteChain(Stream data, bool forceRegular, out int sectorCount)
    {
        sectorCount = 0;
        if (data.Length == 0)
            return EndOfChain;

        bool regular = header.IsLargeStream(data.Length) ? true : forceRegular;
        StreamChain table = regular ? allocationTable : miniTable;
        Stream target = regular ? baseStream : miniStream;
        int blockSize = regular ? 512 : 64;

        // The first sector number comes from the target's current position, which the previous
        // call left on a block boundary.
        uint firstSector = OffsetHelper.ahwr(target.Position, regular);
        data.Position = 0;
        GeneralUtils.CopyStream(data, target);
        // Padding to the block size keeps the next chain on a block boundary.
        GeneralUtils.AlignStreamPosition(target, blockSize);
        sectorCount = GeneralUtils.DivideExact(data.Length, blockSize);

        // link each sector to the next one
        uint index = 1;
        while (index < sectorCount)
        {
            table.kck(firstSector + index);
            index++;
        }

        table.kck(EndOfChain);
        return firstSector;
    }

    private uint WriteChain(Stream data, bool forceRegular)
    {
        int sectorCount;
        uint firstSector = WriteChain(data, forceRegular, out sectorCount);
        return firstSector;
    }

    private void ReadDirectory()
    {
        // read the file system into memory
        directory = new DirectoryTree();
        BinaryReader reader = new BinaryReader(baseStream, Encoding.Unicode);
        uint sector = header.FirstDirectorySector;
        SectorSet visited = new SectorSet();

        while (sector != EndOfChain)
        {
            baseStream.Position = OffsetHelper.ahwr(sector, true);
            // Each directory sector holds four entries, which are read one after another.
            for (int index = 0; index < 4; index++)
                directory.kct(new DirEntry(reader));
            visited.Add(sector);
            sector = allocationTable.kcj(sector);
            // Remembers every sector it has visited and throws once the chain leads back to one of
            // them, so a looping directory chain cannot run forever.
            if (visited.Contains(sector))
                throw new InvalidOperationException(PdfNamedAction.b("", 15));
        }
    }

    private MemoryStream ReadChain(uint firstSector, int length, int maxLength, bool forceRegular)
    {
        // The read is capped at the smaller of the declared length and maxLength.
        maxLength = Math.Min(length, maxLength);

        bool regular = forceRegular ? true : header.IsLargeStream(length);
        if (!regular)
        {
            // The mini stream is read once from the root entry's chain and then reused by later
            // small reads.
            DirEntry root = directory.kct(0u);
            if (root.StartSector != uint.MaxValue && miniStream == null)
                miniStream = ReadChain(root.StartSector, (int)root.Size, (int)root.Size, true);

            // With no mini table or no mini stream, a small stream is returned as empty.
            if (header.MiniFatSize == 0 || miniStream == null)
            {
                MemoryStream empty = new MemoryStream();
                empty.SetLength(0);
                return empty;
            }
        }

        StreamChain table = regular ? allocationTable : miniTable;
        Stream source = regular ? baseStream : miniStream;

        // a chain can never hold more data than its source contains
        maxLength = (int)Math.Min((long)maxLength, source.Length);
        // The buffer is sized up front and filled in place, so bytes past a chain that ends early
        // remain zero.
        MemoryStream result = new MemoryStream(maxLength);
        result.SetLength(maxLength);

        int blockSize = regular ? 512 : 64;
        int written = 0;
        long position = source.Position;
        uint sector = firstSector;

        while (sector != EndOfChain && sector != uint.MaxValue)
        {
            long offset = OffsetHelper.ahwr(sector, regular);
            if (position != offset)
                source.Position = position = offset;

            // Stops as soon as maxLength bytes are copied, even if the chain goes on. For example,
            // a length of 1000 reads 512 bytes and then 488 bytes.
            int remaining = maxLength - written;
            if (remaining == 0)
                return result;

            int count = Math.Min(blockSize, remaining);
            source.Read(result.GetBuffer(), written, count);
            written += count;
            position += count;
            sector = table.kcj(sector);
        }

        return result;
    }

    public MemoryStream OpenStream(string name)
    {
        DirEntry entry = directory.kct(name);
        if (entry == null)
            throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 17), name));
        // maxLength is 512 here, so an entry of 3000 bytes yields at most its first 512 bytes.
        return ReadChain(entry.StartSector, (int)entry.Size, 512, false);
    }

    private void BuildStorage()
    {
        // Building starts from directory entry 0 with no parent.
        LoadEntry(directory.kct(0u), null);
    }

    private void LoadEntry(DirEntry entry, OleStorage parent)
    {
        // IsRoot is set on each entry as it is visited and checked on arrival, so an entry reached
        // twice through child or sibling links is loaded only once.
        if (entry.IsRoot)
            return;
        entry.IsRoot = true;

        switch (entry.EntryType)
        {
            case DirEntryType.Invalid:
                return;
            case DirEntryType.Storage:
            case DirEntryType.Root:
                OleStorage storage = new OleStorage(entry.ClassId);
                // The first root-type entry becomes the root storage, and later ones are added
                // under the parent.
                if (entry.EntryType == DirEntryType.Root && rootStorage == null)
                    rootStorage = storage;
                else
                    parent.AddStorage(entry.Name, storage);

                DirEntry child = directory.kct(entry, entry.ChildId);
                if (child != null)
                    LoadEntry(child, storage);
                break;
            case DirEntryType.Stream:
                parent.AddStream(entry.Name, ReadChain(entry.StartSector, (int)entry.Size, (int)entry.Size, false));
                break;
            default:
                throw new InvalidOperationException(PdfNamedAction.b("", 16));
        }

        // Left and right sibling links are followed with the same parent, so the whole sibling
        // tree under one storage ends up in that storage.
        DirEntry left = directory.kct(entry, entry.LeftSiblingId);
        if (left != null)
            LoadEntry(left, parent);
        DirEntry right = directory.kct(entry, entry.RightSiblingId);
        if (right != null)
            LoadEntry(right, parent);
    }

    /// <summary>
    /// Looks the name up in the directory that Load read, not in the storage tree.
    /// </summary>
    public bool ContainsEntry(string name)
    {
        return directory.kct(name) != null;
    }
}
