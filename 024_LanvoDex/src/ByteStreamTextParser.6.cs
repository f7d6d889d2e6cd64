partial class ByteStreamTextParser
{
    /// <summary>
    /// Set to 50 by the static constructor before first use of the class.
    /// </summary>
    static int defaultSize;
    static ByteStreamTextParser()
    {
        defaultSize = 50;
    }
}
