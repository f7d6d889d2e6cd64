/// <summary>
/// Four placements numbered 0 to 3, with Inline as the zero value.
/// </summary>
internal enum Placement : int {
    Inline = 0,
    Before = 1,
    After = 2,
    Floating = 3,
}
