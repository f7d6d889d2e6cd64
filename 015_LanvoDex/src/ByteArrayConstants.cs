/// <summary>
/// Each method returns a newly allocated byte array, so a caller can change the result without
/// affecting later calls. Most return one byte holding the number in the method name; GetZeroBytes
/// and GetEmptyBuffer return a single 0, GetOneTag a single 1, and GetMaxUInt four bytes of 255.
/// </summary>
internal struct ByteArrayConstants
{
    internal byte[] GetZeroBytes()
    {
        return new byte[1];
    }
    internal byte[] GetOneByte()
    {
        return new byte[] { 1 };
    }
    internal byte[] GetTwoByte()
    {
        return new byte[] { 2 };
    }
    internal byte[] GetThreeByte()
    {
        return new byte[] { 3 };
    }
    internal byte[] GetFourByte()
    {
        return new byte[] { 4 };
    }
    internal byte[] GetFiveByte()
    {
        return new byte[] { 5 };
    }
    internal byte[] GetSixByte()
    {
        return new byte[] { 6 };
    }
    internal byte[] GetSevenByte()
    {
        return new byte[] { 7 };
    }
    internal byte[] GetEightByte()
    {
        return new byte[] { 8 };
    }
    internal byte[] GetOneTag()
    {
        return new byte[] { 1 };
    }
    internal byte[] GetEmptyBuffer()
    {
        return new byte[1];
    }
    internal byte[] GetMaxUInt()
    {
        return new byte[] { 255, 255, 255, 255 };
    }
}
