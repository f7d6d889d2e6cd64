/*
 * Reads and writes a sector-based compound file that holds a tree of named storages and streams.
 * Opening parses the header, the sector allocation table, the mini allocation table and the
 * directory entries, and then rebuilds the tree as ResourceBundle objects, reading each stream by
 * following its chain of blocks. Saving walks a ResourceBundle tree into new directory nodes and
 * writes stream data in 512-byte sectors, or in 64-byte blocks of the mini stream for small
 * streams. The mini stream, the mini table and the directory are written after the data, and the
 * header is written last at offset 0.
 */
using System.IO;

using System;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base.FileSystem;

internal class BwsReader {
    private NodeCollection _storage;
    private FatTable _sat;
    private Stream _stream;
    private CompoundHeader _header;
    private MiniFatTable _ssat;
    private MemoryStream _ssatData;
    private ResourceBundle _root;

    public BwsReader(ResourceBundle root) {
        _root = root;
    }

    public BwsReader(Guid stdCommandValue) : this(new ResourceBundle(stdCommandValue)) { }

    /// <summary>
    /// The file is parsed and the whole tree is loaded before the using block closes the stream, so
    /// the resulting reader no longer needs the file.
    /// </summary>
    public BwsReader(string st2Place) {
        using (Stream wrappedType = File.OpenRead(st2Place)) {
            SetupFromStream(wrappedType);

            LoadRootStorage();
        }
    }

    /// <summary>
    /// Only the tables and directory are parsed here; RootStorage loads the tree later from this
    /// stream, so the caller must keep it open and seekable until then.
    /// </summary>
    public BwsReader(Stream metricEntryVr) {
        SetupFromStream(metricEntryVr);
    }

    public ResourceBundle RootStorage {
        get {
            if (_root == null) {
                LoadRootStorage();
            }

            return _root;
        }
    }

    internal FatTable Fat {
        get {
            return _sat;
        }
    }

    /// <summary>
    /// The read position is put back afterwards, so the stream must support seeking.
    /// </summary>
    public static bool IsCompoundFile(Stream stream) {
        long oldPos = stream.Position;

        byte[] signature = new byte[4];

        int checked_quotient = stream.Read(signature, 0, 4);

        stream.Position = oldPos;

        return HasCompoundSignature(signature, checked_quotient);
    }

    /// <summary>
    /// Checks that at least four bytes were read and that they match the fixed signature byte by
    /// byte.
    /// </summary>
    public static bool HasCompoundSignature(byte[] bytes, int length) {
        if (length < 4) {
            return false;
        }
        if (bytes[0] != 208) {
            return false;
        }
        if (bytes[1] != 207) {
            return false;
        }
        if (bytes[2] != 17) {
            return false;
        }

        return bytes[3] == 224;
    }

    /// <summary>
    /// Order matters: the FAT is needed to follow any chain, and the mini table is read with
    /// forceRegular true because its own chain lives in regular sectors, before the directory is
    /// loaded.
    /// </summary>
    private void SetupFromStream(Stream st2Place) {
        _stream = st2Place;
        _stream.Position = 0L;
        _header = new CompoundHeader(new BinaryReader(_stream, Encoding.Unicode));
        _sat = new FatTable(_stream, _header);
        _sat.Load();
        ValidateFat();
        _ssat = new MiniFatTable(readBlockBlock(_header.MiniFatStart, _header.GetMiniFatSize(),
                                                _header.GetMiniFatSize(), true));
        readDir();
    }

    /// <summary>
    /// Rejects a table whose first entries (up to ten) are all zero; with zero entries the loop
    /// does not run and the exception is thrown as well.
    /// </summary>
    private void ValidateFat() {
        int count = Math.Min(10, _sat.GetEntryCount());

        for (uint index = 0u; index < count; index++) {
            if (_sat.GetNext(index) != 0u) {
                return;
            }
        }

        throw new InvalidOperationException(PdfNamedAction.DecodeString("", 4));
    }

    public void SaveToFile(string path) {
        using (Stream output = File.Create(path)) {
            SaveToStream(output);
        }
    }

    public void SaveToStream(Stream output) {
        _stream = output;
        // The first 512 bytes are skipped so the header can be written over them once every table
        // and start sector is known.
        _stream.Position = 512L;
        _header = new CompoundHeader();
        _sat = new FatTable(_stream, _header);
        _ssat = new MiniFatTable();
        _ssatData = new MemoryStream();
        _storage = new NodeCollection();
        BuildDirectory(_root, null);

        // With no small streams the mini table start is set to the end-of-chain value; otherwise
        // the mini stream goes into regular sectors and root entry 0 records its start and length.
        if (_ssatData.Length <= 0L) {
            _header.MiniFatStart = 0xfffffffe;
        } else {
            _storage.GetAt(0u).StartSector = WriteStream(_ssatData, true);
            _storage.GetAt(0u).StreamSize = _ssatData.Length;

            int sectorCount;
            _header.MiniFatStart = WriteStream(_ssat.ToStream(), true, out sectorCount);
            _header.MiniFatSectorCount = sectorCount;
        }

        _header.DirectoryStart = WriteStream(_storage.Serialize(), true);
        _sat.Flush();
        _stream.Position = 0L;
        _header.Write(new BinaryWriter(_stream, Encoding.Unicode));
        _stream.Position = _stream.Length;
    }

    /// <summary>
    /// Nodes are added in depth-first order, so a node's id equals its index in _storage; the root
    /// node is created only on the first call.
    /// </summary>
    private void BuildDirectory(ResourceBundle storage, Node2 parent) {
        if (parent == null) {
            parent = new Node2(PdfNamedAction.DecodeString("", 4), true, storage.Id);
            _storage.Add(parent);
        }

        if (storage.Count > 0) {
            // The first child will be the next node added, so its id is the current count.
            parent.ChildId = (uint) _storage.Count;
        }

        for (int index = 0; index < storage.Count; index++) {
            string name = (string) storage.GetKey(index);
            object value = storage.GetByIndex(index);
            Node2 node;

            if (value is ResourceBundle) {
                ResourceBundle child = (ResourceBundle) value;
                node = new Node2(name, false, child.Id);
                _storage.Add(node);
                BuildDirectory(child, node);
            } else if (value is Stream) {
                Stream data = (Stream) value;
                node = new Node2(name, DirEntryType.Stream, data.Length);
                _storage.Add(node);
                node.StartSector = WriteStream(data, false);
            } else {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("", 4));
            }

            // Set after any recursion, so the count already includes the whole subtree of this
            // entry and points at the next sibling's index. Siblings form a chain through right
            // links only.
            if (index < storage.Count - 1) {
                node.RightSiblingId = (uint) _storage.Count;
            }
        }
    }

    /// <summary>
    /// Empty data gets the end-of-chain value and no table entries. Otherwise the data is copied at
    /// the target's current position and padded to a whole block. For a stream of 3 blocks starting
    /// at block 7, entries 8, 9 and then the end-of-chain value are appended, which assumes the
    /// table's next free entry belongs to block 7.
    /// </summary>
    private uint WriteStream(Stream data, bool forceRegular, out int sectorCount) {
        sectorCount = 0;

        if (data.Length == 0L) {
            return 0xfffffffe;
        }

        bool regular = _header.IsLargeStream(data.Length) || forceRegular;
        MiniFatTable table = regular ? _sat : _ssat;
        Stream target = regular ? _stream : _ssatData;
        int blockSize = regular ? 512 : 64;

        uint firstBlock = SectorMath.ToSector(target.Position, regular);
        data.Position = 0L;
        StreamHelper.Copy(data, target);
        StreamHelper.Pad(target, blockSize);
        sectorCount = StreamHelper.GetBlockCount(data.Length, blockSize);

        for (uint index = 1u; index < sectorCount; index++) {
            table.Append(firstBlock + index);
        }

        table.Append(0xfffffffe);
        return firstBlock;
    }

    private uint WriteStream(Stream data, bool forceRegular) {
        int sectorCount;
        return WriteStream(data, forceRegular, out sectorCount);
    }

    /// <summary>
    /// Each directory sector yields four entries. Visited sector numbers are kept so that a chain
    /// that loops back on itself raises an exception instead of reading forever.
    /// </summary>
    private void readDir() {
        _storage = new NodeCollection();

        BinaryReader br = new BinaryReader(_stream, Encoding.Unicode);

        uint nextDID = _header.DirectoryStart;

        ObjectStack2 didh = new ObjectStack2();

        while (nextDID != 0xfffffffe) {
            _stream.Position = SectorMath.ToPosition(nextDID, true);

            for (int cnt = 0; cnt < 4; cnt++) {
                _storage.Add(new Node2(br));
            }

            didh.Push(nextDID);

            nextDID = _sat.GetNext(nextDID);

            if (didh.Contains(nextDID)) {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("", 14));
            }
        }
    }

    /// <summary>
    /// Copies a chain of blocks into a buffer of at most min(streamSize, maxLength) bytes, further
    /// clipped to the source length. For a regular stream of 1000 bytes the loop reads 512 and then
    /// 488 bytes and stops when nothing remains, even if the chain goes on.
    /// </summary>
    private MemoryStream readBlockBlock(uint blockIdx, int streamSize, int maxLength, bool forceRegular) {
        maxLength = Math.Min(streamSize, maxLength);

        bool regular = forceRegular || _header.IsLargeStream((long) streamSize);

        // The mini stream is read from the root entry's chain only once, on first use, and is then
        // reused for every small stream.
        if (!regular) {
            Node2 rootEntry = _storage.GetAt(0u);

            if (rootEntry.StartSector != uint.MaxValue && _ssatData == null) {
                _ssatData = readBlockBlock(rootEntry.StartSector, (int) rootEntry.StreamSize,
                                           (int) rootEntry.StreamSize, true);
            }

            // A file without mini table data returns an empty stream for any small stream.
            if (_header.GetMiniFatSize() == 0 || _ssatData == null) {
                return new MemoryStream(0);
            }
        }

        MiniFatTable table = regular ? _sat : _ssat;
        Stream passphrase = regular ? _stream : _ssatData;
        int blockSize = regular ? 512 : 64;

        maxLength = (int) Math.Max(0L, Math.Min((long) maxLength, passphrase.Length));

        MemoryStream st2Conn = new MemoryStream(maxLength);

        st2Conn.SetLength((long) maxLength);

        int copied = 0;
        long position = passphrase.Position;

        while (blockIdx != 0xfffffffe && blockIdx != uint.MaxValue) {
            long blockPosition = SectorMath.ToPosition(blockIdx, regular);

            // Seeking happens only when the next block is not contiguous with the last read.
            if (position != blockPosition) {
                passphrase.Position = position = blockPosition;
            }

            int remaining = maxLength - copied;

            if (remaining == 0) {
                break;
            }

            int chunk = Math.Min(blockSize, remaining);

            passphrase.Read(st2Conn.GetBuffer(), copied, chunk);

            copied += chunk;
            position += chunk;

            blockIdx = table.GetNext(blockIdx);
        }

        return st2Conn;
    }

    public MemoryStream GetStream(string name) {
        Node2 node = _storage.FindByName(name);

        if (node == null) {
            throw new InvalidOperationException(string.Format(PdfNamedAction.DecodeString("", 0), name));
        }

        // maxLength of 512 caps the returned data at the first 512 bytes of the named stream.
        return readBlockBlock(node.StartSector, (int) node.StreamSize, 512, false);
    }

    private void LoadRootStorage() {
        LoadEntry(_storage.GetAt(0u), null);
    }

    /// <summary>
    /// IsStorage is used as a visited flag and is set before any recursion, so an entry that is
    /// reached twice through child or sibling links is processed only once.
    /// </summary>
    private void LoadEntry(Node2 node, ResourceBundle parent) {
        if (node.IsStorage) {
            return;
        }

        node.IsStorage = true;

        switch (node.EntryType) {
        case DirEntryType.Invalid:
            return;
        case DirEntryType.Storage:
        case DirEntryType.Root:
            ResourceBundle storage = new ResourceBundle(node.ClassId);

            // The first root entry becomes _root; every other storage is added under the parent
            // passed in.
            if (node.EntryType == DirEntryType.Root && _root == null) {
                _root = storage;
            } else {
                parent.Add(node.Name, storage);
            }

            // Only the first child is followed here; the remaining children are reached through
            // that child's left and right sibling links, which load into the same storage.
            Node2 child = _storage.FindNext(node, node.ChildId);

            if (child != null) {
                LoadEntry(child, storage);
            }
            break;
        case DirEntryType.Stream:
            parent.Add(node.Name, readBlockBlock(node.StartSector, (int) node.StreamSize, (int) node.StreamSize, false));
            break;
        default:
            throw new InvalidOperationException(PdfNamedAction.DecodeString("", 3));
        }

        Node2 left = _storage.FindNext(node, node.LeftSiblingId);

        if (left != null) {
            LoadEntry(left, parent);
        }

        Node2 right = _storage.FindNext(node, node.RightSiblingId);

        if (right != null) {
            LoadEntry(right, parent);
        }
    }

    public bool ContainsEntry(string name) {
        return _storage.FindByName(name) != null;
    }
}
