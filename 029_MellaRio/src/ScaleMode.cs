internal enum ScaleMode : int
{
    /// <summary>
    /// This enum has three codes, 0 to 2.
    /// </summary>
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2
}
