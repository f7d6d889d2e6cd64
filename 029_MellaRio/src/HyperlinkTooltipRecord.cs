/*
 * Reads and writes a cell tooltip record laid out as a 2-byte type that must equal 0x0800, an
 * 8-byte cell address at offset 2, and UTF-16 text from offset 10. Loading checks the type, an
 * even length and a single null terminator at the very end, then strips that terminator, while the
 * Tooltip setter adds one when it is missing. InfillInternalData rebuilds m_data in the same
 * layout, sized by GetStoreSize.
 */
using System;
using System.Text;

using MellaRio.Core.Converter.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.QuickTip)]
internal class HyperlinkTooltipRecord : RawDataRecord 
{
    TAddr address ; // Cell 
    UInt16 recordType = 0x0800 ;
    string rtstText = System.String.Empty ;

    public TAddr Address
    {
        get
        {
            return address;
        }
        set
        {
            address = value;
        }
    }

    #region Properties

    public string Tooltip
    {
        get { return rtstText; }
        // Guarantees exactly one trailing null: "Hi" becomes "Hi\0", and an empty string becomes
        // "\0".
        set { rtstText = (value.Length > 0 && value[value.Length - 1] == '\0') ? value : value + ((char)0); }
    }

    #endregion Properties

    #region Record Access

    public override int MinimumRecordSize
    {
        // Type plus address, which allows a record with no text.
        get { return 10; }
    }

    #endregion Record Access

    public HyperlinkTooltipRecord()
    {
        
    }

    public HyperlinkTooltipRecord(int length) : base(length)
    {

    }

    #region Methods
    public override void AfterDataLoaded()
    {
        recordType = (UInt16)this.ReadUInt16(0x0000) ;

        if (recordType != 0x0800)
            throw new RecordFormatException(ExcelStyle.CellsColor.b("", 3));
        // The header is 10 bytes, so an odd total would leave half a UTF-16 character.
        if (m_iLength % 2 != 0)
            throw new RecordFormatException();

        address = ReadAddress(2);

        rtstText = Encoding.Unicode.GetString(m_data, 10, m_iLength - 10);

        // The first null must be the last character, which rejects both a missing terminator and
        // an embedded null.
        int end = rtstText.IndexOf('\0');
        if (end != rtstText.Length - 1)
            throw new RecordFormatException(ExcelStyle.CellsColor.b("", 3));
        else
            rtstText = rtstText.Remove(end, 1);
    }

    #endregion

    #region Stream Methods

    public override void InfillInternalData(MellaRio.ExcelVersion version)
    {
        m_data = new byte[GetStoreSize(MellaRio.ExcelVersion.Version97to2003)];
        this.SetValue(0, recordType);
        m_iLength = 0x0002;
        this.SetValue(m_iLength, address);

        // Text starts after the 2-byte type and the 8-byte address, at offset 10, where
        // AfterDataLoaded reads it.
        m_iLength += 0x0008;
        
        byte[] byteFormat = Encoding.Unicode.GetBytes(rtstText);
        int iNameBytes = byteFormat.Length;
        SetBytes(m_iLength, byteFormat);
        m_iLength += iNameBytes;
    }

    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        // "Hi\0" gives 2 + 8 + 6 = 16 bytes, and InfillInternalData ends with m_iLength at that
        // same value.
        return 2 + 8 + Encoding.Unicode.GetByteCount(rtstText);
    }

    #endregion
}
