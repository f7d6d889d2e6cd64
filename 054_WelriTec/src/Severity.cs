/// <summary>
/// Seven severities rising from None 0 to Fatal 6, so they compare numerically.
/// </summary>
internal enum Severity : int {
    None = 0,
    Trace = 1,
    Debug = 2,
    Info = 3,
    Warning = 4,
    Error = 5,
    Fatal = 6,
}
