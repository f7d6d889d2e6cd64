/*
 * Reads and writes a compound file, a sector-based container of nested storages and streams. On
 * load, the header, FAT, mini FAT and directory entries are read from the stream, and the
 * directory tree is turned into Storage2 objects, either right away or on first access to Root. On
 * write, the Storage2 tree is flattened into directory entries, the stream data is copied into
 * sectors with chains recorded in the FAT or mini FAT, and the header is written last at offset 0.
 * Each path uses the private GetStream overloads for sector I/O, and these share the _fat,
 * _miniFat and _miniFatStream fields.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Base.FileSystem;
using LanvoDex.Actions;

internal class CompoundFile
{
    /// <summary>
    /// Marks the end of a sector chain, both when chains are read and when they are written.
    /// </summary>
    private const uint EndOfChain = 0xFFFFFFFE;

    /// <summary>
    /// Holds directory entries in index order; entry 0 is the root, and child and sibling IDs are
    /// indexes into this list.
    /// </summary>
    private CompoundDirectory _tree;
    private CompoundHeader _header;
    private Stream _stream;
    private FatTable _fat;
    private SectorChain _miniFat;
    /// <summary>
    /// The mini stream, which holds small streams in 64-byte sectors. On load it is filled lazily
    /// from the root entry's data.
    /// </summary>
    private MemoryStream _miniFatStream;
    private Storage2 _root;

    public CompoundFile(Storage2 root)
    {
        this._root = root;
    }

    public CompoundFile(Guid container)
        : this(new Storage2(container))
    {
    }

    /// <summary>
    /// The stream is disposed when the using block ends, so the Storage2 tree is built here while
    /// the data can still be read.
    /// </summary>
    public CompoundFile(string fileName)
    {
        using (Stream stream = File.OpenRead(fileName))
        {
            this.LoadFileContent(stream);
            this.LoadFileContent();
        }
    }

    /// <summary>
    /// Only the sector tables and directory are read here; Root builds the Storage2 tree on first
    /// access, so the stream must stay readable until then.
    /// </summary>
    public CompoundFile(Stream stream)
    {
        this.LoadFileContent(stream);
    }

    public Storage2 Root
    {
        get
        {
            if (this._root == null)
            {
                this.LoadFileContent();
            }

            return this._root;
        }
    }

    internal FatTable Fat
    {
        get
        {
            return _fat;
        }
    }

    public static bool IsCompoundFile(Stream stream)
    {
        // Restores the position afterwards, so a caller can probe a stream and then hand it on to
        // the loader.
        long p = stream.Position;
        var buffer = new byte[4];
        int read = stream.Read(buffer, 0, 4);
        stream.Position = p;
        return HasOleSignature(buffer, read);
    }

    public static bool HasOleSignature(byte[] buffer, int available)
    {
        return available >= 4 &&
                buffer[0] == 0xD0 &&
                buffer[1] == 0xCF &&
                buffer[2] == 0x11 &&
                buffer[3] == 0xE0;
    }

    /// <summary>
    /// The order matters: the header gives the FAT location, the FAT is needed to follow the mini
    /// FAT chain, and the directory chain is read last.
    /// </summary>
    private void LoadFileContent(Stream fileStream)
    {
        this._stream = fileStream;
        this._stream.Position = 0;
        this._header = new CompoundHeader(new BinaryReader(_stream, Encoding.Unicode));
        this._fat = new FatTable(_stream, _header);
        this._fat.Load();
        EnsureValidFat();
        // extensive is true because the mini FAT itself lives in regular 512-byte sectors, even
        // when it is small.
        this._miniFat = new SectorChain(this.GetStream(_header.FirstMiniFAT, _header.MiniFatSize(), _header.MiniFatSize(), true));
        LoadDirEntries();
    }

    /// <summary>
    /// Rejects a file if up to the first 10 FAT entries (fewer if CountDIFSectors is smaller) are
    /// all zero. It returns as soon as one entry is non-zero.
    /// </summary>
    private void EnsureValidFat()
    {
        const int DIF_LIMIT = 10;

        int count = Math.Min(DIF_LIMIT, _fat.CountDIFSectors());
        for (uint sector = 0; sector < count; sector++)
        {
            if (_fat.GetStreamAt(sector) != 0)
            {
                return;
            }
        }

        throw new InvalidOperationException(PdfNamedAction.b("", 3));
    }

    public void Save(string filename)
    {
        using (var stream = File.Create(filename))
        {
            Write(stream);
        }
    }

    /// <summary>
    /// Data is written from offset 512 onward, leaving room for the header, which is saved last
    /// once the FAT, mini FAT and directory locations are known.
    /// </summary>
    public void Write(Stream outputStream)
    {
        _stream = outputStream;
        _stream.Position = 512;
        _header = new CompoundHeader();
        _fat = new FatTable(_stream, _header);
        _miniFat = new SectorChain();
        _miniFatStream = new MemoryStream();
        _tree = new CompoundDirectory();

        AddStorageFiles(_root, null);

        // Small streams were copied into _miniFatStream, so that buffer becomes the root entry's
        // data, and the mini FAT table is stored as its own regular chain.
        if (_miniFatStream.Length > 0)
        {
            // Add one big chunk for mini stream
            _tree.GetEntry(0).DataStream = GetStream(_miniFatStream, true);
            _tree.GetEntry(0).DataSize = _miniFatStream.Length;
            int miniFatSectorCount;
            _header.FirstMiniFAT = GetStream(_miniFat.GetStream(), true, out miniFatSectorCount);
            _header.MiniSectorCount = miniFatSectorCount;
        }
        else
        {
            _header.FirstMiniFAT = EndOfChain;
        }

        _header.FirstDirectorySectorLocation = GetStream(_tree.Flatten(), true);
        _fat.Flush();
        _stream.Position = 0;
        _header.Save(new BinaryWriter(_stream, Encoding.Unicode));

        _stream.Position = _stream.Length;
    }

    /// <summary>
    /// Entries are added depth-first. ChildID takes the current count, which is the index the next
    /// entry will get, so it points at the first child.
    /// </summary>
    private void AddStorageFiles(Storage2 storage, DirectoryEntry parent)
    {
        if (parent == null)
        {
            parent = new DirectoryEntry(PdfNamedAction.b("", 15), true, storage.GetClassId());
            _tree.Add(parent);
        }

        if (storage.Count > 0)
        {
            parent.ChildID = (uint)_tree.Count();
        }

        for (int i = 0; i < storage.Count; i++)
        {
            string name = (string)storage.GetKey(i);
            object obj = storage.GetByIndex(i);
            DirectoryEntry entry;

            if (obj is Storage2)
            {
                Storage2 child = (Storage2)obj;
                entry = new DirectoryEntry(name, false, child.GetClassId());
                _tree.Add(entry);
                AddStorageFiles(child, entry);
            }
            else if (obj is Stream)
            {
                Stream fileStream = (Stream)obj;
                entry = new DirectoryEntry(name, DirEntryType.Stream, fileStream.Length);
                _tree.Add(entry);
                entry.DataStream = GetStream(fileStream, false);
            }
            else
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 15));
            }

            // This is set after the recursion into a child storage, so the right sibling's index
            // skips past the child's whole subtree.
            if (i < storage.Count - 1)
            {
                entry.RightSiblingID = (uint)_tree.Count();
            }
        }
    }

    private uint GetStream(Stream Fluent, bool Write)
    {
        return GetStream(Fluent, Write, out var s);
    }

    /// <summary>
    /// Copies a stream to the end of the target and records its chain. For example, a 3-sector
    /// stream starting at sector 10 appends 11, 12, then EndOfChain. An empty stream gets
    /// EndOfChain and no sectors.
    /// </summary>
    private uint GetStream(Stream afluent, bool write, out int sectorCount)
    {
        sectorCount = 0;
        if (afluent.Length == 0)
        {
            return EndOfChain;
        }

        // write forces regular sectors. The FAT, directory and mini stream chunk go there, while
        // stream contents under the header's threshold go to the mini stream.
        bool regular = _header.UsesRegularFat(afluent.Length) || write;
        SectorChain chain = regular ? _fat : _miniFat;
        Stream target = regular ? _stream : _miniFatStream;
        int bufferSize = regular ? 512 : 64;

        uint result = SectorMath.ToSector(target.Position, regular);
        afluent.Position = 0;
        PointOffsets.Copy(afluent, target);
        PointOffsets.Pad(target, bufferSize);
        sectorCount = PointOffsets.SectorCount(afluent.Length, bufferSize);

        for (uint j = 1; j < sectorCount; j++)
        {
            chain.Append(result + j);
        }

        chain.Append(EndOfChain);
        return result;
    }

    /// <summary>
    /// Follows the directory chain through the FAT and reads four entries from each sector. The
    /// visited set throws if the chain loops back on itself.
    /// </summary>
    private void LoadDirEntries()
    {
        _tree = new CompoundDirectory();
        var btr = new BinaryReader(_stream, Encoding.Unicode);
        uint directorySectorID = _header.FirstDirectorySectorLocation;
        var visited = new VisitedSet();

        while (directorySectorID != EndOfChain)
        {
            _stream.Position = SectorMath.ToPosition(directorySectorID, true);
            for (int i = 0; i < 4; i++)
            {
                _tree.Add(new DirectoryEntry(btr));
            }

            visited.Add(directorySectorID);
            directorySectorID = _fat.GetStreamAt(directorySectorID);
            if (visited.Contains(directorySectorID))
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 8));
            }
        }
    }

    /// <summary>
    /// Reads a chain into a MemoryStream whose length is clamped to the smallest of bytesToRead,
    /// bufferSize and the source length, and never below 0.
    /// </summary>
    private MemoryStream GetStream(
        uint startSectorID,
        int bytesToRead,
        int bufferSize,
        bool extensive
    )
    {
        MemoryStream result;

        // A mini-stream read needs _miniFatStream. It is read once from the root entry's regular
        // chain and then reused.
        bool regular = extensive || _header.UsesRegularFat(bytesToRead);
        if (!regular)
        {
            DirectoryEntry rootEntry = _tree.GetEntry(0);
            if (rootEntry.DataStream != uint.MaxValue && _miniFatStream == null)
            {
                _miniFatStream = GetStream(rootEntry.DataStream, (int)rootEntry.DataSize, (int)rootEntry.DataSize, true);
            }

            if (_header.MiniFatSize() == 0 || _miniFatStream == null)
            {
                return new MemoryStream();
            }
        }

        SectorChain chain = regular ? _fat : _miniFat;
        Stream source = regular ? _stream : _miniFatStream;
        int sectorSize = regular ? 512 : 64;

        // For example, bytesToRead 1000, bufferSize 512 and a source of 10000 bytes give a
        // 512-byte result. The loop then reads one 512-byte sector and stops when remaining
        // reaches 0.
        bufferSize = (int)Math.Max(0L, Math.Min((long)Math.Min(bytesToRead, bufferSize), source.Length));
        result = new MemoryStream(bufferSize);
        result.SetLength(bufferSize);
        int read = 0;
        long position = source.Position;
        uint currentSectorID = startSectorID;

        // uint.MaxValue also ends the walk, as well as EndOfChain.
        while (currentSectorID != EndOfChain && currentSectorID != uint.MaxValue)
        {
            long offset = SectorMath.ToPosition(currentSectorID, regular);
            // Seeks only when the next sector isn't where the last read ended, so contiguous
            // sectors are read without repositioning.
            if (position != offset)
            {
                source.Position = position = offset;
            }

            int remaining = bufferSize - read;
            if (remaining == 0)
            {
                break;
            }

            int count = Math.Min(sectorSize, remaining);
            source.Read(result.GetBuffer(), read, count);
            read += count;
            position += count;
            currentSectorID = chain.GetStreamAt(currentSectorID);
        }

        return result;
    }

    public MemoryStream OpenStream(string streamPath)
    {
        DirectoryEntry destination = _tree.Find(streamPath);

        if (destination == null)
            throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 9), streamPath));
        // This 512 goes through the clamp in GetStream, so the returned stream holds at most the
        // smaller of DataSize and 512 bytes.
        const int FAT_SIZE = 512;
        return this.GetStream(destination.DataStream, (int)destination.DataSize, FAT_SIZE, false);
    }

    private void LoadFileContent()
    {
        this.LoadEntry(_tree.GetEntry(0), null);
    }

    /// <summary>
    /// Walks the directory's sibling tree recursively. The Visited flag stops an entry that is
    /// reached twice from being processed again, which also ends any cycle.
    /// </summary>
    private void LoadEntry(DirectoryEntry entry, Storage2 parent)
    {
        if (entry.Visited)
        {
            return;
        }

        entry.Visited = true;
        Storage2 storage;

        switch (entry.Type)
        {
            case DirEntryType.Invalid:
                return;
            case DirEntryType.Storage:
            case DirEntryType.Root:
                storage = new Storage2(entry.ClassId);
                // When a root storage was already supplied through the constructor, the existing
                // _root is kept.
                if (entry.Type == DirEntryType.Root && this._root == null)
                {
                    this._root = storage;
                }
                else
                {
                    parent.SetItem(entry.Name, storage);
                }

                // Children are added to the new storage, while the siblings below are added to the
                // same parent as this entry.
                DirectoryEntry child = _tree.GetEntry(entry, entry.ChildID);
                if (child != null)
                {
                    LoadEntry(child, storage);
                }
                break;
            case DirEntryType.Stream:
                parent.SetItem(entry.Name, GetStream(entry.DataStream, (int)entry.DataSize, (int)entry.DataSize, false));
                break;
            default:
                throw new InvalidOperationException(PdfNamedAction.b("", 18));
        }

        DirectoryEntry left = _tree.GetEntry(entry, entry.LeftSiblingID);
        if (left != null)
        {
            LoadEntry(left, parent);
        }

        DirectoryEntry right = _tree.GetEntry(entry, entry.RightSiblingID);
        if (right != null)
        {
            LoadEntry(right, parent);
        }
    }

    /// <summary>
    /// Looks the path up in the loaded directory tree.
    /// </summary>
    public bool Contains(string path)
    {
        return _tree.Find(path) != null;
    }
}
