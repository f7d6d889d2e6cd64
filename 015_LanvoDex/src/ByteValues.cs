/// <summary>
/// Returns one-byte arrays holding 0 through 8, with second getters for 1 and 0, and a four-byte
/// array of 0xFF bytes; each call allocates a new array, so changing a result never affects later
/// calls.
/// </summary>
internal struct ByteValues
{
    internal byte[] ZeroByte()
    {
        // A new byte array is zero-filled, so this yields { 0 }.
        byte[] array = new byte[1];
        return array;
    }

    internal byte[] ByteOne()
    {
        return new byte[1] { 1 };
    }

    internal byte[] ByteTwo()
    {
        return new byte[1] { 2 };
    }

    internal byte[] ByteThree()
    {
        return new byte[1] { 3 };
    }

    internal byte[] ByteFour()
    {
        return new byte[1] { 4 };
    }

    internal byte[] ByteFive()
    {
        return new byte[1] { 5 };
    }

    internal byte[] ByteSix()
    {
        return new byte[1] { 6 };
    }

    internal byte[] ByteSeven()
    {
        return new byte[1] { 7 };
    }

    internal byte[] ByteEight()
    {
        return new byte[1] { 8 };
    }

    internal byte[] ByteOneAlt()
    {
        return new byte[1] { 1 };
    }

    internal byte[] ZeroByteAlt()
    {
        return new byte[1] { 0 };
    }

    internal byte[] AllOnesUInt()
    {
        return new byte[4] { 255, 255, 255, 255 };
    }
}
