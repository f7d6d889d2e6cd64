internal partial class ContentStreamReader
{
    private static int BufferSize;

    /// <summary>
    /// Runs once before the type is first used, so BufferSize starts at 50.
    /// </summary>
    static ContentStreamReader()
    {
        BufferSize = 50;
    }
}
