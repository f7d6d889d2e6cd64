/*
 * A numeric cell record that stores one double in mss, exposed through Value, DoubleValue and
 * IBoolErrValue.Value. ReadPayload and WritePayload move that double at the offset they are given.
 * GetRecordSize adds 4 bytes for any version other than 97-2003. ReadValueAt reads the double
 * straight from a provider without building a record.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordTypeAttribute(TBIFFRecord.Number)]
internal partial class NumberRecord : BiffCellRecordBase, IBiffRecord, IBoolErrValue
{
	#region Properties

	public double Value
	{
		get
		{
			return mss;
		}
		set
		{
			mss = value;
		}
	}

	#endregion
	#region IOBRecord Members

	public override int RecordSize
	{
		get
		{
			return 14;
		}
	}

	public override int recordSize
	{
		get
		{
			return 14;
		}
	}

	public override int FixedSize
	{
		get
		{
			return 14;
		}
	}

	public double DoubleValue
	{
		get
		{
			return mss;
		}
	}

	#endregion
	#region Initialization

	public NumberRecord()
	{
	}

	#endregion
	#region Methods

	protected override void ReadPayload(DataProvider storage, int iStart, ExcelVersion iVersion)
	{
		this.mss = storage.ReadDouble(iStart);
	}

	protected override void WritePayload(DataProvider storage, int iStart, ExcelVersion iVersion)
	{
		storage.WriteDouble(iStart, this.mss);
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		int result = 14;

		if (version != ExcelVersion.Version97to2003)
			result += 4;

		return result;
	}

	public static double ReadValueAt(DataProvider provider, int start, ExcelVersion version)
	{
		// The double sits 10 bytes into the record, or 14 for later versions. For example, start
		// 100 reads at 110 for 97-2003 and at 114 otherwise.
		start += 10;

		if (version != ExcelVersion.Version97to2003)
			start += 4;

		return provider.ReadDouble(start);
	}

	#endregion
	#region IOBRecord Members explicit

	object IBoolErrValue.Value
	{
		get
		{
			return mss;
		}
		set
		{
			// This is an unboxing cast, so a boxed value that is not a double, such as a boxed
			// int, throws InvalidCastException.
			this.mss = (double)value;
		}
	}

	#endregion
}
