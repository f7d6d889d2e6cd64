/*
 * Reads and writes a record made of a header followed by two unsigned 32-bit values. The header
 * must have Style 0, Extent 61448 and Offset 8, and its Level carries the record's Index.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class OffsetRecord2 : BinaryRecord
{
	internal RecordHeader Key
	{
		get { return this.key; }
		set { this.key = value; }
	}

	internal long Offset
	{
		get { return this.offset; }
		set { this.offset = value; }
	}

	internal long Length
	{
		get { return this.length; }
		set { this.length = value; }
	}

	internal short Index
	{
		get { return this.index; }
		set { this.index = value; }
	}

	public static MatchCriteria CreateFilter()
	{
		MatchCriteria criteria = new MatchCriteria();
		criteria.SetShortFlag(0);
		criteria.SetIntId(61448);
		criteria.SetLongId(8L);
		return criteria;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		// The check only peeks, so Key.ReadFrom below still reads the same header.
		if (!MatchCriteria.Matches(OffsetRecord2.CreateFilter(), reader))
		{
			throw new Exception(PdfNamedAction.DecryptString("", 11));
		}
		this.Key.ReadFrom(reader);
		// Index mirrors the header's Level, so a record that was read can be written back.
		this.Index = this.Key.Level;
		this.Offset = BinaryHelper.ReadUInt32(reader);
		this.Length = BinaryHelper.ReadUInt32(reader);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		// Index starts at -1 and must be set, by a read or by the caller, before writing.
		if (this.Index == -1)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("", 18));
		}
		// Key is rebuilt from the filter on every write, so any other header values read earlier
		// are discarded and only Level carries over.
		this.Key = OffsetRecord2.CreateFilter().BuildEntry();
		this.Key.Level = this.Index;
		this.Key.WriteTo(writer);
		BinaryHelper.WriteUInt32(writer, this.Offset);
		BinaryHelper.WriteUInt32(writer, this.Length);
	}

	private RecordHeader key = new RecordHeader();

	private long offset;

	private long length;

	private short index = -1;
}
