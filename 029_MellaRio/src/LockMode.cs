// Code list held by no folder, named so by its callers: its reading-order codes are the file's (XF and
// extended-property reading order: 0 context, 1 left to right, 2 right to left, as WorkbookRecordParser and
// SheetRecordReader map them); Mode0..Mode2 are those numbers too; the other names (lock kinds) are distinct
// values of their own.
internal enum LockMode
{
    Context = 0,
    LeftToRight = 1,
    RightToLeft = 2,
    Default = 1000,
    Exclusive = 1001,
    Explicit = 1002,
    Full = 1003,
    Locked = 1004,
    Mode0 = 1005,
    Mode1 = 1006,
    Mode2 = 1007,
    None = 1008,
    Normal = 1009,
    Partial = 1010,
    Shared = 1011
}
