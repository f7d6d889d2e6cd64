/*
 * Keeps a record's body as a private byte array. After loading, it copies the first m_iLength
 * bytes of drx into that array. Before writing, it sets the length to the array's size and passes
 * the whole array to the base write method, with auto-grow switched on for the duration.
 */
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Record that keeps its data as raw bytes.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotIndexList)]
internal class PayloadRecord : RawDataRecord
{
    private byte[] m_data;

    public PayloadRecord()
    {
    }

    public PayloadRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public PayloadRecord(int length)
        : base(length)
    {
    }

    public byte[] Data
    {
        get { return m_data; }
        set
        {
            // Null is refused so that InfillInternalData can always read m_data.Length.
            if (value == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
            }
            m_data = value;
        }
    }

    public override void AfterDataLoaded()
    {
        m_data = new byte[m_iLength];
        Array.Copy(drx, 0, m_data, 0, m_iLength);
    }

    public override void InfillInternalData(MellaRio.ExcelVersion version)
    {
        bool autoGrow = AutoGrowData;
        // Auto-grow lets the base buffer expand to fit m_data; the caller's setting is put back
        // afterward.
        AutoGrowData = true;
        m_iLength = m_data.Length;
        this.__n5feceb66ffc86f38d952786c(0, m_data, 0, m_iLength);
        AutoGrowData = autoGrow;
    }
}
