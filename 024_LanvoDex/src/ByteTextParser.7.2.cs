internal partial class ByteTextParser
{
    private static int bufferSize;

    static ByteTextParser()
    {
        bufferSize = 50;
    }
}
