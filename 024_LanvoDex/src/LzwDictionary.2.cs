/// <summary>
/// LZW codec.
/// </summary>
internal class LzwDictionary
{
    /// <summary>
    /// Codes added by Reset beyond the 2^codeLength single-byte entries; with codeLength 8, Reset
    /// fills codes 0 to 257.
    /// </summary>
    private const int ReservedCodeCount = 2;

    private const short NoPrefix = -1;

    private const short EmptySlot = -1;

    private const int MaxCodeBits = 12;

    private const int MaxCodes = 4096;

    /// <summary>
    /// Size of the open-addressing table that maps a hashed (prefix, suffix) pair to its code; a
    /// collision probes onward by HashStep modulo this size.
    /// </summary>
    private const short HashTableSize = 9973;

    private const short HashStep = 2039;

    private byte[] suffixes;

    private short[] prefixes;

    private short[] hashTable;

    private short nextCode;

    /// <summary>
    /// Byte length each code expands to, which lets GetString size its output without first walking
    /// the prefix chain.
    /// </summary>
    private int[] lengths;

    public LzwDictionary()
    {
        suffixes = new byte[MaxCodes];
        prefixes = new short[MaxCodes];
        lengths = new int[MaxCodes];
        hashTable = new short[HashTableSize];
    }

    public virtual int AddEntry(short prefix, byte suffix)
    {
        if (nextCode >= MaxCodes)
        {
            // Once all 4096 codes are used, nothing is stored and 65535 is returned in place of a
            // code.
            return 65535;
        }

        int hash = Hash(prefix, suffix);
        while (hashTable[hash] != EmptySlot)
        {
            hash = (hash + HashStep) % HashTableSize;
        }

        hashTable[hash] = nextCode;
        suffixes[nextCode] = suffix;
        if (prefix == NoPrefix)
        {
            prefixes[nextCode] = NoPrefix;
            lengths[nextCode] = 1;
        }
        else
        {
            prefixes[nextCode] = prefix;
            lengths[nextCode] = lengths[prefix] + 1;
        }

        return nextCode++;
    }

    public virtual short FindEntry(short prefix, byte suffix)
    {
        if (prefix == NoPrefix)
        {
            // Single bytes are not hashed: their code is the byte value, matching the order in
            // which Reset adds them.
            return (short)(suffix & 0xFF);
        }

        int hash = Hash(prefix, suffix);
        while (true)
        {
            int code = hashTable[hash];
            if (code == EmptySlot)
            {
                return -1;
            }

            if (prefixes[code] == prefix && suffixes[code] == suffix)
            {
                return (short)code;
            }

            hash = (hash + HashStep) % HashTableSize;
        }
    }

    public virtual void Reset(int codeLength)
    {
        nextCode = 0;
        for (int i = 0; i < HashTableSize; i++)
        {
            hashTable[i] = EmptySlot;
        }

        // The two reserved entries get suffixes (byte)256 and (byte)257, which wrap to 0 and 1,
        // but FindEntry never returns them.
        int count = (1 << codeLength) + ReservedCodeCount;
        for (int j = 0; j < count; j++)
        {
            AddEntry(NoPrefix, (byte)j);
        }
    }

    public static int Hash(short prefix, byte suffix)
    {
        // Masking with 0xFFFF keeps the result non-negative when the shifted suffix or the prefix
        // is negative; prefix 5, suffix 1 gives (256 ^ 5) % 9973 = 261.
        return (((short)(suffix << 8) ^ prefix) & 0xFFFF) % HashTableSize;
    }

    /// <summary>
    /// Writes the bytes of code into buffer at offset, leaving out the first skip bytes already
    /// written; returns the count written, negated when the buffer filled first so the caller can
    /// resume with a larger skip.
    /// </summary>
    public virtual int GetString(byte[] buffer, int offset, short code, int skip)
    {
        if (offset == -2 && skip == 1)
        {
            skip = 0;
        }

        if (code == NoPrefix || skip == lengths[code])
        {
            return 0;
        }

        int remaining = lengths[code] - skip;
        int available = buffer.Length - offset;
        int count;
        if (available <= remaining)
        {
            count = available;
        }
        else
        {
            count = remaining;
        }

        // The prefix chain yields bytes last to first, so trailing bytes that don't fit are passed
        // over: length 5, skip 0 and room 3 give toSkip 2, which writes bytes 1 to 3 and returns
        // -3.
        int toSkip = remaining - count;
        int position = offset + count;
        while (position > offset && code != NoPrefix)
        {
            if (--toSkip < 0)
            {
                buffer[--position] = suffixes[code];
            }

            code = prefixes[code];
        }

        if (remaining <= count)
        {
            return count;
        }

        return -count;
    }
}
