/*
 * Maps a record made of five 2-byte fields at offsets 0 to 8, followed at offset 10 by an optional
 * name, onto typed properties. ReadData fills the fields and WriteData writes them back. A name
 * length of 65535 in pbj marks that there is no name.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

using System;
using System.IO;

[RecordType(TBIFFRecord.PivotViewFields)]
[CLSCompliant(false)]
internal partial class PivotViewFieldsRecord : BiffRecordBase2
{
	public PivotViewFieldsRecord()
	{
	}

	public PivotViewFieldsRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public PivotViewFieldsRecord(int reserve)
		: base(reserve)
	{
	}

	public AxisTypes AxisType
	{
		get
		{
			return (AxisTypes)pbf;
		}
		set
		{
			pbf = (ushort)value;
		}
	}

	public ushort FieldIndex
	{
		get
		{
			return pbg;
		}
		set
		{
			pbg = value;
		}
	}

	public SubtotalTypes SubtotalType
	{
		get
		{
			return (SubtotalTypes)pbh;
		}
		set
		{
			pbh = (ushort)value;
		}
	}

	public ushort ItemCount
	{
		get
		{
			return pbi;
		}
		set
		{
			pbi = value;
		}
	}

	public ushort NameLength
	{
		get
		{
			return pbj;
		}
	}

	public string Name
	{
		get
		{
			return pbk;
		}
		set
		{
			int key = 9;
			pbk = value;
			// A null name is stored as length 65535. A string longer than 65535 characters throws;
			// otherwise pbj takes the string's length.
			if (value == null)
			{
				pbj = 65535;
				return;
			}
			if (value.Length > 65535)
			{
				throw new ArgumentOutOfRangeException(CellsColor.b("", key), CellsColor.b("", key));
			}
			pbj = (ushort)value.Length;
		}
	}

	public override void ReadData()
	{
		int bytesRead;
		pbf = __n6b51d431df5d7f141cbececc(0);
		pbg = __n6b51d431df5d7f141cbececc(2);
		pbh = __n6b51d431df5d7f141cbececc(4);
		pbi = __n6b51d431df5d7f141cbececc(6);
		pbj = __n6b51d431df5d7f141cbececc(8);
		pbk = null;
		// The name is read only when pbj is not 65535, so pbk stays null for the no-name marker.
		if (pbj != 65535)
		{
			pbk = this.__n5feceb66ffc86f38d952786c(10, (int)pbj, out bytesRead, false);
		}
	}

	public override void WriteData(ExcelVersion version)
	{
		m_iLength = 10;
		eqs = new byte[m_iLength];
		this.__n5feceb66ffc86f38d952786c(0, pbf);
		this.__n5feceb66ffc86f38d952786c(2, pbg);
		this.__n5feceb66ffc86f38d952786c(4, pbh);
		this.__n5feceb66ffc86f38d952786c(6, pbi);
		this.__n5feceb66ffc86f38d952786c(8, pbj);
		// The 10-byte header is always written, and the value equ returns for the name is added to
		// m_iLength.
		if (pbk != null)
		{
			m_iLength += equ(10, pbk);
		}
	}
}
