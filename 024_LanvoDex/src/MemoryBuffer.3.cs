internal partial class MemoryBuffer
{
    /// <summary>
    /// One static reference shared by every MemoryBuffer object.
    /// </summary>
    private static MemoryBuffer instance;
    /// <summary>
    /// Per-object stream, unlike the shared static field above.
    /// </summary>
    private System.IO.MemoryStream buffer;
}
