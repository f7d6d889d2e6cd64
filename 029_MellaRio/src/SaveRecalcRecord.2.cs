using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.SaveRecalc)]
[CLSCompliant(false)]
internal class SaveRecalcRecord : BiffRecordRaw
{
	/// <summary>
	/// The record body holds a single 16-bit flag.
	/// </summary>
	private const int RecordSize = 2;

	[FieldLayout(0, RecordSize)]
	ushort m_recalcFlag = 1;

    /// <summary>
    /// Gets the value of save recalc flag
    /// </summary>
    public ushort GetRecalcFlag()
    {
        return m_recalcFlag;
    }

    /// <summary>
    /// Sets the value of save recalc flag
    /// </summary>
    public void SetRecalcFlag(ushort value)
    {
        m_recalcFlag = value;
    }

    public override int MinimumRecordSize => GetDataSize();
    /// <summary>
    /// Returns the length of the record data
    /// </summary>
    public int GetDataSize()
    {
        return RecordSize;
    }
    public override int MaximumRecordSize => GetExportSize();
    public int GetExportSize()
    {
        return RecordSize;
    }
    /// <summary>
    /// Initializes a new instance of the SaveRecalc class.
    /// </summary>
	public SaveRecalcRecord()
	{}

    /// <summary>
    /// Initializes a new instance of the SaveRecalc class.
    /// </summary>
    /// <param name="stream">The biff stream</param>
    /// <param name="length">length of the record</param>
	public SaveRecalcRecord(System.IO.Stream stream, out int length)
		: base(stream, out length)
	{
	}

    /// <summary>
    /// Initializes a new instance of the SaveRecalc class.
    /// </summary>
	public SaveRecalcRecord(int record)
		: base(record)
	{
	}

	/// <summary>
    /// Parses source array into record.
    /// </summary>
    /// <param name="provider">Data provider.</param>
    /// <param name="offset">Position in provider.</param>
    /// <param name="recordLength">Record's length from record header.</param>
    /// <param name="version">Excel's version.</param>
    public override void ParseStructure(DataProvider provider, int offset, int recordLength, ExcelVersion version)
    {
        // Reads only the first two bytes; recordLength is not checked.
        m_recalcFlag = provider.ReadUInt16(offset);
    }

    /// <summary>
    /// Converts all fieds of the record to the byte array according to the version.
    /// </summary>
    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        // Fixes the length at two bytes whatever length was read.
        m_iLength = RecordSize;
        provider.WriteUInt16(offset, m_recalcFlag);
    }
}
