/*
 * Decodes LZW-compressed bytes into a stream. Decompress pulls variable-width codes through
 * ReadCode, looks each up in a string table that InitializeTable builds and AddEntry/AddToTable
 * grow, and writes each expansion to the output. Codes start at 9 bits and widen up to 12 as the
 * table fills; code 256 resets the table, and 257 or running out of input ends decoding. Input,
 * output, bit reader and table are instance fields reset by each Decompress, so calls on one
 * instance must not overlap; the array and stream wrappers all route through Decompress.
 */
using LanvoDex;
using System;
using System.IO;
using System.Text;

internal class LzwDecoder : IStreamEncoder
{
    private const int EndOfData = 257;

    private const int ClearTable = 256;

    private const int FirstFreeCode = 258;

    /// <summary>
    /// When tableIndex reaches these values after an insertion, AddToTable widens codes to 10, 11
    /// and 12 bits, one entry before the width is full (at 511 rather than 512).
    /// </summary>
    private const int NineBitLimit = 511;

    private const int TenBitLimit = 1023;

    private const int ElevenBitLimit = 2047;

    /// <summary>
    /// Indexed by code; each slot holds the bytes that code expands to, and null marks an undefined
    /// code.
    /// </summary>
    private byte[][] table;

    private byte[] input;

    private Stream output;

    private int tableIndex;

    private int codeLength;

    private int position;

    private int bitBuffer;

    private int bitCount;

    /// <summary>
    /// Indexed by codeLength - 9, giving the low-bit mask for widths 9 to 12.
    /// </summary>
    private int[] masks;

    public LzwDecoder()
    {
        this.masks = new int[] { 511, 1023, 2047, 4095 };
    }

    public CompressionType Compression()
    {
        return CompressionType.LZW;
    }

    public void Decompress(byte[] data, Stream output)
    {
        if (output == null)
        {
            throw new ArgumentNullException("");
        }
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        this.input = data;
        this.output = output;
        this.position = 0;
        this.bitBuffer = 0;
        this.bitCount = 0;
        this.codeLength = 9;
        this.InitializeTable();
        int code = 0;
        int oldCode = 0;
        // ReadCode also returns EndOfData when input runs out, so input without an end code still
        // terminates.
        while ((code = this.ReadCode()) != EndOfData)
        {
            if (code == ClearTable)
            {
                // After a clear there is no previous string to extend, so the first code is
                // written alone and adds no entry.
                this.InitializeTable();
                code = this.ReadCode();
                if (code == EndOfData)
                {
                    return;
                }
                // Malformed codes end decoding without an exception, leaving what was already
                // written.
                if (code >= this.tableIndex || this.table[code] == null)
                {
                    return;
                }
                this.WriteBytes(this.table[code]);
                oldCode = code;
            }
            else if (code < this.tableIndex)
            {
                byte[] entry = this.table[code];
                if (entry == null || this.table[oldCode] == null)
                {
                    return;
                }
                this.WriteBytes(entry);
                // The new entry is the previous string plus the first byte of the current one: old
                // "AB" followed by "C..." adds "ABC".
                this.AddEntry(this.table[oldCode], entry[0]);
                oldCode = code;
            }
            else
            {
                // A code equal to tableIndex is the entry being defined right now, so its string
                // is the previous string plus that string's own first byte: old "AB" yields and
                // stores "ABA".
                if (code > this.tableIndex || this.table[oldCode] == null)
                {
                    return;
                }
                byte[] entry = this.table[oldCode];
                entry = this.Append(entry, entry[0]);
                this.WriteBytes(entry);
                this.AddToTable(entry);
                oldCode = code;
            }
        }
    }

    public string GetLabel()
    {
        return null;
    }

    public byte[] DecompressBytes(byte[] data)
    {
        return null;
    }

    public byte[] DecodeString(string text)
    {
        return null;
    }

    public Stream DecodeStream(Stream stream)
    {
        return null;
    }

    public byte[] DecompressString(string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        MemoryStream stream = new MemoryStream();
        this.Decompress(bytes, stream);
        byte[] result = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(result, 0, (int)stream.Length);
        return result;
    }

    public byte[] DecompressToArray(byte[] data)
    {
        MemoryStream stream = new MemoryStream();
        this.Decompress(data, stream);
        byte[] result = new byte[stream.Length];
        stream.Position = 0;
        if (stream.Length > 0)
        {
            stream.Read(result, 0, (int)stream.Length);
        }
        return result;
    }

    public Stream DecompressStream(Stream stream)
    {
        // The source is read whole from position 0; the returned stream is left positioned after
        // the decoded bytes, so readers must rewind it.
        MemoryStream result = new MemoryStream();
        byte[] data = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(data, 0, (int)stream.Length);
        this.Decompress(data, result);
        return result;
    }

    private void InitializeTable()
    {
        // A fresh array drops all learned entries; slots 256 and 257 stay null for the reserved
        // codes.
        this.table = new byte[8192][];
        for (int i = 0; i < 256; i++)
        {
            this.table[i] = new byte[] { (byte)i };
        }
        this.tableIndex = FirstFreeCode;
        this.codeLength = 9;
    }

    private void WriteBytes(byte[] bytes)
    {
        this.output.Write(bytes, 0, bytes.Length);
    }

    private void AddEntry(byte[] prefix, byte value)
    {
        int length = prefix.Length;
        byte[] entry = new byte[length + 1];
        Array.Copy(prefix, 0, entry, 0, length);
        entry[length] = value;
        this.AddToTable(entry);
    }

    private void AddToTable(byte[] entry)
    {
        if (this.tableIndex >= this.table.Length)
        {
            return;
        }
        this.table[this.tableIndex++] = entry;
        // Storing at index 510 moves tableIndex to 511, so the next code is read with 10 bits.
        if (this.tableIndex == NineBitLimit)
        {
            this.codeLength = 10;
            return;
        }
        if (this.tableIndex == TenBitLimit)
        {
            this.codeLength = 11;
            return;
        }
        if (this.tableIndex == ElevenBitLimit)
        {
            this.codeLength = 12;
        }
    }

    private byte[] Append(byte[] bytes, byte value)
    {
        int length = bytes.Length;
        byte[] result = new byte[length + 1];
        Array.Copy(bytes, 0, result, 0, length);
        result[length] = value;
        return result;
    }

    private int ReadCode()
    {
        if (this.position >= this.input.Length)
        {
            return EndOfData;
        }
        this.bitBuffer = (this.bitBuffer << 8) | this.input[this.position++];
        this.bitCount += 8;
        // One byte plus any leftover bits may fall short of codeLength; a second byte then gives
        // at least 16 bits, enough for any width up to 12.
        if (this.bitCount < this.codeLength)
        {
            if (this.position >= this.input.Length)
            {
                return EndOfData;
            }
            this.bitBuffer = (this.bitBuffer << 8) | this.input[this.position++];
            this.bitCount += 8;
        }
        // Bits are taken most significant first: with 9-bit codes, input 0x80 0x00 gives bitBuffer
        // 0x8000 and bitCount 16, so code = (0x8000 >> 7) & 511 = 256, a clear, with 7 bits left
        // for the next call.
        int code = (this.bitBuffer >> (this.bitCount - this.codeLength)) & this.masks[this.codeLength - 9];
        this.bitCount -= this.codeLength;
        return code;
    }
}
