/*
 * Reads and writes runs of integers encoded as push instructions. ReadIntArray consumes
 * consecutive push instructions from the reader and collects their operands until it meets any
 * other byte. WriteShortArray emits values as word pushes with explicit counts.
 */
using System;

internal class PushInstructions
{
    private const short NPushB = 64;
    private const short NPushW = 65;
    private const short PushBFirst = 176;
    private const short PushBLast = 183;
    private const short PushWFirst = 184;
    private const short PushWLast = 191;

    internal static int[] ReadIntArray(BinaryValueReader reader)
    {
        BitReader2 values = new BitReader2();
        bool isWord;
        int runCnt;

        while (true)
        {
            short currentByte = reader.ReadByte();
            switch (currentByte)
            {
                case NPushB:
                    {
                        isWord = false;
                        runCnt = reader.ReadByte();
                        break;
                    }
                case NPushW:
                    {
                        isWord = true;
                        runCnt = reader.ReadByte();
                        break;
                    }
                default:
                    {
                        if (currentByte >= PushBFirst && currentByte <= PushBLast)
                        {
                            // Short-form opcodes carry their count in the opcode itself: 178 gives
                            // 178 - 176 + 1 = 3 byte operands, and the word range 184 to 191 works
                            // the same way.
                            runCnt = currentByte - PushBFirst + 1;
                            isWord = false;
                        }
                        else if (currentByte >= PushWFirst && currentByte <= PushWLast)
                        {
                            runCnt = currentByte - PushWFirst + 1;
                            isWord = true;
                        }
                        else
                        {
                            // Steps back one byte so the byte that ended the run stays unread for
                            // the caller.
                            reader.BaseStream.Position--;
                            return values.ToArray();
                        }

                        break;
                    }
            }

            for (int i = 0; i < runCnt; i++)
            {
                short value = isWord ? reader.ReadShort() : reader.ReadByte();
                values.Add(value);
            }
        }
    }

    public static void WriteShortArray(BinaryOutput output, short[] values)
    {
        int totalLength = values.Length;
        int i = 0;

        while (true)
        {
            if (i >= totalLength)
            {
                return;
            }

            // Runs are capped at 255 so the count fits the one-byte header. 300 values become a
            // run of 255 followed by one of 45, and an empty array writes nothing.
            int runLength = Math.Min(0xFF, totalLength - i);

            WritePushHeader(output, runLength);

            for (int j = 0; j < runLength; j++)
            {
                // Each value goes out as a word regardless of its size, matching the NPushW header
                // written for the run.
                output.WriteShort(values[i++]);
            }
        }
    }

    private static void WritePushHeader(BinaryOutput output, int count)
    {
        output.WriteByte((byte)NPushW);
        output.WriteByte((byte)count);
    }
}
