/// <summary>
/// Three modes: Default is 0, Compatible is 1 and Strict is 2.
/// </summary>
internal enum Mode : int {
    Default = 0,
    Compatible = 1,
    Strict = 2,
}
