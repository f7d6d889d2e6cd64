/// <summary>
/// Lifecycle phases: Initial 0, Started 1, Finished 2 and Aborted 3.
/// </summary>
internal enum Phase : int {
    Initial = 0,
    Started = 1,
    Finished = 2,
    Aborted = 3,
}
