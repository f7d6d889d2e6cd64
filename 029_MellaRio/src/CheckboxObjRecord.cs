/*
 * Holds a checkbox object sub-record: a state byte and a checked flag, parsed from and written
 * back to a fixed 12-byte layout made of type, size and an 8-byte body.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant(false)]
internal class CheckboxObjRecord : ObjSubRecord
{
	private byte checkedState;

	private bool isChecked;

	public CheckState State
	{
		get
		{
			return (CheckState)this.checkedState;
		}
		set
		{
			this.checkedState = (byte)value;
		}
	}

	public bool IsChecked
	{
		get
		{
			return this.isChecked;
		}
		set
		{
			this.isChecked = value;
		}
	}

	public CheckboxObjRecord() : base(TObjSubRecordType.ftCblsData)
	{
	}
	public CheckboxObjRecord(TObjSubRecordType subType, ushort size, byte[] data)
		: base(subType, size, data)
	{
	}

	protected override void ParseBits(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		this.checkedState = data[0];
		// Byte 6 of the body holds 3 when unchecked; any other value counts as checked, and
		// WriteBody writes 2 or 3 back at the same place.
		this.isChecked = (data[6] != 3);
	}

	public override void WriteBody(DataProvider buffer, int offset)
	{
		buffer.WriteInt16(offset, (short)this.SubRecordType);
		offset += 2;
		// The size field leaves out the 4 bytes of type and size: 12 - 4 = 8.
		short num = (short)(this.GetStoreSize(ExcelVersion.Version97to2003) - 4);
		buffer.WriteInt16(offset, num);
		offset += 2;
		buffer.WriteByte(offset, this.checkedState);
		offset++;
		buffer.WriteInt32(offset, 0);
		offset += 4;
		buffer.WriteByte(offset, 0);
		offset++;
		byte b = (byte)(this.isChecked ? 2 : 3);
		buffer.WriteByte(offset, b);
		offset++;
		buffer.WriteByte(offset, 0);
		offset++;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return 12;
	}
}
