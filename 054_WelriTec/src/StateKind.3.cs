/// <summary>
/// States Off 0 and On 1, while Mixed and Indeterminate share the value 2.
/// </summary>
internal enum StateKind : int {
    Off = 0,
    On = 1,
    Mixed = 2,
    Indeterminate = 2,
}
