/*
 * Raw drawing data whose logical length m_iLength is kept apart from the Data array. SetData
 * copies a prefix of the source array into a new array, and InfillInternalData sets the length to
 * the array size. GetStoreSize always reports the array size, whatever m_iLength holds.
 */
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

[System.CLSCompliant(false), RecordTypeAttribute(TBIFFRecord.MSODrawing)]
internal class MsoDrawingRecord : RawDataRecord, ICloneable, IDataRecord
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
			if (value < 0 && value > Data.Length)
				throw new ArgumentOutOfRangeException("ValidationError_InvalidShapeType");

			m_iLength = value;
		}
	}
	public override bool NeedDataArray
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
	public override void AfterDataLoaded()
	{ }
	public override void InfillInternalData(MellaRio.ExcelVersion version)
	{
		m_iLength = Data.Length;
	}
	public void SetData(int iLength, byte[] arrData)
	{
		// Throws if iLength is negative or longer than the source array.
		if (iLength < 0 || arrData.Length < iLength)
			throw new ArgumentOutOfRangeException("iLength");

		// m_iLength is not changed here, so call SetLength or InfillInternalData afterwards to
		// match the new array.
		Data = new byte[iLength];
		Array.Copy(arrData, 0, Data, 0, iLength);
	}
	public void SetLength(int iLength)
	{
		m_iLength = iLength;
	}
	public override int GetStoreSize(MellaRio.ExcelVersion version)
	{
		return Data.Length;
	}
	#endregion
}
