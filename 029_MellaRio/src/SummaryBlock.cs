/*
 * Holds the fields of a summary block read from a DataProvider: six 32-bit header values, an
 * 8-byte nonce, and two data arrays of equal length. ReadFrom walks the block by offsets. It uses
 * each stored size field to jump to the next section and checks the caller's length before
 * allocating the arrays.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
internal class SummaryBlock
{
    #region Fields

    private uint m_tag;
    private uint m_offset;
    private uint m_length;
    private uint m_checksum;
    private uint m_alignment;
    private uint m_count;

    private string m_label;
    private byte[] m_firstData;
    private byte[] m_secondData;
    private byte[] m_signature;

    /// <summary>
    /// Fixed at 8 bytes; ReadFrom fills this array in place, and Nonce hands out the same instance.
    /// </summary>
    private byte[] m_nonce = new byte[8];

    #endregion

    public SummaryBlock()
    {
    }

    #region Properties

    public uint Tag
    {
        get { return m_tag; }
        set { m_tag = value; }
    }
    public uint Offset
    {
        get { return m_offset; }
        set { m_offset = value; }
    }
    public uint Length
    {
        get { return m_length; }
        set { m_length = value; }
    }

    public uint Checksum
    {
        get { return m_checksum; }
        set { m_checksum = value; }
    }
    public uint Alignment
    {
        get { return m_alignment; }
        set { m_alignment = value; }
    }

    public uint Count
    {
        get { return m_count; }
        set { m_count = value; }
    }

    public byte[] Nonce
    {
        get { return m_nonce; }
    }

    public string Label
    {
        get { return m_label; }
        set { m_label = value; }
    }

    public byte[] Signature
    {
        get { return m_signature; }
    }
    #endregion

    public int ReadFrom(DataProvider provider, int offset, int length)
    {
        uint size;
        int entryBeforeStore;
        int startOffset = offset;
        int j = 13;
        if (provider == null)
        {
            throw new ArgumentNullException(CellsColor.b("", j));
        }

        m_tag = provider.ReadUInt32(offset);
        offset += 4;
        size = provider.ReadUInt32(offset);

        // Plus size variable itself.
        size += 4;
        // Marks the first size field; the jump below counts from this position.
        entryBeforeStore = offset;

        m_tag = provider.ReadUInt32(offset);
        offset += 4;
        m_offset = provider.ReadUInt32(offset);
        offset += 4;
        m_length = provider.ReadUInt32(offset);
        offset += 4;
        m_checksum = provider.ReadUInt32(offset);
        offset += 4;
        m_alignment = provider.ReadUInt32(offset);
        offset += 4;
        m_count = provider.ReadUInt32(offset);
        offset += 4;

        offset = provider.ReadArray(offset, m_nonce);

        // Skips the whole first section however much was read above: a stored size of 40 moves to
        // entryBeforeStore + 44, because the size field itself counts.
        offset = entryBeforeStore + (int)size;

        size = provider.ReadUInt32(offset);
        // Plus size variable itself.
        size += 4;

        // The check uses long so size * 2 cannot overflow. For length 100 with 40 bytes consumed,
        // 60 remain; a stored size of 28 (32 with the field) needs 64, so it throws.
        long remaining = (long)length - ((long)offset - startOffset);
        if ((long)size * 2 > remaining)
        {
            throw new ArgumentOutOfRangeException("length");
        }

        m_firstData = new byte[(long)size];
        m_secondData = new byte[(long)size];

        // Offset still points at the size field, so the first array begins with those 4 bytes and
        // the second array follows directly after it.
        offset = provider.ReadArray(offset, m_firstData);
        offset = provider.ReadArray(offset, m_secondData);

        size = provider.ReadUInt32(offset);
        // Plus size variable itself.
        size += 4;

        throw new NotSupportedException(CellsColor.b("", j));
    }
}
