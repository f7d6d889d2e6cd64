/*
 * Reads and writes a pivot view field record made of five 16-bit fields at offsets 0 to 8,
 * followed by an optional name string from offset 10. The name length field doubles as a null
 * marker, so the Name setter and ReadRecord must agree that 65535 means no name.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordType(TBIFFRecord.PivotViewFields)]
internal class PivotViewFieldsRecord : BiffRecordBase3
{
	private ushort axisType;

	private ushort parentFieldIndex;

	private ushort subtotalType;

	private ushort indexInFields;

	private ushort stName;

	private string name;

	public AxisTypes Axis
	{
		get
		{
			return (AxisTypes)this.axisType;
		}
		set
		{
			this.axisType = (ushort)value;
		}
	}

	public ushort FieldIndex
	{
		get
		{
			return this.parentFieldIndex;
		}
		set
		{
			this.parentFieldIndex = value;
		}
	}

	public SubtotalTypes Subtotal
	{
		get
		{
			return (SubtotalTypes)this.subtotalType;
		}
		set
		{
			this.subtotalType = (ushort)value;
		}
	}

	public ushort ItemCount
	{
		get
		{
			return this.indexInFields;
		}
		set
		{
			this.indexInFields = value;
		}
	}

	public ushort NameLength
	{
		get
		{
			return this.stName;
		}
	}

	public string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
			if (value == null)
			{
				// 65535 marks a missing name; ReadRecord skips the string for this value and
				// leaves Name null.
				this.stName = 65535;
				return;
			}
			// The length is stored in a ushort, so longer names cannot be written.
			if (value.Length > 65535)
			{
				throw new ArgumentOutOfRangeException("value", "Name can not exeed 65535 length");
			}
			this.stName = (ushort)value.Length;
		}
	}

	public PivotViewFieldsRecord()
	{
	}

	public PivotViewFieldsRecord(Stream stream, out int iLength) : base(stream, out iLength)
	{
	}

	public PivotViewFieldsRecord(int arrayLength) : base(arrayLength)
	{
	}

	public override void ReadRecord()
	{
		this.axisType = this.GetNewUInt16(0);
		this.parentFieldIndex = this.GetNewUInt16(2);
		this.subtotalType = this.GetNewUInt16(4);
		this.indexInFields = this.GetNewUInt16(6);
		this.stName = this.GetNewUInt16(8);
		// Cleared first so that a record read with the null marker keeps no name from before.
		this.name = null;

		if (stName != 0xFFFF)
			this.name = this.GetString(10, (int)stName, out int requiredLength, false);
	}

	public override void WriteRecord(ExcelVersion version)
	{
		// The buffer holds only the 10-byte fixed part; the name's written size, as returned by
		// SetString, is added to the length afterwards.
		this.m_iLength = 10;
		this.m_arrRawData = new byte[this.m_iLength];

		this.SetUInt16(0, this.axisType);
		this.SetUInt16(2, this.parentFieldIndex);
		this.SetUInt16(4, this.subtotalType);
		this.SetUInt16(6, this.indexInFields);
		this.SetUInt16(8, this.stName);
		if (name != null)
			this.m_iLength += this.SetString(10, this.name);
	}
}
