namespace WelriTec
{
    /// <summary>
    /// The states 0 to 7 are contiguous. Faulted, the highest value, is 7.
    /// </summary>
    internal enum Codec : int
    {
        Idle = 0,
        Starting = 1,
        Running = 2,
        Paused = 3,
        Resuming = 4,
        Stopping = 5,
        Stopped = 6,
        Faulted = 7
    }
}
