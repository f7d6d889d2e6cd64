/*
 * Compresses each buffer passed to Write as its own LZW stream onto the wrapped stream, packing
 * variable-width codes most significant bit first. Write resets the bit packer and the hash table,
 * then Encode reads the buffer byte by byte, finds each prefix and byte pair through FindSlot, and
 * emits codes through WriteCode and WriteBit. These share the bit buffer, the bit mask and the
 * current code width.
 */
using System.IO;

internal class LzwEncoder : StreamWrapper
{
    /// <summary>
    /// 5021 is prime, so the nonzero probe step FindSlot uses eventually visits every slot.
    /// </summary>
    private const int TableSize = 5021;
    private const int ClearCode = 256;
    private const int EndCode = 257;
    private const int EmptyCode = -1;
    private const int MaxCodeLength = 12;

    private MemoryStream input;
    private spr46[] table;
    private int bitBuffer;
    private byte bitMask;
    private int codeLength;

    public LzwEncoder(Stream stream)
        : base(stream)
    {
        innerStream = stream;
        table = new spr46[TableSize];
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        input = new MemoryStream(buffer, offset, count);
        ResetBits();
        ResetTable();
        Encode();
    }

    private void ResetBits()
    {
        bitBuffer = 0;
        // Start at the high bit of an empty byte; codes begin 9 bits wide so that 256 and 257 fit.
        bitMask = 128;
        codeLength = 9;
    }

    private void ResetTable()
    {
        for (int i = 0; i < table.Length; i++)
        {
            table[i].xnm(EmptyCode);
        }
    }

    private void FlushBits()
    {
        // A trailing partial byte is written only when bits are pending, and its unused low bits
        // stay zero.
        if (bitMask != 128)
        {
            innerStream.WriteByte((byte)bitBuffer);
        }
    }

    private void WriteBit(bool bit)
    {
        if (bit)
        {
            bitBuffer |= bitMask;
        }
        bitMask >>= 1;
        if (bitMask == 0)
        {
            innerStream.WriteByte((byte)bitBuffer);
            bitBuffer = 0;
            bitMask = 128;
        }
    }

    private void WriteCode(int code)
    {
        // Writes the low codeLength bits, highest first: at width 9, ClearCode 256 gives a 1 then
        // eight 0s, which emits byte 0x80 and leaves one bit pending.
        for (int mask = 1 << (codeLength - 1); mask != 0; mask >>= 1)
        {
            WriteBit((mask & code) != 0);
        }
    }

    private void Encode()
    {
        int nextCode = 258;
        int prefix = input.ReadByte();
        // With empty input the prefix becomes EndCode, so the output is the clear code followed by
        // EndCode twice.
        if (prefix == EmptyCode)
        {
            prefix = EndCode;
        }
        WriteCode(ClearCode);
        int current;
        while ((current = input.ReadByte()) != -1)
        {
            int slot = FindSlot(prefix, current);
            // Codes widen once the next code no longer fits, for example at 512 with 9 bits. At 12
            // bits and 4096 the table is emptied, a 12-bit clear code is written, and the width
            // returns to 9.
            if (nextCode == 1 << codeLength)
            {
                if (codeLength >= MaxCodeLength)
                {
                    nextCode = 258;
                    ResetTable();
                    WriteCode(ClearCode);
                    codeLength = 9;
                }
                else
                {
                    codeLength++;
                }
            }
            if (table[slot].xnm() == EmptyCode)
            {
                table[slot].xnm(nextCode++);
                table[slot].xno(prefix);
                table[slot].xnm((byte)current);
                WriteCode(prefix);
                prefix = current;
            }
            else
            {
                prefix = table[slot].xnm();
            }
        }
        WriteCode(prefix);
        WriteCode(EndCode);
        FlushBits();
    }

    private int FindSlot(int prefix, int suffix)
    {
        int step;
        // Both operands stay below 4096, so the index is within the table. At width 9, suffix 65
        // and prefix 66 give 130 ^ 66 = 192.
        int index = (suffix << (codeLength - 8)) ^ prefix;
        if (index == 0)
        {
            step = 1;
        }
        else
        {
            // Continuing that example, a collision steps back by 5021 - 192 = 4829 and wraps to
            // 384.
            step = TableSize - index;
        }
        while (true)
        {
            spr46 entry = table[index];
            if (entry.xnm() == EmptyCode)
            {
                return index;
            }
            if (entry.xnn() == prefix && entry.xno() == (byte)suffix)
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
