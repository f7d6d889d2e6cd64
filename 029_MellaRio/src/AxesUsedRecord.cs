using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// This record identifies the type of the X-axis, Y-axis, and Z-axis tick labels, and provides a bitmask with flags that specify which axes display tick data.
/// </summary>
[RecordType(TBIFFRecord.ChartAxesUsed)]
[CLSCompliant(false)]
internal class AxesUsedRecord : BiffRecordRaw, IRecordStorage
{
	#region Fields
	[FieldLayout(0, 2)]
	private UInt16 axesUsed;

	#endregion

	#region AxesUsed
	public UInt16 AxesUsed
	{
		get {return axesUsed;}
		set
		{
			if (axesUsed != value)
				axesUsed = value;
		}
	}
	#endregion

	public AxesUsedRecord()
	{
	}

	public AxesUsedRecord(Stream itemStream, out Int32 length) : base(itemStream, out length)
	{
	}

	public AxesUsedRecord(int biffRecordCode) : base(biffRecordCode)
	{
	}

	#region HelperMethods
	/// <summary>
	/// Parses the structure.
	/// </summary>
	/// <param name="provider">The provider.</param>
	/// <param name="offset">The offset.</param>
	public override void ParseStructure(DataProvider provider, Int32 offset, Int32 itemSize, ExcelVersion version)
	{
		axesUsed = provider.ReadUInt16(offset);
	}

	/// <summary>
	/// Writes the structure.
	/// </summary>
	/// <param name="provider">The provider.</param>
	/// <param name="offset">The offset.</param>
	public override void InfillInternalData(DataProvider provider, Int32 offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, axesUsed);

		m_iLength = 2;
	}

	/// <summary>
	/// Determines store size.
	/// </summary>
	/// <returns></returns>
	public override int GetStoreSize(ExcelVersion version)
	{
		return 2;
	}

	#endregion

}
