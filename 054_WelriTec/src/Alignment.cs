/// <summary>
/// Five alignments numbered 0 to 4; Left is 0, the value an unset field holds.
/// </summary>
internal enum Alignment : int {
    Left = 0,
    Center = 1,
    Right = 2,
    Justify = 3,
    Distribute = 4,
}
