/// <summary>
/// Holds the raw bytes of an MSODrawing BIFF record in drx, while m_iLength holds a separate length
/// value. SetData replaces the bytes with a copy of a prefix of the caller's array, and
/// UpdateLength then sets m_iLength to the byte count; SetInternalLength and the RecordLength
/// setter assign m_iLength directly instead. GetStoredLength reports the array size for every
/// version.
/// </summary>
[System.CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MSODrawing)]
internal class RecordBuffer : BiffRecordBase3, System.ICloneable, IBiffRecord {
    public int RecordLength
    {
        get
        {
            return Length;
        }
        set
        {
            if (value < 0 && value > drx.Length)
            {
                throw new System.ArgumentOutOfRangeException(
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(@"", 13));
            }

            m_iLength = value;
        }
    }

    public RecordBuffer()
    {
    }

    public RecordBuffer(System.IO.Stream stream, out System.Int32 itemSize)
        : base(stream, out itemSize)
    {
    }

    public RecordBuffer(System.Int32 length) :
        base(length)
    {
    }

    public override void Reset()
    {
    }

    public override void UpdateLength(MellaRio.ExcelVersion version)
    {
        m_iLength = drx.Length;
    }

    public override System.Boolean HasContinuation
    {
        get
        {
            return true;
        }
    }

    public void SetData(System.Int32 length, System.Byte[] data)
    {
        // A negative length, or one longer than data, throws; otherwise, for example, length 4
        // with a 10-byte array keeps bytes 0 to 3 in a new array.
        if (length < 0 || data.Length < length)
        {
            throw new System.ArgumentOutOfRangeException(
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(@"", 6));
        }

        drx = new System.Byte[length];
        System.Array.Copy(data, 0, drx, 0, length);
    }

    public void SetInternalLength(System.Int32 length)
    {
        // No range check here, so m_iLength can differ from drx.Length until UpdateLength runs.
        m_iLength = length;
    }

    public override System.Int32 GetStoredLength(MellaRio.ExcelVersion version)
    {
        return drx.Length;
    }
}
