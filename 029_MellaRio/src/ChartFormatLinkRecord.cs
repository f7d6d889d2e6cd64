/*
 * Stands for a fixed 10-byte record whose written content never depends on the object's state.
 * Parsing reads nothing from the buffer, and writing always copies DefaultBytes.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartFormatLink)]
internal class ChartFormatLinkRecord : BiffRecordRaw, IRecordStorage
{
	#region Public Consts

	public const int RecordSize = 10;
	/// <summary>
	/// Its length must equal RecordSize, because InfillInternalData copies exactly m_iLength bytes
	/// from this array.
	/// </summary>
	public static readonly byte[] DefaultBytes = 
		new byte[]{ 0, 0, 0, 0, 0, 0, 0, 0, 0x0F, 0x00 };
	#endregion

    #region .ctor's
    public ChartFormatLinkRecord()
    { }

    public ChartFormatLinkRecord(System.IO.Stream iStream, out int iLength)
        : base(iStream, out iLength) { }

    public ChartFormatLinkRecord(int iSize)
        : base(iSize)
    {}

    #endregion

    #region Methods

    public override void ParseStructure(DataProvider iStream, int iOffset, int iItemSize, ExcelVersion version)
	{

	}

	public override void InfillInternalData( DataProvider iStream, int iOffset, ExcelVersion version )
	{
		m_iLength = RecordSize;
        // m_iLength is set first because it is also the byte count passed to WriteBytes.
        iStream.WriteBytes(iOffset, DefaultBytes, 0, m_iLength);
	}

	[CLSCompliant(false)]
	public override int GetStoreSize(ExcelVersion version)
	{
		return RecordSize;
	}

	#endregion
}
