/*
 * Stores a Start/End integer pair and round-trips it through binary streams as two 32-bit values,
 * Start first.
 */
using System.IO;

internal class IntRange
{
	internal IntRange(int start, int end)
	{
		this.Start = start;
		this.End = end;
	}

	internal IntRange(BinaryReader reader)
	{
		this.Start = reader.ReadInt32();
		this.End = reader.ReadInt32();
	}

	internal void WriteTo(BinaryWriter writer)
	{
		writer.Write(this.Start);
		writer.Write(this.End);
	}

	internal int Start;

	internal int End;
}
