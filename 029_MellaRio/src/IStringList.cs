// Interface held by no folder: a storage of a compound file (its streams and sub-storages), written from the
// members its two implementations (StorageWrapper, EntryStorage) share and the callers use.
using System;

internal interface IStringList : IDisposable
{
    StorageStream OpenStream(string streamName);

    StorageStream CreateStream(string streamName);

    IStringList OpenStorage(string storageName);

    IStringList CreateStorage(string storageName);

    string Name { get; }

    string[] StreamNames { get; }

    string[] StorageNames { get; }

    void CopyTo(IStringList destination);

    bool ContainsStream(string streamName);

    bool Contains(string storageName);

    void Delete(string streamName);

    void Commit();

    void CopyStream(StorageStream stream);
}
