/*
 * Holds four 32-bit color values of a drawing record and moves them to and from a stream in the
 * fixed order fill, line, shadow, 3D. ReadRecord and WriteRecord must keep that same order,
 * because the values carry no tags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false), MsoRecordType(MsoRecords.msofbtSplitMenuColors)]
internal class SplitMenuColorsRecord : MsoRecordBase
{
	private int fillColor;

	private int lineColor;

	private int shadowColor;

	private int threeDColor;

	public int FillColor
	{
		get
		{
			return this.fillColor;
		}
		set
		{
			this.fillColor = value;
		}
	}

	public int LineColor
	{
		get
		{
			return this.lineColor;
		}
		set
		{
			this.lineColor = value;
		}
	}

	public int ShadowColor
	{
		get
		{
			return this.shadowColor;
		}
		set
		{
			this.shadowColor = value;
		}
	}

	public int ThreeDColor
	{
		get
		{
			return this.threeDColor;
		}
		set
		{
			this.threeDColor = value;
		}
	}

	public SplitMenuColorsRecord(MsoRecordBase prev) : base(prev)
	{
	}

	public SplitMenuColorsRecord(MsoRecordBase prev, byte[] data, int pos) : base(prev, data, pos)
	{
	}

	public override void WriteRecord(Stream stream, int offset, List<int> indexTable, List<List<BiffRecordRaw>> rectypesintable)
	{
		// Writes exactly four Int32 values; the offset and table arguments are not used here.
		MsoRecordBase.WriteInt32(stream, this.fillColor);
		MsoRecordBase.WriteInt32(stream, this.lineColor);
		MsoRecordBase.WriteInt32(stream, this.shadowColor);
		MsoRecordBase.WriteInt32(stream, this.threeDColor);
		// The body length is 4 values times 4 bytes.
		this.m_iLength = 16;
	}

	public override void ReadRecord(Stream stream)
	{
		// Reads in sequence from the stream, so the stream must already be positioned at the body.
		this.fillColor = MsoRecordBase.ReadInt32(stream);
		this.lineColor = MsoRecordBase.ReadInt32(stream);
		this.shadowColor = MsoRecordBase.ReadInt32(stream);
		this.threeDColor = MsoRecordBase.ReadInt32(stream);
	}
}
