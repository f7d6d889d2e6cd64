using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

[System.CLSCompliant(false), RecordTypeAttribute(TBIFFRecord.MSODrawing)]
internal class MsoDrawingRecord : BiffRecordBase2, ICloneable, IDataRecord
{
	#region Properties
	public int ContentLength
	{
		get
		{
			return Length;
		}
		set
		{
			if (value < 0 && value > eqs.Length)
				throw new ArgumentOutOfRangeException("ValidationError_InvalidShapeType");

			m_iLength = value;
		}
	}
	public override bool RequiresData
	{
		get
		{
			return true;
		}
	}
	#endregion
	#region Inialization
	public MsoDrawingRecord()
	{ }
	public MsoDrawingRecord(Stream iStream, out int processedLength)
		: base(iStream, out processedLength)
	{ }
	public MsoDrawingRecord(int iSize)
		:base(iSize)
	{ }
	#endregion
	#region Methods
	public override void Reset()
	{ }
	public override void Parse(MellaRio.ExcelVersion version)
	{
		m_iLength = eqs.Length;
	}
	public void SetData(int iLength, byte[] arrData)
	{
		if (iLength < 0 || arrData.Length < iLength)
			throw new ArgumentOutOfRangeException("iLength");

		eqs = new byte[iLength];
		Array.Copy(arrData, 0, eqs, 0, iLength);
	}
	public void SetLength(int iLength)
	{
		m_iLength = iLength;
	}
	public override int GetContentDataLength(MellaRio.ExcelVersion version)
	{
		return eqs.Length;
	}
	#endregion
}
