/// <summary>
/// Three members, 0 to 2. default(ObjectType) is Type0.
/// </summary>
internal enum ObjectType
{
    Type0 = 0,
    Type1 = 1,
    Type2 = 2,
    // object display, on the codes of the HideObj record (0x8D) RecordParser4.ParseRecord reads and SheetSerializer writes (0 show all, 1 placeholders, 2 hide all)
    ShowAll = Type0,
    ShowPlaceholders = Type1,
    HideAll = Type2,
    // compound file directory entry types ([MS-CFB] 2.6.1 Object Type: 0 unknown/unallocated, 1 storage, 2 stream, 5 root storage)
    empty = 0,
    storage = 1,
    stream = 2,
    root_storage = 5,
    // the callers' other name: no number of theirs reaches a file; a fresh value
    xcp = 6
}
