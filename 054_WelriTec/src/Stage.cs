/// <summary>
/// Stages in order: Initial 0, Prepared 1, Processed 2 and Done 3.
/// </summary>
internal enum Stage : int {
    Initial = 0,
    Prepared = 1,
    Processed = 2,
    Done = 3,
}
