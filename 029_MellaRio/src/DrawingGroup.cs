/*
 * Holds a drawing record whose body is a 32-bit drawing id followed by a shape count, 8 bytes in
 * all. The four-argument WriteContent passes the id and then the count to esc, and it sets
 * m_iLength to the same 8 that GetStoreSize reports. The one-argument WriteContent fills the two
 * fields from esg and then esf, in that same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecord(MsoRecords.msofbtDg)]
[CLSCompliant(false)]
internal class DrawingGroup : MsoRecordBase
{
	private uint m_drawingId;

	private int m_shapeCount;

	public DrawingGroup(MsoRecordBase parent) : base(parent)
	{
		// Only records built without data start with Instance set to 1; parsed records keep
		// whatever the base constructor set.
		this.Instance = 1;
	}

	public DrawingGroup(MsoRecordBase parent, byte[] data, int offset) : base(parent, data, offset)
	{
	}

	public uint DrawingId
	{
		get
		{
			return this.m_drawingId;
		}
		set
		{
			this.m_drawingId = value;
		}
	}

	public int ShapeCount
	{
		get
		{
			return this.m_shapeCount;
		}
		set
		{
			this.m_shapeCount = value;
		}
	}

	public override void WriteContent(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
	{
		// The length is fixed because both fields are always written, and it must match
		// GetStoreSize.
		this.m_iLength = 8;
		MsoRecordBase.esc(stream, this.m_drawingId);
		MsoRecordBase.esc(stream, this.m_shapeCount);
	}

	public override void WriteContent(Stream stream)
	{
		// This overload reads rather than writes, and the read order must mirror the writer: id
		// first, then count.
		this.m_drawingId = MsoRecordBase.esg(stream);
		this.m_shapeCount = MsoRecordBase.esf(stream);
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return 8;
	}
}
