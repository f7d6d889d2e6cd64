/*
 * Holds a single 8-byte floating-point value for a pivot record. The value is read from and
 * written to the record's data start. Every size member reports the same 8 bytes.
 */
using Spire.License;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.IO;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotDouble)]
internal class DoubleRecord : BiffRecordRaw, IValueHolder2, IRecordStorage
{
	[FieldLayout(0, 8, TFieldType.Float)]
	private double doubleVal;
	private int recordSize = 8;

	public double Value
	{
#region Property_Get_Set
		get
		{
			return doubleVal;
		}
		set
		{
			doubleVal = value;
		}
#endregion
	}

	public DoubleRecord()
	{
	}

	public DoubleRecord(Stream stream, out int LengthAdded)
		: base(stream, out LengthAdded)
	{
	}

	public DoubleRecord(int value)
		: base(value)
	{
	}
#region Methods
	public override void ParseStructure(DataProvider provider, int position, int arrayLength, ExcelVersion version)
	{
		doubleVal = provider.ReadDouble(position);
	}

	public override void InfillInternalData(DataProvider provider, int position, ExcelVersion version)
	{
		provider.WriteDouble(position, doubleVal);
		// The length is fixed at 8 bytes, whatever value was written.
		m_iLength = recordSize;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return recordSize;
	}
#endregion

	#region IValueHolder2 Members

	/// <summary>
	/// The setter unboxes straight to double, so assigning any other boxed type, such as an int,
	/// throws InvalidCastException.
	/// </summary>
	object IValueHolder2.Value
	{
		get
		{
			return Value;
		}
		set
		{
			Value = (double)value;
		}
	}
	#endregion

	#region Properties

	/// <summary>
	/// Minimum and maximum size are equal, so the record's length never varies.
	/// </summary>
	public override int MaximumRecordSize => InternalSize;
	public int InternalSize
	{
		get
		{
			return recordSize;
		}
	}

	public override int MinimumRecordSize => RecordSize;
	public int RecordSize
	{
		get
		{
			return recordSize;
		}
	}
	#endregion
}
