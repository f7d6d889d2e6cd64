/*
 * Reads and writes runs of numbers framed by push opcodes: ParseEvents consumes push blocks until
 * it meets any other opcode, and WriteEvents emits values only as word pushes in blocks of at most
 * 255.
 */
using System;

internal class MessageCodec
{
    // Fields
    private const short NPushBytes = 0x40;
    private const short NPushWords = 0x41;
    private const short PushBytesFirst = 0xb0;
    private const short PushBytesLast = 0xb7;
    private const short PushWordsFirst = 0xb8;
    private const short PushWordsLast = 0xbf;

    // Methods
    internal static int[] ParseEvents(BigEndianReader3 reader)
    {
        IntList values = new IntList();
        while (true)
        {
            short op = reader.ReadUInt8();
            bool isWord;
            int count;
            if (op == NPushBytes)
            {
                isWord = false;
                count = reader.ReadUInt8();
            }
            else if (op == NPushWords)
            {
                isWord = true;
                count = reader.ReadUInt8();
            }
            else if ((op >= PushBytesFirst) && (op <= PushBytesLast))
            {
                isWord = false;
                count = (op - PushBytesFirst) + 1;
            }
            else if ((op >= PushWordsFirst) && (op <= PushWordsLast))
            {
                isWord = true;
                count = (op - PushWordsFirst) + 1;
            }
            else
            {
                // Steps back one byte so the stopping opcode stays unread for the caller.
                reader.BaseStream().Position -= 1L;
                return values.ToArray();
            }
            for (int i = 0; i < count; i++)
            {
                short value = isWord ? reader.ReadBigEndianInt16() : reader.ReadUInt8();
                values.Add(value);
            }
        }
    }

    public static void WriteEvents(BigEndianWriter2 writer, short[] values)
    {
        int index = 0;
        while (index < values.Length)
        {
            // The count is written as one byte, so each block holds at most 255: 600 values go out
            // as blocks of 255, 255 and 90, and an empty array writes nothing.
            int count = Math.Min(0xff, values.Length - index);
            WritePushHeader(writer, count);
            for (int i = 0; i < count; i++)
            {
                writer.WriteBigEndianUInt16(values[index++]);
            }
        }
    }

    private static void WritePushHeader(BigEndianWriter2 writer, int count)
    {
        writer.WriteByte((byte) NPushWords);
        writer.WriteByte((byte) count);
    }
}
