internal enum PageOrder : int
{
    /// <summary>
    /// This enum has two codes, 0 and 1.
    /// </summary>
    Order0 = 0,
    Order1 = 1
}
