/*
 * LZW-compresses each buffer written to it into the wrapped stream, with every Write encoded on
 * its own: bits and table are reset, output opens with Clear and ends with EndOfData plus a
 * zero-padded last byte. Codes start at 9 bits, grow to 12 and are packed highest bit first; a
 * hashed table maps seen prefix-suffix pairs to codes.
 */
using System.IO;

internal class LzwEncoderStream : ForwardingStream
{
    /// <summary>
    /// Prime size, above the 3838 entries (258 to 4095) added between clears.
    /// </summary>
    private const int TableSize = 5021;
    private const int ClearCode = 256;
    private const int EndOfData = 257;
    private const int EndOfStream = -1;
    private const int MaxBits = 12;

    private MemoryStream input;
    private TableCell[] table;
    private int currentByte;
    private byte bitMask;
    private int codeLength;

    public LzwEncoderStream(Stream stream) : base(stream)
    {
        innerStream = stream;
        table = new TableCell[TableSize];
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        input = new MemoryStream(buffer, offset, count);
        ResetBits();
        ClearTable();
        Encode();
    }

    private void ResetBits()
    {
        currentByte = 0;
        bitMask = 128;
        codeLength = 9;
    }

    private void ClearTable()
    {
        for (int i = 0; i < table.Length; i++)
        {
            table[i].SetRow(-1);
        }
    }

    private void Flush()
    {
        if (bitMask != 128)
        {
            innerStream.WriteByte((byte)currentByte);
        }
    }

    private void WriteBit(bool bit)
    {
        if (bit)
        {
            currentByte |= bitMask;
        }
        bitMask >>= 1;
        if (bitMask == 0)
        {
            innerStream.WriteByte((byte)currentByte);
            currentByte = 0;
            bitMask = 128;
        }
    }

    private void WriteCode(int code)
    {
        // With 9 bits the mask starts at 256, since 1 << codeLength - 1 is 1 << 8.
        for (int mask = 1 << codeLength - 1; mask != 0; mask >>= 1)
        {
            WriteBit((mask & code) != 0);
        }
    }

    private void Encode()
    {
        int nextCode = 258;
        // Empty input makes the prefix EndOfData, so the output is Clear, 257, 257.
        int prefix = input.ReadByte();
        if (prefix == EndOfStream)
        {
            prefix = EndOfData;
        }
        WriteCode(ClearCode);
        int current;
        while ((current = input.ReadByte()) != EndOfStream)
        {
            int index = FindSlot(prefix, current);
            // At 512 with 9 bits the width grows to 10; at 4096 with 12 bits a Clear is sent, the
            // table emptied and codes restart at 258 with 9 bits.
            if (nextCode == 1 << codeLength)
            {
                if (codeLength >= MaxBits)
                {
                    nextCode = 258;
                    ClearTable();
                    WriteCode(ClearCode);
                    codeLength = 9;
                }
                else
                {
                    codeLength++;
                }
            }
            // Unseen pair: stored under the next code, the prefix is sent and the current byte
            // starts the next string.
            if (table[index].GetRow() == -1)
            {
                table[index].SetRow(nextCode++);
                table[index].SetColumn(prefix);
                table[index].SetFlags((byte)current);
                WriteCode(prefix);
                prefix = current;
            }
            else
            {
                prefix = table[index].GetRow();
            }
        }
        WriteCode(prefix);
        WriteCode(EndOfData);
        Flush();
    }

    private int FindSlot(int prefix, int suffix)
    {
        // With 9 bits, suffix 65 and prefix 66 give (65 << 1) ^ 66 = 130 ^ 66 = 192; the largest
        // index is 4095.
        int index = suffix << codeLength - 8 ^ prefix;
        // Probing moves down by this step, wrapping below 0.
        int step = index == 0 ? 1 : TableSize - index;
        while (true)
        {
            TableCell cell = table[index];
            if (cell.GetRow() == -1)
            {
                return index;
            }
            if (cell.GetColumn() == prefix && cell.GetFlags() == (byte)suffix)
            {
                return index;
            }
            index -= step;
            if (index < 0)
            {
                index += TableSize;
            }
        }
    }
}
