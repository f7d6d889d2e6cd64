/// <summary>
/// Computes a 16-byte digest of a byte range. Input is buffered into 64-byte blocks, and each block
/// is mixed into four 32-bit state words by three passes of 16 steps. ComputeHashRange feeds the
/// data through HashCore and then HashFinal. HashCore keeps any partial block in buffer and the
/// running bit length in count, and Transform decodes each block into block and updates state.
/// HashFinal pads, appends the length, writes digest and resets the fields, so one instance can
/// hash many inputs in sequence. The array it returns is the shared digest field.
/// </summary>
internal class Md5Hasher
{
    private const byte S11 = 3;

    private const byte S12 = 7;

    private const byte S13 = 11;

    private const byte S14 = 19;

    private const byte S21 = 3;

    private const byte S22 = 5;

    private const byte S23 = 9;

    private const byte S24 = 13;

    private const byte S31 = 3;

    private const byte S32 = 9;

    private const byte S33 = 11;

    private const byte S34 = 15;

    /// <summary>
    /// Holds the bytes of the current partial 64-byte block between HashCore calls.
    /// </summary>
    private readonly byte[] buffer;

    /// <summary>
    /// Total input length in bits as one 64-bit value: low word in count[0], high word in count[1].
    /// </summary>
    private readonly uint[] count;

    /// <summary>
    /// Reused for every result, so a later hash rewrites the bytes an earlier caller got back.
    /// </summary>
    private readonly byte[] digest;

    private readonly uint[] state;

    /// <summary>
    /// Scratch space for the 16 little-endian words of the block that Transform is mixing.
    /// </summary>
    private readonly uint[] block;

    public Md5Hasher()
    {
        state = new uint[4];
        count = new uint[2];
        buffer = new byte[64];
        digest = new byte[16];
        block = new uint[16];
        Initialize();
    }

    public byte[] ComputeHash(byte[] data)
    {
        return ComputeHashRange(data, 0, data.Length);
    }

    public byte[] ComputeHashRange(byte[] data, int offset, int length)
    {
        HashCore(data, offset, length);
        return HashFinal();
    }

    /// <summary>
    /// Called by the constructor and after every HashFinal, so each digest starts from the same
    /// state.
    /// </summary>
    private void Initialize()
    {
        count[0] = 0u;
        count[1] = 0u;
        state[0] = 1732584193u;
        state[1] = 4023233417u;
        state[2] = 2562383102u;
        state[3] = 271733878u;
        System.Array.Clear((System.Array)buffer, 0, 64);
        System.Array.Clear((System.Array)block, 0, 16);
    }

    protected void HashCore(byte[] data, int offset, int length)
    {
        // Bytes already waiting in buffer, which is the bit count / 8 mod 64; after 70 bytes, 560
        // >> 3 = 70 and 70 & 63 = 6.
        int index = (int)(count[0] >> 3 & 63u);
        count[0] += (uint)(length << 3);
        // If the low word wrapped, its new value is smaller than the amount just added, so one
        // carries into the high word.
        if ((long)(ulong)count[0] < length << 3)
        {
            count[1]++;
        }
        // Adds the top bits of length * 8 that do not fit in the low word.
        count[1] += (uint)(length >> 29);
        int partLength = 64 - index;
        int position;
        // Enough input to complete the buffered block: fill and transform it, then transform whole
        // blocks straight from data. With index 6 and length 200, the buffer takes 58 bytes,
        // blocks start at 58 and 122, and 14 bytes remain.
        if (length >= partLength)
        {
            System.Array.Copy((System.Array)data, offset, (System.Array)buffer, index, partLength);
            Transform(state, buffer, 0);
            position = partLength;
            for (; position + 63 < length; position += 64)
            {
                Transform(state, data, offset + position);
            }
            index = 0;
        }
        else
        {
            position = 0;
        }
        // The leftover tail, shorter than 64 bytes, waits in buffer for the next call or for
        // HashFinal.
        System.Array.Copy((System.Array)data, offset + position, (System.Array)buffer, index, length - position);
    }

    protected byte[] HashFinal()
    {
        byte[] bits = new byte[8];
        // The length is captured before padding, because the padding's own HashCore call raises
        // count.
        Encode(bits, count);
        uint index = count[0] >> 3 & 63u;
        uint paddingLength;
        // Padding brings the buffered length to 56 mod 64, leaving room for 8 length bytes; index
        // 10 needs 46 bytes, index 60 needs 60.
        if (index < 56u)
        {
            paddingLength = 56u - index;
        }
        else
        {
            paddingLength = 120u - index;
        }
        HashCore(CreatePadding((int)paddingLength), 0, (int)paddingLength);
        // These 8 bytes complete the last block and trigger its Transform.
        HashCore(bits, 0, 8);
        Encode(digest, state);
        Initialize();
        return digest;
    }

    /// <summary>
    /// The padding is a 0x80 byte followed by zeros; HashFinal always asks for 1 to 64 bytes.
    /// </summary>
    private byte[] CreatePadding(int length)
    {
        if (length > 0)
        {
            byte[] padding = new byte[length];
            padding[0] = 128;
            return padding;
        }
        return null;
    }

    /// <summary>
    /// Bitwise choice: takes y's bit where x is set and z's bit elsewhere.
    /// </summary>
    private uint F(uint x, uint y, uint z)
    {
        return (x & y) | (~x & z);
    }

    /// <summary>
    /// Bitwise majority of the three inputs.
    /// </summary>
    private uint G(uint x, uint y, uint z)
    {
        return (x & y) | (x & z) | (y & z);
    }

    private uint H(uint x, uint y, uint z)
    {
        return x ^ y ^ z;
    }

    private uint RotateLeft(uint value, byte shift)
    {
        return (value << shift) | (value >> 32 - shift);
    }

    /// <summary>
    /// Each step adds the mixing function, the message word and any pass constant to a, relying on
    /// uint wrap-around, and then rotates the sum.
    /// </summary>
    private void Round1(ref uint a, uint b, uint c, uint d, uint x, byte shift)
    {
        a = a + (F(b, c, d) + x);
        a = RotateLeft(a, shift);
    }

    private void Round2(ref uint a, uint b, uint c, uint d, uint x, byte shift)
    {
        a = a + (G(b, c, d) + x + 1518500249u);
        a = RotateLeft(a, shift);
    }

    private void Round3(ref uint a, uint b, uint c, uint d, uint x, byte shift)
    {
        a = a + (H(b, c, d) + x + 1859775393u);
        a = RotateLeft(a, shift);
    }

    /// <summary>
    /// Writes words little-endian; the loop is driven by output.Length, so 8 bytes use two words
    /// and 16 bytes use four.
    /// </summary>
    private void Encode(byte[] output, uint[] input)
    {
        int i = 0;
        int j = 0;
        while (j < output.Length)
        {
            output[j] = (byte)input[i];
            output[j + 1] = (byte)(input[i] >> 8);
            output[j + 2] = (byte)(input[i] >> 16);
            output[j + 3] = (byte)(input[i] >> 24);
            i++;
            j += 4;
        }
    }

    /// <summary>
    /// Reads output.Length words, which is 64 bytes from offset for block, so the input must hold
    /// that many bytes past offset.
    /// </summary>
    private void Decode(uint[] output, byte[] input, int offset)
    {
        int i = 0;
        for (int j = offset; i < output.Length; j += 4)
        {
            output[i] = (uint)(input[j] | (input[j + 1] << 8) | (input[j + 2] << 16) | (input[j + 3] << 24));
            i++;
        }
    }

    /// <summary>
    /// The four working words trade roles at each step. Pass one takes words in order, pass two by
    /// column (0,4,8,12,1,…), and pass three in the order 0,8,4,12,2,10,…. The results are added
    /// back into hashState.
    /// </summary>
    private void Transform(uint[] hashState, byte[] input, int offset)
    {
        uint a = hashState[0];
        uint b = hashState[1];
        uint c = hashState[2];
        uint d = hashState[3];
        Decode(block, input, offset);
        Round1(ref a, b, c, d, block[0], 3);
        Round1(ref d, a, b, c, block[1], 7);
        Round1(ref c, d, a, b, block[2], 11);
        Round1(ref b, c, d, a, block[3], 19);
        Round1(ref a, b, c, d, block[4], 3);
        Round1(ref d, a, b, c, block[5], 7);
        Round1(ref c, d, a, b, block[6], 11);
        Round1(ref b, c, d, a, block[7], 19);
        Round1(ref a, b, c, d, block[8], 3);
        Round1(ref d, a, b, c, block[9], 7);
        Round1(ref c, d, a, b, block[10], 11);
        Round1(ref b, c, d, a, block[11], 19);
        Round1(ref a, b, c, d, block[12], 3);
        Round1(ref d, a, b, c, block[13], 7);
        Round1(ref c, d, a, b, block[14], 11);
        Round1(ref b, c, d, a, block[15], 19);
        Round2(ref a, b, c, d, block[0], 3);
        Round2(ref d, a, b, c, block[4], 5);
        Round2(ref c, d, a, b, block[8], 9);
        Round2(ref b, c, d, a, block[12], 13);
        Round2(ref a, b, c, d, block[1], 3);
        Round2(ref d, a, b, c, block[5], 5);
        Round2(ref c, d, a, b, block[9], 9);
        Round2(ref b, c, d, a, block[13], 13);
        Round2(ref a, b, c, d, block[2], 3);
        Round2(ref d, a, b, c, block[6], 5);
        Round2(ref c, d, a, b, block[10], 9);
        Round2(ref b, c, d, a, block[14], 13);
        Round2(ref a, b, c, d, block[3], 3);
        Round2(ref d, a, b, c, block[7], 5);
        Round2(ref c, d, a, b, block[11], 9);
        Round2(ref b, c, d, a, block[15], 13);
        Round3(ref a, b, c, d, block[0], 3);
        Round3(ref d, a, b, c, block[8], 9);
        Round3(ref c, d, a, b, block[4], 11);
        Round3(ref b, c, d, a, block[12], 15);
        Round3(ref a, b, c, d, block[2], 3);
        Round3(ref d, a, b, c, block[10], 9);
        Round3(ref c, d, a, b, block[6], 11);
        Round3(ref b, c, d, a, block[14], 15);
        Round3(ref a, b, c, d, block[1], 3);
        Round3(ref d, a, b, c, block[9], 9);
        Round3(ref c, d, a, b, block[5], 11);
        Round3(ref b, c, d, a, block[13], 15);
        Round3(ref a, b, c, d, block[3], 3);
        Round3(ref d, a, b, c, block[11], 9);
        Round3(ref c, d, a, b, block[7], 11);
        Round3(ref b, c, d, a, block[15], 15);
        hashState[0] += a;
        hashState[1] += b;
        hashState[2] += c;
        hashState[3] += d;
    }
}
