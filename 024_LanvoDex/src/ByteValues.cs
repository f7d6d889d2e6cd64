/// <summary>
/// Returns small byte arrays that each hold one fixed value, plus one four-byte array of 0xFF;
/// every call allocates a new array, so a caller may change its copy without affecting later
/// results.
/// </summary>
internal struct ByteValues
{
    internal byte[] ZeroByte()
    {
        return new byte[1];
    }

    internal byte[] OneByte()
    {
        return new byte[] { 1 };
    }

    internal byte[] TwoByte()
    {
        return new byte[] { 2 };
    }

    internal byte[] ThreeByte()
    {
        return new byte[] { 3 };
    }

    internal byte[] FourByte()
    {
        return new byte[] { 4 };
    }

    internal byte[] FiveByte()
    {
        return new byte[] { 5 };
    }

    internal byte[] SixByte()
    {
        return new byte[] { 6 };
    }

    internal byte[] SevenByte()
    {
        return new byte[] { 7 };
    }

    internal byte[] EightByte()
    {
        return new byte[] { 8 };
    }

    internal byte[] OneByteAlt()
    {
        return new byte[] { 1 };
    }

    /// <summary>
    /// Returns the same single zero byte as ZeroByte, just as OneByteAlt matches OneByte.
    /// </summary>
    internal byte[] ZeroByteAlt()
    {
        return new byte[1];
    }

    internal byte[] FourFFBytes()
    {
        return new byte[] { 255, 255, 255, 255 };
    }
}
