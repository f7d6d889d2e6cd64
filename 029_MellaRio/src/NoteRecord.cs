/*
 * Reads and writes a note record made of a 10-byte header (row, column, flags, shape id and author
 * length) followed by the author text. ParseStructure fills the fields from a DataProvider.
 * GetStoreSize predicts the byte count, and InfillInternalData writes the header and author back
 * and sets m_iLength to the bytes actually written. The Author setter keeps the stored length in
 * step with the text, and both writing methods test that length.
 */
using System;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.Note)]
[CLSCompliant(false)]
internal class NoteRecord : BiffRecordRaw, IRecordStorage
{
    #region Private Fields

    /// <summary>
    /// Bytes taken by the five 2-byte header fields before the author text.
    /// </summary>
    private const int HeaderSize = 10;

    [FieldLayout(0, 2)]
    private ushort m_row = 0;
    [FieldLayout(2, 2)]
    private ushort m_column = 0;
    [FieldLayout(4, 2)]
    private ushort m_flags = 0;
    /// <summary>
    /// Shares byte offset 4 with m_flags; the hidden state is bit 1 of that byte.
    /// </summary>
    [FieldLayout(4, 1, TFieldType.Bit)]
    private bool m_isHidden = false;
    [FieldLayout(6, 2)]
    private ushort m_shapeId = 0;
    [FieldLayout(8, 2)]
    private ushort m_authorLength = 0;

    private string m_author = string.Empty;

    #endregion


    #region Properties

    public ushort Row
    {
        get { return m_row;}
        set { m_row = value;}
    }
    
    public ushort Column
    {
        get { return m_column;}
        set { m_column = value; }
    }

    public string Author
    {
        get { return m_author; }
        // A null author stores a length of 0, so writing emits the two-byte empty tail instead of
        // text.
        set { m_author = value; m_authorLength = (ushort)(value == null ? 0 : value.Length); }
    }

    public ushort ShapeId
    {
        get { return m_shapeId; }
        set { m_shapeId = value; }
    }

    public bool IsHidden
    {
        get { return m_isHidden; }
        set { m_isHidden = value; }
    }

    public ushort Flags
    {
        get { return m_flags; }
    }

    public override int MinimumRecordSize => GetRecordLength;
    public int GetRecordLength
    {
        get { return 8; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="NoteRecord"/> class.
    /// </summary>
    public NoteRecord()
    {
        m_isHidden = false;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NoteRecord"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="pointer">The pointer.</param>
    public NoteRecord( Stream stream, out int pointer )
        : base( stream, out pointer )
    { ; }

    /// <summary>
    /// Initializes a new instance of the <see cref="NoteRecord"/> class.
    /// </summary>
    /// <param name="length">The length.</param>
    public NoteRecord( int length )
        : base( length )
    { ; }

    #endregion

    #region Methods

    /// <summary>
    /// Parses the structure.
    /// </summary>
    /// <param name="provider">The provider.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="recordDataLength">The record data length.</param>
    /// <param name="version">The version.</param>
    public override void ParseStructure(DataProvider provider, int offset, int recordDataLength, ExcelVersion version )
    {
        m_row = provider.ReadUInt16(offset);
        m_column = provider.ReadUInt16(offset + 2);
        m_flags = provider.ReadUInt16(offset + 4);
        // Reads the same word as m_flags again, so IsHidden starts out matching bit 1 of Flags.
        m_isHidden = provider.ReadBit(offset + 4, 1);
        m_shapeId = provider.ReadUInt16(offset + 6);
        m_authorLength = provider.ReadUInt16(offset + 8);

        // A zero length leaves m_author as it was, which is empty for a new record.
        if (m_authorLength > 0)
        {
            int iSize;
            m_author = provider.ReadString( HeaderSize, m_authorLength, out iSize, false );
        }
    }

    /// <summary>
    /// Infills the data.
    /// </summary>
    /// <param name="provider">The provider.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="version">The version.</param>
    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version )
    {
        m_iLength = GetStoreSize(ExcelVersion.Version97to2003);

        int iOffset = offset;

        provider.WriteUInt16(offset, m_row);
        provider.WriteUInt16(offset + 2, m_column);
        provider.WriteUInt16(offset + 4, m_flags);
        // Written after the flags word, so the IsHidden bit overrides bit 1 of whatever m_flags
        // holds.
        provider.WriteBit(offset + 4, m_isHidden, 1);
        provider.WriteUInt16(offset + 6, m_shapeId);
        provider.WriteUInt16(offset + 8, m_authorLength);

        offset += HeaderSize;

        // With no author the record ends in two zero bytes, giving 12 bytes in all.
        if (m_authorLength <= 0)
        {
            provider.WriteByte(offset++, 0);
            provider.WriteByte(offset++, 0);
            m_iLength = (offset - iOffset);
            return;
        }

        // The record length is then measured from how far this call moved offset.
        provider.WriteStringNoLenUpdateOffset(ref offset, m_author);
        m_iLength = offset - iOffset;

        // An odd length gets one zero pad byte so the record size stays even.
        if ((m_iLength % 2) != 0)
        {
            provider.WriteByte(offset, 0);
            ++m_iLength;
        }
    }

    /// <summary>
    /// Gets the store size.
    /// </summary>
    /// <param name="version">version.</param>
    public override int GetStoreSize( ExcelVersion version )
    {
        // Without an author this is 2 bytes. Otherwise it is the UTF-16 byte count plus 1, rounded
        // up to even, with the header added. For Author "Ann" that is 6 + 1 = 7, rounded up to 8,
        // plus 10 = 18.
        int ret = 2;

        if (m_authorLength > 0)
        {
            ret = System.Text.Encoding.Unicode.GetByteCount( m_author ) + 1;

            if ((ret % 2) != 0)
                ++ret;
        }

        return ret + HeaderSize;
    }

    #endregion
}
