using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents ITERATION record. It stores the user set maximum number of iterations.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.Iteration)]
internal class IterationRecord : BiffRecordRaw
{

	#region Constructors

    public IterationRecord()
    {
    }

    public IterationRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public IterationRecord(int iReserve)
        : base(iReserve)
    {
    }

	#endregion

	#region Fields

	[FieldLayout(0, 2)]
    private UInt16 m_uiIterations;

	const int DEF_OPTIONS_LENGTH = 2;
	#endregion

	#region Properties
    /// <summary>
    /// Gets or sets the iteration.
    /// </summary>
    /// <value>The iteration.</value>
    public UInt16 IterationCount
    {
        get { return m_uiIterations; }
        set { m_uiIterations = value; }
    }
	#endregion

	#region Overrides

    public override int MinimumRecordSize => GetHeaderSize;
    /// <summary>
    /// Gets the size of the record header.
    /// </summary>
    public int GetHeaderSize
    {
        get
        {
            return DEF_OPTIONS_LENGTH;
        }
    }

	public override int MaximumRecordSize => GetDataSize;
    /// <summary>
    /// Gets the datasize.
    /// </summary>
    /// <value>The size of the data.</value>
	public int GetDataSize
	{
        get
        {
            return DEF_OPTIONS_LENGTH;
        }
	}

	public override void ParseStructure(DataProvider provider, int iOffset, int iSize, ExcelVersion version)
	{
        m_uiIterations = provider.ReadUInt16(iOffset);
	}

    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        m_iLength = DEF_OPTIONS_LENGTH;
        provider.WriteUInt16(iOffset, m_uiIterations);
    }

	#endregion
}
