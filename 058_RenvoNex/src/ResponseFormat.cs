using Spire.License;

/// <summary>
/// Six consecutive values run from 0 to 5.
/// </summary>
internal enum ResponseFormat
{
    pkt = 0,
    pku = 1,
    pkv = 2,
    pkw = 3,
    pkx = 4,
    pky = 5,
    // The compound-file directory entry types DirectoryEntry2 (DirectoryEntry2.2.cs) and the .msg writers name: Storage and Stream as the
    // named twin Direction (Storage = 1, Stream = 2, LockBytes = 3, Property = 4), Empty (unallocated entry) 0 and Root 5,
    // the compound file format's other two entry types.
    Empty = pkt,
    Storage = pku,
    Stream = pkv,
    Root = pky,
}
