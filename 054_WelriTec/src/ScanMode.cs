/// <summary>
/// Scan directions: Forward 0, Backward 1, or Both 2.
/// </summary>
internal enum ScanMode : int {
    Forward = 0,
    Backward = 1,
    Both = 2,
}
