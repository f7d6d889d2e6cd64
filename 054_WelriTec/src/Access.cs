/// <summary>
/// Flags for read and write access; ReadWrite is Read|Write, value 3.
/// </summary>
[System.Flags]
internal enum Access : int {
    None = 0,
    Read = 1,
    Write = 2,
    ReadWrite = 3,
}
