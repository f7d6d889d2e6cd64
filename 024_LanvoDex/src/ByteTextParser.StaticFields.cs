internal partial class ByteTextParser
{
    /// <summary>
    /// Static, so every instance shares it; starts at zero.
    /// </summary>
    private static int bufferSize;
    /// <summary>
    /// Has no initializer, so it stays null until assigned.
    /// </summary>
    private static System.Collections.Generic.List<string> PendingNames;
}
