using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// This record specifies the distance between the axis and the axis labels.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartAxisOffset)]
internal class ChartAxisOffsetRecord : BiffRecordRaw, IRecordStorage
{
    /// <summary>
    /// Its size is 10
    /// </summary>
    public const int ShortLength = 10;

    /// <summary>
    /// The largest size this record reports, returned by both MaxRecordSize and GetMaxRecordSize.
    /// </summary>
    public const int LongLength = 12;

    /// <summary>
    /// The offset sits four bytes into the body, after the type code and a zero word written
    /// alongside it.
    /// </summary>
    [FieldLayout(4, 2)]
    private ushort ajfs;

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartAxisOffsetRecord"/> class.
    /// </summary>
    public ChartAxisOffsetRecord() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartAxisOffsetRecord"/> class.
    /// </summary>
    public ChartAxisOffsetRecord(Stream A_0, out int A_1) : base(A_0, out A_1) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartAxisOffsetRecord"/> class.
    /// </summary>
    public ChartAxisOffsetRecord(int A_0) : base(A_0) { }

    public int AxisOffset
    {
        get
        {
            return ajfs;
        }
        set
        {
            // The value is cast to 16 bits, so negatives and values above 65535 wrap.
            ajfs = (ushort)value;
        }
    }

    /// <inheritdoc />
    public override int RecordSize
    {
        get
        {
            return ShortLength;
        }
    }

    /// <inheritdoc />
    public override int MaxRecordSize
    {
        get
        {
            return 12;
        }
    }

    /// <inheritdoc />
    public override void ParseStructure(DataProvider A_0, int A_1, int A_2, ExcelVersion A_3)
    {
        // Skips the four leading bytes; only the 16-bit offset after them is kept.
        A_1 += 4;
        ajfs = A_0.ReadUInt16(A_1);
    }

    /// <inheritdoc />
    public override void InfillInternalData(DataProvider A_0, int A_1, ExcelVersion A_2)
    {
        // The body is laid out as type code, zero, offset, the constant 2, then a zero 32-bit
        // value, twelve bytes in all. RecordSize still reports ShortLength, which is 10, and
        // m_iLength is not set here.
        A_0.WriteUInt16(A_1, (ushort)TypeCode);
        A_1 += 2;
        A_0.WriteUInt16(A_1, 0);
        A_1 += 2;
        A_0.WriteUInt16(A_1, ajfs);
        A_1 += 2;
        A_0.WriteUInt16(A_1, 2);
        A_1 += 2;
        A_0.WriteUInt32(A_1, 0);
    }

    /// <inheritdoc />
    public override int GetMaxRecordSize(ExcelVersion A_0)
    {
        return LongLength;
    }
}
