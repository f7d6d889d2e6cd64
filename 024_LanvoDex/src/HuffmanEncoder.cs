/*
 * Turns runs of push opcodes from a byte stream into an int array, and writes shorts back as push
 * runs. Decompress keeps reading opcodes until one is not a push. WriteShorts splits its input
 * into runs and writes each run after a header from WriteRunHeader.
 */
using System;

internal class HuffmanEncoder
{
    private const short NpushB = 64;
    private const short NpushW = 65;
    private const short PushBFirst = 176;
    private const short PushBLast = 183;
    private const short PushWFirst = 184;
    private const short PushWLast = 191;

    /// <summary>
    /// The count comes from the next read for opcodes 64 and 65, or from the opcode's offset in its
    /// range: for example, 178 gives 178 - 176 + 1 = 3 values.
    /// </summary>
    internal static int[] Decompress(ByteReader2 reader)
    {
        IntBuffer buffer = new IntBuffer();
        while (true)
        {
            short opcode = reader.zrk();
            bool isWord;
            int count;
            if (opcode == NpushB)
            {
                isWord = false;
                count = reader.zrk();
            }
            else if (opcode == NpushW)
            {
                isWord = true;
                count = reader.zrk();
            }
            else if (opcode >= PushBFirst && opcode <= PushBLast)
            {
                isWord = false;
                count = opcode - PushBFirst + 1;
            }
            else if (opcode >= PushWFirst && opcode <= PushWLast)
            {
                isWord = true;
                count = opcode - PushWFirst + 1;
            }
            else
            {
                // Steps back over the non-push opcode so the caller reads it next.
                reader.zrc().Position -= 1L;
                return buffer.apnf();
            }
            for (int index = 0; index < count; ++index)
            {
                short value = isWord ? reader.zrg() : reader.zrk();
                buffer.apne((int)value);
            }
        }
    }

    public static void WriteShorts(ByteWriter writer, short[] values)
    {
        int nBytes;
        int index1;
        for (int index2 = 0; index2 < values.Length; index2 += nBytes)
        {
            // Runs hold at most 255 values because the count is written as one byte; 300 values
            // give runs of 255 and 45.
            nBytes = Math.Min(byte.MaxValue, values.Length - index2);
            WriteRunHeader(writer, nBytes);
            for (index1 = 0; index1 < nBytes; ++index1)
                writer.zqx((int)values[index2 + index1]);
        }
    }

    private static void WriteRunHeader(ByteWriter writer, int count)
    {
        // Every run uses opcode 65, whatever the value sizes.
        writer.zqx((byte)NpushW);
        writer.zqx((byte)count);
    }
}
