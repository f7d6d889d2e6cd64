/// <summary>
/// Hands out small fixed byte arrays: one-byte arrays holding 0 through 8, and a four-byte array of
/// 255s. Every call allocates a new array, so a caller can change its copy without affecting
/// others, and the fieldless struct needs no call order.
/// </summary>
internal struct ConstantBytes {
    internal byte[] GetZeroBuffer()
    {
        // The loop returns on its first pass, and new byte[1] is zero-filled, so the result is { 0
        // }.
        while (true) {
            byte[] a = new byte[1];
            return a;
        }
    }

    internal byte[] GetByteOne() =>
        new byte[] { 1 };

    internal byte[] GetByteTwo()
    {
        while (true)
            return new byte[] { 2 };
    }

    internal byte[] GetByteThree()
    {
        while (true)
            return new byte[] { 3 };
    }

    internal byte[] GetByteFour()
    {
        while (true)
            return new byte[] { 4 };
    }

    internal byte[] GetByteFive()
    {
        while (true)
            return new byte[] { 5 };
    }

    internal byte[] GetByteSix()
    {
        while (true)
            return new byte[] { 6, };
    }

    internal byte[] GetByteSeven()
    {
        while (true)
            return new byte[] { 7 };
    }

    internal byte[] GetByteEight()
    {
        while (true)
            return new byte[] { 8 };
    }

    internal byte[] GetSingleByteOne()
    {
        while (true)
            return new byte[] { 1 };
    }

    internal byte[] GetZeroBufferAlt()
    {
        while (true) {
            byte[] a = new byte[1];
            return a;
        }
    }

    internal byte[] GetMaxUInt32Bytes()
    {
        while (true) {
            // All four bytes are 255, so they read as uint.MaxValue in either byte order.
            return new byte[]
            { 255, 255, 255, 255 };
        }
    }
}
