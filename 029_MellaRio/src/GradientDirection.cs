internal enum GradientDirection : int
{
    /// <summary>
    /// This enum has two codes, 0 and 1.
    /// </summary>
    Direction0 = 0,
    Direction1 = 1
}
