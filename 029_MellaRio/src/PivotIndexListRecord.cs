/*
 * Holds a record's payload as a separate byte array. After loading, the bytes are copied out of
 * the base record's data buffer. When the record is written, the stored array sets the record
 * length and is written back from offset zero.
 */
using System;
using System.IO;

[CLSCompliant(false), RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotIndexList)]
internal class PivotIndexListRecord : RawDataRecord
{
    private byte[] indexData;

    public PivotIndexListRecord()
    {
    }

    public PivotIndexListRecord(Stream stream, out int length) : base(stream, out length)
    {
    }

    public PivotIndexListRecord(int length) : base(length)
    {
    }

    public byte[] Data3()
    {
        return indexData;
    }

    public void Data2(byte[] value)
    {
        // Null is rejected, so InfillInternalData can always read the array's length.
        if (value == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }
        indexData = value;
    }

    public override void AfterDataLoaded()
    {
        indexData = new byte[m_iLength];
        Array.Copy(Data, 0, indexData, 0, m_iLength);
    }

    public override void InfillInternalData(MellaRio.ExcelVersion version)
    {
        bool autoGrow = AutoGrowData;
        // Growth is switched on for the write so the buffer can extend to the array's size, and
        // the caller's setting is restored afterwards.
        AutoGrowData = true;
        m_iLength = indexData.Length;
        this.WriteBytes(0, indexData, 0, m_iLength);
        AutoGrowData = autoGrow;
    }
}
