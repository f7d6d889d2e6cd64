/*
 * Holds a shape-group record's bounds as an origin and a size, and stores them as four 32-bit
 * integers in the order left, top, right, bottom.
 */
using System.IO;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

internal class ShapeGroupRecord : EscherRecord
{
	private System.Drawing.Point origin = System.Drawing.Point.Empty;

	private System.Drawing.Size extent = System.Drawing.Size.Empty;

	internal ShapeGroupRecord()
		: base(WelriTec.Documents.Converters.BinaryDoc.evnelin.EscherRecordType.ShapeGroup, 1)
	{
	}

	protected override void ReadContent(BinaryReader reader)
	{
		int x = reader.ReadInt32();
		int y = reader.ReadInt32();
		int right = reader.ReadInt32();
		int bottom = reader.ReadInt32();
		origin = new System.Drawing.Point(x, y);
		// Turns the stored edges into a size, e.g. left 10 and right 50 give width 40.
		extent = new System.Drawing.Size(right - x, bottom - y);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		writer.Write(origin.X);
		writer.Write(origin.Y);
		// The right and bottom edges are rebuilt as origin plus extent, the reverse of
		// ReadContent.
		writer.Write(origin.X + extent.Width);
		writer.Write(origin.Y + extent.Height);
	}

	internal System.Drawing.Point Origin()
	{
		return origin;
	}

	internal void Origin(System.Drawing.Point value)
	{
		origin = value;
	}

	internal System.Drawing.Size Extent()
	{
		return extent;
	}

	internal void Extent(System.Drawing.Size value)
	{
		extent = value;
	}
}
