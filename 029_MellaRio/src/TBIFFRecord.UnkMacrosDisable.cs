using System;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Unknown macros-disable record; its data is not supported.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.UnkMacrosDisable)]
internal class MacrosDisableRecord : BiffRecordRaw
{
	#region Overrided
	public override int GetRecordLength()
	{
		return 0;
	}
	#endregion

	#region Constructors
	/// <summary>
	/// Constructor
	/// </summary>
	public MacrosDisableRecord() { }

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="stream">Represent tream with data</param>
	/// <param name="recordCode">record type read from stream</param>
	public MacrosDisableRecord(System.IO.Stream stream, out int recordCode): base(stream, out recordCode) 
	{ }

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="code">Record code for a new record</param>
	public MacrosDisableRecord(int code): base(code) { }
	#endregion


	/// <summary>
	/// Parses various records
	/// </summary>
	/// <param name="stream">Input stream</param>
	/// <param name="pointr">Pointer</param>
	/// <param name="recordLength">Length of record</param>
	/// <param name="CurrentVersion">Excel version</param>
	public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider stream, int pointr, int recordLength, MellaRio.ExcelVersion CurrentVersion)
	{
		//record is not supported
	}

	/// <summary>
	/// Converts various records
	/// </summary>
	/// <param name="stream">Data stream</param>
	/// <param name="pointr">Pointer</param>
	/// <param name="CurrentVersion">Excel version</param>
	public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider stream, int pointr, MellaRio.ExcelVersion CurrentVersion)
	{
		//record is not supported
		this.m_iLength = 0;
	}
}
