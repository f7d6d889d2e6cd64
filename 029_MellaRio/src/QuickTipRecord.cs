/*
 * Holds a tooltip text for a cell address. It is stored as a 16-bit flag word that must be 2048,
 * an 8-byte address at offset 2, and UTF-16 text ending in a NUL character from offset 10. Loading
 * checks the flag, the even length and the terminator, then strips the NUL. Writing encodes the
 * text as it stands, and GetStoreSize gives the same size that InfillInternalData fills.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.QuickTip)]
internal class QuickTipRecord : RawDataRecord
{
    private ushort flags;
    private TAddr address;
    private string text;

    public QuickTipRecord()
    {
        flags = 2048;
        text = string.Empty;
    }

    public QuickTipRecord(int size) : base(size)
    {
        flags = 2048;
        text = string.Empty;
    }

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

    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            // A value that already ends in a NUL character is kept. Any other value gets the
            // string returned by RecordTableEnumerator.b appended.
            if (value.Length > 0 && value[value.Length - 1] == 0)
                text = value;
            else
                text = string.Concat(value, RecordTableEnumerator.b("", 5));
        }
    }

    public override int MinimumRecordSize
    {
        get
        {
            return 10;
        }
    }

    public override void AfterDataLoaded()
    {
        flags = ReadUInt16(0);
        if (flags != 2048)
            throw new TableLoadException(RecordTableEnumerator.b("", 19));
        // UTF-16 text needs two bytes per character, so an odd length can't hold whole characters.
        if (m_iLength % 2 != 0)
            throw new TableLoadException();

        address = ReadAddress(2);
        text = Encoding.Unicode.GetString(Data, 10, m_iLength - 10);
        int index = text.IndexOf('\0');
        // For non-empty text the first NUL must be the last character, otherwise the load fails.
        if (index != text.Length - 1)
            throw new TableLoadException(RecordTableEnumerator.b("", 19));
        text = text.Remove(index, 1);
    }

    public override void InfillInternalData(ExcelVersion version)
    {
        Data = new byte[GetStoreSize(ExcelVersion.Version97to2003)];
        WriteUInt16(0, flags);
        m_iLength = 2;
        WriteAddress(m_iLength, address);
        m_iLength += 8;
        byte[] bytes = Encoding.Unicode.GetBytes(text);
        int length = bytes.Length;
        WriteByteArray(m_iLength, bytes);
        m_iLength += length;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        // For example, the text "Hi" plus its NUL encodes to 6 bytes, giving a size of 16.
        return 10 + Encoding.Unicode.GetByteCount(text);
    }
}
