/*
 * Reads an embedded record, checks four of its fields against fixed values, then reads two long
 * values through the helper. Writing emits the same three parts in the same order without
 * checking. The check is virtual, so a subclass can expect other values while keeping the layout.
 */
using LanvoDex.Actions;
using System;
using System.IO;

internal class HeaderRecord : RecordBase
{
	private long firstValue;

	private long secondValue;

	private RecordHeader2 record = new RecordHeader2();

	public RecordHeader2 GetRecord()
	{
		return record;
	}

	public long GetFirstValue()
	{
		return firstValue;
	}

	public void SetFirstValue(long value)
	{
		firstValue = value;
	}

	public long GetSecondValue()
	{
		return secondValue;
	}

	public void SetSecondValue(long value)
	{
		secondValue = value;
	}

	protected virtual void Validate()
	{
		if (GetRecord().xsc() != 0 || GetRecord().xsa() != 61460 || GetRecord().xrz() != 0 || GetRecord().xsb() != 8L)
		{
			throw new Exception(PdfNamedAction.b("", 18));
		}
	}

	protected override void ReadContent(BinaryReader reader)
	{
		GetRecord().__n5feceb66ffc86f38d952786c(reader);
		// Must follow the record read because it inspects that record's fields; a mismatch throws
		// before either long value is consumed.
		Validate();
		SetFirstValue(BinaryHelper.hyg(reader));
		SetSecondValue(BinaryHelper.hyg(reader));
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		GetRecord().__n06de973bb45531d52cdbd483(writer);
		BinaryHelper.hyf(writer, GetFirstValue());
		BinaryHelper.hyf(writer, GetSecondValue());
	}
}
