/*
 * Holds a start and end position pair and reads or writes it as two 32-bit integers, start first.
 */
using System.IO;
using WelriTec;

internal class BookmarkRange
{
	internal int StartPosition;

	internal int EndPosition;

	internal BookmarkRange()
	{
		StartPosition = 0;
		EndPosition = 0;
	}

	internal BookmarkRange(int start, int end)
	{
		StartPosition = start;
		EndPosition = end;
	}

	internal void Read(BinaryReader reader)
	{
		StartPosition = reader.ReadInt32();
		EndPosition = reader.ReadInt32();
	}

	internal void Write(BinaryWriter writer)
	{
		writer.Write(StartPosition);
		writer.Write(EndPosition);
	}

	public override string ToString()
	{
		// A 0,0 pair skips formatting and returns the looked-up text as is.
		if (StartPosition == 0 && EndPosition == 0)
		{
			return BookmarkStart.b("", 4);
		}
		return string.Format(BookmarkStart.b("", 4), StartPosition, EndPosition);
	}
}
