/// <summary>
/// Six directions numbered 0 to 5, with None as -1.
/// </summary>
internal enum Direction : int {
    None = -1,
    Direction0 = 0,
    Direction1 = 1,
    Direction2 = 2,
    Direction3 = 3,
    Direction4 = 4,
    Direction5 = 5,
}
