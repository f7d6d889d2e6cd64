using System;
using System.IO;
using LanvoDex.General.Paper.Base.FileSystem;

internal class CompoundFile
{
    private const uint EndOfChain = 0xFFFFFFFE;
    private const int SectorSize = 512;
    private const int MiniSectorSize = 64;
    private const int DirectoryEntriesPerSector = 4;

    private DirectoryTree directory; // Directory
    private SectorAllocationTable fat; // FAT
    private Stream stream;
    private CompoundFileHeader header; // Header
    private MiniSectorChain miniFat; // MiniFAT
    private MemoryStream rootStorageData; // RootStorageData (MiniFAT storage)
    private DirectoryEntryList root;

    public CompoundFile(DirectoryEntryList rootStorage)
    {
        root = rootStorage;
    }

    public CompoundFile(Guid classId) : this(new DirectoryEntryList(classId))
    {
    }

    public CompoundFile(string path)
    {
        using (Stream a = File.OpenRead(path)) {
            Load(a);
            LoadRootStorage();
        }
    }

    public CompoundFile(Stream source)
    {
        Load(source);
    }


    /// <summary>
    /// Gets the root structured storage of the stream.
    /// </summary>
    /// <value>The root structured storage of the stream.</value>
    public DirectoryEntryList GetRoot()
    {
        if (root == null)
            LoadRootStorage();
        return root;
    }


    /// <summary>
    /// Gets the <see cref="SectorAllocationTable"/> instance associated with this file.
    /// </summary>
    /// <value>The FAT.</value>
    internal SectorAllocationTable GetFat()
    {
        return fat;
    }


    /// <summary>
    /// Checks if a file is a valid OLE 2 compound storage file.
    /// </summary>
    /// <param name="source">The stream to inspect.</param>
    /// <returns></returns>
    public static bool IsCompoundFile(Stream source)
    {
        long a = source.Position;
        byte[] b = new byte[4];
        int c = source.Read(b, 0, 4);
        source.Position = a;
        return HasCompoundMagic(b, c);
    }

    /// <summary>
    /// Checks if a block of bytes appears to be representing an OLE compound file.
    /// </summary>
    /// <param name="data">The byte block to inspect.</param>
    /// <param name="length">The length of the source.</param>
    /// <returns><b>true</b> if the bytes passed in start with a valid compound file
    /// signature, <b>false</b> otherwise.</returns>
    public static bool HasCompoundMagic(byte[] data, int length) // Signature check
    {
        if (length < 4)
            return false;

        return (data[0] == 0xD0) &&
            (data[1] == 0xCF) &&
            (data[2] == 0x11) &&
            (data[3] == 0xE0);
    }

    /// <summary>
    /// Loads an existing CompoundFileStorage from a stream.
    /// </summary>
    /// <param name="source">The stream that is read.</param>
    private void Load(Stream source)
    {
        stream = source;

        // Header
        stream.Position = 0;
        header = new CompoundFileHeader(new BinaryReader(stream, System.Text.Encoding.Unicode));
        fat = new SectorAllocationTable(stream, header);
        fat.jkh();

        // Check for Difat
        CheckDifat();

        // MiniFAT
        miniFat = new MiniSectorChain(ReadChain(header.otz, header.oub(), header.oub(), true));

        // Directory
        LoadDirectory();
    }

    private void CheckDifat()
    {
        int difatCount = Math.Min(10, fat.jkc());
        for (uint i = 0; i < difatCount; i++)
        {
            if (fat.jkb(i) != 0u)
                return;
        }

        throw new InvalidOperationException(Resources.SectionDifatCorrupted);
    }

    /// <summary>
    /// Saves the <see cref="CompoundFile"/> to a file.
    /// </summary>
    /// <param name="path">The path of the file to save data to.</param>
    public void SaveToFile(string path)
    {
        using (Stream a = File.Create(path)) {
            Write(a);
        }
    }

    /// <summary>
    /// Saves the file to the specified stream. The stream must be writable.
    /// </summary>
    /// <param name="target">The stream to save the file to.</param>
    public void Write(Stream target)
    {
        stream = target;

        // Header
        stream.Position = SectorSize;
        header = new CompoundFileHeader();
        fat = new SectorAllocationTable(stream, header);
        miniFat = new MiniSectorChain();
        rootStorageData = new MemoryStream();

        directory = new DirectoryTree();

        BuildDirectory(root, null);

        // Write RootStorageData (MiniFAT storage)
        if (rootStorageData.Length > 0) {
            directory.jkl(0u).sjn = WriteChain(rootStorageData, true);
            directory.jkl(0u).sjo = rootStorageData.Length;

            // Write MiniFAT
            int miniFatSectors;
            header.otz = WriteChain(miniFat.jkd(), true, out miniFatSectors);
            header.ots = miniFatSectors;
        } else
            header.otz = EndOfChain;

        // Write Directory
        header.oty = WriteChain(directory.jkm(), true);
        fat.jkj(); // save final FAT values


        stream.Position = 0; header.oub(new BinaryWriter(stream, System.Text.Encoding.Unicode));
        // Set stream pointer to the end, so data can be appended
        stream.Position = stream.Length;
    }

    /// <summary>
    /// Copies the complete tree of a particular <see cref="DirectoryEntryList"/> into the directory,
    /// linking each entry to its first child and its next sibling.
    /// </summary>
    /// <param name="storage">The storage that should be written to disc.</param>
    /// <param name="parent">Directory entry linked to the structured storage.</param>
    private void BuildDirectory(DirectoryEntryList storage, DirectoryEntry parent)
    {
        if (parent == null)
        { // Root storage
            parent = new DirectoryEntry(Resources.RootEntryName, true, storage.amtj());
            directory.jkl(parent);
        }

        if (storage.Count > 0)
            parent.sjd = (uint)directory.jkl();

        for (int i = 0; i < storage.Count; i++)
        {
            string sid = (string)storage.GetKey(i);
            object value = storage.GetByIndex(i);
            DirectoryEntry directoryEntry;

            if (value is DirectoryEntryList)
            {
                DirectoryEntryList child = (DirectoryEntryList)value;
                directoryEntry = new DirectoryEntry(sid, false, child.amtj());
                directory.jkl(directoryEntry);

                // go deep
                BuildDirectory(child, directoryEntry);
            }
            else if (value is Stream)
            {
                Stream data = (Stream)value;
                directoryEntry = new DirectoryEntry(sid, DirEntryType.Stream, data.Length);
                directory.jkl(directoryEntry);
                directoryEntry.sjn = WriteChain(data, false);
            }
            else
                throw new InvalidOperationException(Resources.UnknownDirectoryObject);

            if (i < storage.Count - 1)
                directoryEntry.sjm = (uint)directory.jkl();
        }
    }

    /// <summary>
    /// Writes a data to a chain of sectors marked in the FAT.
    /// </summary>
    /// <param name="data">The source of the data.</param>
    /// <param name="forceFat">Whether the data must be written to the FAT regardless of its size.</param>
    /// <param name="sectorCount">Count of the written sectors in chain.</param>
    /// <returns>Starting SecID of the entry that was created in FAT.</returns>
    private uint WriteChain(Stream data, bool forceFat, out int sectorCount)
    {
        MiniSectorChain table;
        int sectorLength;
        Stream target;

        sectorCount = 0;

        if (data.Length == 0)
            return EndOfChain;

        bool useFat = header.oub(data.Length) || forceFat;

        if (useFat)
        {
            table = fat;
            target = stream;
            sectorLength = SectorSize;
        }
        else
        {
            table = miniFat;
            target = rootStorageData;
            sectorLength = MiniSectorSize;
        }

        uint firstSecID = SectorMath.ahdt(target.Position, useFat);
        data.Position = 0;
        BitFlags.aawb(data, target);
        BitFlags.aawc(target, sectorLength);
        sectorCount = BitFlags.aawc(data.Length, sectorLength);

        for (uint currentSector = 1; currentSector < sectorCount; currentSector++)
            table.jke(firstSecID + currentSector);

        // Mark the last sector as end of chain
        table.jke(EndOfChain);
        return firstSecID;
    }


    /// <summary>
    /// Used for easy calling of <see cref="WriteChain(System.IO.Stream, bool, out int)"/> when
    /// there is no need to return a value of the count of the chains in MINIFAT/FAT.
    /// </summary>
    /// <param name="data">The source of the data.</param>
    /// <param name="forceFat">Whether the data must be written to the FAT regardless of its size.</param>
    /// <returns>Starting SecID of the entry that was created in FAT.</returns>
    private uint WriteChain(Stream data, bool forceFat)
    {
        int sectorCount;
        uint firstSecID = WriteChain(data, forceFat, out sectorCount);
        return firstSecID;
    }

    /// <summary>
    /// Retrieves the directory entries from the stream.
    /// </summary>
    private void LoadDirectory()
    {
        // loads all directory entries
        directory = new DirectoryTree();
        BinaryReader br = new BinaryReader(stream, System.Text.Encoding.Unicode);
        uint firstBlockInChain = header.oty;
        SectorIdList traversed = new SectorIdList();

        while (firstBlockInChain != EndOfChain)
        {
            stream.Position = SectorMath.ahdt(firstBlockInChain, true);
            for (int cnt = 0; cnt < DirectoryEntriesPerSector; cnt++)
                directory.jkl(new DirectoryEntry(br));

            traversed.Add(firstBlockInChain);
            firstBlockInChain = fat.jkb(firstBlockInChain);

            if (traversed.__n6b86b273ff34fce19d6b804e(firstBlockInChain))
                throw new InvalidOperationException(Resources.EntryLinkedToChainFat);
        }
    }


    /// <summary>
    /// Attempts to retrieve data from the internal stream, which is held by <see cref="CompoundFile"/>
    /// object.
    /// </summary>
    /// <param name="firstSector">The SecID value of the first entry in FAT or MiniFAT.</param>
    /// <param name="size">The size of the data.</param>
    /// <param name="capacity">The maximum number of bytes to read.</param>
    /// <param name="forceFat">Set this flag to read from the FAT regardless of the size of the data.</param>
    /// <returns>MemoryStream filled with the data from the stream.</returns>
    private MemoryStream ReadChain(uint firstSector, int size, int capacity, bool forceFat)
    {
        MiniSectorChain table;
        Stream source;
        int sectorLength;

        bool useFat = forceFat || header.oub((long)size);

        if (!useFat)
        {
            DirectoryEntry e = directory.jkl(0u);
            if (e.sjn != uint.MaxValue && rootStorageData == null)
                rootStorageData = ReadChain(e.sjn, (int)e.sjo, (int)e.sjo, true);

            if (header.oub() == 0 || rootStorageData == null)
            {
                return new MemoryStream(0);
            }
        }

        if (useFat)
        {
            table = fat;
            source = stream;
            sectorLength = SectorSize;
        }
        else
        {
            table = miniFat;
            source = rootStorageData;
            sectorLength = MiniSectorSize;
        }

        // The data cannot be larger than the stream it is read from.
        capacity = Math.Min(size, capacity);
        if (capacity < 0)
            capacity = 0;
        if (capacity > source.Length)
            capacity = (int)source.Length;
        MemoryStream ms = new MemoryStream(capacity);
        ms.SetLength(capacity);

        int buffer_pointer = 0;
        long s_pos = source.Position;
        uint sid = firstSector;

        while (sid != EndOfChain && sid != uint.MaxValue)
        {
            long sectorPosition = SectorMath.ahdt(sid, useFat);
            if (s_pos != sectorPosition)
                source.Position = s_pos = sectorPosition;

            int left_to_read = capacity - buffer_pointer;
            if (left_to_read == 0)
                break;

            int bytes_to_read = Math.Min(sectorLength, left_to_read);
            source.Read(ms.GetBuffer(), buffer_pointer, bytes_to_read);
            buffer_pointer += bytes_to_read;
            s_pos += bytes_to_read;

            sid = table.jkb(sid);
        }

        return ms;
    }

    /// <summary>
    /// Indicates whether a specific entry is a part of this collection.
    /// </summary>
    /// <param name="path">The path to the entry that will be checked for existence.</param>
    /// <returns>True if the entry exists; otherwise false.</returns>
    public bool ContainsEntry(string path)
    {
        return directory.jkl(path) != null;
    }

    public MemoryStream OpenStream(string path)
    {
        DirectoryEntry directoryEntry = directory.jkl(path);
        if (directoryEntry == null)
            throw new InvalidOperationException(string.Format(Resources.HandleEntryNotFound, path));

        return ReadChain(directoryEntry.sjn, (int)directoryEntry.sjo, SectorSize, false);
    }

    private void LoadRootStorage()
    {
        ReadStorage(directory.jkl(0u), null);
    }

    private void ReadStorage(DirectoryEntry entry, DirectoryEntryList parent)
    {
        if (entry.sji)
            return;

        entry.sji = true;

        switch (entry.sjh)
        {
            case DirEntryType.Invalid:
                return;
            case DirEntryType.Storage:
            case DirEntryType.Root:
                DirectoryEntryList storage = new DirectoryEntryList(entry.sje);
                if (entry.sjh == DirEntryType.Root && root == null)
                    root = storage;
                else
                    parent.amtj(entry.sjl, storage);

                DirectoryEntry child = directory.jkl(entry, entry.sjd);
                if (child != null)
                    ReadStorage(child, storage);
                break;
            case DirEntryType.Stream:
                parent.amtj(entry.sjl, ReadChain(entry.sjn, (int)entry.sjo, (int)entry.sjo, false));
                break;
            default:
                throw new InvalidOperationException(Resources.UnsupportedDirectoryEntryType);
        }

        DirectoryEntry left = directory.jkl(entry, entry.sjj);
        if (left != null)
            ReadStorage(left, parent);

        DirectoryEntry right = directory.jkl(entry, entry.sjm);
        if (right != null)
            ReadStorage(right, parent);
    }
}
