/// <summary>
/// Computes an MD5 hash over byte arrays incrementally, through an Md5Session. WrapInput creates a
/// session with the digest words loaded; UpdateHash then buffers input into a 64-byte block held as
/// 16 little-endian words, running the 64-step Transform on each full block and keeping a 64-bit
/// bit count; ComputeHash writes the four digest words to the output and reloads them. Null
/// arguments, a wrong algorithm or a too-small output are reported through HyperlinkKind codes
/// rather than exceptions.
/// </summary>
internal class Md5Hasher2
{
    private Md5Hasher2() { }

    public static Md5Session WrapInput(HashKind prev)
    {
        // Only HashKind.MD5 gets a session; any other value returns null.
        return ((prev == HashKind.MD5) ? CreateSession() : null);
    }

    /// <summary>
    /// Returns ERR_NULL_ARGUMENT for a null session or null data; the algorithm is checked only
    /// when data is non-null.
    /// </summary>
    public static HyperlinkKind UpdateHash(Md5Session session, byte[] data, uint offset, uint length)
    {
        if (session == null)
            return HyperlinkKind.ERR_NULL_ARGUMENT;

        if (data != default(byte[]))
        {
            if (session.Info.Algorithm != HashKind.MD5)
                return HyperlinkKind.ERR_UNSUPPORTED_ALGORITHM;

            Md5State md5 = session.Context;
            // The bit count is a 64-bit value split in two: length<<3 adds to the low half, a
            // result below the old low value carries one, and length>>29 adds the bits the shift
            // pushed out; e.g. length 0x20000000 leaves low unchanged and adds 1 to high.
            uint bitCount = md5.BitCountLow + (length << 3);
            if (bitCount < md5.BitCountLow)
                ++md5.BitCountHigh;
            md5.BitCountHigh += length >> 29;
            md5.BitCountLow = bitCount;

            // hlength is the room left in the current block; input smaller than that is only
            // buffered, with no Transform.
            uint hlength = 64 - md5.Used;
            uint index = md5.Used;
            if (length < hlength)
            {
                ByteHelper.CopyBytesToWords(md5.Words, index, data, offset, length);
                md5.Used += length;
                return HyperlinkKind.SUCCESS;
            }
            // Otherwise the partial block is topped up and hashed first, then whole 64-byte blocks
            // go straight through Words; e.g. Used 60 and length 10 copy 4 bytes, transform, then
            // buffer the last 6 with Used set to 6.
            ByteHelper.CopyBytesToWords(md5.Words, index, data, offset, hlength);
            offset += hlength;
            length -= hlength;
            Transform(md5);
            md5.Used = 0;
            while (length >= 64)
            {
                ByteHelper.CopyBytesToWords(md5.Words, 0, data, offset, 64);
                offset += 64;
                length -= 64;
                Transform(md5);
            }
            // The tail of fewer than 64 bytes starts a new block at byte 0 and stays unhashed
            // until later input fills it.
            ByteHelper.CopyBytesToWords(md5.Words, 0, data, offset, length);
            md5.Used = length;
            return HyperlinkKind.SUCCESS;
        }

        return HyperlinkKind.ERR_NULL_ARGUMENT;
    }

    /// <summary>
    /// output_size must be at least the session's 16-byte digest length; the four digest words go
    /// out as 16 little-endian bytes.
    /// </summary>
    public static HyperlinkKind ComputeHash(Md5Session session, byte[] output, uint output_size)
    {
        if (session != null)
        {
            if (output != default(byte[]))
            {
                if (session.Info.Algorithm != HashKind.MD5)
                    return HyperlinkKind.ERR_UNSUPPORTED_ALGORITHM;

                if (session.Info.Length <= output_size)
                {
                    uint off = 0;
                    WriteWord(session.Context.DigestA, output, ref off);
                    WriteWord(session.Context.DigestB, output, ref off);
                    WriteWord(session.Context.DigestC, output, ref off);
                    WriteWord(session.Context.DigestD, output, ref off);
                    // Only the four digest words are reloaded here; the buffered bytes and bit
                    // count keep their values.
                    ResetState(session.Context);
                    return HyperlinkKind.SUCCESS;
                }
                return HyperlinkKind.ERR_INVALID_LENGTH;
            }
            return HyperlinkKind.ERR_NULL_ARGUMENT;
        }
        return HyperlinkKind.ERR_NULL_ARGUMENT;
    }

    /// <summary>
    /// Runs the 64-step compression on the 16 words in state.Words: four rounds of 16 steps, each
    /// round with its own mixing function, word order, rotation amounts and per-step constants,
    /// while the four working variables rotate roles.
    /// </summary>
    private static void Transform(Md5State state)
    {
        uint a = state.DigestA, b = state.DigestB, c = state.DigestC, d = state.DigestD;
        uint[] x = state.Words;

        // Each step changes its first argument in place through ref, so the order a,b,c,d then
        // d,a,b,c shifts which variable is updated next.
        FF(ref a, ref b, ref c, ref d, ref x[0], 7, 3614090360l);
        FF(ref d, ref a, ref b, ref c, ref x[1], 12, 3905402710l);
        FF(ref c, ref d, ref a, ref b, ref x[2], 17, 606105819l);
        FF(ref b, ref c, ref d, ref a, ref x[3], 22, 3250441966l);
        FF(ref a, ref b, ref c, ref d, ref x[4], 7, 4118548399l);
        FF(ref d, ref a, ref b, ref c, ref x[5], 12, 1200080426l);
        FF(ref c, ref d, ref a, ref b, ref x[6], 17, 2821735955l);
        FF(ref b, ref c, ref d, ref a, ref x[7], 22, 4249261313l);
        FF(ref a, ref b, ref c, ref d, ref x[8], 7, 1770035416l);
        FF(ref d, ref a, ref b, ref c, ref x[9], 12, 2336552879l);
        FF(ref c, ref d, ref a, ref b, ref x[10], 17, 4294925233l);
        FF(ref b, ref c, ref d, ref a, ref x[11], 22, 2304563134l);
        FF(ref a, ref b, ref c, ref d, ref x[12], 7, 1804603682l);
        FF(ref d, ref a, ref b, ref c, ref x[13], 12, 4254626195l);
        FF(ref c, ref d, ref a, ref b, ref x[14], 17, 2792965006l);
        FF(ref b, ref c, ref d, ref a, ref x[15], 22, 1236535329l);

        GG(ref a, ref b, ref c, ref d, ref x[1], 5, 4129170786l);
        GG(ref d, ref a, ref b, ref c, ref x[6], 9, 3225465664l);
        GG(ref c, ref d, ref a, ref b, ref x[11], 14, 643717713l);
        GG(ref b, ref c, ref d, ref a, ref x[0], 20, 3921069994l);
        GG(ref a, ref b, ref c, ref d, ref x[5], 5, 3593408605l);
        GG(ref d, ref a, ref b, ref c, ref x[10], 9, 38016083l);
        GG(ref c, ref d, ref a, ref b, ref x[15], 14, 3634488961l);
        GG(ref b, ref c, ref d, ref a, ref x[4], 20, 3889429448l);
        GG(ref a, ref b, ref c, ref d, ref x[9], 5, 568446438l);
        GG(ref d, ref a, ref b, ref c, ref x[14], 9, 3275163606l);
        GG(ref c, ref d, ref a, ref b, ref x[3], 14, 4107603335l);
        GG(ref b, ref c, ref d, ref a, ref x[8], 20, 1163531501l);
        GG(ref a, ref b, ref c, ref d, ref x[13], 5, 2850285829l);
        GG(ref d, ref a, ref b, ref c, ref x[2], 9, 4243563512l);
        GG(ref c, ref d, ref a, ref b, ref x[7], 14, 1735328473l);
        GG(ref b, ref c, ref d, ref a, ref x[12], 20, 2368359562l);

        HH(ref a, ref b, ref c, ref d, ref x[5], 4, 4294588738l);
        HH(ref d, ref a, ref b, ref c, ref x[8], 11, 2272392833l);
        HH(ref c, ref d, ref a, ref b, ref x[11], 16, 1839030562l);
        HH(ref b, ref c, ref d, ref a, ref x[14], 23, 4259657740l);
        HH(ref a, ref b, ref c, ref d, ref x[1], 4, 2763975236l);
        HH(ref d, ref a, ref b, ref c, ref x[4], 11, 1272893353l);
        HH(ref c, ref d, ref a, ref b, ref x[7], 16, 4139469664l);
        HH(ref b, ref c, ref d, ref a, ref x[10], 23, 3200236656l);
        HH(ref a, ref b, ref c, ref d, ref x[13], 4, 681279174l);
        HH(ref d, ref a, ref b, ref c, ref x[0], 11, 3936430074l);
        HH(ref c, ref d, ref a, ref b, ref x[3], 16, 3572445317l);
        HH(ref b, ref c, ref d, ref a, ref x[6], 23, 76029189l);
        HH(ref a, ref b, ref c, ref d, ref x[9], 4, 3654602809l);
        HH(ref d, ref a, ref b, ref c, ref x[12], 11, 3873151461l);
        HH(ref c, ref d, ref a, ref b, ref x[15], 16, 530742520l);
        HH(ref b, ref c, ref d, ref a, ref x[2], 23, 3299628645l);

        II(ref a, ref b, ref c, ref d, ref x[0], 6, 4096336452l);
        II(ref d, ref a, ref b, ref c, ref x[7], 10, 1126891415l);
        II(ref c, ref d, ref a, ref b, ref x[14], 15, 2878612391l);
        II(ref b, ref c, ref d, ref a, ref x[5], 21, 4237533241l);
        II(ref a, ref b, ref c, ref d, ref x[12], 6, 1700485571l);
        II(ref d, ref a, ref b, ref c, ref x[3], 10, 2399980690l);
        II(ref c, ref d, ref a, ref b, ref x[10], 15, 4293915773l);
        II(ref b, ref c, ref d, ref a, ref x[1], 21, 2240044497l);
        II(ref a, ref b, ref c, ref d, ref x[8], 6, 1873313359l);
        II(ref d, ref a, ref b, ref c, ref x[15], 10, 4264355552l);
        II(ref c, ref d, ref a, ref b, ref x[6], 15, 2734768916l);
        II(ref b, ref c, ref d, ref a, ref x[13], 21, 1309151649l);
        II(ref a, ref b, ref c, ref d, ref x[4], 6, 4149444226l);
        II(ref d, ref a, ref b, ref c, ref x[11], 10, 3174756917l);
        II(ref c, ref d, ref a, ref b, ref x[2], 15, 718787259l);
        II(ref b, ref c, ref d, ref a, ref x[9], 21, 3951481745l);

        // The block's result is added to the running digest words, with uint addition wrapping
        // modulo 2^32.
        state.DigestA += a;
        state.DigestB += b;
        state.DigestC += c;
        state.DigestD += d;
    }

    /// <summary>
    /// Digest length 16 is the size ComputeHash checks output_size against.
    /// </summary>
    private static Md5Session CreateSession()
    {
        Md5Session session = new Md5Session();
        session.Info.Algorithm = HashKind.MD5;
        session.Info.Length = 16;

        ResetState(session.Context);

        return session;
    }

    /// <summary>
    /// Loads the fixed MD5 starting values into the four digest words.
    /// </summary>
    private static void ResetState(Md5State md5)
    {
        md5.DigestA = 0x67452301;
        md5.DigestB = 0xefcdab89;
        md5.DigestC = 0x98badcfe;
        md5.DigestD = 0x10325476;
    }

    /// <summary>
    /// Bitwise select: each bit comes from y where x is 1 and from z where x is 0.
    /// </summary>
    private static uint F(uint x, uint y, uint z)
    {
        return (((y ^ z) & x) ^ z);
    }

    /// <summary>
    /// Bitwise select keyed on z: each bit comes from x where z is 1 and from y where z is 0.
    /// </summary>
    private static uint G(uint x, uint y, uint z)
    {
        return (((x ^ y) & z) ^ y);
    }

    private static uint H(uint x, uint y, uint z)
    {
        return (x ^ y ^ z);
    }

    private static uint I(uint x, uint y, uint z)
    {
        return ((x | ~z) ^ y);
    }

    /// <summary>
    /// Callers pass shifts from 4 to 23, so both shift amounts stay within 1–31.
    /// </summary>
    private static uint RotateLeft(uint value, int shift)
    {
        return ((value << shift) | (value >> (32 - shift)));
    }

    /// <summary>
    /// One step: add the message word, the constant and F of the other three, rotate left by s,
    /// then add b; the long constant is cast to uint, and every constant passed fits in 32 bits.
    /// </summary>
    private static void FF(ref uint a, ref uint b, ref uint c, ref uint d, ref uint x, int s, long ac)
    {
        a += x + (uint)ac + F(b, c, d);
        a = RotateLeft(a, s);
        a += b;
    }

    /// <summary>
    /// Same step as FF with G as the mixing function; HH and II differ only in using H and I.
    /// </summary>
    private static void GG(ref uint a, ref uint b, ref uint c, ref uint d, ref uint x, int s, long ac)
    {
        a += x + (uint)ac + G(b, c, d);
        a = RotateLeft(a, s);
        a += b;
    }

    private static void HH(ref uint a, ref uint b, ref uint c, ref uint d, ref uint x, int s, long ac)
    {
        a += x + (uint)ac + H(b, c, d);
        a = RotateLeft(a, s);
        a += b;
    }

    private static void II(ref uint a, ref uint b, ref uint c, ref uint d, ref uint x, int s, long ac)
    {
        a += x + (uint)ac + I(b, c, d);
        a = RotateLeft(a, s);
        a += b;
    }

    /// <summary>
    /// Writes value least significant byte first and advances index by 4, so four calls fill bytes
    /// 0–15.
    /// </summary>
    private static void WriteWord(uint value, byte[] dest, ref uint index)
    {
        dest[index++] = (byte)(value & 0x000000ff);
        dest[index++] = (byte)((value & 0x0000ff00) >> 8);
        dest[index++] = (byte)((value & 0x00ff0000) >> 16);
        dest[index++] = (byte)((value & 0xff000000) >> 24);
    }
}
