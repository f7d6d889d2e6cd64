// Class held by no folder: the BIFF8 BOUNDSHEET record (a sheet of the workbook: the stream position of its
// BOF record, its visibility, its type and its name), written from the file format and its callers (the
// workbook reader takes type, name and visibility; the .xls writer names the record after its sheet). The BOF
// position is taken from the sheet's BOF record, when given, at write time (the record list's stream positions
// are set just before the records are written).
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.BoundSheet)]
internal class BoundSheet2 : BiffRecordRaw
{
    private uint bofPosition;
    private byte visibility;
    private byte sheetType;
    private string name = string.Empty;

    public override int MinimumRecordSize => 8;

    // The sheet's BOF record, whose stream position the record writes.
    internal BofRecord Bof { get; set; }

    public uint BofPosition
    {
        get { return Bof != null && Bof.StreamPos >= 0 ? (uint)Bof.StreamPos : bofPosition; }
        set { bofPosition = value; }
    }

    // The file's sheet type number (0 worksheet or dialog sheet, 1 macro sheet, 2 chart, 6 VB module).
    public int SheetType
    {
        get { return sheetType; }
        set { sheetType = (byte)value; }
    }

    public WorksheetVisibility Visibility
    {
        get { return (WorksheetVisibility)visibility; }
        set { visibility = (byte)value; }
    }

    public string Name
    {
        get { return name; }
    }

    public void SetName(string value)
    {
        name = value ?? string.Empty;
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        bofPosition = provider.ReadUInt32(offset);
        visibility = (byte)(provider.ReadByte(offset + 4) & 0x03);
        sheetType = provider.ReadByte(offset + 5);
        int byteCount;
        name = provider.ReadString8Bit(offset + 6, out byteCount);
        m_iLength = length;
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt32(offset, BofPosition);
        provider.WriteByte(offset + 4, visibility);
        provider.WriteByte(offset + 5, sheetType);
        int position = offset + 6;
        provider.WriteString8BitUpdateOffset(ref position, name);
        m_iLength = position - offset;
    }

    // Position, visibility, type, the name's length and flag bytes, and the name in UTF-16.
    public override int GetStoreSize(ExcelVersion version)
    {
        return 8 + name.Length * 2;
    }
}
