namespace WelriTec
{
    /// <summary>
    /// The values 0 to 9 are contiguous, so casts from stored integers stay in range.
    /// </summary>
    internal enum BackgroundFillType : int
    {
        Ok = 0,
        Warning = 1,
        Error = 2,
        Fatal = 3,
        Cancelled = 4,
        Pending = 5,
        Deferred = 6,
        Skipped = 7,
        Unknown = 8,
        Other = 9
    }
}
