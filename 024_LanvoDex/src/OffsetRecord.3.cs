/*
 * Reads and writes a record of five values, in which only Offset varies. Each of the four fixed
 * values is checked on read and throws if it differs.
 */
using System;
using System.IO;

internal partial class OffsetRecord:RecordBase2
{
	internal int Offset
	{
		get
		{
			return epw;
		}
		set
		{
			epw=value;
		}
	}

	/// <summary>
	/// The check order matches the write order below: 0, Offset, 64, 0, 10.
	/// </summary>
	protected override void ReadRecord(BinaryReader reader)
	{
		var marker=BinaryHelper.ddd(reader);
		if(marker!= 0)
		{
			throw new Exception("NA_3675[(int)(31170-31102)]");
		}

		epw=BinaryHelper.ddd(reader);
		var size=BinaryHelper.ddd(reader);
		if(size!= 64)
		{
			throw new Exception("NA_3675[(int)(31170-31102)]");
		}

		var reserved=BinaryHelper.ddd(reader);
		if(reserved!= 0)
		{
			throw new Exception("NA_3675[(int)(31170-31102)]");
		}

		var terminator=BinaryHelper.ddd(reader);
		if(terminator!= 10)
		{
			throw new Exception("NA_3675[(int)(42759-42691)]");
		}
	}

	protected override void WriteRecord(BinaryWriter writer)
	{
		BinaryHelper.ddb(writer, 0);
		BinaryHelper.ddb(writer, epw);
		BinaryHelper.ddb(writer, 64);
		BinaryHelper.ddb(writer, 0);
		BinaryHelper.ddb(writer, 10);
	}

	public OffsetRecord()
	{
	}
}
