/*
 * Holds a record made of a 16-bit token count, 16-bit flags and that many raw token bytes starting
 * at offset 4. Parsing fills all three fields from storage, and the Tokens setter keeps the count
 * matched to the array. Writing and GetStoreSize both use the array length plus the 4-byte header.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ParsedExpression)]
class ParsedExpressionRecord : BiffRecordRaw, IRecordStorage
{
    #region Consts
    const int cnMinSize = 4;
    #endregion

    #region Fields
    [FieldLayout(0, 2)]
    private UInt16 m_usCharCount;
    [FieldLayout(2, 2)]
    private UInt16 m_usValueFlags;

    private Byte[] m_arrBytes;
    #endregion

    #region Constructors
    public ParsedExpressionRecord()
    {
    }
    public ParsedExpressionRecord(Stream stream, out int iLength)
        : base(stream, out iLength)
    {
    }

    public ParsedExpressionRecord(Int32 iSize)
        : base(iSize)
    {
    }
    #endregion

    #region Properties
    public UInt16 ExpressionLength
    {
        get
        {
            return m_usCharCount;
        }
    }

    public UInt16 ExpressionFlags
    {
        get
        {
            return m_usValueFlags;
        }
        set
        {
            m_usValueFlags = value;
        }
    }

    public Byte[] Tokens
    {
        get
        {
            return m_arrBytes;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("\u0019\u0007\u0002\u0003\u0001\u0005\u0003", 3));
            }
            m_arrBytes = value;
            // The count follows the array. A length above 65535 wraps in the cast, so 65536 bytes
            // would store a count of 0.
            m_usCharCount = (UInt16)m_arrBytes.Length;
        }
    }
    #endregion

    #region Methods
    public override void ParseStructure(DataProvider storage, int iOffset, int iLengthMayBe, ExcelVersion version)
    {
        m_usCharCount = storage.ReadUInt16(iOffset);
        m_usValueFlags = storage.ReadUInt16(iOffset + 2);
        // The length argument is not consulted; the stored count alone sizes the array.
        m_arrBytes = new Byte[m_usCharCount];
        storage.ReadArray(iOffset + 0x04, m_arrBytes);
    }

    public override void InfillInternalData(DataProvider storage, int iOffset, ExcelVersion version)
    {
        storage.WriteUInt16(iOffset, m_usCharCount);
        storage.WriteUInt16(iOffset + 2, m_usValueFlags);
        storage.WriteBytes(iOffset + 0x04, m_arrBytes);
        // Adds to the existing length rather than setting it, so 10 token bytes add 14. Tokens
        // must be set first when the record was not parsed, or there is no array to measure.
        m_iLength += m_arrBytes.Length + 0x04;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return m_arrBytes.Length + 0x04; }

    #endregion
}
