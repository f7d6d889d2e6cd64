/*
 * Reads and writes a record that holds two lists of cell addresses, each preceded by a 16-bit
 * count. AfterDataLoaded walks the loaded bytes and rebuilds both arrays, and it rejects data
 * whose size does not match. InfillInternalData writes the arrays back with the same layout, and
 * the setters keep each count equal to its array's length.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.LabelRanges)]
internal class LabelRangesRecord : RawDataRecord
{
    #region Fields
    private ushort row_count;
    private MellaRio.Core.Parser.Biff_Records.TAddr[] rows;
    private ushort col_count;
    private MellaRio.Core.Parser.Biff_Records.TAddr[] cols;
    #endregion

    #region Properties
    public ushort AddressCount()
    {
        return this.row_count;
    }

    public MellaRio.Core.Parser.Biff_Records.TAddr[] Addresses()
    {
        return this.rows;
    }

    public void SetAddresses(MellaRio.Core.Parser.Biff_Records.TAddr[] value)
    {
        this.rows = value;
        // A null array sets the count to 0. The ushort cast is unchecked, so an array longer than
        // 65535 wraps the stored count.
        this.row_count = value == null ? (ushort)0 : (ushort)value.Length;
    }

    public ushort ExtraCount()
    {
        return this.col_count;
    }

    public MellaRio.Core.Parser.Biff_Records.TAddr[] Extras()
    {
        return this.cols;
    }

    public void SetExtras(MellaRio.Core.Parser.Biff_Records.TAddr[] value)
    {
        this.cols = value;
        this.col_count = value == null ? (ushort)0 : (ushort)value.Length;
    }
    #endregion

    #region Methods
    public int RecordLength()
    {
        return 4;
    }

    public LabelRangesRecord()
    {
    }

    public LabelRangesRecord(Stream A_0, out int A_1)
        : base(A_0, out A_1)
    {
    }

    public LabelRangesRecord(int A_0)
        : base(A_0)
    {
    }

    /// <summary>
    /// The row addresses start at offset 2 and take 8 bytes each. They are followed by the 16-bit
    /// column count and the column addresses. With 1 row address and 2 column addresses the record
    /// must be 2+8+2+16 = 28 bytes long, or RecordFormatException is thrown.
    /// </summary>
    public override void AfterDataLoaded()
    {
        this.ReadFieldValues();
        this.rows = new MellaRio.Core.Parser.Biff_Records.TAddr[this.row_count];
        int offset = 2;
        for (int i = 0; i < this.row_count; i++)
        {
            this.rows[i] = this.ReadAddress(offset);
            offset += 8;
        }
        this.col_count = this.ReadUInt16(offset);
        this.cols = new MellaRio.Core.Parser.Biff_Records.TAddr[this.col_count];
        offset += 2;
        for (int j = 0; j < this.col_count; j++)
        {
            this.cols[j] = this.ReadAddress(offset);
            offset += 8;
        }
        if (offset != this.m_iLength)
        {
            throw new RecordFormatException();
        }
    }

    /// <summary>
    /// This relies on rows and cols holding at least as many entries as their counts, which the
    /// setters guarantee. The write offsets follow the same layout as AfterDataLoaded.
    /// </summary>
    public override void InfillInternalData(ExcelVersion excel_0)
    {
        this.ReadFieldValues();
        int offset = 2;
        for (int i = 0; i < this.row_count; i++)
        {
            this.WriteAddress(offset, this.rows[i]);
            offset += 8;
        }
        this.WriteUInt16(offset, this.col_count);
        offset += 2;
        for (int j = 0; j < this.col_count; j++)
        {
            this.WriteAddress(offset, this.cols[j]);
            offset += 8;
        }
    }
    #endregion
}
