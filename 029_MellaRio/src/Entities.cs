/*
 * Builds a workbook-wide list of distinct cell formats and replaces each format reference in
 * worksheet records with its position in that list, and separately computes a 16-byte block-based
 * digest of bytes or UTF-8 text. ElementCollection3.Refresh walks every worksheet's colour
 * scanners, subtotal tables and filter screen, handing each non-null format to FindOrAddIndex,
 * which reuses a matching entry or appends a copy owned by the workbook. Md5Hash buffers input
 * into 64-byte blocks and runs a three-round compression on each full block. It then pads the
 * input with its bit length and emits the four state words as the digest. Its static ComputeHash
 * methods each use a fresh instance, so no hashing state is shared between calls.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Text;
using System.Security;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using Microsoft.Win32;
using System.Drawing.Imaging;

/// <summary>
/// Ordered list of CellFormat7 entries for one workbook; a record refers to its format by an index
/// into this list.
/// </summary>
internal class ElementCollection3 : System.Collections.CollectionBase
{
    private WorkbookContext workbook;

    internal ElementCollection3(WorkbookContext workbook)
    {
        this.workbook = workbook;
    }

    /// <summary>
    /// Entries are never cleared here, so a second call finds the formats already added and returns
    /// the same indices instead of adding them again.
    /// </summary>
    internal void Refresh()
    {
        Worksheet2 sheet;
        for (int sheetIndex = 0; sheetIndex < workbook.Count; sheetIndex++)
        {
            sheet = workbook.GetWorksheet(sheetIndex);
            if (sheet.Colors != null)
            {
                for (int scannerIndex = 0; scannerIndex < sheet.Colors.Count; scannerIndex++)
                {
                    CellRangeScanner scanner = sheet.Colors.GetItem(scannerIndex);
                    EntryCollection8 options = scanner.Options;
                    if (options != null && options.Count > 0)
                    {
                        for (int builderIndex = 0; builderIndex < options.Count; builderIndex++)
                        {
                            SheetBuilder builder = options.GetEntry(builderIndex);
                            RecordTable records = builder.Serializer;
                            for (int recordIndex = 0; recordIndex < records.RecordCount(); recordIndex++)
                            {
                                FormulaCell3 record = records.GetRecord(recordIndex);
                                CellFormat7 format = record.Encoder;
                                if (format != null)
                                {
                                    // The format object stays on the record; Revision only
                                    // receives its list position.
                                    record.Revision = FindOrAddIndex(format);
                                }
                            }
                        }
                    }
                }
            }
            if (sheet.Subtotals != null)
            {
                // Tables come from Subtotals2() even though the null check is on Subtotals.
                for (int tableIndex = 0; tableIndex < sheet.Subtotals2().Count; tableIndex++)
                {
                    RecordTable table = sheet.Subtotals2().GetTable(tableIndex);
                    for (int recordIndex = 0; recordIndex < table.RecordCount(); recordIndex++)
                    {
                        FormulaCell3 record = table.GetRecord(recordIndex);
                        CellFormat7 format = record.Encoder;
                        if (format != null)
                        {
                            record.Revision = FindOrAddIndex(format);
                        }
                    }
                }
            }
            if (sheet.FilterCount() > 0)
            {
                ScreenModel screen = sheet.Filters().Screen;
                if (screen != null && screen.Entries().Count > 0)
                {
                    foreach (FormulaCell2 entry in screen.Entries())
                    {
                        // Only Formula and Condition entries carry a format, read through
                        // Formula() and GetFormula() respectively; other kinds keep their Rank
                        // unchanged.
                        switch (entry.Kind())
                        {
                            case CellType2.Formula:
                                if (entry.Formula() != null)
                                {
                                    entry.Rank(FindOrAddIndex(entry.Formula()));
                                }
                                break;
                            case CellType2.Condition:
                                if (entry.GetFormula() != null)
                                {
                                    entry.Rank(FindOrAddIndex(entry.GetFormula()));
                                }
                                break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the position of an entry matching the format, appending a copy if none matches, so
    /// the result is always a valid index afterwards.
    /// </summary>
    internal int FindOrAddIndex(CellFormat7 format)
    {
        // A format from another workbook skips the search and is always copied. For example, with
        // three entries already present, a foreign format gets a new copy at index 3 even if an
        // equivalent entry exists.
        if (ReferenceEquals(format.Workbook(), workbook))
        {
            for (int index = 0; index < InnerList.Count; index++)
            {
                CellFormat7 existing = (CellFormat7)InnerList[index];
                if (ReferenceEquals(format, existing))
                {
                    return index;
                }
                // Equivalence also requires the same SheetIndex, so identical formats on different
                // sheets get separate entries.
                if (format.SheetIndex() == existing.SheetIndex() && format.IsEquivalentTo(existing))
                {
                    return index;
                }
            }
        }
        // The stored entry is a copy bound to this workbook, so later changes to the caller's
        // object do not change the list.
        CellFormat7 copy = new CellFormat7(workbook);
        copy.CopyFrom(format);
        InnerList.Add(copy);
        return InnerList.Count - 1;
    }

    /// <summary>
    /// Adds the given object itself without checking for duplicates or workbook ownership and
    /// returns its new index.
    /// </summary>
    internal int Append(CellFormat7 format)
    {
        InnerList.Add(format);
        return Count - 1;
    }

    /// <summary>
    /// Read-only; an index outside 0..Count-1 makes the underlying ArrayList throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public CellFormat7 this[int index]
    {
        get { return (CellFormat7)InnerList[index]; }
    }
}

/// <summary>
/// Keeps four 32-bit state words, a 64-byte input buffer and a running byte count; the buffer is
/// compressed each time it fills.
/// </summary>
internal class Md5Hash
{
    private const int BlockSize = 64;
    /// <summary>
    /// Total bytes fed so far; byteCount % 64 is the next free position in buffer, and Finish
    /// encodes byteCount * 8 as the bit length.
    /// </summary>
    private long byteCount;
    private uint[] state = new uint[4];
    private byte[] buffer = new byte[BlockSize];
    /// <summary>
    /// Scratch space for the sixteen little-endian words of the block being compressed; it is not
    /// copied by the clone constructor.
    /// </summary>
    private uint[] block = new uint[16];

    public Md5Hash()
    {
        Initialize();
    }

    /// <summary>
    /// Copies state, partial buffer and count, so the clone can be fed further input independently
    /// of the source.
    /// </summary>
    private Md5Hash(Md5Hash source) : this()
    {
        state = (uint[])source.state.Clone();
        buffer = (byte[])source.buffer.Clone();
        byteCount = source.byteCount;
    }

    public object Clone()
    {
        return new Md5Hash(this);
    }

    /// <summary>
    /// Loads the fixed initial chaining values and empties the buffer; Finish calls it so an
    /// instance can start a new message.
    /// </summary>
    private void Initialize()
    {
        state[0] = 0x67452301;
        state[1] = 0xefcdab89;
        state[2] = 0x98badcfe;
        state[3] = 0x10325476;
        byteCount = 0;
        for (int index = 0; index < BlockSize; index++)
        {
            buffer[index] = 0;
        }
    }

    private void Update(byte value)
    {
        int position = (int)(byteCount % BlockSize);
        byteCount++;
        buffer[position] = value;
        // A block is compressed only once its last byte (position 63) is written.
        if (position == BlockSize - 1)
        {
            this.ProcessBlock(ref buffer, 0);
        }
    }

    /// <summary>
    /// Fills the partial buffer first, then compresses whole 64-byte blocks directly from data,
    /// then keeps the tail. For example, position 10 and length 200: 54 bytes complete the buffer,
    /// blocks at 54 and 118 are compressed, and 18 bytes remain buffered, matching 210 % 64 = 18.
    /// </summary>
    private void Update(byte[] data, int offset, int length)
    {
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (length < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if ((long)offset + (long)length > data.Length)
        {
            throw new ArgumentOutOfRangeException();
        }
        int position = (int)(byteCount % BlockSize);
        byteCount += length;
        int remaining = BlockSize - position;
        int done = 0;
        if (length >= remaining)
        {
            Array.Copy(data, offset, buffer, position, remaining);
            this.ProcessBlock(ref buffer, 0);
            done = remaining;
            // The condition done + 63 < length holds while at least 64 unread bytes remain.
            for (; done + (BlockSize - 1) < length; done += BlockSize)
            {
                this.ProcessBlock(ref data, offset + done);
            }
            // After the buffer is flushed, any leftover tail is written from the start of the
            // buffer.
            position = 0;
        }
        if (done < length)
        {
            Array.Copy(data, offset + done, buffer, position, length - done);
        }
    }

    /// <summary>
    /// Pads so the data plus padding end 8 bytes short of a block boundary, then appends the bit
    /// count to complete that block.
    /// </summary>
    private byte[] Finish()
    {
        int paddingLength;
        int position = (int)(byteCount % BlockSize);
        // Position 20 needs 36 padding bytes to reach 56. Position 60 is already past 56, so it
        // gets 60 bytes and spills into a second block (60 + 60 + 8 = 128).
        if (position < BlockSize - 8)
        {
            paddingLength = BlockSize - 8 - position;
        }
        else
        {
            paddingLength = (BlockSize * 2) - 8 - position;
        }
        byte[] padding = new byte[paddingLength + 8];
        padding[0] = 0x80;
        for (int index = 0; index < 8; index++)
        {
            // Writes the bit length as 8 little-endian bytes at the end of the padding.
            padding[paddingLength + index] = (byte)(byteCount * 8 >> (8 * index));
        }
        this.Update(padding, 0, padding.Length);
        byte[] digest = new byte[16];
        for (int word = 0; word < 4; word++)
        {
            for (int shift = 0; shift < 4; shift++)
            {
                // Each state word is emitted low byte first.
                digest[word * 4 + shift] = (byte)(state[word] >> (8 * shift));
            }
        }
        Initialize();
        return digest;
    }

    public static byte[] ComputeHash(string text)
    {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
        Md5Hash hash = new Md5Hash();
        hash.Update(bytes, 0, bytes.Length);
        return hash.Finish();
    }

    public static byte[] ComputeHash(byte[] data)
    {
        Md5Hash hash = new Md5Hash();
        hash.Update(data, 0, data.Length);
        return hash.Finish();
    }

    /// <summary>
    /// Uses no instance state; the static ComputeHash creates its own hasher.
    /// </summary>
    public string ComputeHex(byte[] data)
    {
        byte[] digest = ComputeHash(data);
        return ToHex(digest, digest.Length);
    }

    public static byte[] ComputeHash(byte value)
    {
        Md5Hash hash = new Md5Hash();
        hash.Update(value);
        return hash.Finish();
    }

    public string ComputeHex(byte value)
    {
        byte[] digest = ComputeHash(value);
        return ToHex(digest, digest.Length);
    }

    public string ComputeHex(string text)
    {
        byte[] digest = ComputeHash(text);
        return ToHex(digest, digest.Length);
    }

    /// <summary>
    /// BitConverter.ToString gives uppercase pairs joined by hyphens; dropping the hyphens leaves
    /// 32 uppercase hex characters for a 16-byte digest.
    /// </summary>
    private static string ToHex(byte[] digest, int length)
    {
        string text = BitConverter.ToString(digest);
        System.Text.StringBuilder builder = new System.Text.StringBuilder((length - 2) / 2);
        for (int index = 0; index < text.Length; index++)
        {
            if (text[index] == '-')
            {
                continue;
            }
            builder.Append(text[index]);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Reads sixteen little-endian words starting at offset, runs 48 steps in three rounds of
    /// sixteen, then adds the results into the state.
    /// </summary>
    private void ProcessBlock(ref byte[] data, int offset)
    {
        for (int index = 0; index < 16; index++)
        {
            block[index] = (uint)data[offset++] | (uint)data[offset++] << 8 | (uint)data[offset++] << 16 | (uint)data[offset++] << 24;
        }
        uint a = state[0]; uint b = state[1]; uint c = state[2]; uint d = state[3];
        a = Round1(a, b, c, d, block[0], 3); d = Round1(d, a, b, c, block[1], 7); c = Round1(c, d, a, b, block[2], 11); b = Round1(b, c, d, a, block[3], 19);
        a = Round1(a, b, c, d, block[4], 3); d = Round1(d, a, b, c, block[5], 7); c = Round1(c, d, a, b, block[6], 11); b = Round1(b, c, d, a, block[7], 19);
        a = Round1(a, b, c, d, block[8], 3); d = Round1(d, a, b, c, block[9], 7); c = Round1(c, d, a, b, block[10], 11); b = Round1(b, c, d, a, block[11], 19);
        a = Round1(a, b, c, d, block[12], 3); d = Round1(d, a, b, c, block[13], 7); c = Round1(c, d, a, b, block[14], 11); b = Round1(b, c, d, a, block[15], 19);
        a = Round2(a, b, c, d, block[0], 3); d = Round2(d, a, b, c, block[4], 5); c = Round2(c, d, a, b, block[8], 9); b = Round2(b, c, d, a, block[12], 13);
        a = Round2(a, b, c, d, block[1], 3); d = Round2(d, a, b, c, block[5], 5); c = Round2(c, d, a, b, block[9], 9); b = Round2(b, c, d, a, block[13], 13);
        a = Round2(a, b, c, d, block[2], 3); d = Round2(d, a, b, c, block[6], 5); c = Round2(c, d, a, b, block[10], 9); b = Round2(b, c, d, a, block[14], 13);
        a = Round2(a, b, c, d, block[3], 3); d = Round2(d, a, b, c, block[7], 5); c = Round2(c, d, a, b, block[11], 9); b = Round2(b, c, d, a, block[15], 13);
        a = this.Round3(a, b, c, d, block[0], 3); d = this.Round3(d, a, b, c, block[8], 9); c = this.Round3(c, d, a, b, block[4], 11); b = this.Round3(b, c, d, a, block[12], 15);
        a = this.Round3(a, b, c, d, block[2], 3); d = this.Round3(d, a, b, c, block[10], 9); c = this.Round3(c, d, a, b, block[6], 11); b = this.Round3(b, c, d, a, block[14], 15);
        a = this.Round3(a, b, c, d, block[1], 3); d = this.Round3(d, a, b, c, block[9], 9); c = this.Round3(c, d, a, b, block[5], 11); b = this.Round3(b, c, d, a, block[13], 15);
        a = this.Round3(a, b, c, d, block[3], 3); d = this.Round3(d, a, b, c, block[11], 9); c = this.Round3(c, d, a, b, block[7], 11); b = this.Round3(b, c, d, a, block[15], 15);
        // Additions wrap modulo 2^32 because the fields are uint and the code is unchecked by
        // default.
        state[0] += a; state[1] += b; state[2] += c; state[3] += d;
    }

    /// <summary>
    /// The selection function takes bits of c where b is 1 and bits of d where b is 0; the result
    /// is rotated left by shift, which is always between 3 and 19.
    /// </summary>
    private uint Round1(uint a, uint b, uint c, uint d, uint word, int shift)
    {
        uint value = a + ((b & c) | ((~b) & d)) + word;
        return value << shift | value >> (32 - shift);
    }

    /// <summary>
    /// Uses the bitwise majority of b, c and d plus a fixed round constant.
    /// </summary>
    private uint Round2(uint a, uint b, uint c, uint d, uint word, int shift)
    {
        uint value = a + ((b & (c | d)) | (c & d)) + word + 1518500249u;
        return value << shift | value >> (32 - shift);
    }

    /// <summary>
    /// Uses the bitwise parity of b, c and d plus a different fixed round constant.
    /// </summary>
    private uint Round3(uint a, uint b, uint c, uint d, uint word, int shift)
    {
        uint value = a + (b ^ c ^ d) + word + 1859775393u;
        return value << shift | value >> (32 - shift);
    }
}
