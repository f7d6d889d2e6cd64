internal partial class Limits
{
    /// <summary>
    /// Set to 50 by the static constructor before any Limits member is first used.
    /// </summary>
    static private int BufferLength;

    static Limits()
    {
        BufferLength = 50;
    }
}
