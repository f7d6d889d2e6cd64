/*
 * Represents one storage node of a compound file's directory as a name-sorted set of child
 * storages and streams. Opening an existing entry walks its sibling tree recursively (left
 * subtree, the entry itself, right subtree), building nested storages and streams. It shares one
 * set of visited ids across the whole subtree so that a repeated id stops the load. Create methods
 * get a new directory entry from the owning file and register the child in both the sorted list
 * and a name list. Commit then relinks the child entries into a sibling chain in sorted order.
 */
using System;
using System.Collections.Generic;
using WelriTec.Collections;

internal class CompoundStorage : IStorage, IStorageEntry
{
    /// <summary>
    /// Owning file: it supplies the directory entries and creates or removes them; set to null by
    /// Dispose.
    /// </summary>
    private CompoundFile2 m_file;
    private DirectoryEntry m_entry;
    /// <summary>
    /// All children keyed by name in the order NameComparer gives; Commit relies on this order to
    /// rebuild the sibling chain.
    /// </summary>
    private SortedList<string, IStorageEntry> m_children = new SortedList<string, IStorageEntry>(new NameComparer());
    /// <summary>
    /// Names in load or creation order, kept beside m_children so the name properties can be built
    /// without type checks.
    /// </summary>
    private List<string> m_storageNames = new List<string>();
    private List<string> m_streamNames = new List<string>();

    public CompoundStorage(CompoundFile2 file, string name, int id)
    {
        int index = 16;
        if (file == null)
            throw new ArgumentNullException(ColumnCollection.GetString("", index));
        this.m_file = file;
        this.m_entry = new DirectoryEntry(name, DirectoryEntry.EntryType.Storage, id);
    }

    public CompoundStorage(CompoundFile2 file, DirectoryEntry entry)
    {
        int index = 10;
        if (file == null)
            throw new ArgumentNullException(ColumnCollection.GetString("", index));
        if (entry == null)
            throw new ArgumentNullException(ColumnCollection.GetString("", index));
        if (entry.GetEntryType() != DirectoryEntry.EntryType.Storage && entry.GetEntryType() != DirectoryEntry.EntryType.Root)
            throw new ArgumentOutOfRangeException(ColumnCollection.GetString("", index));
        this.m_entry = entry;
        this.m_file = file;
        this.LoadEntries(entry.GetChildId());
    }

    /// <summary>
    /// Used only while loading: it passes the caller's visited-id set on, so a cycle spanning
    /// several levels of the tree is still detected.
    /// </summary>
    private CompoundStorage(CompoundFile2 file, DirectoryEntry entry, HashSet<int> loadedIds)
    {
        this.m_entry = entry;
        this.m_file = file;
        this.LoadEntries(entry.GetChildId(), loadedIds);
    }

    /// <summary>
    /// Starts a load by marking this storage's own id as visited, so a child chain that points back
    /// to it is rejected.
    /// </summary>
    private void LoadEntries(int entryId)
    {
        HashSet<int> loadedIds = new HashSet<int>();
        loadedIds.Add(this.m_entry.GetEntryId());
        this.LoadEntries(entryId, loadedIds);
    }

    private void LoadEntries(int entryId, HashSet<int> loadedIds)
    {
        // A negative id, for example -1, marks an empty link and ends this branch of the
        // recursion.
        if (entryId < 0)
            return;
        List<DirectoryEntry> entries = this.m_file.GetDirectory().GetEntries();
        // HashSet.Add returns false for an id already seen, so an id that is out of range or
        // revisited (a cycle) throws instead of recursing forever.
        if (entryId >= entries.Count || !loadedIds.Add(entryId))
            throw new ArgumentOutOfRangeException("entryId");
        DirectoryEntry entry = entries[entryId];
        int leftSiblingId = entry.GetLeftSiblingId();
        string name = entry.GetName();
        // The left subtree is loaded before the entry itself, so the name lists fill in tree
        // order.
        this.LoadEntries(leftSiblingId, loadedIds);
        switch (entry.GetEntryType())
        {
            case DirectoryEntry.EntryType.Storage:
                // SortedList.Add throws on a name already present, so a duplicate storage name, or
                // one equal to a stream already loaded, fails the load.
                this.m_children.Add(name, new CompoundStorage(this.m_file, entry, loadedIds));
                this.m_storageNames.Add(name);
                break;
            case DirectoryEntry.EntryType.Stream:
                // A stream name seen before is skipped silently, so the first entry with that name
                // wins.
                if (!this.m_streamNames.Contains(name))
                {
                    CompoundStream stream = new CompoundStream(this.m_file, entry);
                    this.m_children.Add(name, stream);
                    this.m_streamNames.Add(name);
                }
                break;
            default:
                throw new NotSupportedException();
        }
        this.LoadEntries(entry.GetRightSiblingId(), loadedIds);
    }

    public StorageStream CreateStream(string name)
    {
        int index = 0;
        if (this.ContainsEntry(name))
            throw new ArgumentOutOfRangeException(ColumnCollection.GetString("", index), ColumnCollection.GetString("", index));
        if (this.HasChildNamed(name))
            throw new ArgumentOutOfRangeException(ColumnCollection.GetString("", index), ColumnCollection.GetString("", index));
        DirectoryEntry entry = this.m_file.CreateEntry(name, DirectoryEntry.EntryType.Stream);
        CompoundStream stream;
        // The file decides which stream type backs new streams; both are used through the
        // CompoundStream base.
        if (this.m_file.UsesTemporaryStreams())
            stream = new TemporaryStream(this.m_file, entry);
        else
            stream = new CompoundStream(this.m_file, entry);
        this.m_streamNames.Add(name);
        this.m_children.Add(name, stream);
        // The stream is loaded before it is wrapped, so the adapter that is returned is ready for
        // reading and writing.
        stream.Load();
        return new StreamAdapter(stream);
    }

    public StorageStream OpenStream(string name)
    {
        // The SortedList indexer throws KeyNotFoundException for an unknown name; if the name
        // belongs to a storage, the cast gives null and the adapter wraps null.
        CompoundStream stream = this.m_children[name] as CompoundStream;
        if (stream != null)
            stream.Load();
        return new StreamAdapter(stream);
    }

    StorageStream IStorage.OpenStream(string name)
    {
        return this.OpenStream(name);
    }

    public void DeleteStream(string name)
    {
        // Only a stream child is deleted; a storage with this name is left alone. The directory
        // entry is freed in the file before the object is disposed.
        CompoundStream stream = this.m_children[name] as CompoundStream;
        if (stream != null)
        {
            this.m_file.RemoveEntry(stream.GetEntryId());
            stream.Dispose();
            this.m_children.Remove(name);
            this.m_streamNames.Remove(name);
        }
    }

    void IStorage.DeleteStream(string name)
    {
        this.DeleteStream(name);
    }

    public bool ContainsEntry(string name)
    {
        return this.m_children.ContainsKey(name);
    }

    bool IStorage.ContainsEntry(string name)
    {
        return this.ContainsEntry(name);
    }

    public IStorage CreateStorage(string name)
    {
        int index = 3;
        if (this.ContainsEntry(name))
            throw new ArgumentOutOfRangeException(ColumnCollection.GetString("", index), ColumnCollection.GetString("", index));
        if (this.HasChildNamed(name))
            throw new ArgumentOutOfRangeException(ColumnCollection.GetString("", index), ColumnCollection.GetString("", index));
        DirectoryEntry entry = this.m_file.CreateEntry(name, DirectoryEntry.EntryType.Storage);
        // Both timestamps get the same local time so a new storage starts with equal creation and
        // modification times.
        DateTime now = DateTime.Now;
        entry.SetCreationTime(now);
        entry.SetModificationTime(now);
        CompoundStorage storage = new CompoundStorage(this.m_file, entry);
        this.m_storageNames.Add(name);
        this.m_children.Add(name, storage);
        return new StorageView(storage);
    }

    public IStorage OpenStorage(string name)
    {
        CompoundStorage storage = this.m_children[name] as CompoundStorage;
        return new StorageView(storage);
    }

    public void DeleteStorage(string name)
    {
        CompoundStorage storage = this.m_children[name] as CompoundStorage;
        if (storage != null)
        {
            storage.Dispose();
            this.m_children.Remove(name);
            this.m_storageNames.Remove(name);
        }
    }

    public void Dispose()
    {
        // The null check on m_file makes a second Dispose call do nothing.
        if (this.m_file != null)
        {
            this.m_file = null;
            this.m_children = null;
            this.m_entry = null;
            GC.SuppressFinalize(this);
        }
    }

    public bool HasChildNamed(string name)
    {
        return this.m_children.ContainsKey(name);
    }

    /// <summary>
    /// Children commit first, then their entries are chained: for sorted children with ids 5, 3, 9,
    /// this entry's child id becomes 5, entry 5 links right to 3, and entry 3 links right to 9.
    /// With no children the child id is left unchanged.
    /// </summary>
    public void Commit()
    {
        this.m_entry.SetLeftSiblingId(-1);
        foreach (IStorageEntry child in this.m_children.Values)
            child.Commit();
        IStorageEntry previous = null;
        foreach (IStorageEntry child in this.m_children.Values)
        {
            if (previous != null)
            {
                previous.Entry.SetRightSiblingId(child.Entry.GetEntryId());
                // Each entry that gets a right link has its left link cleared, which leaves the
                // chain pointing in one direction.
                previous.Entry.SetLeftSiblingId(-1);
            }
            else
                this.m_entry.SetChildId(child.Entry.GetEntryId());
            previous = child;
        }
    }

    void IStorage.Commit()
    {
        this.Commit();
    }

    void IStorageEntry.Commit()
    {
        this.Commit();
    }

    public string[] StorageNames
    {
        get { return this.m_streamNames.ToArray(); }
    }

    string[] IStorage.StreamNames
    {
        get { return this.StorageNames; }
    }

    public string[] StreamNames
    {
        get { return this.m_storageNames.ToArray(); }
    }

    string[] IStorage.StorageNames
    {
        get { return this.StreamNames; }
    }

    public string Name
    {
        get { return this.m_entry.GetName(); }
    }

    string IStorage.Name
    {
        get { return this.Name; }
    }

    public DirectoryEntry Entry
    {
        get { return this.m_entry; }
    }

    DirectoryEntry IStorageEntry.Entry
    {
        get { return this.Entry; }
    }

    /// <summary>
    /// Copies recursively: it creates a child storage named after the source, copies its streams,
    /// then calls CopyFrom on the new child for each nested storage.
    /// </summary>
    public void CopyFrom(IStorage source)
    {
        IStorage target = this.CreateStorage(source.Name);
        // The class id is copied only when the source is a StorageView, because only then can its
        // directory entry be reached.
        if (source is StorageView)
            (target as StorageView).GetStorage().Entry.SetClassId((source as StorageView).GetStorage().Entry.GetClassId());
        string[] streamNames = source.StreamNames;
        for (int index = 0; index < streamNames.Length; index++)
        {
            using (StorageStream stream = source.OpenStream(streamNames[index]))
                target.CopyStream(stream);
        }
        string[] storageNames = source.StorageNames;
        for (int index = 0; index < storageNames.Length; index++)
        {
            using (IStorage storage = source.OpenStorage(storageNames[index]))
                target.CopyFrom(storage);
        }
    }

    public void CopyStream(StorageStream source)
    {
        int index = 12;
        if (source == null)
            throw new ArgumentNullException(ColumnCollection.GetString("", index));
        // The target stream takes the source's name, so CreateStream throws if this storage
        // already has a child with that name.
        StorageStream target = this.CreateStream(source.GetName());
        byte[] buffer = new byte[32768];
        // The caller's read position is saved and restored. Copying starts from byte 0 so the
        // whole stream is copied whatever the current position is.
        long position = source.Position;
        source.Position = 0L;
        int count;
        // Copies in 32768-byte blocks until Read returns 0. The position is restored only if no
        // exception is thrown.
        while ((count = source.Read(buffer, 0, 32768)) > 0)
            target.Write(buffer, 0, count);
        source.Position = position;
    }
}
