/*
 * Holds a drawing record's two integer fields, a drawing count and a last shape id. ReadFields and
 * WriteFields handle them in the same order, count first, so the two methods must stay in step.
 */
using WelriTec.Core.Escher;
using System.IO;

internal class DrawingRecord : EscherRecord
{
	private int drawingCount;

	private int lastShapeId;

	internal int ChildCount
	{
		get
		{
			return ᜠ().ᜂ();
		}
		set
		{
			ᜠ().ᜁ(value);
		}
	}

	internal int DrawingCount
	{
		get
		{
			return drawingCount;
		}
		set
		{
			drawingCount = value;
		}
	}

	internal int LastShapeId
	{
		get
		{
			return lastShapeId;
		}
		set
		{
			lastShapeId = value;
		}
	}

	internal DrawingRecord(WelriTec.Document document)
		: base(MSOFBT.msofbtDg, 0, document)
	{
		// A new record starts with a drawing count of one, and ReadFields overwrites it when a
		// record is loaded.
		drawingCount = 1;
	}

	protected override void ReadFields(Stream stream)
	{
		drawingCount = BinaryHelper.ᜁ(stream);
		lastShapeId = BinaryHelper.ᜁ(stream);
	}

	protected override void WriteFields(Stream stream)
	{
		BinaryHelper.ᜁ(stream, drawingCount);
		BinaryHelper.ᜁ(stream, lastShapeId);
	}

	internal override EscherRecord Clone()
	{
		DrawingRecord clone = (DrawingRecord)MemberwiseClone();
		clone.blf = blf;
		return clone;
	}
}
