/*
 * Defines two drawing-layer records. ObjRawSubRecord keeps an object sub-record's body as a
 * private byte copy and reads a 16-bit flags value from its start. ShapeBoundsRecord holds four
 * 32-bit bounds, written and read in the order left, top, right, bottom.
 */
using System;
using System.Collections.Generic;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant(false)]
internal class ObjRawSubRecord : ObjSubRecordBase, ICloneable
{
	public short Flags
	{
		get
		{
			return this.m_flags;
		}
	}

	[CLSCompliant(false)]
	public ObjRawSubRecord(TObjSubRecordType ftCode, ushort reserved, byte[] array)
		: base(ftCode, reserved, array)
	{
	}

	protected override void ParseBits(byte[] array)
	{
		// An empty body is replaced by two zero bytes, so the flags read at offset 0 always has
		// two bytes to read.
		if (this.Length == 0)
		{
			this.Length = 2;
			array = new byte[(int)this.Length];
		}
		// The array is copied so later changes to the caller's buffer do not reach this record.
		this.m_pData = (byte[])array.Clone();
		this.m_flags = BiffRecordRaw.GetInt16(array, 0);
	}

	public override void WriteBody(DataProvider provider, int offset)
	{
		// The layout is the sub-record type, then a length field fixed at 2, then the stored body
		// bytes.
		provider.WriteInt16(offset, (short)this.LbCtlCode);
		offset += 2;
		provider.WriteInt16(offset, 2);
		offset += 2;
		provider.WriteBytes(offset, this.m_pData, 0, this.m_pData.Length);
	}

	public override object Clone()
	{
		ObjRawSubRecord data = (ObjRawSubRecord)base.Clone();
		// The byte array is copied so the clone and the original do not share a body.
		data.m_pData = ArrayCopier.CloneByteArray(this.m_pData);
		return data;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		// 6 covers the two 2-byte header fields plus a two-byte body.
		return 6;
	}

	private short m_flags;
	private byte[] m_pData;
}

[CLSCompliant(false), MsoRecord(MsoRecords.msofbtSplitMenuColors)]
internal class ShapeBoundsRecord : MsoRecordBase
{
	#region Properties
	public int Left
	{
		get
		{
			return this.m_iLeft;
		}
		set
		{
			this.m_iLeft = value;
		}
	}

	public int Top
	{
		get
		{
			return this.m_iTop;
		}
		set
		{
			this.m_iTop = value;
		}
	}

	public int Right
	{
		get
		{
			return this.m_iRight;
		}
		set
		{
			this.m_iRight = value;
		}
	}

	public int Bottom
	{
		get
		{
			return this.m_iBottom;
		}
		set
		{
			this.m_iBottom = value;
		}
	}
	#endregion

	#region Constructors
	public ShapeBoundsRecord(MsoRecordBase parent)
		: base(parent)
	{
	}

	public ShapeBoundsRecord(MsoRecordBase parent, byte[] data, int offset)
		: base(parent, data, offset)
	{
	}
	#endregion

	public override void WriteContent(Stream dataStream, int level, List<int> parentPositionsStack, List<List<BiffRecordRaw>> parentRecords)
	{
		MsoRecordBase.WriteValue(dataStream, m_iLeft);
		MsoRecordBase.WriteValue(dataStream, m_iTop);
		MsoRecordBase.WriteValue(dataStream, m_iRight);
		MsoRecordBase.WriteValue(dataStream, m_iBottom);

		// Four 4-byte values make a 16-byte body.
		m_iLength = 16;
	}

	public override void WriteContent(Stream dataStream)
	{
		// Reads the four values in the same order the overload above writes them.
		m_iLeft = MsoRecordBase.ReadInt32(dataStream);
		m_iTop = MsoRecordBase.ReadInt32(dataStream);
		m_iRight = MsoRecordBase.ReadInt32(dataStream);
		m_iBottom = MsoRecordBase.ReadInt32(dataStream);
	}

	private int m_iLeft;
	private int m_iTop;
	private int m_iRight;
	private int m_iBottom;
}
