/*
 * Reads and writes a section made of a fixed header followed by exactly four ShapeRecords. The
 * header has Style 0, Level 4, Extent 61726 and Offset 16.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class Section2 : BinaryRecord
{
	public RecordHeader Header
	{
		get { return this.header; }
		set { this.header = value; }
	}

	public ArrayList Items
	{
		get { return this.items; }
		set { this.items = value; }
	}

	public static MatchCriteria CreateDefault()
	{
		MatchCriteria criteria = new MatchCriteria();
		criteria.SetShortFlag(0);
		criteria.SetShortCode((short)4);
		criteria.SetIntId(61726);
		criteria.SetLongId(16L);
		return criteria;
	}

	protected override void ReadBody(BinaryReader reader)
	{
		if (!MatchCriteria.Matches(Section2.CreateDefault(), reader))
		{
			throw new Exception(PdfNamedAction.DecryptString("", 15));
		}
		this.Header.ReadFrom(reader);
		// Items is appended to, not cleared, so reading into the same instance twice leaves eight
		// shapes.
		for (int i = 0; i < 4; i++)
		{
			ShapeRecord shape = new ShapeRecord();
			shape.ReadFrom(reader);
			this.Items.Add(shape);
		}
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		// The header is rebuilt from the filter on every write, whatever was read.
		this.Header = Section2.CreateDefault().BuildEntry();
		this.Header.WriteTo(writer);
		// Items must hold at least four ShapeRecords, or indexing or the cast throws.
		for (int i = 0; i < 4; i++)
		{
			((ShapeRecord)this.Items[i]).WriteTo(writer);
		}
	}

	private RecordHeader header = new RecordHeader();

	private ArrayList items = new ArrayList();
}
