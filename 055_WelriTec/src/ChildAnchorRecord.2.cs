/*
 * Holds a child-anchor Escher record's rectangle as start and end coordinates plus a derived width
 * and height, read and written as four 32-bit integers through StreamHelper. Reading derives the
 * size from the ends, while writing derives the ends from the starts and the size, so Width and
 * Height decide what is saved.
 */
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;
using WelriTec.Documents;

internal class ChildAnchorRecord : EscherDataRecord
{
	private int startX;

	private int endX;

	private int startY;

	private int endY;

	private int width;

	private int height;

	public int StartX
	{
		get
		{
			return startX;
		}
		set
		{
			startX = value;
		}
	}

	public int EndX
	{
		get
		{
			return endX;
		}
		set
		{
			endX = value;
		}
	}

	public int StartY
	{
		get
		{
			return startY;
		}
		set
		{
			startY = value;
		}
	}

	public int EndY
	{
		get
		{
			return endY;
		}
		set
		{
			endY = value;
		}
	}

	internal int Width
	{
		get
		{
			return width;
		}
		set
		{
			width = value;
		}
	}

	internal int Height
	{
		get
		{
			return height;
		}
		set
		{
			height = value;
		}
	}

	internal ChildAnchorRecord(Document document)
		: base(document)
	{
		Header.Type = MSOFBT.msofbtChildAnchor;
	}

	protected override void ReadContent(Stream stream)
	{
		startX = StreamHelper.ReadInt32(stream);
		startY = StreamHelper.ReadInt32(stream);
		endX = StreamHelper.ReadInt32(stream);
		endY = StreamHelper.ReadInt32(stream);
		// Example: startX 100 and endX 350 give Width 250.
		Width = endX - startX;
		Height = endY - startY;
	}

	protected override void WriteContent(Stream stream)
	{
		StreamHelper.WriteInt32(stream, startX);
		StreamHelper.WriteInt32(stream, startY);
		// EndX itself is not written; with startX 100 and Width 300 the saved end is 400, whatever
		// EndX holds.
		StreamHelper.WriteInt32(stream, startX + width);
		StreamHelper.WriteInt32(stream, startY + height);
	}

	internal override EscherRecord Clone3()
	{
		ChildAnchorRecord record = new ChildAnchorRecord(Document);
		record.EndY = EndY;
		record.StartX = StartX;
		record.StartY = StartY;
		record.EndX = EndX;
		// The clone's size comes from the end coordinates, not from this record's width and height
		// fields.
		record.Width = EndX - StartX;
		record.Height = EndY - StartY;
		record.Header = Header.Clone();
		record.Document = Document;
		return record;
	}
}
