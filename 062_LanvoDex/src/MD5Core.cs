// MD5 (RFC 1321) over the context struct its callers keep (062 DocumentIdGenerator: MD5Init, MD5Update(ref ctx, bytes, length),
// MD5Final, then ctx.Digest). The state lives in the struct's own fields (Md5Context: Count = bit count low/high, State =
// A/B/C/D, Buffer = the pending 64-byte block, Digest = the 16-byte result). Written from its callers; no copy holds it.
using System;

internal static class MD5Core
{
    private static readonly int[] shifts = new int[]
    {
        7, 12, 17, 22, 7, 12, 17, 22, 7, 12, 17, 22, 7, 12, 17, 22,
        5, 9, 14, 20, 5, 9, 14, 20, 5, 9, 14, 20, 5, 9, 14, 20,
        4, 11, 16, 23, 4, 11, 16, 23, 4, 11, 16, 23, 4, 11, 16, 23,
        6, 10, 15, 21, 6, 10, 15, 21, 6, 10, 15, 21, 6, 10, 15, 21
    };

    private static readonly uint[] sines = CreateSines();

    private static uint[] CreateSines()
    {
        uint[] table = new uint[64];
        for (int i = 0; i < 64; i++)
            table[i] = (uint)(long)Math.Floor(Math.Abs(Math.Sin(i + 1)) * 4294967296.0);
        return table;
    }

    internal static void MD5Init(ref Md5Context context)
    {
        context.Count = new uint[2];
        context.State = new uint[] { 0x67452301, 0xefcdab89, 0x98badcfe, 0x10325476 };
        context.Buffer = new byte[64];
        context.Digest = new byte[16];
    }

    internal static void MD5Update(ref Md5Context context, byte[] input, int length)
    {
        if (context.State == null)
            MD5Init(ref context);
        int index = (int)((context.Count[0] >> 3) & 0x3F);
        uint bits = (uint)length << 3;
        context.Count[0] += bits;
        if (context.Count[0] < bits)
            context.Count[1]++;
        context.Count[1] += (uint)length >> 29;

        int partLength = 64 - index;
        int i = 0;
        if (length >= partLength)
        {
            Array.Copy(input, 0, context.Buffer, index, partLength);
            Transform(context.State, context.Buffer, 0);
            for (i = partLength; i + 63 < length; i += 64)
                Transform(context.State, input, i);
            index = 0;
        }
        Array.Copy(input, i, context.Buffer, index, length - i);
    }

    internal static void MD5Final(ref Md5Context context)
    {
        if (context.State == null)
            MD5Init(ref context);
        byte[] bitCount = new byte[8];
        Encode(context.Count, bitCount, 2);
        int index = (int)((context.Count[0] >> 3) & 0x3F);
        int padLength = index < 56 ? 56 - index : 120 - index;
        byte[] padding = new byte[padLength];
        padding[0] = 0x80;
        MD5Update(ref context, padding, padLength);
        MD5Update(ref context, bitCount, 8);
        Encode(context.State, context.Digest, 4);
    }

    private static void Transform(uint[] state, byte[] block, int offset)
    {
        uint[] x = new uint[16];
        for (int i = 0; i < 16; i++)
        {
            int p = offset + i * 4;
            x[i] = (uint)(block[p] | block[p + 1] << 8 | block[p + 2] << 16 | block[p + 3] << 24);
        }
        uint a = state[0], b = state[1], c = state[2], d = state[3];
        for (int i = 0; i < 64; i++)
        {
            uint f;
            int g;
            if (i < 16) { f = (b & c) | (~b & d); g = i; }
            else if (i < 32) { f = (d & b) | (~d & c); g = (5 * i + 1) & 15; }
            else if (i < 48) { f = b ^ c ^ d; g = (3 * i + 5) & 15; }
            else { f = c ^ (b | ~d); g = (7 * i) & 15; }
            uint temp = d;
            d = c;
            c = b;
            uint sum = unchecked(a + f + sines[i] + x[g]);
            b = unchecked(b + ((sum << shifts[i]) | (sum >> (32 - shifts[i]))));
            a = temp;
        }
        unchecked
        {
            state[0] += a;
            state[1] += b;
            state[2] += c;
            state[3] += d;
        }
    }

    private static void Encode(uint[] input, byte[] output, int count)
    {
        for (int i = 0; i < count; i++)
        {
            output[i * 4] = (byte)input[i];
            output[i * 4 + 1] = (byte)(input[i] >> 8);
            output[i * 4 + 2] = (byte)(input[i] >> 16);
            output[i * 4 + 3] = (byte)(input[i] >> 24);
        }
    }
}
