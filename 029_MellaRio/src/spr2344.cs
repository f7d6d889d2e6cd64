/*
 * Defines three spreadsheet binary records that map fixed byte layouts to typed properties.
 * TextObjectRecord keeps eight fields of an 18-byte payload; ResetFields fills them from the
 * record's bytes, and SerializeRecord writes them back at the same offsets into a freshly sized
 * buffer. CmoSubRecord parses an object's type, id, flag word and 12 trailing bytes, then writes
 * them behind a 4-byte type-and-length header, or writes only that header when parsing saw empty
 * data. NumberRecord holds a single double whose record size depends on the ExcelVersion.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

#pragma warning disable 1591

[RecordType(TBIFFRecord.TextObject)]
[CLSCompliant(false)]
internal partial class TextObjectRecord : BiffRecordBase3
{
	/// <summary>
	/// Alignment lives in the bits of wvt covered by mask 14 (binary 1110), so the value is shifted
	/// left by one on write and right by one on read; for example, value 3 is stored as 6, which
	/// fits inside the mask.
	/// </summary>
	public CommentHAlignType HorizontalAlignment
	{
		get
		{
			return (CommentHAlignType)(BiffRecordRaw.GetBits(wvt, 14) >> 1);
		}
		set
		{
			BiffRecordRaw.SetBits(ref wvt, 14, (ushort)((ushort)value << 1));
		}
	}

	/// <summary>
	/// Uses the same scheme as HorizontalAlignment, but with mask 112 (binary 1110000) and a shift
	/// of four; value 2 is stored as 32.
	/// </summary>
	public CommentVAlignType VerticalAlignment
	{
		get
		{
			return (CommentVAlignType)(BiffRecordRaw.GetBits(wvt, 112) >> 4);
		}
		set
		{
			BiffRecordRaw.SetBits(ref wvt, 112, (ushort)((ushort)value << 4));
		}
	}

	public bool Wrapped
	{
		get
		{
			return wvu;
		}
		set
		{
			wvu = value;
		}
	}

	public TextRotationType Rotation
	{
		get
		{
			return (TextRotationType)wvv;
		}
		set
		{
			wvv = (ushort)value;
		}
	}

	public ushort FormattingRunLength
	{
		get
		{
			return wvy;
		}
		set
		{
			wvy = value;
		}
	}

	public ushort ReservedWord
	{
		get
		{
			return wvz;
		}
		set
		{
			wvz = value;
		}
	}

	public uint ReservedDword
	{
		get
		{
			return wvw;
		}
	}

	public ushort TextLength
	{
		get
		{
			return wvx;
		}
	}

	public uint ReservedTrailer
	{
		get
		{
			return wwa;
		}
	}

	/// <summary>
	/// The payload is fixed at 18 bytes because the last field, the four-byte wwa at offset 14,
	/// ends at byte 18.
	/// </summary>
	public override int GetDataSize()
	{
		return 18;
	}

	public override int GetRecordSize()
	{
		return 18;
	}

	public TextObjectRecord()
		: base()
	{
	}

	public TextObjectRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public TextObjectRecord(int size)
		: base(size)
	{
	}

	/// <summary>
	/// Each field is read from the same offset that SerializeRecord writes it to. Afterwards drx is
	/// set to an empty array, so the parsed values live only in the fields until the record is
	/// serialized again.
	/// </summary>
	public override void ResetFields()
	{
		wvt = __n6b51d431df5d7f141cbececc(0);
		wvu = __n6b86b273ff34fce19d6b804e(1, 1);
		wvv = __n6b51d431df5d7f141cbececc(2);
		wvw = dse(4);
		wvx = __n6b51d431df5d7f141cbececc(8);
		wvy = __n6b51d431df5d7f141cbececc(10);
		wvz = __n6b51d431df5d7f141cbececc(12);
		wwa = dse(14);
		drx = new byte[0];
	}

	/// <summary>
	/// drx is reallocated at MinimumRecordSize before any write, and the write at offset 14 needs
	/// at least 18 bytes.
	/// </summary>
	public override void SerializeRecord(ExcelVersion version)
	{
		m_iLength = MinimumRecordSize;
		drx = new byte[m_iLength];
		this.__n5feceb66ffc86f38d952786c(0, wvt);
		this.__n5feceb66ffc86f38d952786c(1, wvu, 2);
		this.__n5feceb66ffc86f38d952786c(1, wvu, 1);
		this.__n5feceb66ffc86f38d952786c(2, wvv);
		this.__n5feceb66ffc86f38d952786c(4, wvw);
		this.__n5feceb66ffc86f38d952786c(8, wvx);
		this.__n5feceb66ffc86f38d952786c(10, wvy);
		this.__n5feceb66ffc86f38d952786c(12, wvz);
		this.__n5feceb66ffc86f38d952786c(14, wwa);
	}
}

[CLSCompliant(false)]
internal partial class CmoSubRecord : ObjSubRecord, ICloneable
{
	/// <summary>
	/// Each flag is one bit of wyr, and it is cleared with the 16-bit complement of its mask; for
	/// example, 65534 clears only bit 0 and leaves the other bits as they are.
	/// </summary>
	public bool IsLocked
	{
		get
		{
			return (wyr & 1) > 0;
		}
		set
		{
			if (value)
			{
				wyr |= 1;
				return;
			}
			wyr &= 65534;
		}
	}

	public bool IsAutoSize
	{
		get
		{
			return (wyr & 16) > 0;
		}
		set
		{
			if (value)
			{
				wyr |= 16;
				return;
			}
			wyr &= 65519;
		}
	}

	public bool IsPrintable
	{
		get
		{
			return (wyr & 8192) > 0;
		}
		set
		{
			if (value)
			{
				wyr |= 8192;
			}
			else
			{
				wyr &= 57343;
			}
		}
	}

	public bool IsHidden
	{
		get
		{
			return (wyr & 16384) > 0;
		}
		set
		{
			if (value)
			{
				wyr |= 16384;
			}
			else
			{
				wyr &= 49151;
			}
		}
	}

	public bool IsVisible
	{
		get
		{
			return (wyr & 256) > 0;
		}
		set
		{
			if (value)
			{
				wyr |= 256;
				return;
			}
			wyr &= 65279;
		}
	}

	public ushort ObjectId
	{
		get
		{
			return wyq;
		}
		set
		{
			wyq = value;
		}
	}

	public TObjType ObjectType
	{
		get
		{
			return wyp;
		}
		set
		{
			wyp = value;
		}
	}

	public byte[] Data
	{
		get
		{
			return wys;
		}
		internal set
		{
			wys = value;
		}
	}

	public ushort Flags
	{
		get
		{
			return wyr;
		}
		internal set
		{
			wyr = value;
		}
	}

	public CmoSubRecord()
		: base(TObjSubRecordType.ftCmo)
	{
		wys = new byte[12];
	}

	public CmoSubRecord(TObjSubRecordType type, ushort length, byte[] buffer)
		: base(type, length, buffer)
	{
		wys = new byte[12];
	}

	/// <summary>
	/// A non-empty array must hold at least 18 bytes; a shorter one throws from BitConverter or
	/// from the copy loop. An empty array leaves the fields untouched and sets wyt, which makes
	/// WriteRecord and GetDataLength emit only a header.
	/// </summary>
	protected override void ParseRecordData(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("??y`??vfz`?|x|?szdf", 9));
		}
		if (data.Length == 0)
		{
			wyt = true;
			return;
		}
		wyp = (TObjType)BitConverter.ToInt16(data, 0);
		wyq = BitConverter.ToUInt16(data, 2);
		wyr = BitConverter.ToUInt16(data, 4);
		for (int i = 0, j = 6; j < 18; i++, j++)
		{
			wys[i] = data[j];
		}
	}

	/// <summary>
	/// The declared length of 18 is 2 + 2 + 2 bytes of fields plus the 12-byte wys. Because wys is
	/// written in full, that length holds only while Data stays 12 bytes long.
	/// </summary>
	public override void WriteRecord(DataProvider provider, int offset)
	{
		if (!wyt)
		{
			provider.WriteInt16(offset, (short)SubRecordType);
			offset += 2;
			provider.WriteInt16(offset, 18);
			offset += 2;
			provider.WriteInt16(offset, (short)wyp);
			offset += 2;
			provider.WriteUInt16(offset, wyq);
			offset += 2;
			provider.WriteUInt16(offset, wyr);
			offset += 2;
			provider.WriteBytes(offset, wys, 0, wys.Length);
		}
		else
		{
			provider.WriteInt16(offset, (short)SubRecordType);
			offset += 2;
			provider.WriteInt16(offset, 0);
		}
	}

	public override object Clone8()
	{
		CmoSubRecord obj = (CmoSubRecord)base.Clone();
		obj.wys = ArrayCloner.qxt(wys);
		return obj;
	}

	/// <summary>
	/// Both values include the 4-byte type-and-length header: 4 + 18 = 22, or 4 alone for an empty
	/// record.
	/// </summary>
	public override int GetDataLength(ExcelVersion version)
	{
		if (wyt)
		{
			return 4;
		}
		return 22;
	}
}

[CLSCompliant(false)]
[RecordType(TBIFFRecord.Number)]
internal partial class NumberRecord : ChartCoordinateRecordBase, IBiffRecord2, IValueHolder
{
	public double Value
	{
		get
		{
			return wzf;
		}
		set
		{
			wzf = value;
		}
	}

	public override int ShortValue()
	{
		return 14;
	}

	public override int __n4e07408562bedb8b60ce05c1()
	{
		return 14;
	}

	public override int GetStorageSize()
	{
		return 14;
	}

	public double __n5feceb66ffc86f38d952786c()
	{
		return wzf;
	}

	public NumberRecord()
		: base()
	{
	}

	protected override void ReadData(DataProvider provider, int offset, ExcelVersion version)
	{
		wzf = provider.ReadDouble(offset);
	}

	protected override void WriteExtraData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteDouble(offset, wzf);
	}

	/// <summary>
	/// The size is 14 bytes for Version97to2003 and 18 bytes for every other version.
	/// </summary>
	public override int GetSize(ExcelVersion version)
	{
		int size = 14;
		if (version != ExcelVersion.Version97to2003)
		{
			size += 4;
		}
		return size;
	}

	/// <summary>
	/// Reads the double straight from the buffer without building a record. With an offset of 100,
	/// it reads at 110 for Version97to2003 and at 114 for any other version.
	/// </summary>
	public static double ReadValue(DataProvider provider, int offset, ExcelVersion version)
	{
		offset += 10;
		if (version != ExcelVersion.Version97to2003)
		{
			offset += 4;
		}
		return provider.ReadDouble(offset);
	}

	object IValueHolder.__n5feceb66ffc86f38d952786c()
	{
		return wzf;
	}

	/// <summary>
	/// The unboxing cast throws InvalidCastException unless the object is a boxed double; a boxed
	/// int, for example, fails.
	/// </summary>
	void IValueHolder.__n5feceb66ffc86f38d952786c(object value)
	{
		wzf = (double)value;
	}
}

#pragma warning restore 1591
