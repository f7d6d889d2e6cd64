/*
 * Reads and writes a sector-based compound container: a header, a main sector table, a mini sector
 * table and directory entries describe a tree of named storages and streams held in 512-byte and
 * 64-byte sectors. Loading reads the header, sector table, mini table and then the directory, in
 * that order, and LoadEntry turns the directory into a StreamStore tree. Saving does the reverse:
 * WriteContainer flattens the StreamStore tree into directory entries while copying stream data
 * out. The mini stream, the mini table, the directory and the sector table follow, and the header
 * is written last at offset 0. The base stream, tables and mini stream are shared instance state
 * that each Load or Save replaces.
 */
namespace MellaRio.Core.Spreadsheet
{
    internal class CompoundDocument2
    {
        private System.IO.Stream baseStream;

        private FileHeader header;

        private SectorTable sectorTable;

        private UIntList miniFat;

        private RecordCollection3 directory;

        private System.IO.MemoryStream miniStream;

        private StreamStore root;

        /// <summary>
        /// Looks at the first four bytes without consuming them: the position is put back after the
        /// read, so the caller can hand the same stream to a loader afterwards.
        /// </summary>
        public static bool IsCompoundFile(System.IO.Stream stream)
        {
            long position = stream.Position;
            byte[] buffer = new byte[4];
            int count = stream.Read(buffer, 0, 4);
            stream.Position = position;
            return CompoundDocument2.HasSignature(buffer, count);
        }

        /// <summary>
        /// Fewer than four bytes read means the stream is too short to hold the fixed leading
        /// bytes, so it is rejected before any indexing.
        /// </summary>
        public static bool HasSignature(byte[] buffer, int count)
        {
            if (count < 4)
            {
                return false;
            }
            if (buffer[0] != 208)
            {
                return false;
            }
            if (buffer[1] != 207)
            {
                return false;
            }
            if (buffer[2] != 17)
            {
                return false;
            }
            return buffer[3] == 224;
        }

        public CompoundDocument2(StreamStore root)
        {
            this.root = root;
        }

        public CompoundDocument2(System.Guid containerId) : this(new StreamStore(containerId))
        {
        }

        /// <summary>
        /// Opens the file, loads the directory and builds the StreamStore tree at once, then
        /// disposes the file stream.
        /// </summary>
        public CompoundDocument2(string fileName)
        {
            System.IO.Stream stream = System.IO.File.OpenRead(fileName);
            try
            {
                this.Load(stream);
                this.LoadRoot();
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads only the header, tables and directory; the StreamStore tree is built on the first
        /// call to Root.
        /// </summary>
        public CompoundDocument2(System.IO.Stream stream)
        {
            this.Load(stream);
        }

        /// <summary>
        /// The order is required: the mini table is read with the main stream forced, so it does
        /// not need the directory, which ReadDirectory only reads afterwards.
        /// </summary>
        private void Load(System.IO.Stream stream)
        {
            this.baseStream = stream;
            this.baseStream.Position = 0L;
            this.header = new FileHeader(new System.IO.BinaryReader(this.baseStream, System.Text.Encoding.Unicode));
            this.sectorTable = new SectorTable(this.baseStream, this.header);
            this.sectorTable.ReadSectors();
            this.ValidateSectorTable();
            this.miniFat = new UIntList(this.ReadStream(this.header.FirstMiniFatSector, this.header.MiniFatByteLength, this.header.MiniFatByteLength, true));
            this.ReadDirectory();
        }

        /// <summary>
        /// Throws when every one of the first ten entries, or fewer if the table is shorter, is
        /// zero; an empty table also throws because the loop never runs.
        /// </summary>
        private void ValidateSectorTable()
        {
            int count = System.Math.Min(10, this.sectorTable.Count);
            for (uint sector = 0u; sector < count; sector += 1u)
            {
                if (this.sectorTable.GetAt(sector) != 0u)
                {
                    return;
                }
            }
            throw new System.InvalidOperationException("Invalid directory count.");
        }

        public void Save(string fileName)
        {
            System.IO.Stream stream = System.IO.File.Create(fileName);
            try
            {
                this.Save(stream);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }

        /// <summary>
        /// Output starts at offset 512 to leave room for the header. The header is built up while
        /// data is written and only written back at the end.
        /// </summary>
        public void Save(System.IO.Stream stream)
        {
            this.baseStream = stream;
            this.baseStream.Position = 512L;
            this.header = new FileHeader();
            this.sectorTable = new SectorTable(this.baseStream, this.header);
            this.miniFat = new UIntList();
            this.miniStream = new System.IO.MemoryStream();
            this.directory = new RecordCollection3();
            this.WriteContainer(this.root, null);
            // The mini stream is only complete once the whole tree has been written, so its
            // location is stored in the root entry (index 0) here. That must happen before the
            // directory is serialized below.
            if (this.miniStream.Length > 0L)
            {
                int sectorCount;
                this.directory[0u].StartSector = this.WriteStream(this.miniStream, true);
                this.directory[0u].Size = this.miniStream.Length;
                this.header.FirstMiniFatSector = this.WriteStream(this.miniFat.ToStream(), true, out sectorCount);
                this.header.MiniFatSectorCount = sectorCount;
            }
            else
            {
                // With no mini stream, the mini table start is set to the value the read loops
                // treat as the end of a chain.
                this.header.FirstMiniFatSector = 4294967294u;
            }
            // The directory goes out after all stream data because entries carry start sectors and
            // sizes that are only known once their data is written.
            this.header.FirstDirectorySector = this.WriteStream(this.directory.Serialize(), true);
            this.sectorTable.WriteSectors();
            this.baseStream.Position = 0L;
            this.header.Write(new System.IO.BinaryWriter(this.baseStream, System.Text.Encoding.Unicode));
            this.baseStream.Position = this.baseStream.Length;
        }

        /// <summary>
        /// Entries are appended in depth-first order. Child points at the index the next entry will
        /// take, and each RightSibling is set after that sibling's subtree has been added. Example:
        /// root 0 with children A, B (holding C) and D gives Root.Child=1, A at 1 with RightSibling
        /// 2, B at 2 with Child 3 and C at 3, then B.RightSibling 4 and D at 4. Siblings form a
        /// chain, not a balanced tree.
        /// </summary>
        private void WriteContainer(StreamStore container, DirectoryEntry2 parentEntry)
        {
            // A null parent marks the top call, which creates the root entry so that it always
            // sits at index 0.
            if (parentEntry == null)
            {
                parentEntry = new DirectoryEntry2("RootEntry", true, container.ContainerId);
                this.directory.Add(parentEntry);
            }
            if (container.Count > 0)
            {
                parentEntry.Child = (uint)this.directory.Count;
            }
            DirectoryEntry2 entry = null;
            for (int index = 0; index < container.Count; index++)
            {
                string name = container.GetKey(index) as string;
                object value = container.GetByIndex(index);
                if (value is StreamStore)
                {
                    StreamStore childContainer = value as StreamStore;
                    entry = new DirectoryEntry2(name, false, childContainer.ContainerId);
                    this.directory.Add(entry);
                    this.WriteContainer(childContainer, entry);
                }
                else if (value is System.IO.Stream)
                {
                    System.IO.Stream data = (System.IO.Stream)value;
                    entry = new DirectoryEntry2(name, EntryType.Stream, data.Length);
                    this.directory.Add(entry);
                    entry.StartSector = this.WriteStream(data, false);
                }
                else
                {
                    throw new System.InvalidOperationException("Unknown storage type.");
                }
                // The last entry in a container gets no RightSibling, which ends the chain.
                if (index < container.Count - 1)
                {
                    entry.RightSibling = (uint)this.directory.Count;
                }
            }
        }

        /// <summary>
        /// Copies the source to the end of the chosen target, pads it to a whole sector and appends
        /// one chain link per sector. The links are right only if the table has exactly one entry
        /// per sector already written to that target, so tables and targets must grow in step.
        /// Example: 1300 bytes in the main stream gives 3 sectors and appends start+1, start+2 and
        /// then the end marker.
        /// </summary>
        private uint WriteStream(System.IO.Stream source, bool forceMainStream, out int sectorCount)
        {
            sectorCount = 0;
            // An empty source takes no sectors and returns the end-of-chain value, so its entry
            // points at nothing.
            if (source.Length == 0L)
            {
                return 4294967294u;
            }
            // The base stream is used when header.IsMiniStream returns true for the length or when
            // forced; the same test decides the source in ReadStream, so reading mirrors writing.
            bool useMainStream = this.header.IsMiniStream(source.Length) || forceMainStream;
            UIntList table = useMainStream ? this.sectorTable : this.miniFat;
            System.IO.Stream target = useMainStream ? this.baseStream : this.miniStream;
            int sectorSize = useMainStream ? 512 : 64;
            uint startSector = SectorAlignment.OffsetToSector(target.Position, useMainStream);
            source.Position = 0L;
            Utilities.CopyStream(source, target);
            Utilities.AlignStreamPosition(target, sectorSize);
            sectorCount = Utilities.CeilDivide(source.Length, sectorSize);
            for (uint sector = 1u; sector < sectorCount; sector += 1u)
            {
                table.Add(startSector + sector);
            }
            table.Add(4294967294u);
            return startSector;
        }

        private uint WriteStream(System.IO.Stream source, bool forceMainStream)
        {
            int sectorCount;
            return this.WriteStream(source, forceMainStream, out sectorCount);
        }

        /// <summary>
        /// Follows the directory chain through the sector table, reading four entries per 512-byte
        /// sector.
        /// </summary>
        private void ReadDirectory()
        {
            this.directory = new RecordCollection3();
            System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(this.baseStream, System.Text.Encoding.Unicode);
            uint sector = this.header.FirstDirectorySector;
            int sectorsRead = 0;
            while (sector != 4294967294u)
            {
                sectorsRead++;
                // A chain longer than the sector table must loop, so this bound stops endless
                // reading of a corrupt file.
                if (sectorsRead > this.sectorTable.Count)
                {
                    throw new System.InvalidOperationException("Invalid directory chain.");
                }
                this.baseStream.Position = SectorAlignment.SectorToOffset(sector, true);
                for (int index = 0; index < 4; index++)
                {
                    this.directory.Add(new DirectoryEntry2(binaryReader));
                }
                sector = this.sectorTable.GetAt(sector);
            }
        }

        /// <summary>
        /// Reads at most min(length, maxLength) bytes by following the chain through the sector
        /// table or mini table. Reading stops when that many bytes are copied, even if the chain
        /// goes on. If the chain ends early, the rest stays zero from SetLength. Bytes go straight
        /// into the buffer, so the result is returned at position 0.
        /// </summary>
        private System.IO.MemoryStream ReadStream(uint startSector, int length, int maxLength, bool forceMainStream)
        {
            maxLength = System.Math.Min(length, maxLength);
            bool useMainStream = forceMainStream ? true : this.header.IsMiniStream(length);
            if (!useMainStream)
            {
                // The mini stream is read once from the root entry's sectors and cached. The root
                // entry is in the directory, so this path needs ReadDirectory to have run.
                DirectoryEntry2 rootEntry = this.directory[0u];
                if (rootEntry.StartSector != uint.MaxValue && this.miniStream == null)
                {
                    this.miniStream = this.ReadStream(rootEntry.StartSector, (int)rootEntry.Size, (int)rootEntry.Size, true);
                }
                if (this.header.MiniFatByteLength == 0 || this.miniStream == null)
                {
                    return new System.IO.MemoryStream();
                }
            }
            UIntList table = useMainStream ? this.sectorTable : this.miniFat;
            System.IO.Stream source = useMainStream ? this.baseStream : this.miniStream;
            if (maxLength > source.Length)
            {
                throw new System.InvalidOperationException("Invalid stream size.");
            }
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(maxLength);
            memoryStream.SetLength(maxLength);
            int sectorSize = useMainStream ? 512 : 64;
            int offset = 0;
            long position = source.Position;
            uint sector = startSector;
            while (sector != 4294967294u)
            {
                long sectorOffset = SectorAlignment.SectorToOffset(sector, useMainStream);
                // Seeks only when the next sector is not directly after the last one read, so
                // contiguous chains are read without repositioning.
                if (position != sectorOffset)
                {
                    source.Position = position = sectorOffset;
                }
                int remaining = maxLength - offset;
                if (remaining == 0)
                {
                    return memoryStream;
                }
                int count = System.Math.Min(sectorSize, remaining);
                source.Read(memoryStream.GetBuffer(), offset, count);
                offset += count;
                position += count;
                sector = table.GetAt(sector);
            }
            return memoryStream;
        }

        /// <summary>
        /// The 512 limit means a larger stream yields only its first 512 bytes; a 2000-byte stream
        /// returns 512.
        /// </summary>
        public System.IO.MemoryStream GetStream(string name)
        {
            DirectoryEntry2 entry = this.directory.FindRecord(name);
            if (entry == null)
            {
                throw new System.InvalidOperationException(string.Format("'{0}' doesn't exist.", name));
            }
            return this.ReadStream(entry.StartSector, (int)entry.Size, 512, false);
        }

        private void LoadRoot()
        {
            this.LoadEntry(this.directory[0u], null);
        }

        /// <summary>
        /// Walks the directory tree recursively. Storage and root entries become StreamStore
        /// containers and their Child subtree is loaded into them. Streams are read in full into
        /// the parent. Left and right siblings are then loaded into the same parent.
        /// </summary>
        private void LoadEntry(DirectoryEntry2 entry, StreamStore parent)
        {
            StreamStore container = null;
            // The Handled flag stops an entry from being loaded twice when several links point at
            // it, or when the links form a cycle.
            if (entry.Handled)
            {
                return;
            }
            entry.Handled = true;
            EntryType entryType = entry.Type;
            switch (entryType)
            {
                case EntryType.Invalid:
                    // Invalid entries return before their siblings are followed, so a sibling
                    // reachable only through one is skipped.
                    return;
                case EntryType.Storage:
                case EntryType.Root:
                    container = new StreamStore(entry.Clsid);
                    // The first root entry becomes the tree's root; a root entry met when a root
                    // is already set is added to the parent like a storage.
                    if (entry.Type == EntryType.Root && this.root == null)
                    {
                        this.root = container;
                    }
                    else
                    {
                        parent.AddContainer(entry.Name, container);
                    }
                    DirectoryEntry2 child = this.directory.ResolveRecord(entry, entry.Child);
                    if (child != null)
                    {
                        this.LoadEntry(child, container);
                    }
                    break;
                case EntryType.Stream:
                    parent.Put(entry.Name, this.ReadStream(entry.StartSector, (int)entry.Size, (int)entry.Size, false));
                    break;
                default:
                    throw new System.InvalidOperationException("Invalid object type.");
            }
            DirectoryEntry2 leftSibling = this.directory.ResolveRecord(entry, entry.LeftSibling);
            if (leftSibling != null)
            {
                this.LoadEntry(leftSibling, parent);
            }
            DirectoryEntry2 rightSibling = this.directory.ResolveRecord(entry, entry.RightSibling);
            if (rightSibling != null)
            {
                this.LoadEntry(rightSibling, parent);
            }
        }

        public bool ContainsStream(string name)
        {
            return this.directory.FindRecord(name) != null;
        }

        /// <summary>
        /// Builds the StreamStore tree on first use when it was not built at construction.
        /// </summary>
        public StreamStore Root()
        {
            if (this.root == null)
            {
                this.LoadRoot();
            }
            return this.root;
        }

        internal SectorTable GetSectorTable()
        {
            return this.sectorTable;
        }
    }
}
