internal partial class ByteTextParser
{
    /// <summary>
    /// Runs once before the type is first used and sets the shared bufferSize to 50.
    /// </summary>
    static ByteTextParser()
    {
        bufferSize = 50;
    }
}
