/// <summary>
/// Holds a byte buffer together with two single bytes
/// </summary>
internal class ByteBufferPair
{
    private byte firstByte;
    private byte secondByte;
    /// <summary>
    /// Starts as a zeroed 256-byte array; SetBuffer stores the caller's array reference itself, not
    /// a copy, so both sides see later changes, and null is accepted.
    /// </summary>
    private byte[] buffer = new byte[256];

    internal byte[] GetBuffer()
    {
        return buffer;
    }

    internal void SetBuffer(byte[] value)
    {
        // Compares references, not contents, so an equal array that is a different object is still
        // stored.
        if (buffer != value)
        {
            buffer = value;
        }
    }

    internal byte GetFirstByte()
    {
        return firstByte;
    }

    internal void SetFirstByte(byte value)
    {
        if (firstByte != value)
        {
            firstByte = value;
        }
    }

    internal byte GetSecondByte()
    {
        return secondByte;
    }

    internal void SetSecondByte(byte value)
    {
        if (secondByte != value)
        {
            secondByte = value;
        }
    }
}
