internal partial class InstanceHolder
{
    /// <summary>
    /// One reference shared by every instance; null until assigned.
    /// </summary>
    static InstanceHolder Instance;
    /// <summary>
    /// Each instance has its own stream, null until assigned.
    /// </summary>
    System.IO.MemoryStream buffer;
}
