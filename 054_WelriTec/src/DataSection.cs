/*
 * Keeps a pair of integers, read and written as two consecutive 32-bit values, and turned into
 * text.
 */
using System.IO;
using WelriTec.Collections;

internal partial class DataSection
{
	internal int first;
	internal int second;

	internal DataSection()
	{
		first = 0;
		second = 0;
	}

	internal DataSection(int first, int second)
	{
		this.first = first;
		this.second = second;
	}

	internal void Read(BinaryReader reader)
	{
		// Reads in the same order Write emits: first, then second.
		first = reader.ReadInt32();
		second = reader.ReadInt32();
	}

	internal void Write(BinaryWriter writer)
	{
		writer.Write(first);
		writer.Write(second);
	}

	public override string ToString()
	{
		int formatKey = 2;
		// When both are zero, the text is returned without formatting.
		if (first == 0 && second == 0)
		{
			return ColumnCollection.b("", formatKey);
		}
		return string.Format(ColumnCollection.b("", formatKey), first, second);
	}
}
