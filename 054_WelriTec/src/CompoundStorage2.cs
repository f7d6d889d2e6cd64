/*
 * Wraps one storage node of a compound file. Its children, which are sub-storages and streams, are
 * held in a sorted map, and their names are also kept in two lists in the order they were added.
 * Opening an existing entry walks the stored sibling tree and builds child objects recursively.
 * Create, open and delete calls change the map and ask the shared factory for new or removed
 * entries. RecreateStorageTree later writes the map's order back into the entries' child and
 * sibling ids.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal partial class CompoundStorage2 : IPathStore, IItemsHolder
{
    CompoundFile2 _factory;
    CompoundEntry _entry;
    /// <summary>
    /// All children share one key space ordered by MixedStringComparer, so a name is either a
    /// stream or a storage, and this order becomes the sibling chain in RecreateStorageTree.
    /// </summary>
    SortedList<string, IItemsHolder> _children = new SortedList<string, IItemsHolder>(new MixedStringComparer());
    /// <summary>
    /// These lists are kept in the order children are added or loaded, and they back StreamNames
    /// and StorageNames apart from the sorted map.
    /// </summary>
    readonly List<string> _streamChildNames = new List<string>();
    readonly List<string> _storageChildNames = new List<string>();

    /// <summary>
    /// Builds a new, empty storage with a fresh entry, so nothing is loaded.
    /// </summary>
    public CompoundStorage2(CompoundFile2 factory, string name, int clsId)
    {
        if (factory == null)
            throw new ArgumentNullException("factory");
        _factory = factory;
        _entry = new CompoundEntry(name, DirEntryType.Storage, clsId);
    }

    public CompoundStorage2(CompoundFile2 factory, CompoundEntry entry)
        : this(factory, entry, new HashSet<int>())
    {
    }

    /// <summary>
    /// The visited set is passed down through every nested storage, so an entry id reached twice
    /// anywhere in the tree is treated as corrupt data.
    /// </summary>
    private CompoundStorage2(CompoundFile2 factory, CompoundEntry entry, HashSet<int> visited)
    {
        if (factory == null)
            throw new ArgumentNullException("factory");
        if (entry == null)
            throw new ArgumentNullException("entry");
        if (entry.Type != DirEntryType.Storage &&
            entry.Type != DirEntryType.Root)
            throw new ArgumentOutOfRangeException("entry");

        _entry = entry;
        _factory = factory;
        LoadChildren(entry.RawChildId, visited);
    }

    /// <summary>
    /// Does an iterative in-order walk of the binary sibling tree. For example, with root 3, left 1
    /// and right 5, the walk pushes 3 and then 1, pops 1, pops 3, moves to 5, and adds children in
    /// the order 1, 3, 5.
    /// </summary>
    private void LoadChildren(int rootSid, HashSet<int> visited)
    {
        CompoundEntry entry = null;
        string name = null;
        DirEntryType type = DirEntryType.Invalid;
        int sid;
        List<CompoundEntry> entries;
        Stack<CompoundEntry> pending = new Stack<CompoundEntry>();

        // A negative id means the storage has no children.
        if (rootSid < 0)
            return;

        // get directory entries
        entries = _factory.Parts().Entries;
        sid = rootSid;
        while (sid >= 0 || pending.Count > 0)
        {
            while (sid >= 0)
            {
                // An out-of-range id or a repeated id would mean an index error or an endless
                // loop, so both are rejected.
                if (sid >= entries.Count || !visited.Add(sid))
                    throw new InvalidDataException("Invalid directory entry id.");
                entry = entries[sid];
                pending.Push(entry);
                sid = entry.LeftSiblingId;
            }

            entry = pending.Pop();
            name = entry.Name;
            type = entry.Type;

            switch (type)
            {
            case DirEntryType.Storage:
                // A duplicate storage name makes SortedList.Add throw, unlike duplicate streams.
                _children.Add(name, new CompoundStorage2(_factory, entry, visited));
                _storageChildNames.Add(name);
                break;
            case DirEntryType.Stream:
                // Skip a stream whose name is already loaded
                if (!_streamChildNames.Contains(name))
                {
                    _children.Add(name, new BaseRecord(_factory, entry));
                    _streamChildNames.Add(name);
                }
                break;
            default:
                // Only storages and streams may appear as children. Any other entry type aborts
                // loading.
                throw new NotImplementedException();
            }

            sid = entry.RightSiblingId;
        }
    }

    public NamedStream CreateStream(string streamName)
    {
        CompoundEntry entry;
        BaseRecord stream;

        // Any existing child name, whether a stream or a storage, is rejected.
        if (ContainsStream(streamName) || ContainsChild(streamName))
            throw new ArgumentOutOfRangeException("streamName", "streamName");

        entry = _factory.CreateEntry(streamName, DirEntryType.Stream);
        // The factory setting decides whether the new stream is an EmbeddedStream or a plain
        // BaseRecord.
        if (_factory.UseEmbeddedStreams)
            stream = new EmbeddedStream(_factory, entry);
        else
            stream = new BaseRecord(_factory, entry);

        _streamChildNames.Add(streamName);
        _children.Add(streamName, stream);
        stream.Flush();
        return (new StreamAdapter(stream));
    }

    /// <summary>
    /// Open a stream by name
    /// </summary>
    /// <param name="streamName">The name of the stream to open</param>
    /// <returns>A stream that may be read, written, or seeked</returns>
    public NamedStream GetStream(string streamName)
    {
        // The SortedList indexer throws KeyNotFoundException for an unknown name.
        BaseRecord stream = _children[streamName] as BaseRecord;

        if (stream != null)
            stream.Flush();
        return (new StreamAdapter(stream));
    }

    /// <summary>
    /// Deletes a data stream, given its name
    /// </summary>
    /// <param name="streamName">The name of the stream to delete</param>
    public void DeleteStream(string streamName)
    {
        BaseRecord stream = (_children[streamName] as BaseRecord);

        // The delete only takes effect when the named child is a stream, and the factory entry is
        // released before the local maps are updated.
        if (stream != null)
        {
            _factory.DeleteEntry(stream.GetEntry());
            stream.Dispose();
            _children.Remove(streamName);
            _streamChildNames.Remove(streamName);
        }
    }

    /// <summary>
    /// Checks if a child with the given name exists in the collection
    /// </summary>
    /// <param name="streamName">The name of the stream being sought</param>
    /// <returns>True if the name is found, false otherwise</returns>
    public bool ContainsStream(string streamName)
    {
        return (_children.ContainsKey(streamName));
    }

    /// <summary>
    /// Create a storage within this storage
    /// </summary>
    /// <param name="storageName">Name of the storage to create</param>
    /// <returns>A new CompoundStorage within this CompoundStorage</returns>
    public IPathStore CreateStorage(string storageName)
    {
        CompoundEntry entry;
        CompoundStorage2 child;
        DateTime dt;

        if (ContainsStream(storageName) || ContainsChild(storageName))
            throw new ArgumentOutOfRangeException("storageName", "storageName");

        entry = _factory.CreateEntry(storageName, DirEntryType.Storage);
        dt = DateTime.Now;
        entry.SetCreationTime(dt);
        entry.SetModifiedTime(dt);
        child = new CompoundStorage2(_factory, entry);
        _storageChildNames.Add(storageName);
        _children.Add(storageName, child);
        return (new StorageAdapter(child));
    }

    /// <summary>
    /// Open a child storage of this storage
    /// </summary>
    /// <param name="storageName">The name of the child storage to open</param>
    /// <returns>The storage</returns>
    public IPathStore OpenStorage(string storageName)
    {
        CompoundStorage2 child = _children[storageName] as CompoundStorage2;

        return (new StorageAdapter(child));
    }

    /// <summary>
    /// Deletes a storage
    /// </summary>
    /// <param name="storageName">the name of the storage to delete</param>
    public void DeleteStorage(string storageName)
    {
        CompoundStorage2 child = _children[storageName] as CompoundStorage2;

        // Only storage children are handled here. An unknown name throws from the indexer before
        // this check.
        if (child != null)
        {
            child.Dispose();
            _children.Remove(storageName);
            _storageChildNames.Remove(storageName);
        }
    }

    /// <summary>
    /// Checks if a child with the given name exists in the collection
    /// </summary>
    /// <param name="storageName">The name of the child being sought</param>
    /// <returns>True if the name is found, false otherwise</returns>
    public bool ContainsChild(string storageName)
    {
        return (_children.ContainsKey(storageName));
    }

    public void Dispose()
    {
        // A null factory marks the object as already disposed, so a second call does nothing.
        if (_factory != null)
        {
            _factory = null;
            _children = null;
            _entry = null;
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Children are rebuilt first, then linked as a right-sibling chain in sorted order. For
    /// children A, B and C, this entry's child id becomes A, A's right sibling becomes B, and B's
    /// right sibling becomes C.
    /// </summary>
    public void RecreateStorageTree()
    {
        IItemsHolder child = null;

        // Clears the left link on this node, since the rebuilt chain uses only right links.
        _entry.SetLeftSiblingId(-1);
        foreach (var v in _children.Values)
            v.RecreateStorageTree();

        foreach (var v in _children.Values)
        {
            if (child == null)
                _entry.SetChildId(v.Entry().Id);
            else
            {
                child.Entry().SetRightSiblingId(v.Entry().Id);
                child.Entry().SetLeftSiblingId(-1);
            }
            child = v;
        }
    }

    public string[] StreamNames
    {
        get { return (_streamChildNames.ToArray()); }
    }

    public string[] StorageNames
    {
        get { return (_storageChildNames.ToArray()); }
    }

    public string Name
    {
        get { return _entry.Name; }
    }

    public CompoundEntry GetEntry()
    {
        return (_entry);
    }

    /// <summary>
    /// Creates one sub-storage named after the source's Path(). It then copies each stream listed
    /// by Names() and recurses into each storage listed by Folders().
    /// </summary>
    public void CopyFrom(IPathStore source)
    {
        IPathStore child;

        child = this.CreateStorage(source.Path());
        string[] streamsName = source.Names();

        for (int index = 0; index < streamsName.Length; index++)
        {
            using (NamedStream stream = source.GetStream(streamsName[index]))
                child.WriteStream(stream);
        }

        string[] storageNameStorages = source.Folders();
        for (int index = 0; index < storageNameStorages.Length; index++)
        {
            using (IPathStore storage = source.Enter(storageNameStorages[index]))
                child.CopyFrom(storage);
        }
    }

    /// <summary>
    /// Copies the whole source stream from position 0 in 32 KB chunks into a new child stream with
    /// the same name, then puts the source position back. CreateStream throws if that name is
    /// already taken.
    /// </summary>
    public void WriteStream(NamedStream stream)
    {
        NamedStream child;
        const int bufsize = 0x8000;
        byte[] buf;
        int bytesRead;
        long pos;

        if (stream == null)
            throw new ArgumentNullException("stream");

        child = CreateStream(stream.Name);
        buf = new byte[bufsize];
        pos = stream.Position;
        stream.Position = 0;
        while ((bytesRead = stream.Read(buf, 0, bufsize)) > 0)
            child.Write(buf, 0, bytesRead);
        stream.Position = pos;
    }
}
