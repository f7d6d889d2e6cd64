using System;
using System.Collections.Generic;
using System.IO;

class LzwCompressStream : CompressionStreamBase {

    private const int TableSize = 5021;    // This is the Size of the dictionary
    private const int ClearCode = 256;
    private const int EndOfFileCode = 257;  // End Of File Code
    private const int EmptyEntry = -1;
    private const int MaxBits = 12;      // Max no of Bits the Compressor is able to use

    private MemoryStream input;
    private CellPosition[] table;       // Dictionary
    private int bitBuffer;         // Buffer  
    private byte bitMask;        // Used For Filling the Buffer
    private int codeLength;         // Present Code length

    public LzwCompressStream(Stream stream)
        : base(stream) {
        iby = stream;
        table = new CellPosition[TableSize];

    }


    public override void Write(byte[] data, int offset, int count) {
        // Every call starts a fresh stream with its own clear code, code table and end-of-file
        // code, so each write comes out as a separate LZW stream. Bits left over from one call are
        // flushed at the end of that call and never carried into the next.
        input = new MemoryStream(data, offset, count);
        Initialize();
        ResetTable();
        Compress();
    }

    /// <summary>
    /// Initializes the Buffer, the bit mask and the Present Code length.
    /// </summary>
    private void Initialize() {
        bitBuffer = 0;
        bitMask = 0x80;
        codeLength = 9;
    }

    /// <summary>
    /// Initializes the Dictionary Array.
    /// </summary>
    private void ResetTable() {
        // Setting X to EmptyEntry is enough to mark a slot free, because FindSlot and Compress
        // only test X.
        for (int i = 0; i < table.Length; i++)
            table[i].X = EmptyEntry;
    }

    /// <summary>
    /// Before exiting, FLushing the Remaining buffer to the
    /// output Stream.
    /// </summary>
    private void FlushBits() {
        // A mask of 0x80 means no bits are pending. Any other mask writes the partial byte, with
        // its unused low bits left as zero.
        switch (bitMask) {
            case 1:
                iby.WriteByte((byte)bitBuffer);
                break;
            case 0x80:
                break;
            default:
                iby.WriteByte((byte)bitBuffer);
                break;
        }
    }

    /// <summary>
    /// Writes a bit to the Temp buffer. Then if the buffer is filled writes 
    /// it to the Output Stream and the process is repeated again. The buffer
    /// is an integer. When every 8 bits is written to it, writes it to the Output Stream.
    /// </summary>
    /// <param name="bit">The bit to be written</param>
    private void WriteBit(bool bit) {
        if (bit == true) {
            bitBuffer |= bitMask;
        }
        bitMask >>= 1;

        if (bitMask == 0)     // Till we have filled all the bits in the byte.
        {
            iby.WriteByte((byte)bitBuffer);
            bitBuffer = 0;
            bitMask = 0x80;
        }
    }

    /// <summary>
    /// An InputCode is Written onto the Output Stream by reading and breaking into
    /// Bits and then writing to the Output Stream.
    /// </summary>
    /// <param name="code">Code to be put Onto the Buffer</param>
    private void WriteCode(int code) {
        // Writes exactly codeLength bits, most significant bit first. For example, at 9 bits the
        // code 256 becomes 100000000.
        for (int i = 1 << (codeLength - 1); i != 0; i >>= 1) {
            WriteBit((code & i) != 0);
        }
    }

    /// <summary>
    /// This method writes the Code for each input characters.
    /// </summary>
    private void Compress() {
        int prefix;
        int character;
        int slot;
        int nextCode;
        nextCode = 258;
        // With empty input the prefix becomes EndOfFileCode, so the output is a clear code
        // followed by the end-of-file code written twice.
        prefix = input.ReadByte();

        if (prefix == -1)
            prefix = EndOfFileCode;

        // Before Reading all the Input Chars, we write the Clear Flag. 
        WriteCode(ClearCode);

        while (-1 != (character = input.ReadByte())) {
            slot = FindSlot(prefix, character);

            // The width grows once the next code no longer fits. For example, nextCode 512 at 9
            // bits moves to 10 bits. At MaxBits the table is cleared instead and the width goes
            // back to 9, so codes never exceed 12 bits.
            if (nextCode == (1 << codeLength)) {
                if (codeLength >= MaxBits) {
                    nextCode = 258;
                    ResetTable();
                    WriteCode(ClearCode);
                    codeLength = 9;
                }
                else {
                    codeLength++;
                }
            }

            // On a miss, the new string is added and the longest known prefix is emitted. On a
            // hit, the match is extended without emitting anything.
            if (table[slot].X == EmptyEntry) {
                table[slot].X = nextCode++;
                table[slot].Y = prefix;
                table[slot].Flags = (byte)character;
                WriteCode(prefix);
                prefix = character;
            }
            else {
                prefix = table[slot].X;
            }
        }//While
        // At the end we write the remaining prefix and the End of File Flag.
        WriteCode(prefix);

        // Writing the End of File Flag.
        WriteCode(EndOfFileCode);

        FlushBits();
    }

    /// <summary>
    /// Searches the Dictionary for a prefix and a character and returns the
    /// slot that holds them, or the first empty slot found on the way.
    /// </summary>
    /// <param name="prefix">A most precious input</param>
    /// <param name="character">A lessser precious input</param>
    /// <returns></returns>
    private int FindSlot(int prefix, int character) {
        int index;
        int offset;

        // With a width of 12 bits or less the index stays below 4096: 255 << 4 is 4080, and XOR
        // with a prefix under 4096 stays under 4096. The index is therefore always inside the
        // 5021-entry table.
        index = (character << (codeLength - 8)) ^ prefix;

        // A zero index would give an offset equal to TableSize, which probes the same slot again,
        // so a step of 1 is used instead.
        if (index == 0)
            offset = 1;
        else
            offset = TableSize - index;

        while (true) {
            CellPosition entry = table[index];

            if (entry.X == EmptyEntry)
                break;

            if (entry.Y == prefix && entry.Flags == (byte)character)
                break;

            index -= offset;
            if (index < 0)
                index += TableSize;
        }

        return index;
    }
}
