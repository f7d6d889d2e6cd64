/*
 * LZW string table of up to 4096 codes, each stored as a prefix code, a final byte and its string
 * length. An open-addressed hash table maps prefix and byte pairs to codes for lookup while
 * encoding, and CopyString rebuilds a code's bytes by walking its prefixes backwards. Reset must
 * run before use, because it marks the hash slots empty and adds the root codes.
 */
#pragma warning disable

internal class LzwDictionary {
    private const int ReservedCodes = 2;
    private const short EmptySlot = -1;
    private const short NoPrefix = -1;
    private const int MaxBits = 12;
    private const int MaxCodes = 4096;
    private const short HashSize = 9973;
    private const short HashStep = 2039;
    private byte[] suffixes;
    private short[] prefixes;
    private short[] hashTable;
    private short nextCode;
    private int[] lengths;
    public LzwDictionary() {
        suffixes = new byte[MaxCodes];
        prefixes = new short[MaxCodes];
        lengths = new int[MaxCodes];
        hashTable = new short[HashSize];
    }

    public virtual int AddEntry(short prefix, byte suffix) {
        if (nextCode >= MaxCodes)
            return 65535;
        int slot = ComputeHash(prefix, suffix);
        // HashSize is prime and larger than MaxCodes, so stepping by HashStep always reaches an
        // empty slot.
        while (hashTable[slot] != EmptySlot) {
            slot = (slot + HashStep) % HashSize;
        }
        hashTable[slot] = nextCode;
        suffixes[(int)nextCode] = suffix;
        if (prefix != NoPrefix) {
            prefixes[(int)nextCode] = prefix;
            // A code's length is its prefix's length plus one; CopyString relies on it to size its
            // output.
            lengths[(int)nextCode] = lengths[(int)prefix] + 1;
        } else {
            prefixes[(int)nextCode] = NoPrefix;
            lengths[(int)nextCode] = 1;
        }
        return nextCode++;
    }

    public virtual short FindCode(short prefix, byte suffix) {
        // A lone byte needs no lookup, because its root code is the byte value itself.
        if (prefix == NoPrefix)
            return (short)(suffix & 255);
        int slot = ComputeHash(prefix, suffix);
        short code;
        while ((code = hashTable[slot]) != EmptySlot) {
            if (prefixes[code] == prefix && suffixes[code] == suffix)
                return code;
            slot = (slot + HashStep) % HashSize;
        }
        return -1;
    }

    public virtual void Reset(int rootBits) {
        nextCode = 0;
        for (int i = 0; i < HashSize; i++) {
            hashTable[i] = EmptySlot;
        }
        // With rootBits 8 this adds 258 entries: codes 0 to 255 for the bytes, plus two codes that
        // LzwStream uses as its clear and end codes.
        int count = (1 << rootBits) + ReservedCodes;
        for (int j = 0; j < count; j++) {
            AddEntry(NoPrefix, (byte)j);
        }
    }

    public static int ComputeHash(short prefix, byte suffix) {
        // The cast to short can make the shifted byte negative, and the mask brings the result
        // back into 0..65535; for prefix 258 and byte 65, 16640 ^ 258 is 16898, which maps to slot
        // 6925.
        return (((short)(suffix << 8) ^ prefix) & 65535) % HashSize;
    }

    public virtual int CopyString(byte[] buffer, int offset, short code, int skip) {
        if (offset == -2 && skip == 1)
            skip = 0;
        if (code == NoPrefix)
            return 0;
        if (skip == lengths[(int)code])
            return 0;
        // Copies the code's bytes from index skip onward into buffer at offset, up to the space
        // left. The prefix walk yields the last byte first, so the tail that does not fit is
        // passed over first. For a 5-byte string with skip 1 and room for 2, it writes bytes 1 and
        // 2 and returns -2; a negative result means bytes remain.
        int remaining = lengths[(int)code] - skip;
        int space = buffer.Length - offset;
        int count = ((space <= remaining) ? space : remaining);
        int toSkip = remaining - count;
        int position = offset + count;
        while (position > offset && code != NoPrefix) {
            if (--toSkip < 0)
                buffer[--position] = suffixes[(int)code];
            code = prefixes[(int)code];
        }
        return (remaining <= count) ? count : -count;
    }
}
