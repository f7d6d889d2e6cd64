using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// This record is an id of parenthood.
/// </summary>
[RecordType(TBIFFRecord.ChartSerParent)]
[CLSCompliant(false)]
internal class ChartSerParentRecord : BiffRecordRaw
{
    /// <summary>
    /// The body is a single 16-bit parent index and nothing else.
    /// </summary>
    public const int DataSize = 2;

    [FieldLayout(0, 2)]
    private ushort ajfk;

    public ushort ParentIndex
    {
        get
        {
            return ajfk;
        }
        set
        {
            ajfk = value;
        }
    }

    public override int MinimumRecordSize => RecordSize;
    /// <inheritdoc />
    public int RecordSize
    {
        get
        {
            return DataSize;
        }
    }

    public override int MaximumRecordSize => MaxRecordSize;
    /// <inheritdoc />
    public int MaxRecordSize
    {
        get
        {
            return DataSize;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartSerParentRecord"/> class.
    /// </summary>
    public ChartSerParentRecord() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartSerParentRecord"/> class.
    /// </summary>
    public ChartSerParentRecord(Stream A_0, out int A_1) : base(A_0, out A_1) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartSerParentRecord"/> class.
    /// </summary>
    public ChartSerParentRecord(int A_0) : base(A_0) { }

    /// <inheritdoc />
    public override void ParseStructure(DataProvider A_0, int A_1, int A_2, ExcelVersion A_3)
    {
        // Only the first two bytes are read; the length argument is not checked.
        ajfk = A_0.ReadUInt16(A_1);
    }

    /// <inheritdoc />
    public override void InfillInternalData(DataProvider A_0, int A_1, ExcelVersion A_2)
    {
        A_0.WriteUInt16(A_1, ajfk);
        // The written length is always the two-byte body.
        m_iLength = RecordSize;
    }
}
