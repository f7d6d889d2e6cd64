/*
 * Runs the MD5 block compression over data fed in pieces and keeps partial blocks between calls.
 * BuildContext creates a context only for ByteSource.Md5. UpdateHash then adds bytes, tracks the
 * running bit count and calls Transform on each completed 64-byte block. ComputeHash writes the
 * four chaining words to the output and resets them. Every public entry point returns a HashStatus
 * instead of throwing on null or mismatched contexts.
 */
using System;

internal class Md5Hasher
    {
        private Md5Hasher() { }

        /// <summary>
        /// Returns null for any source other than ByteSource.Md5, so callers must check the result
        /// before passing it on.
        /// </summary>
        public static Md5Context BuildContext(ByteSource source)
            {
            ByteSource kind = source;
            Md5Context context = null;
            if (kind == ByteSource.Md5)
                context = Md5Hasher.CreateContext();
            return context;
            }

        /// <summary>
        /// Arguments are checked in order: context, data, algorithm. A zero length returns Success
        /// without touching the state.
        /// </summary>
        public static HashStatus UpdateHash(Md5Context context, byte[] data, uint offset, uint length)
            {
            Md5Context ctx = context;
            uint position = offset;
            if (ctx == null)
                {
                return HashStatus.NullArgument;
                }
            if (data == null)
                {
                return HashStatus.NullArgument;
                }
            if (ctx.Input.Source != ByteSource.Md5)
                {
                return HashStatus.BadAlgorithm;
                }
            if (length == 0)
                return HashStatus.Success;

            Md5State state = ctx.State;
            // Keeps a 64-bit bit count split over two words. length << 3 can wrap BitsLow, and the
            // wrap is detected because the sum comes out smaller than the old low word.
            uint bits = state.BitsLow + (length << 3);
            if (bits < state.BitsLow)
                state.BitsHigh++;
            // Adds the top three bits of length that the shift by 3 pushed out. For example, a
            // length of 0x20000000 makes length << 3 wrap to 0 and adds 1 here.
            state.BitsHigh += length >> (32 - 3);
            state.BitsLow = bits;

            // Count is the number of bytes already buffered from earlier calls. That partial block
            // must be topped up before whole blocks from data can be processed.
            if (state.Count != 0)
                {
                uint used = state.Count;
                uint free = 64 - state.Count;
                // If the new bytes don't fill the block, they are appended after the buffered ones
                // and no transform runs. For example, Count 10 with length 20 leaves Count at 30.
                if (length < free)
                    {
                    ArrayHelpers.CopyBytesToWords(state.Buffer, used, data, position, length);
                    state.Count += length;
                    return HashStatus.Success;
                    }
                ArrayHelpers.CopyBytesToWords(state.Buffer, used, data, position, free);
                position += free;
                length -= free;
                Md5Hasher.Transform(state);
                state.Count = 0;
                }
            // Whole 64-byte blocks are packed straight into the buffer and transformed one by one.
            // With Count 60 and length 74, 4 bytes complete the old block, one full block follows,
            // and 6 bytes remain.
            while (length >= 64)
                {
                ArrayHelpers.CopyBytesToWords(state.Buffer, 0, data, position, 64);

                position += 64;
                length -= 64;
                Md5Hasher.Transform(state);
                }

            // The tail of fewer than 64 bytes is stored for the next call. When the tail is empty,
            // nothing is copied and Count becomes 0.
            ArrayHelpers.CopyBytesToWords(state.Buffer, 0, data, position, length);
            state.Count = length;
            return HashStatus.Success;
            }
        /// <summary>
        /// Input.Length is set to 16 by CreateContext, so output must hold at least 16 bytes here,
        /// one per byte of the four state words.
        /// </summary>
        public static HashStatus ComputeHash(Md5Context context, byte[] output, uint outputLength)
            {
            Md5Context ctx = context; uint offset = 0;
            if (ctx == null)
                {
                return HashStatus.NullArgument;
                }
            if (output == null)
                {
                return HashStatus.NullArgument;
                }
            if (ctx.Input.Source != ByteSource.Md5)
                {
                return HashStatus.BadAlgorithm;
                }
            if (ctx.Input.Length > outputLength)
                {
                return HashStatus.BufferTooSmall;
                }
            Md5State state = ctx.State;
            // Writes A, B, C and D in that order, each least significant byte first, filling
            // output[0..15].
            WriteWord(state.A, output, ref offset);
            WriteWord(state.B, output, ref offset);
            WriteWord(state.C, output, ref offset);
            WriteWord(state.D, output, ref offset);
            // Only the four chaining words return to their starting values here. Count and the bit
            // counters are left as they are.
            InitState(state);
            return HashStatus.Success;
            }
        /// <summary>
        /// Works on local copies of the chaining words and adds them back only at the end, so
        /// state.A to state.D change once per block.
        /// </summary>
        private static void Transform(Md5State state)
            {
            uint a = state.A;
            uint b = state.B;
            uint c = state.C;
            uint d = state.D;

            // Holds the 16 message words that CopyBytesToWords packed little-endian from the
            // current 64-byte block.
            uint[] x = state.Buffer;

            // First 16 steps use F and take message words in order 0 to 15. The four variables
            // rotate roles from step to step, so each one is updated every fourth step.
            FF(ref a, ref b, ref c, ref d, ref x[0], 7, 0xd76aa478);
            FF(ref d, ref a, ref b, ref c, ref x[1], 12, 0xe8c7b756);
            FF(ref c, ref d, ref a, ref b, ref x[2], 17, 0x242070db);
            FF(ref b, ref c, ref d, ref a, ref x[3], 22, 0xc1bdceee);
            FF(ref a, ref b, ref c, ref d, ref x[4], 7, 0xf57c0faf);
            FF(ref d, ref a, ref b, ref c, ref x[5], 12, 0x4787c62a);
            FF(ref c, ref d, ref a, ref b, ref x[6], 17, 0xa8304613);
            FF(ref b, ref c, ref d, ref a, ref x[7], 22, 0xfd469501);
            FF(ref a, ref b, ref c, ref d, ref x[8], 7, 0x698098d8);
            FF(ref d, ref a, ref b, ref c, ref x[9], 12, 0x8b44f7af);
            FF(ref c, ref d, ref a, ref b, ref x[10], 17, 0xffff5bb1);
            FF(ref b, ref c, ref d, ref a, ref x[11], 22, 0x895cd7be);
            FF(ref a, ref b, ref c, ref d, ref x[12], 7, 0x6b901122);
            FF(ref d, ref a, ref b, ref c, ref x[13], 12, 0xfd987193);
            FF(ref c, ref d, ref a, ref b, ref x[14], 17, 0xa679438e);
            FF(ref b, ref c, ref d, ref a, ref x[15], 22, 0x49b40821);
            // Second group uses G and steps through message words starting at 1 with a stride of 5
            // modulo 16.
            GG(ref a, ref b, ref c, ref d, ref x[1], 5, 0xf61e2562);
            GG(ref d, ref a, ref b, ref c, ref x[6], 9, 0xc040b340);
            GG(ref c, ref d, ref a, ref b, ref x[11], 14, 0x265e5a51);
            GG(ref b, ref c, ref d, ref a, ref x[0], 20, 0xe9b6c7aa);
            GG(ref a, ref b, ref c, ref d, ref x[5], 5, 0xd62f105d);
            GG(ref d, ref a, ref b, ref c, ref x[10], 9, 0x02441453);
            GG(ref c, ref d, ref a, ref b, ref x[15], 14, 0xd8a1e681);
            GG(ref b, ref c, ref d, ref a, ref x[4], 20, 0xe7d3fbc8);
            GG(ref a, ref b, ref c, ref d, ref x[9], 5, 0x21e1cde6);
            GG(ref d, ref a, ref b, ref c, ref x[14], 9, 0xc33707d6);
            GG(ref c, ref d, ref a, ref b, ref x[3], 14, 0xf4d50d87);
            GG(ref b, ref c, ref d, ref a, ref x[8], 20, 0x455a14ed);
            GG(ref a, ref b, ref c, ref d, ref x[13], 5, 0xa9e3e905);
            GG(ref d, ref a, ref b, ref c, ref x[2], 9, 0xfcefa3f8);
            GG(ref c, ref d, ref a, ref b, ref x[7], 14, 0x676f02d9);
            GG(ref b, ref c, ref d, ref a, ref x[12], 20, 0x8d2a4c8a);
            // Third group uses H and starts at word 5 with a stride of 3 modulo 16.
            HH(ref a, ref b, ref c, ref d, ref x[5], 4, 0xfffa3942);
            HH(ref d, ref a, ref b, ref c, ref x[8], 11, 0x8771f681);
            HH(ref c, ref d, ref a, ref b, ref x[11], 16, 0x6d9d6122);
            HH(ref b, ref c, ref d, ref a, ref x[14], 23, 0xfde5380c);
            HH(ref a, ref b, ref c, ref d, ref x[1], 4, 0xa4beea44);
            HH(ref d, ref a, ref b, ref c, ref x[4], 11, 0x4bdecfa9);
            HH(ref c, ref d, ref a, ref b, ref x[7], 16, 0xf6bb4b60);
            HH(ref b, ref c, ref d, ref a, ref x[10], 23, 0xbebfbc70);
            HH(ref a, ref b, ref c, ref d, ref x[13], 4, 0x289b7ec6);
            HH(ref d, ref a, ref b, ref c, ref x[0], 11, 0xeaa127fa);
            HH(ref c, ref d, ref a, ref b, ref x[3], 16, 0xd4ef3085);
            HH(ref b, ref c, ref d, ref a, ref x[6], 23, 0x04881d05);
            HH(ref a, ref b, ref c, ref d, ref x[9], 4, 0xd9d4d039);
            HH(ref d, ref a, ref b, ref c, ref x[12], 11, 0xe6db99e5);
            HH(ref c, ref d, ref a, ref b, ref x[15], 16, 0x1fa27cf8);
            HH(ref b, ref c, ref d, ref a, ref x[2], 23, 0xc4ac5665);
            II(ref a, ref b, ref c, ref d, ref x[0], 6, 0xf4292244);
            II(ref d, ref a, ref b, ref c, ref x[7], 10, 0x432aff97);
            II(ref c, ref d, ref a, ref b, ref x[14], 15, 0xab9423a7);
            II(ref b, ref c, ref d, ref a, ref x[5], 21, 0xfc93a039);
            II(ref a, ref b, ref c, ref d, ref x[12], 6, 0x655b59c3);
            II(ref d, ref a, ref b, ref c, ref x[3], 10, 0x8f0ccc92);
            II(ref c, ref d, ref a, ref b, ref x[10], 15, 0xffeff47d);
            II(ref b, ref c, ref d, ref a, ref x[1], 21, 0x85845dd1);
            II(ref a, ref b, ref c, ref d, ref x[8], 6, 0x6fa87e4f);
            II(ref d, ref a, ref b, ref c, ref x[15], 10, 0xfe2ce6e0);
            II(ref c, ref d, ref a, ref b, ref x[6], 15, 0xa3014314);
            II(ref b, ref c, ref d, ref a, ref x[13], 21, 0x4e0811a1);
            II(ref a, ref b, ref c, ref d, ref x[4], 6, 0xf7537e82);
            II(ref d, ref a, ref b, ref c, ref x[11], 10, 0xbd3af235);
            II(ref c, ref d, ref a, ref b, ref x[2], 15, 0x2ad7d2bb);
            II(ref b, ref c, ref d, ref a, ref x[9], 21, 0xeb86d391);

            // Adding the block's result onto the previous chaining values, with wraparound modulo
            // 2^32, chains each block to all earlier ones.
            state.A += a;
            state.B += b;
            state.C += c;
            state.D += d;
            }
        private static Md5Context CreateContext()
            {
            Md5Context context = new Md5Context();
            context.Input.Source = ByteSource.Md5;
            // This 16 is the output size that ComputeHash checks against outputLength.
            context.Input.Length = 16;
            InitState(context.State);
            return context;
            }
        private static void InitState(Md5State state)
            {
            state.A = 0x67452301;
            state.B = 0xefcdab89;
            state.C = 0x98badcfe;
            state.D = 0x10325476;
            }
        /// <summary>
        /// Selects bitwise: where x has a 1 the result takes y, otherwise z. For example, if bit
        /// x=1, then (y^z)^z = y.
        /// </summary>
        private static uint F(uint x, uint y, uint z)
            {
            return ((y ^ z) & x ^ z);
            }
        /// <summary>
        /// Selects bitwise: where z has a 1 the result takes x, otherwise y. As called with (b, c,
        /// d), this picks b where d is set.
        /// </summary>
        private static uint G(uint x, uint y, uint z)
            {
            return ((x ^ y) & z ^ y);
            }
        /// <summary>
        /// Bitwise parity of the three inputs.
        /// </summary>
        private static uint H(uint x, uint y, uint z)
            {
            return (x ^ y ^ z);
            }
        private static uint I(uint x, uint y, uint z)
            {
            return ((x | ~z) ^ y);
            }
        /// <summary>
        /// Shift counts passed here are between 4 and 23, so both shifts stay inside the 32-bit
        /// width.
        /// </summary>
        private static uint RotateLeft(uint value, int bits)
            {
            return ((value << bits) | (value >> (32 - bits)));
            }
        /// <summary>
        /// All four step helpers share this shape: add the message word, the constant and the
        /// mixing function to a, rotate, then add b. The sums rely on unchecked 32-bit wraparound,
        /// and only a changes.
        /// </summary>
        private static void FF(ref uint a, ref uint b, ref uint c, ref uint d, ref uint x, int shift, long constant)
            {
            a += x + (uint)constant + F(b, c, d);
            a = RotateLeft(a, shift);
            a += b;
            }
        private static void GG(ref uint a, ref uint b, ref uint c, ref uint d, ref uint x, int shift, long constant)
            {
            a += x + (uint)constant + G(b, c, d);
            a = RotateLeft(a, shift);
            a += b;
            }
        private static void HH(ref uint a, ref uint b, ref uint c, ref uint d, ref uint x, int shift, long constant)
            {
            a += x + (uint)constant + H(b, c, d);
            a = RotateLeft(a, shift);
            a += b;
            }
        private static void II(ref uint a, ref uint b, ref uint c, ref uint d, ref uint x, int shift, long constant)
            {
            a += x + (uint)constant + I(b, c, d);
            a = RotateLeft(a, shift);
            a += b;
            }
        /// <summary>
        /// Emits value least significant byte first and advances offset by 4 each call.
        /// </summary>
        private static void WriteWord(uint value, byte[] output, ref uint offset)
            {
            output[offset++] = (byte)(value & 0xff);
            output[offset++] = (byte)((value >> 8) & 0xff);
            output[offset++] = (byte)((value >> 16) & 0xff);
            output[offset++] = (byte)((value >> 24) & 0xff);
            }
    }
