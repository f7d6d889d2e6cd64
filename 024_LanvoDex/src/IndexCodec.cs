/*
 * Reads and writes lists of small integers encoded as push instructions: opcode 64 or 65 followed
 * by a count byte, or an opcode from 176–183 or 184–191 that carries the count itself. ReadIndices
 * keeps decoding consecutive push instructions and stops at the first other opcode, while
 * WriteIndices always emits the counted word form, opcode 65.
 */
using System;

internal class IndexCodec
{
    private const short NPushB = 64;
    private const short NPushW = 65;
    private const short PushBFirst = 176;
    private const short PushBLast = 183;
    private const short PushWFirst = 184;
    private const short PushWLast = 191;

    internal static int[] ReadIndices(ChunkReader reader)
    {
        ContourEndPoints indices = new ContourEndPoints();
        while (true)
        {
            short opcode = reader.ReadByte();
            bool isWord;
            int count;
            if (opcode == NPushB)
            {
                isWord = false;
                count = reader.ReadByte();
            }
            else if (opcode == NPushW)
            {
                isWord = true;
                count = reader.ReadByte();
            }
            else if (opcode >= PushBFirst && opcode <= PushBLast)
            {
                isWord = false;
                // Short forms encode count minus one in the opcode: 178 gives 178 - 176 + 1 = 3
                // byte values, and 191 gives 8 word values.
                count = opcode - PushBFirst + 1;
            }
            else if (opcode >= PushWFirst && opcode <= PushWLast)
            {
                isWord = true;
                count = opcode - PushWFirst + 1;
            }
            else
            {
                // The non-push opcode is stepped back over so the stream is left positioned on it
                // for whatever reads next.
                reader.BaseStream().Position -= 1L;
                break;
            }

            for (int i = 0; i < count; i++)
            {
                short value;
                if (isWord)
                {
                    value = reader.ReadInt16();
                }
                else
                {
                    value = reader.ReadByte();
                }
                indices.Add((int)value);
            }
        }
        return indices.ToArray();
    }

    public static void WriteIndices(FontWriter2 writer, short[] indices)
    {
        int index = 0;
        while (index < indices.Length)
        {
            // A count byte holds at most 255, so longer arrays are split: 600 indices are written
            // as pushes of 255, 255 and 90 values, each value as a short. An empty array writes
            // nothing.
            int count = System.Math.Min(255, indices.Length - index);
            WritePushHeader(writer, count);
            for (int i = 0; i < count; i++)
            {
                writer.WriteShort((int)indices[index++]);
            }
        }
    }

    private static void WritePushHeader(FontWriter2 writer, int count)
    {
        writer.WriteByte((byte)NPushW);
        writer.WriteByte((byte)count);
    }
}
