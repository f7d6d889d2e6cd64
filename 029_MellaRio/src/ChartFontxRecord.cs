using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// This record specifies a font record index.
/// </summary>
[RecordType(TBIFFRecord.ChartFontx)]
[CLSCompliant(false)]
internal class ChartFontxRecord : BiffRecordRaw
{
    /// <summary>
    /// The body is a single 16-bit index into the font table.
    /// </summary>
    private const int DataSize = 2;

    [FieldLayout(0, 2)]
    private ushort ajfo;

    /// <summary>
    /// FontX binary data content (V)
    /// </summary>
    public ushort FontIndex
    {
        get
        {
            return ajfo;
        }

        set
        {
            // Storing an equal value changes nothing, so the check guards only against a redundant
            // assignment.
            if (value != ajfo)
            {
                ajfo = value;
            }
        }
    }

    public override int MinimumRecordSize => RecordSize;
    /// <summary>
    /// return 2
    /// </summary>
    public int RecordSize
    {
        get
        {
            return DataSize;
        }
    }

    public override int MaximumRecordSize => MaxRecordSize;
    /// <summary>
    /// return 2
    /// </summary>
    public int MaxRecordSize
    {
        get
        {
            return DataSize;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartFontxRecord"/> class.
    /// </summary>
    public ChartFontxRecord() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartFontxRecord"/> class.
    /// </summary>
    public ChartFontxRecord(Stream A_0, out int A_1) : base(A_0, out A_1) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartFontxRecord"/> class.
    /// </summary>
    public ChartFontxRecord(int A_0) : base(A_0) { }

    /// <summary>
    /// DataProvider to read from,Offset into array of bytes,
    /// Count of bytes to read,Excell Version
    /// </summary>
    public override void ParseStructure(DataProvider A_0, int A_1,
        int A_2, ExcelVersion A_3)
    {
        // The index is taken as is and is not checked against the font table here.
        ajfo = A_0.ReadUInt16(A_1);
    }

    /// <summary>
    /// DataProvider to write to,The position to write into,Excell Version
    /// </summary>
    public override void InfillInternalData(DataProvider A_0, int A_1,
        ExcelVersion A_2)
    {
        A_0.WriteUInt16(A_1, ajfo);
        // The written length is always the two-byte body.
        m_iLength = RecordSize;
    }
}
